/*
 * Fetches store records over HTTP from a fixed base address and turns the JSON reply into a Store
 * array. The int overload builds a query path and hands it to the string overload. That overload
 * makes a new HttpClient, reads the body, parses it as StoreObject and returns value.items. Any
 * exception on the way gives an empty array instead.
 */
using Myapp.Helpers;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Myapp
{
        public class PriceWebservice
        {
                public PriceWebservice()
                {

                }

                /// <summary>
                /// For example, 7 becomes storeq3.php?gadgetid=7, resolved against the base
                /// address.
                /// </summary>
                public async Task<Store[]> GetStoreJsonAsync(int parent)
                {
                        return await GetStoreJsonAsync("storeq3.php?gadgetid=" + parent);
                }

                /// <summary>
                /// Fetches uri relative to the hotel API and returns value.items; a reply it
                /// can't read gives an empty array.
                /// </summary>
                public async Task<Store[]> GetStoreJsonAsync(string uri)
                {

                        var client = new HttpClient();
                        // The trailing slash keeps relative paths such as storeq1.php?link=3 under
                        // hhotel/ instead of replacing its last segment.
                        client.BaseAddress = new Uri("http://api.example/parse/hhotel/");

                        try
                        {
                                HttpResponseMessage response = await client.GetAsync(uri);

                                string content = response.Content.ReadAsStringAsync().Result;

                                var setting = new JsonSerializerSettings();
                                // JSON nulls are skipped, so those properties keep their defaults.
                                setting.NullValueHandling = NullValueHandling.Ignore;

                                var result = JsonConvert.DeserializeObject<StoreObject>(content, setting);
                                return result.value.items;

                        }
                        catch (NullReferenceException)
                        {
                        }
                        catch (Exception)
                        {
                        }

                        // Reached only after a caught exception, so callers see an empty array
                        // rather than null here.
                        return new Store[0];
                }
        }

        /// <summary>
        /// The hotel pages' name for the same service.
        /// </summary>
        public class StoreWebservice : PriceWebservice
        {
        }
}

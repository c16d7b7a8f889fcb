using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;


namespace Myapp
{
    public class GadgetWebservice
    {
        private string baseurl;
        public GadgetWebservice()
        {
            baseurl = "http://api.example/parse/hhotel/";
        }

        /// <summary>
        /// Fetches url relative to baseurl and returns value.items. A failed request,
        /// deserialization errors and null objResult or value produce an empty array.
        /// </summary>
        public async Task<Gadget[]> GetGadgetJsonAsync(string url)
        {

            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);

            try
            {
                var responseMessage = await httpClient.GetAsync(url);

                string jsonSource = responseMessage.Content.ReadAsStringAsync().Result;

                var objResult = JsonConvert.DeserializeObject<GadgetObject>(jsonSource);
                return objResult.value.items;

            }
            catch (NullReferenceException ne)
            {
            }

            catch (Exception e)
            {

            }

            return new Gadget[] { };
        }

    }
}

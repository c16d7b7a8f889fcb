using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Myapp
{
    public class BrandWebservice
    {

        private string baseurl;
        public BrandWebservice()
        {
            baseurl = "http://api.example/parse/hhotel/";
        }
        /// <summary>
        /// Fetches url relative to baseurl and returns value.items from the JSON. A failed
        /// request, any parse failure, or a null objResult or value, yields an empty array
        /// instead of an exception.
        /// </summary>
        public async Task<Brand[]> GetBrandJsonAsync(string url)
        {

            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);

            try
            {
                var responseMessage = await httpClient.GetAsync(url);
                string jsonSource = responseMessage.Content.ReadAsStringAsync().Result;
                var objResult = JsonConvert.DeserializeObject<BrandObject>(jsonSource);
                return objResult.value.items;

            }
            catch (NullReferenceException ne)
            {
            }

            catch (Exception e)
            {

            }

            return new Brand[] { };
        }

    }
}

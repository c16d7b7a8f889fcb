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
        /// Fetches url relative to baseurl and returns value.items. Deserialization errors and null
        /// objResult or value produce an empty array; exceptions from GetAsync itself propagate to
        /// the caller.
        /// </summary>
        public async Task<Gadget[]> GetGadgetJsonAsync(string url)
        {

            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);
            var responseMessage = await httpClient.GetAsync(url);
            
            string jsonSource = responseMessage.Content.ReadAsStringAsync().Result;
            
            try
            {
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

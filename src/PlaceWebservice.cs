namespace Myapp
{
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class PlaceWebservice
    {
        private string baseurl;

        public PlaceWebservice()
        {
            this.baseurl = "http://webservice.example/parse/app/";
        }

        public PlaceWebservice(string customurl)
        {
            this.baseurl = customurl;
        }

        public async Task<Place[]> GetPlaceJsonAsync(string url)
        {
            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);

            try
            {
                var response = await httpClient.GetAsync(url);
                // The status code is not checked, so an error response body still goes to the
                // deserializer.
                string s = response.Content.ReadAsStringAsync().Result;

                var result = JsonConvert.DeserializeObject<PlaceObject>(s, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                return result.value.items;
            }
            catch (System.NullReferenceException)
            {
            }
            catch (Exception)
            {
            }

            // An unparseable body or a null wrapper ends here, so callers never receive null.
            return new Place[0];
        }

        public async Task<bool> ExtractAsync(string filename)
        {
            await Task.Delay(1000);
            DependencyService.Get<IMycompress>().Extract(filename);
            return true;
        }

        public async Task<bool> DownloadAsync(string filename)
        {
            // The method returns true whether or not the download itself succeeds.
            await Task.Delay(1000);
            DependencyService.Get<IMydownload>().DownloadNow(filename);
            return true;
        }

        public async Task<bool> DownloadAsync(string filename, Message message)
        {
            await Task.Delay(1000);
            DependencyService.Get<IMydownload>().DownloadNow(filename, message);
            return true;
        }
    }
}

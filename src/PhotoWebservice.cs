/*
 * Fetches a JSON list of photos from a web service and passes extract and download requests to
 * platform services resolved through the Xamarin.Forms DependencyService. GetPhotoJsonAsync
 * resolves a relative path against the stored base address and returns the deserialized
 * value.items array, or an empty array on any failure. The other methods wait one second, call the
 * platform service and then report true.
 */
namespace Myapp
{
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class PhotoWebservice
    {
        private string baseurl;

        public PhotoWebservice()
        {
            this.baseurl = "http://webservice.example/parse/app/";
        }

        public PhotoWebservice(string customurl)
        {
            this.baseurl = customurl;
        }

        public async Task<Photo[]> GetPhotoJsonAsync(string url)
        {
            var httpClient = new HttpClient();
            // This runs outside the try, so a malformed base URL throws to the caller. A relative
            // url such as "photos" is appended only because the base ends in a slash.
            httpClient.BaseAddress = new Uri(baseurl);

            try
            {
                var response = await httpClient.GetAsync(url);
                string s = response.Content.ReadAsStringAsync().Result;

                var result = JsonConvert.DeserializeObject<PhotoObject>(s, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                return result.value.items;
            }
            catch (System.NullReferenceException)
            {
            }
            catch (Exception)
            {
            }

            // Reached after any exception, including a missing value field, which makes
            // result.value null.
            return new Photo[0];
        }

        public async Task<bool> ExtractAsync(string filename)
        {
            // The result is always true unless the platform call throws.
            await Task.Delay(1000);
            DependencyService.Get<IMycompress>().Extract(filename);
            return true;
        }

        public async Task<bool> DownloadAsync(string filename)
        {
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

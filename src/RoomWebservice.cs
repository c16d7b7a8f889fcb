namespace Myapp
{
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class RoomWebservice
    {
        private string baseurl;

        public RoomWebservice()
        {
            this.baseurl = "http://webservice.example/parse/app/";
        }

        public RoomWebservice(string customurl)
        {
            // If the custom URL lacks a trailing slash, its last path segment is replaced when
            // relative paths are resolved.
            this.baseurl = customurl;
        }

        public async Task<Room[]> GetRoomJsonAsync(string url)
        {
            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);

            try
            {
                var response = await httpClient.GetAsync(url);
                string s = response.Content.ReadAsStringAsync().Result;

                // Ignoring nulls leaves null JSON values out instead of assigning them to fields.
                var result = JsonConvert.DeserializeObject<RoomObject>(s, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                return result.value.items;
            }
            catch (System.NullReferenceException)
            {
            }
            catch (Exception)
            {
            }

            return new Room[0];
        }

        public async Task<bool> ExtractAsync(string filename)
        {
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
            // The message object is handed unchanged to the platform download service.
            await Task.Delay(1000);
            DependencyService.Get<IMydownload>().DownloadNow(filename, message);
            return true;
        }
    }
}

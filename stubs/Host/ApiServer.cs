// Replacement for the hotel web API (the PHP endpoints under api.example and webservice.example):
// Kestrel on a free loopback port, routing by the file name alone and computing each answer from
// data.json. The app's fixed base URLs reach it through HttpClient.DefaultProxy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Host
{
    public class ApiServer
    {
        readonly JObject data;
        WebApplication web;

        public ApiServer(string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
        }

        public string Url { get; private set; }

        /// <summary>
        /// Starts listening and points every HttpClient of this process at the server.
        /// </summary>
        public async Task StartAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            web = builder.Build();
            web.Run(Answer);
            await web.StartAsync();
            Url = web.Urls.First();
            UseAsProxy();
        }

        /// <summary>
        /// Sends every request of this process through the server, but for those to this machine.
        /// </summary>
        public void UseAsProxy()
        {
            HttpClient.DefaultProxy = new WebProxy(Url) { BypassProxyOnLocal = true };
        }

        async Task Answer(HttpContext context)
        {
            var query = context.Request.Query;
            var items = Items(Path.GetFileName(context.Request.Path.Value), name => query[name].ToString());
            if (items == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            var reply = new JObject { ["count"] = items.Count, ["value"] = new JObject { ["items"] = new JArray(items) } };
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(reply.ToString(Formatting.None));
        }

        /// <summary>
        /// The items that file answers for the query, or null for a file the API doesn't have.
        /// </summary>
        List<JObject> Items(string file, Func<string, string> query)
        {
            switch (file)
            {
                case "gadgetq1.php":
                    return Where("gadgets", "description", query("desc"));
                case "gadgetq2.php":
                    return Where("gadgets", "link", query("link"));
                case "storeq1.php":
                    return Where("stores", "link", query("link"));
                case "storeq2.php":
                    return Where("stores", "itemid", query("keyon"));
                case "storeq3.php":
                    return query("keyon") != "" ? Where("stores", "itemid", query("keyon")) : Where("stores", "link", query("gadgetid"));
                case "storeq4.php":
                    string text = query("search");
                    return Table("stores").Where(s => text != "" && ((string)s["store"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                case "storeq11.php":
                case "storeq12.php":
                case "storeq13.php":
                case "storeq14.php":
                    return Nearest("stores", file[7] - '1', query);
                case "placeq1.php":
                case "placeq2.php":
                case "placeq3.php":
                case "placeq4.php":
                    return Nearest("places", file[6] - '1', query);
                case "roomq1.php":
                    return Where("rooms", "link", query("link"));
                case "photoq1.php":
                    return Where("photos", "link", query("link"));
            }
            return null;
        }

        IEnumerable<JObject> Table(string name)
        {
            return data[name].Children<JObject>();
        }

        List<JObject> Where(string table, string field, string value)
        {
            return Table(table).Where(item => (string)item[field] == value).ToList();
        }

        /// <summary>
        /// The nearest "limit" items in one quarter around (lati, longi): 0 north-east, 1
        /// north-west, 2 south-east, 3 south-west; the point itself is in none.
        /// </summary>
        List<JObject> Nearest(string table, int quarter, Func<string, string> query)
        {
            double lati = double.Parse(query("lati"), CultureInfo.InvariantCulture);
            double longi = double.Parse(query("longi"), CultureInfo.InvariantCulture);
            int limit = int.Parse(query("limit"), CultureInfo.InvariantCulture);
            double cos = Math.Cos(lati * Math.PI / 180);
            return Table(table)
                .Select(item => new { item, north = (double)item["latitude"] - lati, east = ((double)item["longitude"] - longi) * cos })
                .Where(p => InQuarter(quarter, p.north, p.east))
                .OrderBy(p => p.north * p.north + p.east * p.east)
                .Take(limit)
                .Select(p => p.item)
                .ToList();
        }

        static bool InQuarter(int quarter, double north, double east)
        {
            switch (quarter)
            {
                case 0: return north >= 0 && east > 0;
                case 1: return north > 0 && east <= 0;
                case 2: return north < 0 && east >= 0;
                default: return north <= 0 && east < 0;
            }
        }

        public async Task StopAsync()
        {
            await web.StopAsync();
        }
    }
}

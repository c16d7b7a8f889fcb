// The phone stand-in's start: the web API replacement, the platform, the app, then the text
// screen reading commands from standard input until quit or its end.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Host
{
    public static class Program
    {
        public static async Task Main()
        {
            var api = new ApiServer(Path.Combine(AppContext.BaseDirectory, "data.json"));
            await api.StartAsync();
            var app = Phone.Start(() => new Myapp.App());
            var screen = new Screen(app);
            Console.WriteLine(screen.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                string page = screen.Do(line);
                if (page == null)
                    break;
                Console.WriteLine(page);
            }
            await api.StopAsync();
        }
    }
}

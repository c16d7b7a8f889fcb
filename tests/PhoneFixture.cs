using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using Xunit;

namespace Myapp.Tests
{
    /// <summary>
    /// The phone stand-in and the API replacement, in-process, with the app's settings and files
    /// in a folder of the test run's own.
    /// </summary>
    public class PhoneFixture : IDisposable
    {
        public PhoneFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "myapp-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
            Phone.Output = null;
            Api = new ApiServer(Path.Combine(AppContext.BaseDirectory, "data.json"));
            Api.StartAsync().Wait();
        }

        public string Folder { get; }
        public ApiServer Api { get; }

        /// <summary>
        /// Starts a new App on the phone, as `dotnet run --project stubs/Host` does.
        /// </summary>
        public Screen Start()
        {
            return new Screen(Phone.Start(() => new App()));
        }

        /// <summary>
        /// What the phone logged (alerts, ads, analytics) while action ran.
        /// </summary>
        public static List<string> LogOf(Action action)
        {
            int mark = Phone.Lines.Count;
            action();
            Phone.Main.WaitIdle();
            return Phone.Lines.Skip(mark).ToList();
        }

        /// <summary>
        /// A loopback port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            Api.StopAsync().Wait();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }
}

// Stand-in for the phone's Xamarin.Forms platform (Android) and its renderer: the platform
// services with one main thread, the system resources, and the page lifecycle calls
// (IsPlatformEnabled, SendAppearing, SendDisappearing) that a renderer makes on start, push, pop
// and tab change. Alerts, ads and analytics go to the phone's log.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(Host.SystemResources))]

namespace Host
{
    /// <summary>
    /// The UI thread: runs posted actions one at a time, in order, and is the synchronization
    /// context of the code that runs on it, as a phone's main looper is.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Tuple<SendOrPostCallback, object>> queue = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
        readonly Thread thread;
        int pending, operations;
        long posted;

        public MainThread()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent { get { return Thread.CurrentThread == thread; } }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                // An exception from a posted action is only logged, and the loop goes on to the
                // next action, unlike Android, where an uncaught exception on the main thread ends
                // the app.
                try { work.Item1(work.Item2); }
                catch (Exception e) { Phone.Log("! app crashed: " + e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            Interlocked.Increment(ref posted);
            queue.Add(Tuple.Create(d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() { return this; }

        // Every async void method of the app counts as one operation while it runs.
        public override void OperationStarted() { Interlocked.Increment(ref operations); }
        public override void OperationCompleted() { Interlocked.Decrement(ref operations); }

        public T Invoke<T>(Func<T> func)
        {
            T result = default(T);
            Send(_ => result = func(), null);
            return result;
        }

        public void Invoke(Action action)
        {
            Send(_ => action(), null);
        }

        /// <summary>
        /// Waits until no action is queued, no async void method of the app is running, and
        /// nothing new was posted for a moment (work that ran on the thread pool posts back).
        /// </summary>
        public void WaitIdle(int timeoutMs = 20000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            long seen = -1;
            int quiet = 0;
            while (DateTime.UtcNow < deadline)
            {
                long now = Interlocked.Read(ref posted);
                bool idle = Volatile.Read(ref pending) == 0 && Volatile.Read(ref operations) == 0 && now == seen;
                quiet = idle ? quiet + 1 : 0;
                if (quiet == 3)
                    return;
                seen = now;
                Thread.Sleep(100);
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainThread main;

        public PlatformServices(MainThread main)
        {
            this.main = main;
        }

        public bool IsInvokeRequired { get { return !main.IsCurrent; } }
        public string RuntimePlatform { get { return Device.Android; } }
        /// <summary>
        /// Always light here, unlike Xamarin.Forms on Android, which follows the phone's dark mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

        public void BeginInvokeOnMainThread(Action action) { main.Post(_ => action(), null); }

        /// <summary>
        /// Any animation fails here with NotSupportedException, unlike Android, which supplies a
        /// ticker driven by the display.
        /// </summary>
        public Ticker CreateTicker() { throw new NotSupportedException("the text screen has no animations"); }

        public Assembly[] GetAssemblies()
        {
            return new[] { typeof(Myapp.App).Assembly, typeof(PlatformServices).Assembly };
        }

        public string GetHash(string input) { return GetMD5Hash(input); }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) { return Color.Default; }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage"));
        }

        /// <summary>
        /// Device.OpenUri only writes a log line here, while Android starts another app to open the
        /// link.
        /// </summary>
        public void OpenUriAction(Uri uri) { Phone.Log("[browser] " + uri); }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => main.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }

        /// <summary>
        /// Only logged here, while Android closes the app's activity.
        /// </summary>
        public void QuitApplication() { Phone.Log("[phone] the app quit"); }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every native view measures as zero here, unlike Android, which measures the native
            // control.
            return new SizeRequest(new Size(0, 0));
        }
    }

    /// <summary>
    /// The app's isolated storage, as a folder.
    /// </summary>
    class FolderStorage : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStorage(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) { return Path.Combine(root, path); }

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }
        public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path)))); }
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access)); }
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share)); }
    }

    public class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty here, unlike Android, which fills this with the Device.Styles entries, so those
        /// style keys find nothing.
        /// </summary>
        public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
    }

    /// <summary>
    /// The phone: starts the platform once, runs the app on the main thread, and does the
    /// renderer's part in the page lifecycle.
    /// </summary>
    public static class Phone
    {
        static readonly object logLock = new object();
        static readonly List<string> lines = new List<string>();

        public static MainThread Main { get; private set; }
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>
        /// Everything logged so far: alerts, ads, analytics.
        /// </summary>
        public static IReadOnlyList<string> Lines { get { lock (logLock) return lines.ToList(); } }

        public static void Log(string line)
        {
            lock (logLock)
            {
                lines.Add(line);
                Output?.WriteLine(line);
            }
        }

        /// <summary>
        /// Sets up the platform (once a process), then creates the app on the main thread and
        /// shows its main page.
        /// </summary>
        public static Application Start(Func<Application> create)
        {
            if (Main == null)
            {
                Main = new MainThread();
                Device.PlatformServices = new PlatformServices(Main);
                Device.SetIdiom(TargetIdiom.Phone);
                MessagingCenter.Subscribe<Page, AlertArguments>(Main, Page.AlertSignalName, (page, alert) =>
                {
                    Log("! " + alert.Title + ": " + alert.Message + " [" + alert.Cancel + "]");
                    // Every alert is answered at once with false, the cancel result, while a phone
                    // waits for the user's tap before the awaited DisplayAlert returns.
                    alert.SetResult(false);
                });
            }
            Main.WaitIdle();
            var app = Main.Invoke(() =>
            {
                var created = create();
                Attach(created.MainPage);
                created.MainPage.SendAppearing();
                return created;
            });
            Main.WaitIdle();
            return app;
        }

        /// <summary>
        /// Hooks the renderer's calls onto a page and the pages it holds.
        /// </summary>
        static void Attach(Page page)
        {
            page.IsPlatformEnabled = true;
            var tabs = page as TabbedPage;
            if (tabs != null)
            {
                Page shown = tabs.CurrentPage;
                tabs.CurrentPageChanged += (sender, e) =>
                {
                    shown.SendDisappearing();
                    shown = tabs.CurrentPage;
                    shown.SendAppearing();
                };
                foreach (var child in tabs.Children)
                    Attach(child);
            }
            var navigation = page as NavigationPage;
            if (navigation != null)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    stack[stack.Count - 2].SendDisappearing();
                    e.Page.IsPlatformEnabled = true;
                    e.Page.SendAppearing();
                };
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
                foreach (var child in navigation.Navigation.NavigationStack)
                    child.IsPlatformEnabled = true;
            }
        }
    }
}

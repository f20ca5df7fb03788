// STAND-IN for the device: the phone or desktop that hosts a .NET MAUI app.
// The portable net10.0 build of MAUI has the controls but no platform, so this file does only the
// host's part: a UI thread with its dispatcher, a built MauiApp whose Application carries a
// MauiContext (MainThread and the animations need both), and the platform services the library
// reads (file system, connectivity, app info, browser, display), and a window to show a page in.
// MAUI's hooks for these (SetCurrent/SetDefault, AddWindow) are internal in the portable build, so
// they are reached by reflection.
// No logic of the library's own lives here.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace LorraRo.Stubs
{
    public static class DeviceStandIn
    {
        static readonly StandInConnectivity connectivity = new StandInConnectivity();
        static readonly StandInBrowser browser = new StandInBrowser();
        static readonly StandInDisplay display = new StandInDisplay();
        static bool started;

        /// <summary>Every address the app asked the browser to open, in order.</summary>
        public static IReadOnlyList<Uri> OpenedUris => browser.Opened;

        /// <summary>Switches the device's network on or off (Internet and Wi-Fi).</summary>
        public static bool NetworkOn { get => connectivity.On; set => connectivity.On = value; }

        /// <summary>True once the app asked the platform to quit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Delivers a tap to the view's tap gesture recognizers, as the platform would.</summary>
        public static void Tap(View view)
        {
            var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                send.Invoke(tap, new object[] { view, null });
        }

        /// <summary>Shows the page in a window of the app and makes it appear, as the platform does.</summary>
        public static void Show(Page page) => UiDispatcher.Instance.Invoke(() =>
        {
            typeof(Microsoft.Maui.Controls.Application).GetMethod("AddWindow", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(Microsoft.Maui.Controls.Application.Current, new object[] { new Window(page) });
            page.SendAppearing();
        });

        /// <summary>Sets the screen size the device reports.</summary>
        public static void SetScreen(double width, double height) => display.Set(width, height);

        /// <summary>
        /// Makes the device. Call once, before anything touches AppGlobal. dataFolder holds the app's
        /// data and cache folders; packageFolder holds the files shipped in the app package.
        /// </summary>
        public static void Start(string dataFolder, string packageFolder = null)
        {
            if (started)
                return;
            started = true;

            DispatcherProvider.SetCurrent(new UiDispatcherProvider());
            SetInternal(typeof(FileSystem), "SetCurrent", new StandInFileSystem(dataFolder, packageFolder ?? Path.Combine(dataFolder, "package")));
            SetInternal(typeof(Connectivity), "SetCurrent", connectivity);
            SetInternal(typeof(AppInfo), "SetCurrent", new StandInAppInfo());
            SetInternal(typeof(Browser), "SetDefault", browser);
            SetInternal(typeof(DeviceDisplay), "SetCurrent", display);

            UiDispatcher.Instance.Invoke(() =>
            {
                var builder = MauiApp.CreateBuilder();
                builder.UseMauiApp<StandInApplication>();
                var mauiApp = builder.Build();
                var app = (Microsoft.Maui.Controls.Application)mauiApp.Services.GetService(typeof(IApplication));
                app.Handler = new StandInApplicationHandler(new MauiContext(mauiApp.Services));
            });
        }

        static void SetInternal(Type type, string method, object value) =>
            type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(null, new[] { value });

        class StandInApplication : Microsoft.Maui.Controls.Application
        {
        }

        class StandInApplicationHandler : ElementHandler<IApplication, object>
        {
            // "Terminate" is the command that Application.Quit sends to its handler.
            public StandInApplicationHandler(IMauiContext context)
                : base(new PropertyMapper<IApplication>(), new CommandMapper<IApplication, StandInApplicationHandler> { ["Terminate"] = (h, a, arg) => QuitRequested = true })
            {
                SetMauiContext(context);
            }

            protected override object CreatePlatformElement() => new object();
        }

        /// <summary>One thread that runs queued work in order, like a platform's UI loop.</summary>
        class UiDispatcher : IDispatcher
        {
            public static readonly UiDispatcher Instance = new UiDispatcher();
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            readonly Thread thread;

            UiDispatcher()
            {
                thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new UiContext(this));
                    foreach (var work in queue.GetConsumingEnumerable())
                    {
                        try { work(); }
                        catch (Exception e) { Console.Error.WriteLine("UI thread: " + e); }
                    }
                }) { IsBackground = true, Name = "UI" };
                thread.Start();
            }

            public bool IsDispatchRequired => Thread.CurrentThread != thread;

            public bool Dispatch(Action action)
            {
                queue.Add(action);
                return true;
            }

            public bool DispatchDelayed(TimeSpan delay, Action action)
            {
                Task.Delay(delay).ContinueWith(_ => Dispatch(action));
                return true;
            }

            public IDispatcherTimer CreateTimer() => new UiTimer(this);

            public void Invoke(Action action)
            {
                var done = new TaskCompletionSource();
                Dispatch(() =>
                {
                    try { action(); done.SetResult(); }
                    catch (Exception e) { done.SetException(e); }
                });
                done.Task.GetAwaiter().GetResult();
            }
        }

        class UiContext : SynchronizationContext
        {
            readonly UiDispatcher dispatcher;
            public UiContext(UiDispatcher dispatcher) { this.dispatcher = dispatcher; }
            public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (dispatcher.IsDispatchRequired) dispatcher.Invoke(() => d(state));
                else d(state);
            }
        }

        class UiDispatcherProvider : IDispatcherProvider
        {
            public IDispatcher GetForCurrentThread() => UiDispatcher.Instance;
        }

        class UiTimer : IDispatcherTimer
        {
            readonly UiDispatcher dispatcher;
            Timer timer;
            public UiTimer(UiDispatcher dispatcher) { this.dispatcher = dispatcher; }
            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => timer != null;
            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                timer = new Timer(_ => dispatcher.Dispatch(() =>
                {
                    if (!IsRepeating) Stop();
                    Tick?.Invoke(this, EventArgs.Empty);
                }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        class StandInFileSystem : IFileSystem
        {
            readonly string packageFolder;

            public StandInFileSystem(string dataFolder, string packageFolder)
            {
                AppDataDirectory = Path.Combine(dataFolder, "AppData");
                CacheDirectory = Path.Combine(dataFolder, "Cache");
                this.packageFolder = packageFolder;
                Directory.CreateDirectory(AppDataDirectory);
                Directory.CreateDirectory(CacheDirectory);
            }

            public string CacheDirectory { get; }
            public string AppDataDirectory { get; }

            public Task<Stream> OpenAppPackageFileAsync(string filename) =>
                Task.FromResult<Stream>(File.OpenRead(Path.Combine(packageFolder, filename)));

            public Task<bool> AppPackageFileExistsAsync(string filename) =>
                Task.FromResult(File.Exists(Path.Combine(packageFolder, filename)));
        }

        class StandInConnectivity : IConnectivity
        {
            bool on = true;

            public bool On
            {
                get => on;
                set
                {
                    on = value;
                    ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
                }
            }

            public IEnumerable<ConnectionProfile> ConnectionProfiles => on ? new[] { ConnectionProfile.WiFi } : Array.Empty<ConnectionProfile>();
            public NetworkAccess NetworkAccess => on ? NetworkAccess.Internet : NetworkAccess.None;
            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
        }

        class StandInAppInfo : IAppInfo
        {
            public string PackageName => "com.lorraro.standin";
            public string Name => "LorraRo Stand-in";
            public string VersionString => "3.1.2";
            public Version Version => new Version(3, 1, 2);
            public string BuildString => "312";
            public void ShowSettingsUI() { }
            public AppTheme RequestedTheme => AppTheme.Light;
            public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
            public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
        }

        class StandInBrowser : IBrowser
        {
            public readonly List<Uri> Opened = new List<Uri>();

            public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
            {
                lock (Opened)
                    Opened.Add(uri);
                return Task.FromResult(true);
            }
        }

        class StandInDisplay : IDeviceDisplay
        {
            DisplayInfo info = new DisplayInfo(1080, 2400, 2.5, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

            public void Set(double width, double height)
            {
                info = new DisplayInfo(width, height, info.Density, width < height ? DisplayOrientation.Portrait : DisplayOrientation.Landscape, DisplayRotation.Rotation0);
                MainDisplayInfoChanged?.Invoke(this, new DisplayInfoChangedEventArgs(info));
            }

            public bool KeepScreenOn { get; set; }
            public DisplayInfo MainDisplayInfo => info;
            public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
        }
    }
}

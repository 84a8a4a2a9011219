// Stands in for the Android head and Xamarin.Forms' platform: main thread, platform services, device services.
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Metrics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Torravio.Skladnik.Host
{
    // The one UI thread: a queue of work items; counts what is still pending so the host knows when the app is idle.
    sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
        public Thread Owner;
        int queued, ops, pending;
        long lastBusy = Environment.TickCount64;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref queued);
            lastBusy = Environment.TickCount64;
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Owner) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
            done.Wait();
            if (error != null) throw error;
        }

        public override SynchronizationContext CreateCopy() => this;
        // async void methods (event handlers, commands) count as pending work until they end.
        public override void OperationStarted() => Interlocked.Increment(ref ops);
        public override void OperationCompleted() => Interlocked.Decrement(ref ops);
        // Timers and HTTP requests still to finish.
        public void Pending(int n) { Interlocked.Add(ref pending, n); lastBusy = Environment.TickCount64; }

        public void Run()
        {
            Owner = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var (d, state) in queue.GetConsumingEnumerable())
            {
                try { d(state); }
                catch (Exception e) { Program.Error(e); }
                finally { lastBusy = Environment.TickCount64; Interlocked.Decrement(ref queued); }
            }
        }

        // Idle: nothing queued, no async void running, nothing pending, for quietMs; gives up after maxMs.
        public void WaitIdle(int quietMs = 1000, int maxMs = 30000)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < maxMs)
            {
                if (queued == 0 && ops <= 0 && pending <= 0 && Environment.TickCount64 - lastBusy >= quietMs) return;
                if (queued != 0 || ops > 0 || pending > 0) lastBusy = Math.Max(lastBusy, Environment.TickCount64);
                Thread.Sleep(25);
            }
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;
        readonly MeterListener http = new();

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
            // HttpClient's active-requests counter: the app awaits the server off the main queue.
            http.InstrumentPublished = (i, l) => { if (i.Meter.Name == "System.Net.Http" && i.Name == "http.client.active_requests") l.EnableMeasurementEvents(i); };
            http.SetMeasurementEventCallback<long>((i, n, tags, state) => loop.Pending((int)n));
            http.Start();
        }
        public bool IsInvokeRequired => Thread.CurrentThread != loop.Owner;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light, unlike Android, which reports Dark when the device is in night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new LoopTicker(loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium or NamedSize.Subtitle => 16,
            NamedSize.Large or NamedSize.Header => 20, NamedSize.Title => 24, _ => 14
        };
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => await new HttpClient().GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws, unlike Android, which returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// Only prints the address, where Android would start an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Program.Out($"OPEN {uri}");
        public void QuitApplication() => Environment.Exit(0);
        /// <summary>
        /// Every native view measures 100 by 20, whatever its content or constraints, unlike
        /// Android, which measures the real view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        // Callbacks run on the main thread, again while they return true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            loop.Pending(1);
            Timer t = null;
            t = new Timer(_ => loop.Post(_ =>
            {
                bool again = false;
                try { again = callback(); }
                finally
                {
                    if (again) t.Change(interval, Timeout.InfiniteTimeSpan);
                    else { t.Dispose(); loop.Pending(-1); }
                }
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    // Animation frames, posted to the main thread.
    sealed class LoopTicker : Ticker
    {
        readonly MainLoop loop;
        Timer timer;
        public LoopTicker(MainLoop loop) => this.loop = loop;
        /// <summary>
        /// Frames come every 16 ms from a timer, not from the display's frame callbacks as on
        /// Android.
        /// </summary>
        protected override void EnableTimer() => timer ??= new Timer(_ => loop.Post(_ => SendSignals(), null), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    // The system styles a platform provides (Device.Styles keys).
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            // Each style has no setters, so it changes nothing, unlike Android's, which carry the
            // theme's text size and colour.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }

    // The handheld's barcode reader: `scan CODE` raises BarcodeRead on the main thread.
    sealed class BarcodeReader : IBarcodeReaderService
    {
        public event BarcodeReaDelegate BarcodeRead;
        public void Resume() { }
        public void Pause() { }
        public void Scan(string code) => BarcodeRead?.Invoke(new Barcode { Code = code });
    }

    sealed class Beeper : IBeeping
    {
        public void Beep(int number = 1, bool warning = false) => Program.Out($"BEEP x{number}{(warning ? " warning" : "")}");
    }
}

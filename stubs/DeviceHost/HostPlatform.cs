// Stand-in for the phone's Xamarin.Forms platform: one main thread that runs posted work and
// timers, named sizes, system resources and an Application.Properties store kept in a file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceHost
{
    public class HostPlatform : IPlatformServices, ISystemResourcesProvider, IDeserializer
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread mainThread;
        readonly string strPropertiesFile;

        /// <summary>
        /// Raised on the main thread after each piece of work, so the phone can follow the screen.
        /// </summary>
        public event Action WorkDone;

        /// <summary>
        /// An exception that escaped the app's code on the main thread: on a phone the app crashes.
        /// </summary>
        public event Action<Exception> Crashed;

        public HostPlatform(string strDataDir)
        {
            strPropertiesFile = Path.Combine(strDataDir, "properties.json");
            mainThread = new Thread(trRunLoop) { IsBackground = true, Name = "main" };
            mainThread.Start();
        }

        void trRunLoop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
            foreach (Action work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    Crashed?.Invoke(ex);
                }
                WorkDone?.Invoke();
            }
        }

        public void Stop()
        {
            queue.CompleteAdding();
        }

        /// <summary>
        /// Runs the function on the main thread and waits for it.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (!IsInvokeRequired)
            {
                return func();
            }
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task.GetAwaiter().GetResult();
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        /// <summary>
        /// Always Light, while a phone reports the theme the user has chosen.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (!queue.IsAddingCompleted)
            {
                try
                {
                    queue.Add(action);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// How many of the app's timers are running.
        /// </summary>
        public int RunningTimers => intRunningTimers;
        int intRunningTimers;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            Interlocked.Increment(ref intRunningTimers);
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                    Interlocked.Decrement(ref intRunningTimers);
                }
                else
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker() => new HostTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        /// <summary>
        /// Fixed sizes whatever useOldSizes says, while the Android platform returns another set
        /// when it is true.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return await new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws, where a phone hands out the app's isolated storage.
            throw new NotSupportedException("No isolated storage on the device host.");
        }

        public void OpenUriAction(Uri uri)
        {
            // Only printed; a phone passes the URI to another app, such as the browser.
            Console.WriteLine("[phone] open " + uri);
        }

        public void QuitApplication()
        {
            Stop();
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 0 by 0, unlike on a phone, which measures the native control.
            return new SizeRequest(new Size(0, 0));
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            if (File.Exists(strPropertiesFile))
            {
                // Newtonsoft returns numbers as long or double and nested objects as JObject, so
                // stored values can change type across a restart, which the phone's own store
                // avoids.
                dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(strPropertiesFile));
            }
            return Task.FromResult(dict);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(strPropertiesFile, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }

        class MainThreadContext : SynchronizationContext
        {
            readonly HostPlatform platform;

            public MainThreadContext(HostPlatform platform)
            {
                this.platform = platform;
            }

            public override void Post(SendOrPostCallback d, object state) => platform.BeginInvokeOnMainThread(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => platform.Invoke(() => { d(state); return 0; });

            public override SynchronizationContext CreateCopy() => this;
        }

        class HostTicker : Ticker
        {
            readonly HostPlatform platform;
            Timer timer;

            public HostTicker(HostPlatform platform)
            {
                this.platform = platform;
            }

            protected override void EnableTimer()
            {
                // Ticks on a fixed 16 ms timer, not in step with the screen's frames as on a
                // phone.
                timer = new Timer(_ => platform.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}

// Part of the device stand-in (see Program.cs): the platform services Xamarin.Forms asks a host
// for, the one thread that runs the app, and the storage behind Application.Properties.
using System.Collections.Concurrent;
using System.Diagnostics.Tracing;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CynoRex.Device;

/// <summary>
/// The app's one thread: async continuations, timers and BeginInvokeOnMainThread all queue here.
/// </summary>
public sealed class MainLoop : SynchronizationContext
{
    private readonly BlockingCollection<Action> _queue = new();
    private readonly Thread _thread = Thread.CurrentThread;
    private static readonly HttpRequestCounter Requests = new();
    private int _operations;

    /// <summary>
    /// True while the app waits for the user (a dialog, the scanner), not for its own work.
    /// </summary>
    public Func<bool> IsWaitingForUser { get; set; } = () => false;

    /// <summary>
    /// Counts the app's async void methods under way (event handlers, commands, OnAppearing).
    /// </summary>
    public override void OperationStarted() => Interlocked.Increment(ref _operations);

    public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

    public bool IsMainThread => Thread.CurrentThread == _thread;

    public void Invoke(Action action) => _queue.Add(action);

    public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsMainThread)
            d(state);
        else
        {
            using var done = new ManualResetEventSlim();
            _queue.Add(() => { d(state); done.Set(); });
            done.Wait();
        }
    }

    /// <summary>
    /// Runs queued work until the app is idle: nothing queued, no HTTP request out, and no
    /// handler under way unless it waits for the user; a handler that stays quiet for seconds
    /// (a long delay) counts as idle too.
    /// </summary>
    public void RunUntilIdle()
    {
        while (true)
        {
            var working = Volatile.Read(ref _operations) > 0 && !IsWaitingForUser();
            var quiet = Requests.InFlight > 0 ? 5000 : working ? 3000 : 100;
            if (_queue.TryTake(out var action, quiet))
                Run(action);
            else if (Requests.InFlight == 0)
                return;
        }
    }

    /// <summary>
    /// Runs queued work until the given item arrives from another thread.
    /// </summary>
    public T RunUntil<T>(BlockingCollection<T> input)
    {
        while (true)
        {
            if (input.TryTake(out var item))
                return item;
            if (_queue.TryTake(out var action, 50))
                Run(action);
        }
    }

    private static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.WriteLine($"!! the app threw: {e}");
        }
    }

    /// <summary>
    /// Counts the HTTP requests under way, from HttpClient's own telemetry (a request's start is
    /// written on the thread that sends it), so the app is not taken for idle while it waits.
    /// </summary>
    private sealed class HttpRequestCounter : EventListener
    {
        private int _inFlight;

        public int InFlight => Volatile.Read(ref _inFlight);

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart")
                Interlocked.Increment(ref _inFlight);
            else if (e.EventName == "RequestStop")
                Interlocked.Decrement(ref _inFlight);
        }
    }
}

public sealed class PlatformServices : IPlatformServices, ISystemResourcesProvider
{
    private readonly MainLoop _loop;

    public PlatformServices(MainLoop loop) => _loop = loop;

    public bool IsInvokeRequired => !_loop.IsMainThread;
    public string RuntimePlatform => Xamarin.Forms.Device.Android;
    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    public void BeginInvokeOnMainThread(Action action) => _loop.Invoke(action);

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer timer = null;
        timer = new Timer(_ => _loop.Invoke(() =>
        {
            if (!callback())
                timer.Dispose();
        }), null, interval, interval);
    }

    public Ticker CreateTicker() => new LoopTicker(_loop);

    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

    public string GetMD5Hash(string input) => GetHash(input);

    public Color GetNamedColor(string name) => Color.Default;

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 20, NamedSize.Title => 24, _ => 16
    };

    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
        new(new Size(100, 20));

    public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
        await new HttpClient().GetStreamAsync(uri, cancellationToken);

    public IIsolatedStorageFile GetUserStoreForApplication() =>
        throw new NotSupportedException("Application.Properties is kept by the device's IDeserializer");

    public void OpenUriAction(Uri uri) => Console.WriteLine($"(the device would open {uri})");

    public void QuitApplication() => Environment.Exit(0);

    public IResourceDictionary GetSystemResources() => new ResourceDictionary();

    private sealed class LoopTicker : Ticker
    {
        private readonly MainLoop _loop;
        private Timer _timer;

        public LoopTicker(MainLoop loop) => _loop = loop;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => _loop.Invoke(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }
}

/// <summary>
/// Keeps Application.Properties in a JSON file of the device's per-user storage folder, so what
/// the app saves survives a restart.
/// </summary>
public sealed class PropertiesFile : IDeserializer
{
    private readonly string _path;

    public PropertiesFile(string folder)
    {
        Directory.CreateDirectory(folder);
        _path = Path.Combine(folder, "PropertyStore.json");
    }

    public Task<IDictionary<string, object>> DeserializePropertiesAsync()
    {
        IDictionary<string, object> properties = new Dictionary<string, object>();
        if (File.Exists(_path))
            foreach (var (key, value) in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)))
                properties[key] = value;
        return Task.FromResult(properties);
    }

    public Task SerializePropertiesAsync(IDictionary<string, object> properties)
    {
        File.WriteAllText(_path, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
        return Task.CompletedTask;
    }
}

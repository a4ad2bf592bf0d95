// Stand-in for the phone platform (Xamarin.Forms' Android and iOS part), which can't run here. It
// runs the app on one main thread, does the platform's part for Xamarin.Forms core (enabled
// elements, pages appearing, alerts answered with their cancel button) and reads the current page
// as text. It draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FluMapTracker;
using Lottie.Forms;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Host
{
    /// <summary>
    /// The main thread's queue. Counts async void operations, so that running until idle also waits
    /// for their awaited work; an exception escaping one comes out of RunUntilIdle as a crash would.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        private readonly Queue<Action> _queue = new Queue<Action>();
        private int _operations;

        public Thread Thread { get; } = Thread.CurrentThread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_queue)
            {
                _queue.Enqueue(() => d(state));
                Monitor.Pulse(_queue);
            }
        }

        public override void OperationStarted()
        {
            lock (_queue) _operations++;
        }

        public override void OperationCompleted()
        {
            lock (_queue)
            {
                _operations--;
                Monitor.Pulse(_queue);
            }
        }

        public void RunUntilIdle()
        {
            while (true)
            {
                Action next;
                lock (_queue)
                {
                    while (_queue.Count == 0)
                    {
                        if (_operations == 0) return;
                        Monitor.Wait(_queue);
                    }

                    next = _queue.Dequeue();
                }

                next();
            }
        }
    }

    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread _mainThread;

        public PlatformServices(MainThread mainThread)
        {
            _mainThread = mainThread;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _mainThread.Thread;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public string RuntimePlatform => "Host";

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(_ => action(), null);

        /// <summary>
        /// Returns no ticker, whereas the Android and iOS platforms return one that drives
        /// Xamarin.Forms animations.
        /// </summary>
        public Ticker CreateTicker() => null;

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// Both hash methods return the input unchanged, whereas the device platforms return a hash
        /// of it.
        /// </summary>
        public string GetHash(string input) => input;

        public string GetMD5Hash(string input) => input;

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Gives 10 plus the enum's number rather than the device's font size for that name.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 10 + (int)size;

        /// <summary>
        /// Gives an empty size request instead of measuring a native view as the device platforms
        /// do.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Does nothing, whereas a device opens the URI in another app.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Never calls the callback, unlike Device.StartTimer on a device, which calls it after
        /// each interval until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public static class Phone
    {
        private static readonly object AlertSubscriber = new object();

        public static MainThread MainThread { get; private set; }

        public static App App { get; private set; }

        public static List<string> Alerts { get; } = new List<string>();

        public static NavigationPage NavigationPage => (NavigationPage)App.MainPage;

        public static Page CurrentPage => NavigationPage.CurrentPage;

        /// <summary>
        /// Starts the app on a new device: connected, location permission granted, no position fix.
        /// </summary>
        public static App Start()
        {
            MainThread = new MainThread();
            Device.PlatformServices = new PlatformServices(MainThread);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            CrossConnectivity.Current.IsConnected = true;
            CrossPermissions.Current.Answer = PermissionStatus.Granted;
            CrossGeolocator.Current.Fix = null;
            CrossGeolocator.Current.Failure = null;
            Alerts.Clear();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add(alert.Title);
                Console.WriteLine($"ALERT {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });

            Run(() => App = new App());
            foreach (var element in Descendants(App)) Enable(element);
            App.DescendantAdded += (sender, e) => Enable(e.Element);
            NavigationPage.Pushed += (sender, e) =>
            {
                var stack = NavigationPage.Navigation.NavigationStack;
                ((IPageController)stack[stack.Count - 2]).SendDisappearing();
                ((IPageController)e.Page).SendAppearing();
            };
            NavigationPage.Popped += (sender, e) =>
            {
                ((IPageController)e.Page).SendDisappearing();
                ((IPageController)CurrentPage).SendAppearing();
            };
            Run(((IPageController)NavigationPage).SendAppearing);
            return App;
        }

        /// <summary>
        /// Runs the action with the main-thread loop as its context, then runs until idle.
        /// </summary>
        public static void Run(Action action)
        {
            SynchronizationContext.SetSynchronizationContext(MainThread);
            action();
            MainThread.RunUntilIdle();
        }

        /// <summary>
        /// Taps the toolbar item or button with this text, or goes back on "back".
        /// </summary>
        public static void Input(string line) => Run(() =>
        {
            var page = CurrentPage;
            if (line == "back")
                page.Navigation.PopAsync();
            else if (page.ToolbarItems.FirstOrDefault(i => i.Text == line) is ToolbarItem item)
                ((IMenuItemController)item).Activate();
            else if (Descendants(page).OfType<Button>().FirstOrDefault(b => b.Text == line) is Button button)
                ((IButtonController)button).SendClicked();
            else
                Console.WriteLine($"nothing to tap: {line}");
        });

        public static string Screen()
        {
            var page = CurrentPage;
            var screen = new StringBuilder($"== {page.GetType().Name}: {page.Title}\n");
            foreach (var item in page.ToolbarItems) screen.AppendLine($"[{item.Text}] (toolbar)");
            foreach (var element in Descendants(page))
            {
                switch (element)
                {
                    case Label label:
                        screen.AppendLine(label.Text);
                        break;
                    case Button button:
                        screen.AppendLine($"[{button.Text}]");
                        break;
                    case ListView list:
                        foreach (var row in list.ItemsSource ?? new object[0])
                        {
                            var cell = (TextCell)list.ItemTemplate.CreateContent();
                            cell.BindingContext = row;
                            screen.AppendLine($"{cell.Text} | {cell.Detail}");
                        }
                        break;
                    case Map map:
                        var region = map.VisibleRegion;
                        if (region != null) screen.AppendLine(FormattableString.Invariant($"map centred at {region.Center.Latitude}, {region.Center.Longitude}, radius {region.Radius.Meters} m{(map.IsShowingUser ? ", showing the user" : "")}"));
                        foreach (var pin in map.Pins) screen.AppendLine(FormattableString.Invariant($"pin {pin.Label} at {pin.Position.Latitude}, {pin.Position.Longitude}"));
                        break;
                    case AnimationView animation:
                        screen.AppendLine($"(animation {animation.Animation})");
                        break;
                }
            }

            return screen.ToString();
        }

        public static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        private static void Enable(Element element)
        {
            if (element is VisualElement visualElement) visualElement.IsPlatformEnabled = true;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Arguments: the device's position, LAT LON; without them it has no fix. Each input line is a tap.
        /// </summary>
        public static void Main(string[] args)
        {
            Phone.Start();
            if (args.Length == 2)
            {
                CrossGeolocator.Current.Fix = new Plugin.Geolocator.Abstractions.Position
                {
                    Latitude = double.Parse(args[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(args[1], CultureInfo.InvariantCulture)
                };
            }

            Console.Write(Phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Phone.Input(line);
                Console.Write(Phone.Screen());
            }
        }
    }
}

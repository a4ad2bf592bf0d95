using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Flutrack;
using FluMapTracker.Controls;
using FluMapTracker.ViewModels;
using FluMapTracker.Views;
using Host;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FluMapTracker.Tests
{
    /// <summary>
    /// Each test starts the app in the host, with a flutrack stand-in over two reports of the last
    /// week and one older, which must not show.
    /// </summary>
    public class JobTests : IDisposable
    {
        private static readonly Position Device = new Position(40.7, -74.0);
        /// <summary>
        /// Expected pins, in file order: the one-day and three-day-old reports; the eight-day-old
        /// report must not appear.
        /// </summary>
        private static readonly (string, Position)[] RecentFlu =
            { ("with flu", new Position(40.7128, -74.006)), ("with flu", new Position(40.72, -73.99)) };

        private readonly string _reportsFile = Path.GetTempFileName();
        private readonly FlutrackServer _server;

        public JobTests()
        {
            // Dates count back in whole days of 86400 seconds: one, three and eight days ago, so
            // only the first two fall within a seven-day window.
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            File.WriteAllText(_reportsFile,
                $"[{Report("40.7128", "-74.006", now - 86400)},{Report("40.72", "-73.99", now - 3 * 86400)},{Report("35.6762", "139.6503", now - 8 * 86400)}]");
            // Port 0 lets the system pick a free port, which is read back through Port to build
            // the proxy address.
            _server = new FlutrackServer(_reportsFile, 0);
            HttpClient.DefaultProxy = new WebProxy($"http://127.0.0.1:{_server.Port}");
            // Phone.Start resets connection, permission answer, fix, failure and the alert list,
            // so no test sees state left by another.
            Phone.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            File.Delete(_reportsFile);
        }

        /// <summary>
        /// Latitude and longitude are written as JSON strings to match FluMap's string properties,
        /// while tweet_date is a number the server compares in unix seconds.
        /// </summary>
        private static string Report(string latitude, string longitude, long tweetDate) =>
            $"{{\"user_name\":\"u\",\"tweet_text\":\"flu\",\"latitude\":\"{latitude}\",\"longitude\":\"{longitude}\",\"tweet_date\":{tweetDate},\"aggravation\":\"0\"}}";

        private static void GiveDevicePosition() =>
            CrossGeolocator.Current.Fix = new Plugin.Geolocator.Abstractions.Position { Latitude = Device.Latitude, Longitude = Device.Longitude };

        /// <summary>
        /// Pushes the named page from the current one without a tap; running inside Phone.Run lets
        /// the awaited navigation finish before the test goes on.
        /// </summary>
        private static void NavigateFromCurrentPage(string name) =>
            Phone.Run(() => new PageNavigationService(Phone.CurrentPage).NavigateAsync(name));

        [Fact]
        public void StartShowsHomePageInNavigationPage()
        {
            var navigationPage = Assert.IsType<NavigationPage>(Phone.App.MainPage);
            var home = Assert.IsType<HomePage>(navigationPage.CurrentPage);
            Assert.IsType<HomePageViewModel>(home.BindingContext);
            Assert.False(NavigationPage.GetHasNavigationBar(home));
            var button = Assert.Single(Phone.Descendants(home).OfType<Button>());
            Assert.Equal("Locate All Twitted Flu", button.Text);
            Assert.IsType<DelegateCommand>(button.Command);
            Assert.Contains("Flu Map Tracker\nMonitoring Influenza Outbreaks (1 week) using Twitter\n", Phone.Screen());
        }

        [Fact]
        public void LocateFluPushesFluLocationsPageOnlyWhenConnected()
        {
            GiveDevicePosition();
            CrossConnectivity.Current.IsConnected = false;
            Phone.Input("Locate All Twitted Flu");
            Assert.Equal(new[] { "CHECKING CONNECTION..." }, Phone.Alerts);
            Assert.IsType<HomePage>(Phone.CurrentPage);

            CrossConnectivity.Current.IsConnected = true;
            Phone.Input("Locate All Twitted Flu");
            Assert.IsType<FluLocationsPage>(Phone.CurrentPage);
        }

        [Fact]
        public void FluMapCentresOnDeviceWithPinAtEachRecentReport()
        {
            GiveDevicePosition();
            Phone.Input("Locate All Twitted Flu");

            var map = Assert.IsType<Map>(Assert.IsType<FluLocationsPage>(Phone.CurrentPage).Content);
            Assert.Equal(Device, map.VisibleRegion.Center);
            // Half a mile: 0.5 × 1609.344 = 804.672 metres, compared to three decimal places.
            Assert.Equal(804.672, map.VisibleRegion.Radius.Meters, 3);
            Assert.True(map.IsShowingUser);
            // Position is a struct, so each tuple compares by value, and label, latitude and
            // longitude must all match in order.
            Assert.Equal(RecentFlu, map.Pins.Select(p => (p.Label, p.Position)));
            Assert.Empty(Phone.Alerts);
        }

        [Fact]
        public void FluMapWithoutPermissionPositionOrServiceBuildsNoMap()
        {
            GiveDevicePosition();
            CrossPermissions.Current.Answer = PermissionStatus.Denied;
            Phone.Input("Locate All Twitted Flu");
            Assert.Contains("(animation location.json)", Phone.Screen());
            Assert.Empty(Phone.Alerts);

            // With permission refused, the page stays pushed and shows the animation instead of a
            // map, so going back is needed before the next attempt.
            Phone.Input("back");
            CrossPermissions.Current.Answer = PermissionStatus.Granted;
            CrossGeolocator.Current.Fix = null;
            Phone.Input("Locate All Twitted Flu");
            Assert.Equal(new[] { "Uh oh" }, Phone.Alerts);
            Assert.IsType<HomePage>(Phone.CurrentPage);

            CrossGeolocator.Current.Failure = new TimeoutException();
            Phone.Input("Locate All Twitted Flu");
            Assert.Equal(new[] { "Uh oh", "Uh oh" }, Phone.Alerts);
            Assert.IsType<HomePage>(Phone.CurrentPage);

            CrossGeolocator.Current.Failure = null;
            GiveDevicePosition();
            // Stopping the server makes the request fail. Earlier alerts stay in the list because
            // Phone.Start is not called again, which is why the list grows by one title per
            // failing stage.
            _server.Stop();
            Phone.Input("Locate All Twitted Flu");
            Assert.Equal(new[] { "Uh oh", "Uh oh", "CONNECTION ISSUE" }, Phone.Alerts);
            Assert.IsType<HomePage>(Phone.CurrentPage);
        }

        [Fact]
        public void HealthBookReachedFromToolbarAndCommand()
        {
            GiveDevicePosition();
            Phone.Input("Locate All Twitted Flu");
            Phone.Input("Health Book");
            Assert.IsType<WhatToDoPage>(Phone.CurrentPage);
            Assert.StartsWith("== WhatToDoPage: How to Prepare\nHow common are flu pandemics?", Phone.Screen());

            Phone.Input("back");
            // The command runs inside Phone.Run so its navigation completes before the page is
            // checked.
            Phone.Run(() => ((FluLocationsPageViewModel)Phone.CurrentPage.BindingContext).NavigateBookCommand.Execute(null));
            Assert.IsType<WhatToDoPage>(Phone.CurrentPage);
        }

        [Fact]
        public void WorldMapShowsReportsAndDeviceThenFluLocations()
        {
            GiveDevicePosition();
            NavigateFromCurrentPage("MapPage");

            var viewModel = Assert.IsType<MapPageViewModel>(Phone.CurrentPage.BindingContext);
            // Only the two recent reports reach the view model, identified here by their latitude
            // strings.
            Assert.Equal(new[] { "40.7128", "40.72" }, viewModel.ObservableFluMapResults.Select(r => r.Latitude));
            var map = Assert.IsType<BindableMap>(((ContentPage)Phone.CurrentPage).Content);
            Assert.Equal(new[] { ("You are here", Device) }, map.Pins.Select(p => (p.Label, p.Position)));
            Assert.Equal(Device, map.VisibleRegion.Center);

            Phone.Input("Show Flu Locations");
            Assert.IsType<FluLocationsPage>(Phone.CurrentPage);
        }

        [Fact]
        public void WorldMapGoesBackWhenServiceFails()
        {
            _server.Stop();
            NavigateFromCurrentPage("MapPage");
            Assert.Contains("CONNECTION ISSUE", Phone.Alerts);
            Assert.IsType<HomePage>(Phone.CurrentPage);
        }

        [Fact]
        public void ReportListShowsLatitudeAndLongitudeOfEachRecentReport()
        {
            NavigateFromCurrentPage("TestApi");
            // The page title is empty, so the header ends in ": ". Each row is a TextCell's Text
            // and Detail, here latitude then longitude.
            Assert.Equal("== TestApi: \n40.7128 | -74.006\n40.72 | -73.99\n", Phone.Screen());

            Phone.Input("back");
            _server.Stop();
            NavigateFromCurrentPage("TestApi");
            Assert.Equal(new[] { "CONNECTION ISSUE" }, Phone.Alerts);
            Assert.Equal("== TestApi: \n", Phone.Screen());
        }
    }
}

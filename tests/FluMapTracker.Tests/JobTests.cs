using System.Linq;
using FluMapTracker.ViewModels;
using FluMapTracker.Views;
using Host;
using Prism.Commands;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FluMapTracker.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartShowsHomePageInNavigationPage()
        {
            var app = Phone.Start();

            var navigationPage = Assert.IsType<NavigationPage>(app.MainPage);
            var home = Assert.IsType<HomePage>(navigationPage.CurrentPage);
            Assert.IsType<HomePageViewModel>(home.BindingContext);
            Assert.False(NavigationPage.GetHasNavigationBar(home));
            var button = Assert.Single(Phone.Descendants(home).OfType<Button>());
            Assert.Equal("Locate All Twitted Flu", button.Text);
            Assert.IsType<DelegateCommand>(button.Command);
            Assert.Contains("Flu Map Tracker\nMonitoring Influenza Outbreaks (1 week) using Twitter\n", Phone.Screen());
        }
    }
}

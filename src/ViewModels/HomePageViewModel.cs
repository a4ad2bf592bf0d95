/*
 * Gates the move from the home page to the flu locations page on network connectivity. The command
 * asks the connectivity plugin first and navigates only when a connection is reported.
 */
using System;
using System.Threading.Tasks;
using FluMapTracker.Infrastructure;
using Plugin.Connectivity;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace FluMapTracker.ViewModels
{
    public class HomePageViewModel : CustomViewModelBase
    {
        private readonly IPageDialogService _pageDialogService;
        public DelegateCommand LocateFluCommand => new DelegateCommand(async () => { await LocateFlu(); });

        private async Task LocateFlu()
        {
            // With no connection the user gets an alert and the method returns, so the page never
            // changes.
            if(!CrossConnectivity.Current.IsConnected)
            {
                await _pageDialogService.DisplayAlertAsync("CHECKING CONNECTION...", "Please check your Wifi connection or your mobile data. Then try again.", "OK");
                return;
            }

            await NavigationService.NavigateAsync("FluLocationsPage");
        }

        public HomePageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
        }
    }
}

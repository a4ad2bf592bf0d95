/*
 * Drives the map page by loading flu map records from the flu service into a bindable collection
 * and placing a pin at the device's current location. Prism calls OnNavigatingTo before
 * OnNavigatedTo, so the data fetch starts first and the location lookup follows once the page is
 * shown. Both paths report failures with a dialog, and some of them pop back to the previous page.
 * The bindable properties raise change notifications through SetProperty, so the view refreshes
 * when they are replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FluMapTracker.Infrastructure;
using FluMapTracker.Models;
using FluMapTracker.Services;
using FluMapTracker.Utilities;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = Xamarin.Forms.Maps.Position;

namespace FluMapTracker.ViewModels
{
    public class MapPageViewModel : CustomViewModelBase
    {
        private Position _myPosition;
        private readonly IPageDialogService _pageDialogService;

        public Position MyPosition
        {
            get => _myPosition;
            set => SetProperty(ref _myPosition, value);
        }

        public ObservableCollection<Position> Positions { get; } = new ObservableCollection<Position>();

        /// <summary>
        /// Pins are added to this same instance, while replacing it through the setter tells the
        /// view about a new collection.
        /// </summary>
        private ObservableCollection<Pin> _pinCollection = new ObservableCollection<Pin>();

        public ObservableCollection<Pin> PinCollection
        {
            get => _pinCollection;
            set => SetProperty(ref _pinCollection, value);
        }

        private ObservableCollection<FluMap> _observableFluMapResults;

        public ObservableCollection<FluMap> ObservableFluMapResults
        {
            get => _observableFluMapResults;
            set => SetProperty(ref _observableFluMapResults, value);
        }

        private readonly FluService _fluService = new FluService();

        #region Commands

        public DelegateCommand CheckApiCommand => new DelegateCommand(async () => { await CheckApiAsync(); });

        private async Task CheckApiAsync()
        {
            try
            {
                var fluMapResults = await _fluService.GetFluMapAsync();

                // A fresh collection replaces the old one, so the view sees one property change
                // rather than one per item.
                ObservableFluMapResults = new ObservableCollection<FluMap>(fluMapResults);
            }
            catch (Exception exception)
            {
                // Only an exception with a non-empty message triggers the alert and the step back;
                // any other failure leaves the page open with its previous results.
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("CONNECTION ISSUE", "It seems like you have poor internet connections. Please try again.", "OK");
                    // One pop, through Prism navigation, leaves the map page.
                    await NavigationService.GoBackAsync();
                }
            }
        }

        public DelegateCommand ShowFluLocationsCommand => new DelegateCommand(async () => { await ShowFluLocations(); });

        private async Task ShowFluLocations()
        {
            await NavigationService.NavigateAsync("FluLocationsPage");
        }

        #endregion

        public MapPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
        }

        public override async void OnNavigatingTo(NavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            await CheckApiAsync();
        }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                var access = await GeolocatorUtility.CheckPermissions(Permission.Location);

                // Without location permission the method stops quietly, with no alert and no pin.
                if (!access) return;

                var myPosition = await CrossGeolocator.Current.GetPositionAsync();
                
                // A null position counts as a failure: the user is alerted and taken back to the
                // previous page.
                if (myPosition == null)
                {
                    await _pageDialogService.DisplayAlertAsync("Uh oh", "Something went wrong, but don't worry we captured for analysis! Thanks.", "OK");
                    await NavigationService.GoBackAsync();
                    return;
                }

                MyPosition = new Position(myPosition.Latitude, myPosition.Longitude);
            }
            catch (Exception exception)
            {
                // Any exception from the permission check or the lookup is shown with its own
                // message, and no pin is added.
                await _pageDialogService.DisplayAlertAsync("Uh oh", exception.Message, "OK");
                return;
            }

            // This is reached only after a position was stored, and each such visit adds another
            // pin because the collection is never cleared here.
            PinCollection.Add(new Pin
            {
                Position = MyPosition,
                Type = PinType.Generic,
                Label = "You are here"
            });
        }
    }
}

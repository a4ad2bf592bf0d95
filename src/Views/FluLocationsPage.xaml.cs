/*
 * Shows flu reports as pins on a map around the device's position. When the page appears,
 * OnAppearing checks location permission and reads the position. It then fetches reports through
 * CheckApiAsync and adds one pin per report. CheckApiAsync stores the results in
 * ObservableFluMapResults, which the pin loop reads, so the fetch must finish first. A missing
 * position or failed fetch shows an alert and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using FluMapTracker.Models;
using FluMapTracker.Services;
using FluMapTracker.Utilities;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace FluMapTracker.Views
{
    public partial class FluLocationsPage : ContentPage
    {
        /// <summary>
        /// Setting replaces the whole collection and raises a change notification; each fetch
        /// assigns a new collection instead of editing the old one.
        /// </summary>
        public ObservableCollection<FluMap> ObservableFluMapResults
        {
            get => _observableFluMapResults;
            set
            { 
                _observableFluMapResults = value;
                OnPropertyChanged(nameof(ObservableFluMapResults));
            }
        }

        private ObservableCollection<FluMap> _observableFluMapResults;
        private readonly FluService _fluService = new FluService();

        public FluLocationsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Service exceptions propagate to OnAppearing's catch; until this completes,
        /// ObservableFluMapResults stays null.
        /// </summary>
        private async Task CheckApiAsync()
        {
            var fluMapResults = await _fluService.GetFluMapAsync();
            ObservableFluMapResults = new ObservableCollection<FluMap>(fluMapResults);
        }

        /// <summary>
        /// Runs on every appearance, so each visit repeats the permission check, fetch and map
        /// build.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var hasPermission = await GeolocatorUtility.CheckPermissions(Permission.Location);

            // Without permission the page keeps its XAML content and no map is built.
            if (!hasPermission)
            {
                return;
            }

            Position myPosition;

            try
            {
                myPosition = await CrossGeolocator.Current.GetPositionAsync();
            }
            catch (Exception)
            {
                // Any geolocator exception becomes null so the single check below covers both
                // failures.
                myPosition = null;
            }

            // A failed lookup or a null position shows an alert and pops the page before any map is
            // built.
            if (myPosition == null)
            {
                await DisplayAlert("Uh oh", "Something went wrong, but don't worry we captured for analysis! Thanks.", "OK");
                await Navigation.PopAsync();
                return;
            }
            
            var map = new Map(MapSpan.FromCenterAndRadius(
                new Xamarin.Forms.Maps.Position(myPosition.Latitude, myPosition.Longitude), Xamarin.Forms.Maps.Distance.FromMiles(0.5)))
            {
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            try
            {
                await CheckApiAsync();
            }
            catch (Exception e)
            {
                if (!String.IsNullOrEmpty(e.Message))
                {
                    await DisplayAlert("CONNECTION ISSUE", "It seems like you have poor internet connections. Please try again.", "OK");
                    await Navigation.PopAsync();
                }
                // No map without reports; an empty message skips the alert and pop, leaving the
                // animation.
                return;
            }

            // Coordinates arrive as strings and are parsed with the invariant culture, so "51.5"
            // reads as 51.5 even where a comma is the decimal separator.
            foreach (var result in ObservableFluMapResults)
            {
                var position = new Xamarin.Forms.Maps.Position(
                    double.Parse(result.Latitude, CultureInfo.InvariantCulture),
                    double.Parse(result.Longitude, CultureInfo.InvariantCulture));

                var pin = new Pin
                {
                    Type = PinType.Place,
                    Position = position,
                    Label = "with flu"
                };

                map.Pins.Add(pin);
            }

            // The map replaces the page content only after every pin is added.
            Content = map;
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before navigation completes.
            Navigation.PushAsync(new WhatToDoPage());
        }
    }
}

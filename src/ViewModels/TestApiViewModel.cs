/*
 * Loads flu map records from the flu service into a bindable collection as soon as navigation to
 * its page begins, so the list is ready when the page appears. Unlike the map page, a failed load
 * only shows an alert and keeps the user on the page.
 */
using System;
using System.Threading.Tasks;
using FluMapTracker.Infrastructure;
using FluMapTracker.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using FluMapTracker.Models;

namespace FluMapTracker.ViewModels
{
    public class TestApiViewModel : CustomViewModelBase
    {
        private readonly FluService _fluService = new FluService();
        private readonly IPageDialogService _pageDialogService;
        
        private ObservableCollection<FluMap> _observableFluMapResults;

        public ObservableCollection<FluMap> ObservableFluMapResults
        {
            get => _observableFluMapResults;
            set => SetProperty(ref _observableFluMapResults, value);
        }

        public DelegateCommand CheckApiCommand => new DelegateCommand(async () => { await CheckApiAsync(); });

        /// <summary>
        /// As on the map page, a failure alerts the user; the list stays as it was.
        /// </summary>
        private async Task CheckApiAsync()
        {
            try
            {
                var fluMapResults = await _fluService.GetFluMapAsync();

                // Replacing the whole collection raises a single property change, so the bound
                // view switches to the new list at once.
                ObservableFluMapResults = new ObservableCollection<FluMap>(fluMapResults);
            }
            catch (Exception)
            {
                await _pageDialogService.DisplayAlertAsync("CONNECTION ISSUE", "It seems like you have poor internet connections. Please try again.", "OK");
            }
        }

        public TestApiViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
        }

        public override async void OnNavigatingTo(NavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Starts the fetch as navigation to this page begins, before the page is shown.
            await CheckApiAsync();
        }
    }
}

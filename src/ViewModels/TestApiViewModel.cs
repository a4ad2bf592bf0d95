using System;
using System.Threading.Tasks;
using FluMapTracker.Infrastructure;
using FluMapTracker.Services;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using FluMapTracker.Models;

namespace FluMapTracker.ViewModels
{
    public class TestApiViewModel : CustomViewModelBase
    {
        private readonly FluService _fluService = new FluService();
        
        private ObservableCollection<FluMap> _observableFluMapResults;

        public ObservableCollection<FluMap> ObservableFluMapResults
        {
            get => _observableFluMapResults;
            set => SetProperty(ref _observableFluMapResults, value);
        }

        public DelegateCommand CheckApiCommand => new DelegateCommand(async () => { await CheckApiAsync(); });

        /// <summary>
        /// Unlike the map page, failures here are not caught and propagate to the caller.
        /// </summary>
        private async Task CheckApiAsync()
        {
            var fluMapResults = await _fluService.GetFluMapAsync();

            ObservableFluMapResults = new ObservableCollection<FluMap>(fluMapResults);
        }

        public TestApiViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// async void, so an exception thrown by the fetch is not observable by the navigation
        /// caller.
        /// </summary>
        public override async void OnNavigatingTo(NavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            await CheckApiAsync();
        }
    }
}

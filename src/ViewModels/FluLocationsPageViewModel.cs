/*
 * A page view model with one command that moves forward to the WhatToDoPage through the navigation
 * service it hands to its base class.
 */
using FluMapTracker.Infrastructure;
using Prism.Commands;
using Prism.Navigation;

namespace FluMapTracker.ViewModels
{
    public class FluLocationsPageViewModel : CustomViewModelBase
    {
        public DelegateCommand NavigateBookCommand => new DelegateCommand(NavigateBook);

        private void NavigateBook()
        {
            NavigationService.NavigateAsync("WhatToDoPage");
        }

        public FluLocationsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}

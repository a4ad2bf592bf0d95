/*
 * Base for view models that keep the navigation service they are built with and can react when
 * their page is navigated to; both hooks do nothing unless overridden.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace FluMapTracker.Infrastructure
{
    public class CustomViewModelBase : BindableBase, INavigationAware
    {
        protected INavigationService NavigationService { get; }

        public CustomViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
        }
    }
}

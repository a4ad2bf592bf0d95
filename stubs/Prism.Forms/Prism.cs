// Stand-in for the Prism.Forms package: the MVVM base, commands, dialogs, view-model wiring and
// page navigation by registered name that the app calls, over Xamarin.Forms' own navigation.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false, propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = (Page)bindable;
            var viewType = page.GetType();
            // Builds the view model from its single public constructor. Each INavigationService
            // parameter gets a new PageNavigationService for this page, and every other parameter
            // gets a new PageDialogService, whereas Prism resolves constructor arguments from its
            // container.
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (!(bool)newValue || viewModelType == null) return;
            var constructor = viewModelType.GetConstructors().Single();
            var arguments = constructor.GetParameters()
                .Select(p => p.ParameterType == typeof(INavigationService) ? new PageNavigationService(page) : (object)new PageDialogService())
                .ToArray();
            page.BindingContext = constructor.Invoke(arguments);
        }
    }
}

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Always true, and CanExecuteChanged is never raised; Prism's DelegateCommand also accepts
        /// a canExecute delegate and can raise the event.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _executeMethod();
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
    }

    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            Application.Current.MainPage.DisplayAlert(title, message, cancelButton);
    }
}

namespace Prism.Navigation
{
    public class NavigationParameters : Dictionary<string, object>
    {
    }

    public interface INavigationAware
    {
        void OnNavigatingTo(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);

        Task GoBackAsync();
    }

    /// <summary>
    /// Navigates from the page it is bound to, or sets the application's MainPage when bound to none.
    /// A path such as "NavigationPage/HomePage" pushes each following page into the one before it.
    /// </summary>
    public class PageNavigationService : INavigationService, IContainerRegistry
    {
        private static readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>();
        private readonly Page _page;

        public PageNavigationService(Page page)
        {
            _page = page;
        }

        public void RegisterForNavigation<TPage>() where TPage : Page => Pages[typeof(TPage).Name] = typeof(TPage);

        public async Task NavigateAsync(string name)
        {
            var parent = _page;
            foreach (var segment in name.Split('/'))
            {
                var page = (Page)Activator.CreateInstance(Pages[segment]);
                var parameters = new NavigationParameters();
                (page.BindingContext as INavigationAware)?.OnNavigatingTo(parameters);
                if (parent == null)
                    Application.Current.MainPage = page;
                else
                    await parent.Navigation.PushAsync(page);
                (page.BindingContext as INavigationAware)?.OnNavigatedTo(parameters);
                parent = page;
            }
        }

        public Task GoBackAsync() => _page.Navigation.PopAsync();
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void RegisterForNavigation<TPage>() where TPage : Page;
    }
}

namespace Prism
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication()
        {
            var navigationService = new PageNavigationService(null);
            NavigationService = navigationService;
            RegisterTypes(navigationService);
            OnInitialized();
        }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

/*
 * Registers each page for navigation by its type name, then opens the home page inside a
 * navigation page.
 */
using FluMapTracker.Views;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace FluMapTracker
{
    public partial class App : PrismApplication
    {
        protected override async void OnInitialized()
        {
            InitializeComponent();

            // Because App is an async void method, the caller regains control at this await,
            // before navigation finishes. The path creates the NavigationPage first and then puts
            // HomePage inside it, so later pages are pushed onto that stack.
            await NavigationService.NavigateAsync("NavigationPage/HomePage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<HomePage>();
            containerRegistry.RegisterForNavigation<FluLocationsPage>();
            containerRegistry.RegisterForNavigation<WhatToDoPage>();
            containerRegistry.RegisterForNavigation<MapPage>();
            containerRegistry.RegisterForNavigation<TestApi>();
        }
    }
}

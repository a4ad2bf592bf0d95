/*
 * Page code-behind that loads its XAML layout and sets its navigation back-button title.
 */
using Xamarin.Forms;
namespace FluMapTracker.Views
{
    public partial class WhatToDoPage : ContentPage
    {

        public WhatToDoPage()
        {
            // Builds the XAML-declared controls; it must run before anything uses them.
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }


    }
}

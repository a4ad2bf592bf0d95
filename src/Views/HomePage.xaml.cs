/*
 * Loads the page's XAML layout and hides its navigation bar.
 */
using Xamarin.Forms;

namespace FluMapTracker.Views
{
	public partial class HomePage : ContentPage
	{
		public HomePage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			// Pages pushed after this one show a back button without text.
			NavigationPage.SetBackButtonTitle(this, "");
		}
	}
}

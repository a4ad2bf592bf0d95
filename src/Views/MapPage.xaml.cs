/*
 * Loads its XAML layout and gives later pages a textless back button.
 */
using Xamarin.Forms;

namespace FluMapTracker.Views
{
	public partial class MapPage : ContentPage
	{
		public MapPage()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
		}
	}
}

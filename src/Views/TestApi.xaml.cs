/*
 * Loads the page's XAML layout and leaves following pages' back buttons untitled.
 */
using Xamarin.Forms;

namespace FluMapTracker.Views
{
	public partial class TestApi : ContentPage
	{
		public TestApi()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
		}
	}
}

using Xamarin.Forms;

namespace pelrilor
{
	/// <summary>
	/// The Xamarin.Forms program: its main page is the menu and map of MainPageCS.
	/// </summary>
	public class App : Application
	{
		public static double statusbar_height;

		public App (double lat, double lng)
		{
			MainPage = new MainPageCS (lat, lng);
		}
	}
}

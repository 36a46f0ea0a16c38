using Xamarin.Forms;
using pelrilor.Controls;

namespace pelrilor
{
	/// <summary>
	/// The map of the sale listings around a point; opened from the menu it shows the last point.
	/// </summary>
	public class MapPage : ContentPage
	{
		static double lastLatitude, lastLongitude;

		public CustomMap Map { get; }

		public MapPage () : this (lastLatitude, lastLongitude)
		{
		}

		public MapPage (double lat, double lng)
		{
			lastLatitude = lat;
			lastLongitude = lng;
			Title = "艾佳特搜";
			Map = new CustomMap ();
			new Worker { map = Map }.DoWork (lat, lng);
			Content = Map;
		}
	}
}

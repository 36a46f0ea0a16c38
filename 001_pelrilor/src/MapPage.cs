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

		public MapPage (double i, double j)
		{
			lastLatitude = i;
			lastLongitude = j;
			Title = "艾佳特搜";
			Map = new CustomMap ();
			new Worker { map = Map }.DoWork (i, j);
			Content = Map;
		}
	}
}

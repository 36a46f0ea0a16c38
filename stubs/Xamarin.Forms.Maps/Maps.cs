// Stand-in of Xamarin.Forms.Maps (not served here): a map view that keeps its pins and the
// region it was moved to; no map is drawn.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
	public struct Position
	{
		public Position(double latitude, double longitude)
		{
			Latitude = Math.Min(Math.Max(latitude, -90), 90);
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}

	public struct Distance
	{
		Distance(double meters) { Meters = meters; }

		public double Meters { get; }
		public double Kilometers => Meters / 1000;

		public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
	}

	public class MapSpan
	{
		public MapSpan(Position center, Distance radius)
		{
			Center = center;
			Radius = radius;
		}

		public Position Center { get; }
		public Distance Radius { get; }

		public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
	}

	public enum PinType { Generic, Place, SavedPin, SearchResult }

	public class Pin
	{
		public PinType Type { get; set; }
		public Position Position { get; set; }
		public string Label { get; set; }
		public string Address { get; set; }
	}

	public class Map : View
	{
		public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
		public MapSpan VisibleRegion { get; private set; }

		/// <summary>
		/// Here VisibleRegion takes the span at once; in Xamarin.Forms.Maps it is set by the
		/// platform renderer after the map has moved.
		/// </summary>
		public void MoveToRegion(MapSpan mapSpan) { VisibleRegion = mapSpan; }
	}
}

// Stand-in of Google Play services Maps (Android.Gms.Maps, Android.Gms.Maps.Model), for running
// the app on Mono. The map keeps its markers, circles and camera, and projects with Web Mercator
// onto the fixed screen of the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback
	{
		void OnMapReady(GoogleMap googleMap);
	}

	public interface IOnStreetViewPanoramaReadyCallback
	{
		void OnStreetViewPanoramaReady(StreetViewPanorama panorama);
	}

	public class MapFragment : Android.App.Fragment
	{
		public GoogleMap Map { get; } = new GoogleMap();

		// Like Android, the map is handed over later, from the main looper.
		public void GetMapAsync(IOnMapReadyCallback callback)
		{
			Looper.MainLooper.Post(() => callback.OnMapReady(Map), 0);
		}
	}

	public class StreetViewPanoramaView : FrameLayout
	{
		public StreetViewPanoramaView(Context context) : base(context) { }
		public StreetViewPanoramaView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public StreetViewPanorama Panorama { get; } = new StreetViewPanorama();

		public void OnCreate(Bundle savedInstanceState)
		{
		}

		public void GetStreetViewPanoramaAsync(IOnStreetViewPanoramaReadyCallback callback)
		{
			Looper.MainLooper.Post(() => callback.OnStreetViewPanoramaReady(Panorama), 0);
		}
	}

	public class StreetViewPanorama : Java.Lang.Object
	{
		public bool UserNavigationEnabled { get; set; }
		public bool StreetNamesEnabled { get; set; }
		public bool PanningGesturesEnabled { get; set; }
		public bool ZoomGesturesEnabled { get; set; }
		public LatLng Position { get; private set; }

		public void SetPosition(LatLng position) => Position = position;
	}

	public class CameraUpdate : Java.Lang.Object
	{
		internal CameraUpdate(CameraPosition position)
		{
			Position = position;
		}

		internal CameraPosition Position { get; }
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
		{
			return new CameraUpdate(new CameraPosition(latLng, zoom));
		}
	}

	public class Projection : Java.Lang.Object
	{
		readonly GoogleMap mMap;

		internal Projection(GoogleMap map)
		{
			mMap = map;
		}

		public Android.Graphics.Point ToScreenLocation(LatLng location)
		{
			var metrics = Android.Content.Res.Resources.System.DisplayMetrics;
			// The world is 256 × density × 2^zoom pixels wide, and the camera target is put at the
			// centre of the whole display, not of the map view as in Play services. With the
			// location equal to the camera target, the point is (WidthPixels/2, HeightPixels/2),
			// rounded.
			double world = 256 * metrics.Density * Math.Pow(2, mMap.CameraPosition.Zoom);
			double x = World(location, world, out double y);
			double cx = World(mMap.CameraPosition.Target, world, out double cy);
			return new Android.Graphics.Point((int)Math.Round(x - cx + metrics.WidthPixels / 2.0), (int)Math.Round(y - cy + metrics.HeightPixels / 2.0));
		}

		static double World(LatLng p, double world, out double y)
		{
			double sin = Math.Sin(p.Latitude * Math.PI / 180);
			y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * world;
			return (p.Longitude + 180) / 360 * world;
		}
	}

	public class GoogleMap : Java.Lang.Object
	{
		public const int MapTypeNormal = 1;

		public GoogleMap()
		{
			Projection = new Projection(this);
		}

		public int MapType { get; set; } = MapTypeNormal;
		public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);
		public Projection Projection { get; }
		public readonly List<Marker> Markers = new List<Marker>();
		public readonly List<Circle> Circles = new List<Circle>();

		public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
		public event EventHandler<CameraChangeEventArgs> CameraChange;
		public event EventHandler<MarkerClickEventArgs> MarkerClick;
		public event EventHandler<MapClickEventArgs> MapClick;

		// Like Android, the camera change is reported later, from the main looper.
		public void MoveCamera(CameraUpdate update)
		{
			var position = CameraPosition = update.Position;
			Looper.MainLooper.Post(() => CameraChange?.Invoke(this, new CameraChangeEventArgs(position)), 0);
		}

		// What the host does when the user taps the map, a marker or its info window.
		public void PerformMapClick(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));
		/// <summary>
		/// Handled is never read here, so no info window opens and the camera does not move. In
		/// Play services, when the listener leaves a click unhandled, the camera centres on the
		/// marker and its info window opens.
		/// </summary>
		public void PerformMarkerClick(Marker marker) => MarkerClick?.Invoke(this, new MarkerClickEventArgs(marker));
		public void PerformInfoWindowClick(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

		public Marker AddMarker(MarkerOptions options)
		{
			// The anchor in the options is not kept, so the marker has no anchor.
			var marker = new Marker(options);
			Markers.Add(marker);
			return marker;
		}

		public Circle AddCircle(CircleOptions options)
		{
			var circle = new Circle(options);
			Circles.Add(circle);
			return circle;
		}

		public void Clear()
		{
			Markers.Clear();
			Circles.Clear();
		}

		// What the host shows: the camera, then each marker by its index.
		public override string ToString()
		{
			var p = CameraPosition;
			string text = string.Format(CultureInfo.InvariantCulture, "camera {0:0.0000},{1:0.0000} zoom {2}", p.Target.Latitude, p.Target.Longitude, p.Zoom);
			for (int i = 0; i < Markers.Count; i++)
				text += string.Format(CultureInfo.InvariantCulture, "\n[marker {0}] '{1}' {2:0.0000},{3:0.0000}", i, Markers[i].Title, Markers[i].Position.Latitude, Markers[i].Position.Longitude);
			return text;
		}

		public interface IInfoWindowAdapter
		{
			View GetInfoContents(Marker marker);
			View GetInfoWindow(Marker marker);
		}

		public class InfoWindowClickEventArgs : EventArgs
		{
			public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
			public Marker Marker { get; }
		}

		public class MarkerClickEventArgs : EventArgs
		{
			public MarkerClickEventArgs(Marker marker) { Marker = marker; }
			public Marker Marker { get; }
			public bool Handled { get; set; } = true;
		}

		public class MapClickEventArgs : EventArgs
		{
			public MapClickEventArgs(LatLng point) { Point = point; }
			public LatLng Point { get; }
		}

		public class CameraChangeEventArgs : EventArgs
		{
			public CameraChangeEventArgs(CameraPosition position) { Position = position; }
			public CameraPosition Position { get; }
		}
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }

		public override string ToString() => "lat/lng: (" + Latitude + "," + Longitude + ")";
	}

	public class CameraPosition : Java.Lang.Object
	{
		public CameraPosition(LatLng target, float zoom)
		{
			Target = target;
			Zoom = zoom;
		}

		public LatLng Target { get; }
		public float Zoom { get; }
	}

	public class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor(Android.Graphics.Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Android.Graphics.Bitmap Bitmap { get; }
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(image);
	}

	public class MarkerOptions : Java.Lang.Object
	{
		public float AnchorU { get; private set; } = 0.5f;
		public float AnchorV { get; private set; } = 1;
		public LatLng Position { get; private set; }
		public string Title { get; private set; }
		public BitmapDescriptor Icon { get; private set; }

		public MarkerOptions Anchor(float u, float v)
		{
			AnchorU = u;
			AnchorV = v;
			return this;
		}

		public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
		public MarkerOptions SetTitle(string title) { Title = title; return this; }
		public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
	}

	public class Marker : Java.Lang.Object
	{
		internal Marker(MarkerOptions options)
		{
			Position = options.Position;
			Title = options.Title;
			Icon = options.Icon;
		}

		public LatLng Position { get; set; }
		public string Title { get; set; }
		public BitmapDescriptor Icon { get; }
	}

	public class CircleOptions : Java.Lang.Object
	{
		public LatLng Center { get; private set; }
		public double Radius { get; private set; }
		public float StrokeWidth { get; private set; } = 10;

		public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
		public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
		public CircleOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
	}

	public class Circle : Java.Lang.Object
	{
		internal Circle(CircleOptions options)
		{
			Center = options.Center;
			Radius = options.Radius;
			StrokeWidth = options.StrokeWidth;
		}

		public LatLng Center { get; }
		public double Radius { get; }
		public float StrokeWidth { get; }
	}
}

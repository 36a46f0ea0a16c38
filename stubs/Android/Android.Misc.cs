// Stand-in of the smaller namespaces of the Android host (Android, Util, Text, Locations,
// Hardware, Net, Provider, Telephony, Preferences ...), for running the app on Mono. Device data
// (locations, sensor values, addresses) is what the host feeds in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.OS;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string GetAccounts = "android.permission.GET_ACCOUNTS";
			public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}

	// Framework resource ids (values of the platform's framework-res).
	public static class Resource
	{
		public static class Id
		{
			public const int Home = 0x0102002c;
		}

		public static class Layout
		{
			public const int SimpleListItem1 = 0x01090003;
			public const int SimpleSpinnerItem = 0x01090008;
			public const int SimpleSpinnerDropDownItem = 0x01090009;
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet
	{
	}

	// The fixed screen of the host.
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
		public float Density { get; set; } = 3;
	}
}

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text)
		{
			Text = text;
		}

		public IEnumerable<char> Text { get; }
	}
}

namespace Android.Text.Style
{
	// Only imported by the app.
	public class ForegroundColorSpan : Java.Lang.Object
	{
	}
}

namespace Android.Locations
{
	public enum Accuracy { Fine = 1, Coarse = 2 }

	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		// The host sets the last fixes and delivers new ones to the listeners.
		public readonly Dictionary<string, Location> LastKnown = new Dictionary<string, Location>();
		public readonly List<ILocationListener> Listeners = new List<ILocationListener>();

		public Location GetLastKnownLocation(string provider)
		{
			LastKnown.TryGetValue(provider ?? "", out var location);
			return location;
		}

		public string GetBestProvider(Criteria criteria, bool enabledOnly)
		{
			// The answer depends only on the accuracy here, and enabledOnly is ignored, unlike
			// Android, which weighs every criterion and can give null when no enabled provider
			// fits.
			return criteria.Accuracy == Accuracy.Coarse ? NetworkProvider : GpsProvider;
		}

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			// The provider, minTime and minDistance are ignored, unlike Android, which throttles
			// updates by them, and a listener is kept only once.
			if (!Listeners.Contains(listener))
				Listeners.Add(listener);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			Listeners.Remove(listener);
		}

		// The host's position: the last fix of both providers, delivered to the listeners.
		public void SetLocation(double latitude, double longitude)
		{
			foreach (var provider in new[] { GpsProvider, NetworkProvider })
				LastKnown[provider] = new Location(provider) { Latitude = latitude, Longitude = longitude };
			// Every listener gets the gps fix, whatever provider it registered for.
			foreach (var listener in Listeners.ToArray())
				listener.OnLocationChanged(LastKnown[GpsProvider]);
		}
	}

	public class Address : Java.Lang.Object
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public string AdminArea { get; set; }
		public string Locality { get; set; }
		public string FeatureName { get; set; }
	}

	// Looks places up in Gazetteer, read from gazetteer.xml beside the program (tests run shadow copies).
	public class Geocoder : Java.Lang.Object
	{
		public static readonly List<Address> Gazetteer = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gazetteer.xml")).Root.Elements("place")
			.Select(e => new Address { FeatureName = e.Value, AdminArea = (string)e.Attribute("county"), Locality = (string)e.Attribute("region"), Latitude = (double)e.Attribute("latitude"), Longitude = (double)e.Attribute("longitude") }).ToList();

		public Geocoder(Context context, Java.Util.Locale locale)
		{
		}

		public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
		{
			// Android asks a geocoding service, but here a place matches only when its name and
			// locationName contain one another, with case counted.
			var found = Gazetteer.FindAll(a => !string.IsNullOrEmpty(a.FeatureName) && (locationName.Contains(a.FeatureName) || a.FeatureName.Contains(locationName)));
			return Task.FromResult<IList<Address>>(found.GetRange(0, Math.Min(maxResults, found.Count)));
		}

		public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
		{
			var found = new List<Address>(Gazetteer);
			found.Sort((a, b) => Distance(a, latitude, longitude).CompareTo(Distance(b, latitude, longitude)));
			return Task.FromResult<IList<Address>>(found.GetRange(0, Math.Min(maxResults, found.Count)));
		}

		static double Distance(Address a, double latitude, double longitude)
		{
			return Math.Pow(a.Latitude - latitude, 2) + Math.Pow(a.Longitude - longitude, 2);
		}
	}
}

namespace Android.Hardware
{
	public enum SensorType { Accelerometer = 1 }

	public enum SensorDelay { Ui = 2 }

	public enum SensorStatus { AccuracyHigh = 3 }

	public class Sensor : Java.Lang.Object
	{
		public Sensor(SensorType type)
		{
			Type = type;
		}

		public SensorType Type { get; }
	}

	public class SensorEvent : Java.Lang.Object
	{
		public SensorEvent(Sensor sensor, IList<float> values)
		{
			Sensor = sensor;
			Values = values;
		}

		public Sensor Sensor { get; }
		public IList<float> Values { get; }
	}

	public interface ISensorEventListener
	{
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	// The host delivers sensor events to the registered listeners.
	public class SensorManager : Java.Lang.Object
	{
		public readonly Dictionary<ISensorEventListener, Sensor> Listeners = new Dictionary<ISensorEventListener, Sensor>();

		/// <summary>
		/// A new sensor is given for any type here, unlike Android, which gives null when the
		/// device lacks that sensor.
		/// </summary>
		public Sensor GetDefaultSensor(SensorType type) => new Sensor(type);

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
		{
			// A listener keeps only the last sensor it registered, unlike Android, where one
			// listener can listen to several sensors at once.
			Listeners[listener] = sensor;
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			Listeners.Remove(listener);
		}

		// The host's reading, delivered to the listeners of that sensor type.
		public void Deliver(SensorType type, params float[] values)
		{
			foreach (var listener in new List<KeyValuePair<ISensorEventListener, Sensor>>(Listeners))
				if (listener.Value.Type == type)
					listener.Key.OnSensorChanged(new SensorEvent(listener.Value, values));
		}
	}
}

namespace Android.Hardware.Usb
{
	// Only imported by the app.
	public class UsbManager : Java.Lang.Object
	{
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string mValue;

		Uri(string value)
		{
			mValue = value;
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => mValue;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get; set; } = true;
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo { get; set; } = new NetworkInfo();
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";
			public static readonly Dictionary<string, string> Values = new Dictionary<string, string> { { AndroidId, "0000000000000000" } };

			public static string GetString(ContentResolver resolver, string name)
			{
				Values.TryGetValue(name, out var value);
				return value;
			}
		}
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		public string DeviceId { get; set; } = "000000000000000";
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
		}
	}
}

namespace Android.Webkit
{
	// Only imported by the app.
	public class WebView : Java.Lang.Object
	{
	}
}

namespace Android.Animation
{
	// Only imported by the app.
	public class ValueAnimator : Java.Lang.Object
	{
	}
}

namespace Android.Views.InputMethods
{
	// Only imported by the app.
	public class InputMethodManager : Java.Lang.Object
	{
	}
}

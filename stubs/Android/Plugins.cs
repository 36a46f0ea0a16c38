// Stand-in of the Android-only libraries the app calls besides AndroidX (Firebase.Analytics,
// Plugin.CurrentActivity, Plugin.Permissions, Org.Json), for running the app on Mono.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
	// Records the events it is given and logs their names (to the app's log, as on a device).
	public class FirebaseAnalytics : Java.Lang.Object
	{
		static readonly FirebaseAnalytics sInstance = new FirebaseAnalytics();

		public readonly List<KeyValuePair<string, Bundle>> Events = new List<KeyValuePair<string, Bundle>>();

		public static FirebaseAnalytics GetInstance(Context context) => sInstance;

		public void LogEvent(string name, Bundle parameters)
		{
			lock (Events)
				Events.Add(new KeyValuePair<string, Bundle>(name, parameters));
			System.Console.WriteLine("FirebaseAnalytics: event " + name);
		}
	}
}

namespace Plugin.CurrentActivity
{
	public class CurrentActivityImplementation
	{
		public Activity Activity { get; set; }
	}

	public static class CrossCurrentActivity
	{
		public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
	}
}

namespace Plugin.Permissions
{
	// Only imported by the app.
	public static class CrossPermissions
	{
	}
}

namespace Org.Json
{
	// Only imported by the app.
	public class JSONObject : Java.Lang.Object
	{
	}
}

// Stand-in of the Android host's Android.Content namespaces (Context, Intent, preferences,
// package and resource types), for running the app on Mono.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum ActivityFlags { NoAnimation = 0x10000, NewTask = 0x10000000, ClearTask = 0x8000 }

	public abstract class Context : Java.Lang.Object
	{
		public const string LocationService = "location";
		public const string LayoutInflaterService = "layout_inflater";
		public const string TelephonyService = "phone";
		public const string ConnectivityService = "connectivity";

		static readonly Dictionary<string, SharedPreferences> sPreferences = new Dictionary<string, SharedPreferences>();
		// System services by name; the host may replace them (location, sensor ...).
		public static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>
		{
			{ LocationService, new Android.Locations.LocationManager() },
			{ TelephonyService, new Android.Telephony.TelephonyManager() },
			{ ConnectivityService, new Android.Net.ConnectivityManager() },
			{ "sensor", new Android.Hardware.SensorManager() },
		};

		public virtual Resources Resources => Resources.System;
		public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
		public virtual PackageManager PackageManager { get; } = new PackageManager();
		/// <summary>
		/// A fixed package name, unlike Android, where this gives the package of the running app.
		/// </summary>
		public virtual string PackageName => "pelrilor.Droid";

		/// <summary>
		/// The mode is ignored and values stay only in memory for the process, unlike Android,
		/// which keeps each named file on disk.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			lock (sPreferences)
			{
				if (!sPreferences.TryGetValue(name, out var prefs))
					sPreferences[name] = prefs = new SharedPreferences();
				return prefs;
			}
		}

		// Clears what the app stored and the permissions it got, as "clear data" in the settings does.
		public static void ClearData()
		{
			lock (sPreferences)
				sPreferences.Clear();
			lock (AndroidX.Core.Content.ContextCompat.Granted)
				AndroidX.Core.Content.ContextCompat.Granted.Clear();
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			if (name == LayoutInflaterService)
				return Android.Views.LayoutInflater.From(this);
			Services.TryGetValue(name, out var service);
			return service;
		}

		public virtual void StartActivity(Intent intent)
		{
			RequestStart(intent, -1);
		}

		protected void RequestStart(Intent intent, int requestCode)
		{
			Android.App.ActivityStack.Start(this, intent, requestCode);
		}
	}

	public class ContentResolver : Java.Lang.Object
	{
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public Intent()
		{
		}

		public Intent(Context context, Type type)
		{
			Component = type;
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		// The activity class this intent starts, or null for an action intent.
		public Type Component { get; set; }
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras { get; } = new Bundle();

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		public Intent SetType(string type)
		{
			// On Android setType also clears the data, and setData also clears the type; here each
			// setter leaves the other property as it was.
			Type = type;
			return this;
		}

		public Intent SetData(Android.Net.Uri uri)
		{
			Data = uri;
			return this;
		}

		public Intent PutExtra(string name, string value) { Extras.Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { Extras.Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { Extras.Put(name, value); return this; }

		public string GetStringExtra(string name) => Extras.GetString(name);
		public bool GetBooleanExtra(string name, bool defaultValue) => Extras.Get(name, defaultValue);
		public int GetIntExtra(string name, int defaultValue) => Extras.Get(name, defaultValue);

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.Extras.Put(ExtraIntent, target);
			chooser.Extras.Put(ExtraTitle, title);
			return chooser;
		}
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		void Apply();
		bool Commit();
	}

	// Values live for the life of the process.
	public class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		T Get<T>(string key, T defValue)
		{
			lock (Values)
				return Values.TryGetValue(key, out var v) && v is T t ? t : defValue;
		}

		public string GetString(string key, string defValue) => Get(key, defValue);
		public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

		public ISharedPreferencesEditor Edit() => new Editor(this);

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences mOwner;
			readonly Dictionary<string, object> mChanges = new Dictionary<string, object>();

			public Editor(SharedPreferences owner)
			{
				mOwner = owner;
			}

			public ISharedPreferencesEditor PutString(string key, string value) { mChanges[key] = value; return this; }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { mChanges[key] = value; return this; }

			public void Apply()
			{
				Commit();
			}

			public bool Commit()
			{
				lock (mOwner.Values)
				{
					foreach (var change in mChanges)
						mOwner.Values[change.Key] = change.Value;
				}
				return true;
			}
		}
	}

	public interface IDialogInterface
	{
		void Dismiss();
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Portrait = 1 }

	[Flags]
	public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

	public enum Permission { Denied = -1, Granted = 0 }

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName;
	}

	[Flags]
	public enum PackageInfoFlags { MetaData = 0x80 }

	public class PackageManager : Java.Lang.Object
	{
		// Apps the host reports as installed.
		public readonly List<ApplicationInfo> Installed = new List<ApplicationInfo>();

		public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags)
		{
			return Installed;
		}
	}
}

namespace Android.Content.Res
{
	// The app's resources: ids from its Resource class, layouts and values from the Resources
	// folder copied beside its assembly.
	public class Resources : Java.Lang.Object
	{
		public static readonly Resources System = new Resources();

		Type mTable;
		string mDir;
		readonly Dictionary<string, string> mStrings = new Dictionary<string, string>();
		readonly Dictionary<int, string[]> mTextArrays = new Dictionary<int, string[]>();
		readonly Dictionary<int, int> mDimensionPixels = new Dictionary<int, int>();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		// The app's Resource class: beside the Application class, found once one exists.
		Type Table
		{
			get
			{
				if (mTable != null)
					return mTable;
				var app = Android.App.Application.Context.GetType();
				mTable = app.Assembly.GetType(app.Namespace + ".Resource", true);
				mDir = Path.Combine(Path.GetDirectoryName(new Uri(app.Assembly.CodeBase).LocalPath), "Resources");
				foreach (var file in Directory.GetFiles(Path.Combine(mDir, "values"), "*.xml"))
					foreach (var e in XDocument.Load(file).Root.Elements())
					{
						string name = (string)e.Attribute("name");
						if (e.Name == "string")
							mStrings[name] = e.Value;
						else if (e.Name == "string-array")
							mTextArrays[GetIdentifier(name, "Array", null)] = e.Elements("item").Select(i => i.Value).ToArray();
						else if (e.Name == "dimen")
						{
							float number = float.Parse(new string(e.Value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);
							// Here every unit but px is multiplied by Density and the result is
							// truncated, unlike Android, which rounds to the nearest pixel, keeps
							// a non-zero size at least one pixel, and scales sp by the font scale.
							mDimensionPixels[GetIdentifier(name, "Dimension", null)] = (int)(e.Value.EndsWith("px") ? number : number * DisplayMetrics.Density);
						}
					}
				return mTable;
			}
		}

		// defType is the nested class of Resource: Id, Layout, Array ...
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			// The defPackage argument is ignored, unlike Android, which looks the name up in that
			// package.
			var field = Table.GetNestedType(defType)?.GetField(name);
			return field == null ? 0 : (int)field.GetValue(null);
		}

		internal XElement GetLayout(int id)
		{
			string name = Table.GetNestedType("Layout").GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
			if (name == null)
				throw new ArgumentException("No layout resource 0x" + id.ToString("x"));
			return XDocument.Load(Path.Combine(mDir, "layout", name + ".xml")).Root;
		}

		// A literal, or the value of @string/name.
		internal string Text(string value)
		{
			_ = Table;
			return value != null && value.StartsWith("@string/") ? mStrings[value.Substring(8)] : value;
		}

		public int GetDimensionPixelSize(int id)
		{
			_ = Table;
			// An unknown id gives 0 here, unlike Android, which throws
			// Resources.NotFoundException.
			mDimensionPixels.TryGetValue(id, out var px);
			return px;
		}

		public string[] GetTextArray(int id)
		{
			_ = Table;
			// An unknown id gives an empty array here, unlike Android, which throws
			// Resources.NotFoundException.
			return mTextArrays.TryGetValue(id, out var items) ? items : new string[0];
		}
	}
}

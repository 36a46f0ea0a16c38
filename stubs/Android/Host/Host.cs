// The host launcher of the Android stand-in: it does the host's part and no more. It boots the app
// (its [Application] class, then the MainLauncher activity), prints the screen shown and takes
// typed commands. Program.Main also starts the replacement listing server and points the app at it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using pelrilor.Droid;

namespace AndroidHost
{
	public static class Host
	{
		public static Application App;
		// Exceptions the app let through (a crash on Android); the host prints them and goes on.
		public static readonly List<Exception> Errors = new List<Exception>();
		static int sToasts, sOthers, sErrors;
		static readonly Dictionary<int, string> sIdNames = typeof(Resource.Id).GetFields().GroupBy(f => (int)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);

		// Typed commands by name: the arguments they need, and the action; after it the host waits and
		// prints the screen.
		public static readonly Dictionary<string, (int Args, Action<string[]> Act)> Commands = new Dictionary<string, (int, Action<string[]>)>
		{
			{ "show", (0, a => { }) },
			{ "wait", (0, a => Wait(a.Length > 0 ? Number(a[0]) : 1000)) },
			{ "tap", (1, a => Find(a[0]).PerformClick()) },
			{ "type", (1, a => ((TextView)Find(a[0])).Text = string.Join(" ", a.Skip(1))) },
			{ "pick", (2, a => Pick(Find(a[0]), Number(a[1]))) },
			{ "dialog", (1, a => Press(string.Join(" ", a))) },
			{ "back", (0, a => Back()) },
			{ "launch", (0, a => Launch(a.FirstOrDefault())) },
			{ "scroll", (2, a => ((AbsListView)Find(a[0])).PerformScroll(Number(a[1]), ScrollState.Idle)) },
			{ "touch", (1, a => Touch(string.Join(" ", a))) },
			{ "push", (1, a => Push(a[0], a.Skip(1))) },
			{ "location", (2, a => ((Android.Locations.LocationManager)Context.Services[Context.LocationService]).SetLocation(Real(a[0]), Real(a[1]))) },
			{ "marker", (1, a => Map().PerformMarkerClick(Map().Markers.ElementAtOrDefault(Number(a[0])) ?? throw new Usage("no marker " + a[0]))) },
			{ "camera", (3, a => Map().MoveCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngZoom(new Android.Gms.Maps.Model.LatLng(Real(a[0]), Real(a[1])), (float)Real(a[2])))) },
			{ "sensor", (3, a => ((Android.Hardware.SensorManager)Context.Services["sensor"]).Deliver(Android.Hardware.SensorType.Accelerometer, (float)Real(a[0]), (float)Real(a[1]), (float)Real(a[2]))) },
		};

		class Usage : Exception
		{
			public Usage(string message) : base(message) { }
		}

		static int Number(string s) => int.TryParse(s, out var n) ? n : throw new Usage("not a number: " + s);
		static double Real(string s) => double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : throw new Usage("not a number: " + s);

		// The map shown on the screen, for the marker and camera commands (the user's finger on it).
		static Android.Gms.Maps.GoogleMap Map() => (ActivityStack.Top?.FragmentManager.Fragments.OfType<Android.Gms.Maps.MapFragment>().LastOrDefault(f => f.IsVisible) ?? throw new Usage("no map")).Map;

		// A new process with no stored data: the Application, then the launcher (or the named) activity.
		public static string Boot(string activity = null) => OnMain(() =>
		{
			ActivityStack.Reset();
			Context.ClearData();
			Errors.Clear();
			sErrors = sOthers = 0;
			sToasts = Toast.Shown.Count;
			var type = typeof(Resource).Assembly.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			App = (Application)Activator.CreateInstance(type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			App.OnCreate();
			try
			{
				Launch(activity);
			}
			catch (Usage e)
			{
				return "? " + e.Message + "\n";
			}
			Wait(1000);
			return Screen();
		});

		public static string Run(string line)
		{
			var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			try
			{
				if (!Commands.TryGetValue(words[0], out var command))
					throw new Usage("commands: " + string.Join(", ", Commands.Keys) + ", quit");
				if (words.Length <= command.Args)
					throw new Usage(words[0] + " needs " + command.Args + " argument(s)");
				return Do(() => command.Act(words.Skip(1).ToArray()));
			}
			catch (Usage e)
			{
				return "? " + e.Message + "\n";
			}
		}

		// Runs an action on the main thread as the user's input would, waits, and gives the screen.
		public static string Do(Action action) => OnMain(() =>
		{
			try
			{
				action();
			}
			catch (Exception e) when (!(e is Usage))
			{
				Errors.Add(e);
			}
			Wait();
			return Screen();
		});

		// Code run for the host runs on the main thread: this one, with its awaits resuming on the looper.
		static T OnMain<T>(Func<T> action)
		{
			var old = SynchronizationContext.Current;
			Looper.MainLooper.Attach();
			try
			{
				return action();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(old);
			}
		}

		// Pumps the main looper until nothing has been posted for quietMs (the app's requests have
		// answered), or until done() holds.
		public static bool Wait(int quietMs = 300, Func<bool> done = null, int timeoutMs = 20000)
		{
			var watch = Stopwatch.StartNew();
			long last = 0;
			while (watch.ElapsedMilliseconds < timeoutMs)
			{
				int ran;
				try
				{
					ran = Looper.MainLooper.Pump();
				}
				catch (Exception e)
				{
					Errors.Add(e);
					ran = 1;
				}
				if (done != null ? done() : ran == 0 && watch.ElapsedMilliseconds - last >= quietMs)
					return true;
				if (ran > 0)
					last = watch.ElapsedMilliseconds;
				else
					Thread.Sleep(5);
			}
			return false;
		}

		public static bool Until(Func<bool> done, int timeoutMs = 20000) => OnMain(() => Wait(0, done, timeoutMs));

		static void Launch(string activity)
		{
			if (ActivityStack.Top != null)
				throw new Usage("the app is shown already");
			var types = typeof(Resource).Assembly.GetTypes();
			var type = activity == null ? types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true) : types.FirstOrDefault(t => t.Name == activity);
			if (type == null)
				throw new Usage("no activity " + activity);
			App.StartActivity(new Intent(App, type).AddFlags(ActivityFlags.NewTask));
		}

		static void Back()
		{
			var dialog = Dialog.Showing.LastOrDefault();
			if (dialog != null)
				dialog.Dismiss();
			else
				ActivityStack.Back();
		}

		static void Press(string button)
		{
			var dialog = Dialog.Showing.LastOrDefault() ?? throw new Usage("no dialog");
			var buttons = dialog.Buttons.ToList();
			int i = int.TryParse(button, out var index) ? index : buttons.FindIndex(b => b.Value.Key == button);
			if (i < 0 || i >= buttons.Count)
				throw new Usage("no button " + button);
			dialog.Press(buttons[i].Key);
		}

		static void Pick(View view, int row)
		{
			switch (view)
			{
			case ExpandableListView groups: groups.PerformGroupClick(row); break;
			case Spinner spinner: spinner.SetSelection(row); break;
			case AdapterView list:
				int i = list.RowLabels.IndexOf(row.ToString());
				list.PerformItemClick(i < 0 ? null : list.Rows[i], row, list.RawAdapter.GetItemId(row));
				break;
			case ViewPager pager: pager.CurrentItem = row; break;
			default: throw new Usage("not a list: " + Name(view.Id));
			}
		}

		// push received|opened KEY=VALUE...: OneSignal hands the app a notification (title, body,
		// else additionalData) arriving now, or tapped by the user.
		static void Push(string how, IEnumerable<string> pairs)
		{
			var n = new Com.OneSignal.Abstractions.OSNotification();
			n.payload.additionalData = new Dictionary<string, object>();
			foreach (var kv in pairs.Select(p => p.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2))
				if (kv[0] == "title") n.payload.title = kv[1];
				else if (kv[0] == "body") n.payload.body = kv[1];
				else n.payload.additionalData[kv[0]] = kv[1];
			var oneSignal = Com.OneSignal.OneSignal.Current;
			if (how == "received") oneSignal.NotificationReceived(n);
			else if (how == "opened") oneSignal.NotificationOpened(new Com.OneSignal.Abstractions.OSNotificationOpenedResult { notification = n });
			else throw new Usage("push received|opened KEY=VALUE...");
		}

		// touch TEXT (or #TAG): the finger on a shown view without id; as on Android the tap goes up to
		// the first view that takes clicks.
		static void Touch(string text)
		{
			var roots = Dialog.Showing.Select(d => d.View).Reverse().Append(ActivityStack.Top?.ContentView).Where(r => r != null);
			var view = roots.SelectMany(Shown).LastOrDefault(v => (v as TextView)?.Text == text || "#" + v.Tag == text) ?? throw new Usage("no shown view " + text);
			while (view != null && !view.PerformClick())
				view = view.Parent as View;
		}

		// A shown view by id name (or number), "name@row" inside a list row: in the open dialog
		// first, else on the screen.
		public static View Find(string id)
		{
			var roots = Dialog.Showing.Select(d => d.View).Reverse().Append(ActivityStack.Top?.ContentView).Where(r => r != null);
			var parts = id.Split('@');
			if (parts.Length > 1)
				roots = roots.SelectMany(Shown).OfType<AdapterView>().Where(l => l.RowLabels.Contains(parts[1])).Select(l => l.Rows[l.RowLabels.IndexOf(parts[1])]);
			var view = roots.SelectMany(Shown).FirstOrDefault(v => v.Id != 0 && (Name(v.Id) == parts[0] || v.Id.ToString() == parts[0]));
			return view ?? throw new Usage("no shown view " + id);
		}

		public static T Find<T>(string id) where T : View => (T)Find(id);

		static IEnumerable<View> Shown(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			foreach (var row in (view as AdapterView)?.Rows ?? new List<View>())
				foreach (var shown in Shown(row))
					yield return shown;
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					if (group.Shows(group.GetChildAt(i)))
						foreach (var shown in Shown(group.GetChildAt(i)))
							yield return shown;
		}

		static string Name(int id) => sIdNames.TryGetValue(id, out var name) ? name : id.ToString();

		static string Value(View view)
		{
			string text = (view as TextView)?.Text;
			return (string.IsNullOrEmpty(text) ? "" : " '" + text + "'") + (view is CompoundButton c ? (c.Checked ? " [x]" : " [ ]") : "") + (view is ViewPager p ? " page " + p.CurrentItem + " of " + p.Adapter?.Count : "") + (view.Enabled ? "" : " (disabled)")
				+ (view.X != 0 || view.Y != 0 ? " at " + view.X + "," + view.Y : "") + (view.Drawing == null ? "" : " drew " + string.Join(" ", view.Drawing.Drawn));
		}

		// The screen: the shown activity's views with an id or a text, list rows under their list,
		// the open dialogs, then what happened since the last print (toasts, other apps, crashes).
		public static string Screen()
		{
			var sb = new StringBuilder();
			var top = ActivityStack.Top;
			if (top == null)
				sb.AppendLine("(no activity: the app is not shown)");
			else
			{
				sb.AppendLine("== " + top.GetType().Name + "   [stack: " + string.Join(" > ", ActivityStack.Activities.Select(a => a.GetType().Name)) + "]");
				Print(sb, top.ContentView, 1);
			}
			foreach (var dialog in Dialog.Showing.ToArray())
			{
				sb.AppendLine("dialog: '" + dialog.Title + "' '" + dialog.Message + "' " + string.Concat(dialog.Buttons.Values.Select(b => "[" + b.Key + "]")));
				Print(sb, dialog.View, 1);
			}
			for (; sToasts < Toast.Shown.Count; sToasts++)
				sb.AppendLine("toast: '" + Toast.Shown[sToasts].Text + "'");
			for (; sOthers < ActivityStack.Others.Count; sOthers++)
				sb.AppendLine("intent: " + ActivityStack.Others[sOthers].Action + " " + ActivityStack.Others[sOthers].Data);
			for (; sErrors < Errors.Count; sErrors++)
			{
				sb.AppendLine("error: " + Errors[sErrors].GetType().Name + ": " + Errors[sErrors].Message + " " + Errors[sErrors].StackTrace?.Split('\n')[0].Trim());
				Console.Error.WriteLine(Errors[sErrors]);
			}
			return sb.ToString();
		}

		static void Print(StringBuilder sb, View view, int depth)
		{
			if (view == null || view.Visibility != ViewStates.Visible)
				return;
			string value = Value(view);
			if (view.Id != 0 || value != "")
				sb.Append(' ', 2 * depth++).AppendLine((view.Id != 0 ? Name(view.Id) + ": " : "") + view.GetType().Name + value);
			if (ActivityStack.Top?.FragmentManager.Fragments.Find(f => f.View == view) is Android.Gms.Maps.MapFragment map)
				foreach (var line in map.Map.ToString().Split('\n'))
					sb.Append(' ', 2 * depth).AppendLine(line);
			if (view is AdapterView list)
				for (int i = 0; i < list.Rows.Count; i++)
					sb.Append(' ', 2 * depth).AppendLine("[" + list.RowLabels[i] + "]" + string.Concat(Shown(list.Rows[i]).Select(v => (Value(v) == "" ? "" : (v.Id != 0 ? " " + Name(v.Id) : "") + Value(v)))));
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					if (group.Shows(group.GetChildAt(i)))
						Print(sb, group.GetChildAt(i), depth);
		}
	}
}

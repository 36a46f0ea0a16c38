// Stand-in of the Android system's activity manager for the app's one task: the back stack, the
// lifecycle calls, results and the intent flags the app uses. Like Android it carries out starts
// and finishes from the main looper, after the calling code has returned.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public static class ActivityStack
	{
		// Bottom first; the last one is shown.
		public static readonly List<Activity> Activities = new List<Activity>();
		// Intents for other apps (dial, share, browser): only recorded.
		public static readonly List<Intent> Others = new List<Intent>();

		public static Activity Top => Activities.Count > 0 ? Activities[Activities.Count - 1] : null;

		internal static void Start(Context caller, Intent intent, int requestCode)
		{
			Looper.MainLooper.Post(() => Launch(caller as Activity, intent, requestCode), 0);
		}

		internal static void Finish(Activity activity)
		{
			Looper.MainLooper.Post(() => Remove(activity), 0);
		}

		static void Launch(Activity caller, Intent intent, int requestCode)
		{
			if (intent.Component == null)
			{
				Others.Add(intent);
				return;
			}
			var prev = Top;
			var cleared = new List<Activity>();
			if ((intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask))
				cleared.AddRange(Activities);
			prev?.MoveTo(Math.Min(prev.State, 2));
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			activity.Application = (Application)Application.Context;
			activity.Caller = caller;
			activity.RequestCode = requestCode;
			Activities.Add(activity);
			activity.MoveTo(1);
			if (!activity.IsFinishing)
				activity.MoveTo(3);
			foreach (var old in cleared)
			{
				Activities.Remove(old);
				old.MoveTo(-1);
			}
			if (prev != null && Activities.Contains(prev))
			{
				prev.MoveTo(1);
				if (prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
					prev.Finish();
			}
		}

		static void Remove(Activity activity)
		{
			if (!Activities.Contains(activity))
				return;
			bool shown = activity == Top;
			activity.MoveTo(Math.Min(activity.State, 2));
			Activities.Remove(activity);
			if (shown && Top != null)
			{
				Top.MoveTo(2);
				if (activity.Caller == Top && activity.RequestCode >= 0)
					Top.DeliverResult(activity);
				Top.MoveTo(3);
			}
			activity.MoveTo(-1);
		}

		// Back key: the shown activity decides (by default it finishes).
		public static void Back()
		{
			Top?.OnKeyDown(Views.Keycode.Back, new Views.KeyEvent(Views.KeyEventActions.Down, Views.Keycode.Back));
		}

		// A new process: no activity, no dialog, no queued work; ClearData also empties what the app stored.
		public static void Reset()
		{
			foreach (var activity in Activities.ToArray())
				activity.MoveTo(-1);
			Activities.Clear();
			Others.Clear();
			lock (Dialog.Showing)
				Dialog.Showing.Clear();
			Looper.MainLooper.Clear();
		}
	}
}

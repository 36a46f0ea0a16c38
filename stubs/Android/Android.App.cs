// Stand-in of the Android host's Android.App namespace (Activity, Application, Fragment,
// dialogs, manifest attributes), for running the app on Mono.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	public class Application : Context
	{
		static Context sContext;

		// The application context: the Application object once one exists.
		public static Context Context => sContext;

		// The lifecycle callbacks registered by the app; the host calls them.
		public readonly List<IActivityLifecycleCallbacks> LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

		public Application(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
			sContext = this;
		}

		public virtual void OnCreate()
		{
		}

		public virtual void OnTerminate()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			LifecycleCallbacks.Add(callback);
		}

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			LifecycleCallbacks.Remove(callback);
		}

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityDestroyed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityStarted(Activity activity);
			void OnActivityStopped(Activity activity);
		}
	}

	public class Service : Context
	{
	}

	public class Activity : Context
	{
		FragmentManager mFragmentManager;

		public Intent Intent { get; set; } = new Intent();
		// Set by the host before OnCreate.
		public Application Application { get; set; }
		public bool IsFinishing { get; internal set; }
		// Layout id given to SetContentView(int), and the view tree the host built for it.
		public int ContentLayoutId { get; private set; }
		public View ContentView { get; set; }
		public Result ResultCode { get; private set; } = Result.Canceled;
		public Intent ResultData { get; private set; }
		// Last OverridePendingTransition(enter, exit).
		public int[] PendingTransition { get; private set; }
		// Lifecycle state the stack brought it to: 0 new, 1 created, 2 started, 3 resumed, -1 destroyed.
		internal int State { get; private set; }
		internal Activity Caller;
		internal int RequestCode = -1;

		public FragmentManager FragmentManager => mFragmentManager ?? (mFragmentManager = new FragmentManager(this));
		public LayoutInflater LayoutInflater => LayoutInflater.From(this);

		// Like Android, the base methods report to the Application's lifecycle callbacks.
		protected virtual void OnCreate(Bundle savedInstanceState) => Report(c => c.OnActivityCreated(this, savedInstanceState));
		protected virtual void OnStart() => Report(c => c.OnActivityStarted(this));
		protected virtual void OnResume() => Report(c => c.OnActivityResumed(this));
		protected virtual void OnPause() => Report(c => c.OnActivityPaused(this));
		protected virtual void OnStop() => Report(c => c.OnActivityStopped(this));
		protected virtual void OnDestroy() => Report(c => c.OnActivityDestroyed(this));
		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

		void Report(Action<Application.IActivityLifecycleCallbacks> call)
		{
			if (Application != null)
				foreach (var callback in Application.LifecycleCallbacks.ToArray())
					call(callback);
		}

		// Steps the lifecycle up or down to state, fragments following.
		internal void MoveTo(int state)
		{
			while (State < state)
			{
				if (State == 0) OnCreate(null);
				else if (State == 1) OnStart();
				else OnResume();
				State++;
				mFragmentManager?.Sync();
			}
			while (State > state && State > 0)
			{
				if (State == 3) OnPause();
				else if (State == 2) OnStop();
				State--;
				mFragmentManager?.Sync();
				if (State == 0)
				{
					OnDestroy();
					State = -1;
					lock (Dialog.Showing)
						Dialog.Showing.RemoveAll(d => d.Context == this);
				}
			}
		}

		internal void DeliverResult(Activity finished)
		{
			OnActivityResult(finished.RequestCode, finished.ResultCode, finished.ResultData);
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back)
			{
				OnBackPressed();
				return true;
			}
			return false;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
		}

		public virtual void SetContentView(int layoutResID)
		{
			ContentLayoutId = layoutResID;
			ContentView = LayoutInflater.Inflate(layoutResID, null);
		}

		public virtual void SetContentView(View view)
		{
			ContentView = view;
		}

		public View FindViewById(int id)
		{
			return ContentView?.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			RequestStart(intent, requestCode);
		}

		public void SetResult(Result resultCode)
		{
			ResultCode = resultCode;
		}

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			ActivityStack.Finish(this);
		}

		public void OverridePendingTransition(int enterAnim, int exitAnim)
		{
			PendingTransition = new[] { enterAnim, exitAnim };
		}

		public void RunOnUiThread(Action action)
		{
			if (System.Threading.Thread.CurrentThread == Looper.MainLooper.Thread)
				action();
			else
				Looper.MainLooper.Post(action, 0);
		}
	}

	public class Fragment : Java.Lang.Object
	{
		int mState;

		public Activity Activity { get; internal set; }
		public string Tag { get; internal set; }
		public int ContainerId { get; internal set; }
		public bool IsAdded { get; internal set; }
		public bool IsHidden { get; internal set; }
		public bool IsDetached { get; internal set; }
		// The view OnCreateView returned, in its container while the fragment is attached.
		public View View { get; set; }
		public bool IsVisible => IsAdded && !IsHidden && !IsDetached && View != null && View.Visibility == ViewStates.Visible;
		public FragmentManager FragmentManager => Activity?.FragmentManager;
		public Android.Content.Res.Resources Resources => Activity?.Resources;

		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnResume() { }
		public virtual void OnStop() { }

		public void StartActivity(Intent intent)
		{
			Activity.StartActivity(intent);
		}

		// Follows the activity's state: created, view in its container once started, resumed.
		internal void Sync()
		{
			int target = IsAdded && Activity.State > 0 ? Activity.State : 0;
			if (IsDetached)
				target = Math.Min(target, 1);
			for (; mState < target; mState++)
			{
				if (mState == 0)
					OnCreate(null);
				else if (mState == 1 && View == null)
				{
					var container = Activity.FindViewById(ContainerId) as ViewGroup;
					View = OnCreateView(Activity.LayoutInflater, container, null);
					if (View != null)
						container?.AddView(View);
				}
				else if (mState == 2)
					OnResume();
			}
			for (; mState > target; mState--)
			{
				if (mState == 2)
					OnStop();
			}
			if ((target == 0 || IsDetached) && View != null)
			{
				(View.Parent as ViewGroup)?.RemoveView(View);
				View = null;
			}
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity mActivity;
		// Added fragments in order.
		public readonly List<Fragment> Fragments = new List<Fragment>();

		public FragmentManager(Activity activity)
		{
			mActivity = activity;
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		public Fragment FindFragmentByTag(string tag)
		{
			return Fragments.Find(f => f.Tag == tag);
		}

		public T FindFragmentByTag<T>(string tag) where T : Fragment
		{
			return (T)FindFragmentByTag(tag);
		}

		public Fragment FindFragmentById(int id)
		{
			return Fragments.FindLast(f => f.ContainerId == id);
		}

		public T FindFragmentById<T>(int id) where T : Fragment
		{
			return (T)FindFragmentById(id);
		}

		// A fragment added by a layout's <fragment> tag, with its view already in the tree.
		internal void Add(Fragment fragment, int id, View view)
		{
			fragment.Activity = mActivity;
			fragment.ContainerId = id;
			fragment.IsAdded = true;
			fragment.View = view;
			Fragments.Add(fragment);
		}

		internal void Sync()
		{
			foreach (var fragment in Fragments.ToArray())
				fragment.Sync();
		}

		internal void Apply(FragmentTransaction transaction)
		{
			foreach (var op in transaction.Ops)
			{
				var fragment = op.Fragment;
				switch (op.Kind)
				{
				case "replace":
					foreach (var old in Fragments.FindAll(f => f.ContainerId == op.ContainerId))
					{
						old.IsAdded = false;
						old.Sync();
						Fragments.Remove(old);
					}
					fragment.Activity = mActivity;
					fragment.ContainerId = op.ContainerId;
					fragment.Tag = op.Tag;
					fragment.IsAdded = true;
					Fragments.Add(fragment);
					break;
				// Like Android, each op moves the fragment: detach then attach rebuilds its view.
				case "detach": fragment.IsDetached = true; fragment.Sync(); break;
				case "attach": fragment.IsDetached = false; break;
				case "show": fragment.IsHidden = false; break;
				}
			}
			Sync();
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		public class Op
		{
			public string Kind;
			public int ContainerId;
			public Fragment Fragment;
			public string Tag;
		}

		readonly FragmentManager mManager;
		public readonly List<Op> Ops = new List<Op>();

		internal FragmentTransaction(FragmentManager manager)
		{
			mManager = manager;
		}

		FragmentTransaction Add(string kind, Fragment fragment, int containerId = 0, string tag = null)
		{
			Ops.Add(new Op { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
			return this;
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Add("replace", fragment, containerViewId, tag);
		public FragmentTransaction Detach(Fragment fragment) => Add("detach", fragment);
		public FragmentTransaction Attach(Fragment fragment) => Add("attach", fragment);
		public FragmentTransaction Show(Fragment fragment) => Add("show", fragment);

		/// <summary>
		/// This stub applies the operations at once and returns 0. Android schedules a commit on
		/// the main thread and returns the back-stack entry id, or a negative number when the
		/// transaction was not added to the back stack.
		/// </summary>
		public int Commit()
		{
			mManager.Apply(this);
			return 0;
		}
	}

	// A dialog shown to the host: Showing lists the open ones, Buttons what the user can press.
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public static readonly List<Dialog> Showing = new List<Dialog>();

		public Dialog(Context context)
		{
			Context = context;
		}

		public Context Context { get; }
		public string Title { get; set; }
		public string Message { get; set; }
		public View View { get; set; }
		public bool IsShowing { get; private set; }
		// Button text and handler by which (-1 positive, -2 negative, -3 neutral).
		public readonly SortedDictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new SortedDictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

		public void SetTitle(string title) => Title = title;
		public void SetMessage(string message) => Message = message;

		public virtual void Show()
		{
			IsShowing = true;
			lock (Showing)
				Showing.Add(this);
		}

		public virtual void Dismiss()
		{
			IsShowing = false;
			lock (Showing)
				Showing.Remove(this);
		}

		// What the host does when the user presses a button: run its handler, then close.
		public void Press(int which)
		{
			if (Buttons.TryGetValue(which, out var button))
				button.Value?.Invoke(this, new DialogClickEventArgs(which));
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

		public AlertDialog(Context context) : base(context)
		{
		}

		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			Buttons[ButtonPositive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
		}

		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
		{
			Buttons[ButtonNegative] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog mDialog;

			public Builder(Context context)
			{
				mDialog = new AlertDialog(context);
			}

			public Builder SetView(View view)
			{
				mDialog.View = view;
				return this;
			}

			/// <summary>
			/// This stub returns the one dialog made in the constructor, so every Create or Show on
			/// a builder gives the same object. Android's Builder makes a new AlertDialog on each
			/// call.
			/// </summary>
			public AlertDialog Create() => mDialog;

			public AlertDialog Show()
			{
				mDialog.Show();
				return mDialog;
			}
		}
	}
}

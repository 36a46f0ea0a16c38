// Stand-in of the AndroidX and Material libraries (AndroidX.*, Google.Android.Material.*), for
// running the app on Mono.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		// Permissions the host has granted.
		public static readonly HashSet<string> Granted = new HashSet<string>();

		public static Permission CheckSelfPermission(Context context, string permission)
		{
			// The context argument is ignored and the answer comes only from the shared Granted
			// set; on Android the check is made for the app behind the given context.
			lock (Granted)
				return Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
		}
	}
}

namespace AndroidX.Core.App
{
	public static class ActivityCompat
	{
		// Like Android, a system dialog asks; the answer reaches Activity.OnRequestPermissionsResult.
		public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			// All the requested permissions share one dialog and one answer, so every entry of the
			// result array is the same; on Android each permission is answered on its own, and one
			// that is already granted is answered without asking.
			var dialog = new Android.App.AlertDialog(activity) { Title = "權限要求", Message = string.Join("\n", permissions) };
			dialog.SetButton("允許", (sender, e) => Answer(activity, permissions, requestCode, Permission.Granted));
			dialog.SetButton2("拒絕", (sender, e) => Answer(activity, permissions, requestCode, Permission.Denied));
			Android.OS.Looper.MainLooper.Post(dialog.Show, 0);
		}

		static void Answer(Activity activity, string[] permissions, int requestCode, Permission result)
		{
			if (result == Permission.Granted)
				lock (AndroidX.Core.Content.ContextCompat.Granted)
					AndroidX.Core.Content.ContextCompat.Granted.UnionWith(permissions);
			activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => result).ToArray());
		}
	}
}

namespace AndroidX.Core.View
{
	public static class GravityCompat
	{
		public const int Start = 0x800003;
	}
}

namespace AndroidX.Fragment.App
{
	public class FragmentActivity : Activity
	{
	}
}

namespace AndroidX.AppCompat.Widget
{
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context) : base(context) { }
		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace AndroidX.AppCompat.App
{
	public class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public bool DisplayHomeAsUpEnabled { get; private set; }
		public bool DisplayShowTitleEnabled { get; private set; }
		public bool DisplayShowHomeEnabled { get; private set; }
		public bool HomeButtonEnabled { get; private set; }
		public int HomeAsUpIndicator { get; private set; }

		public void SetDisplayHomeAsUpEnabled(bool value) => DisplayHomeAsUpEnabled = value;
		public void SetDisplayShowTitleEnabled(bool value) => DisplayShowTitleEnabled = value;
		public void SetDisplayShowHomeEnabled(bool value) => DisplayShowHomeEnabled = value;
		public void SetHomeButtonEnabled(bool value) => HomeButtonEnabled = value;
		public void SetHomeAsUpIndicator(int resId) => HomeAsUpIndicator = resId;
	}

	public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
	{
		public ActionBar SupportActionBar { get; private set; }
		public AndroidX.AppCompat.Widget.Toolbar SupportToolbar { get; private set; }

		public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
		{
			SupportToolbar = toolbar;
			// Each call makes a fresh ActionBar that never touches the toolbar, so a Title set on
			// it is not shown; in AppCompat the support action bar wraps the toolbar and sets its
			// title.
			SupportActionBar = new ActionBar();
		}
	}

	public class AlertDialog : Dialog
	{
		public AlertDialog(Context context) : base(context)
		{
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog mDialog;

			public Builder(Context context)
			{
				mDialog = new AlertDialog(context);
			}

			public Builder SetTitle(string title)
			{
				mDialog.Title = title;
				return this;
			}

			public Builder SetView(View view)
			{
				mDialog.View = view;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				mDialog.Buttons[Android.App.AlertDialog.ButtonPositive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
				return this;
			}

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				mDialog.Buttons[Android.App.AlertDialog.ButtonNeutral] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
				return this;
			}

			/// <summary>
			/// Every call returns the same dialog the builder made up front, so setters called
			/// after Create still change it; AndroidX builds a new dialog on each create().
			/// </summary>
			public AlertDialog Create() => mDialog;
		}
	}
}

namespace AndroidX.DrawerLayout.Widget
{
	public class DrawerLayout : ViewGroup
	{
		public const int LockModeLockedClosed = 1;

		public DrawerLayout(Context context) : base(context) { }
		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		// The open drawers: drawer views, or gravities for OpenDrawer(int).
		public readonly HashSet<object> OpenDrawers = new HashSet<object>();
		public int LockMode { get; private set; }

		public bool IsDrawerOpen(View drawerView) => OpenDrawers.Contains(drawerView);
		public void OpenDrawer(View drawerView) => OpenDrawers.Add(drawerView);
		/// <summary>
		/// Only the gravity number is stored: IsDrawerOpen on the drawer view stays false, and
		/// while any gravity is stored, Shows reports every child as shown. In AndroidX, the one
		/// drawer with that gravity opens.
		/// </summary>
		public void OpenDrawer(int gravity) => OpenDrawers.Add(gravity);
		public void CloseDrawer(View drawerView) => OpenDrawers.Remove(drawerView);

		// The first child is the content; the others are drawers, shown while open.
		public override bool Shows(View child) => GetChildAt(0) == child || OpenDrawers.Contains(child) || OpenDrawers.Any(d => d is int);

		public void SetDrawerLockMode(int lockMode)
		{
			LockMode = lockMode;
			if (lockMode == LockModeLockedClosed)
				OpenDrawers.Clear();
		}
	}
}

namespace AndroidX.ViewPager.Widget
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public event EventHandler DataSetChanged;

		public abstract int Count { get; }
		public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

		public virtual Java.Lang.Object InstantiateItem(View container, int position)
		{
			throw new NotSupportedException();
		}

		public virtual void DestroyItem(View container, int position, Java.Lang.Object @object)
		{
			throw new NotSupportedException();
		}

		public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
	}

	// Like Android, the shown page and one on each side are instantiated, at the next layout pass.
	public class ViewPager : ViewGroup
	{
		PagerAdapter mAdapter;
		int mCurrentItem;
		bool mLayoutPending;
		readonly Dictionary<int, Java.Lang.Object> mItems = new Dictionary<int, Java.Lang.Object>();

		public ViewPager(Context context) : base(context) { }
		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public PagerAdapter Adapter
		{
			get => mAdapter;
			set
			{
				foreach (var item in mItems)
					mAdapter.DestroyItem(this, item.Key, item.Value);
				mItems.Clear();
				mAdapter = value;
				value.DataSetChanged += (sender, e) => RequestLayout();
				RequestLayout();
			}
		}

		// Set by the host when the user swipes.
		public int CurrentItem
		{
			get => mCurrentItem;
			set
			{
				// The value is stored unclamped, while ViewPager keeps it within 0..Count-1. With
				// 3 pages, setting 5 makes Populate build nothing and destroy pages 0 to 2, and
				// then Shows is false for every page.
				mCurrentItem = value;
				RequestLayout();
			}
		}

		public override bool Shows(View child) => mItems.TryGetValue(mCurrentItem, out var item) && mAdapter.IsViewFromObject(child, item);

		// A tap on the pager lands on the page it shows.
		public override bool PerformClick() => mItems.TryGetValue(mCurrentItem, out var item) && item is View page ? page.PerformClick() : base.PerformClick();

		void RequestLayout()
		{
			if (mLayoutPending)
				return;
			mLayoutPending = true;
			Android.OS.Looper.MainLooper.Post(Populate, 0);
		}

		void Populate()
		{
			mLayoutPending = false;
			int count = mAdapter?.Count ?? 0;
			foreach (var item in mItems.ToArray())
				if (Math.Abs(item.Key - mCurrentItem) > 1 || item.Key >= count)
				{
					mAdapter.DestroyItem(this, item.Key, item.Value);
					mItems.Remove(item.Key);
				}
			for (int p = Math.Max(0, mCurrentItem - 1); p < count && p <= mCurrentItem + 1; p++)
				if (!mItems.ContainsKey(p))
					mItems[p] = mAdapter.InstantiateItem(this, p);
		}
	}
}

namespace Google.Android.Material.Navigation
{
	public class NavigationView : FrameLayout
	{
		public NavigationView(Context context) : base(context) { }
		public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

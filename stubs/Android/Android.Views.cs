// Stand-in of the Android host's Android.Views namespace (View, ViewGroup, LayoutInflater ...),
// for running the app on Mono. Views keep their state; the host raises their events.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Flags]
	public enum GravityFlags { CenterVertical = 16, Center = 17 }

	[Flags]
	public enum SoftInput { StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

	public enum Keycode { Back = 4 }

	public enum KeyEventActions { Down = 0, Up = 1 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public interface IMenuItem
	{
		int ItemId { get; }
	}

	public interface IViewParent
	{
	}

	public class View : Java.Lang.Object
	{
		readonly Dictionary<int, Java.Lang.Object> mKeyedTags = new Dictionary<int, Java.Lang.Object>();

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
		{
		}

		public Context Context { get; }
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Selected { get; set; }
		public bool Focusable { get; set; }
		public float Alpha { get; set; } = 1;
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public Color BackgroundColor { get; private set; }
		public int BackgroundResource { get; private set; }
		public int[] Padding { get; private set; } = new int[4];
		public float X { get; private set; }
		public float Y { get; private set; }
		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		/// <summary>
		/// A disabled view gives false here without calling Click; Android's PerformClick calls the
		/// click listener whether or not the view is enabled.
		/// </summary>
		public virtual bool PerformClick()
		{
			if (!Enabled || Click == null)
				return false;
			Click(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Always raises a gain of focus and returns true, even when Focusable is false, and no
		/// other view hears that it lost focus; Android returns false for a view that cannot take
		/// focus.
		/// </summary>
		public bool RequestFocus()
		{
			FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
			return true;
		}

		public void SetTag(int key, Java.Lang.Object tag) => mKeyedTags[key] = tag;

		public Java.Lang.Object GetTag(int key)
		{
			mKeyedTags.TryGetValue(key, out var tag);
			return tag;
		}

		public void SetBackgroundColor(Color color) => BackgroundColor = color;
		public void SetBackgroundResource(int resid) => BackgroundResource = resid;
		public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };
		public void SetX(float x) => X = x;
		public void SetY(float y) => Y = y;

		public void ScrollTo(int x, int y)
		{
			ScrollX = x;
			ScrollY = y;
		}

		// A spec of 0 (unspecified) measures to the layout size, or 1 pixel when it wraps.
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			MeasuredWidth = Size(widthMeasureSpec, LayoutParameters?.Width ?? 0);
			MeasuredHeight = Size(heightMeasureSpec, LayoutParameters?.Height ?? 0);
		}

		static int Size(int spec, int layoutSize)
		{
			int size = spec & 0x3fffffff;
			return size > 0 ? size : System.Math.Max(layoutSize, 1);
		}

		public void Layout(int l, int t, int r, int b)
		{
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
		}

		public void Draw(Canvas canvas)
		{
			OnDraw(canvas);
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		// What the view drew last: like Android, it draws again at the next pass after Invalidate.
		public Canvas Drawing { get; private set; }

		public void Invalidate()
		{
			Android.OS.Looper.MainLooper.Post(() => Draw(Drawing = new Canvas()), 0);
		}

		public virtual View FindViewById(int id)
		{
			return Id == id ? this : null;
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public virtual View FindViewWithTag(Java.Lang.Object tag)
		{
			return tag != null && tag.Equals(Tag) ? this : null;
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus)
			{
				HasFocus = hasFocus;
			}

			public bool HasFocus { get; }
		}
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> mChildren = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public int ChildCount => mChildren.Count;

		// Whether the screen shows this child (a closed drawer, a pager's other pages are not).
		public virtual bool Shows(View child) => true;

		public View GetChildAt(int index) => index >= 0 && index < mChildren.Count ? mChildren[index] : null;

		public virtual void AddView(View child)
		{
			AddView(child, -1);
		}

		public void AddView(View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child, -1);
		}

		/// <summary>
		/// A child that already has a parent is taken out of it first, and an index past the end
		/// appends; Android throws IllegalStateException for such a child and an index error for
		/// such an index.
		/// </summary>
		public virtual void AddView(View child, int index)
		{
			(child.Parent as ViewGroup)?.RemoveView(child);
			child.Parent = this;
			if (index < 0 || index > mChildren.Count)
				mChildren.Add(child);
			else
				mChildren.Insert(index, child);
		}

		public virtual void RemoveView(View child)
		{
			if (mChildren.Remove(child))
				child.Parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in mChildren)
				child.Parent = null;
			mChildren.Clear();
		}

		public override View FindViewById(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in mChildren)
			{
				var found = child.FindViewById(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public override View FindViewWithTag(Java.Lang.Object tag)
		{
			var found = base.FindViewWithTag(tag);
			for (int i = 0; found == null && i < mChildren.Count; i++)
				found = mChildren[i].FindViewWithTag(tag);
			return found;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	// Builds view trees from the app's layout XML: a tag names a stand-in view class (or one of the
	// app's own views), android:id gives the Resource.Id value; text, visibility and checked are read.
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
		static Dictionary<string, Type> sTypes;

		LayoutInflater(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Build(Android.Content.Res.Resources.System.GetLayout(resource));
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Build(XElement e)
		{
			var res = Android.Content.Res.Resources.System;
			string id = (string)e.Attribute(Ns + "id");
			int idValue = id == null ? 0 : res.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "Id", null);
			if (e.Name.LocalName == "fragment")
			{
				var placeholder = new Android.Widget.FrameLayout(Context) { Id = idValue };
				var fragment = (Android.App.Fragment)Activator.CreateInstance(Find((string)e.Attribute(Ns + "name")));
				(Context as Android.App.Activity)?.FragmentManager.Add(fragment, idValue, placeholder);
				return placeholder;
			}
			var view = (View)Activator.CreateInstance(Find(e.Name.LocalName), Context, (IAttributeSet)new Attributes());
			view.Id = idValue;
			switch ((string)e.Attribute(Ns + "visibility"))
			{
			case "invisible": view.Visibility = ViewStates.Invisible; break;
			case "gone": view.Visibility = ViewStates.Gone; break;
			}
			// A size the layout fixes in dp (match_parent: the screen's); there is no layout pass.
			view.Layout(0, 0, Px((string)e.Attribute(Ns + "layout_width"), res.DisplayMetrics.WidthPixels), Px((string)e.Attribute(Ns + "layout_height"), res.DisplayMetrics.HeightPixels));
			if (view is Android.Widget.TextView text && e.Attribute(Ns + "text") != null)
				text.Text = res.Text((string)e.Attribute(Ns + "text"));
			if (view is Android.Widget.CompoundButton button)
				button.Checked = (string)e.Attribute(Ns + "checked") == "true";
			if (view is ViewGroup group)
				foreach (var child in e.Elements())
					group.AddView(Build(child));
			return view;
		}

		/// <summary>
		/// Only match_parent, fill_parent and sizes in dp are read: for example 48dp at a Density
		/// of 2 gives 96, while wrap_content or a size in px or sp gives 0. Android's layout pass
		/// would size such a view from its content or convert the unit.
		/// </summary>
		static int Px(string size, int screen)
		{
			if (size == "match_parent" || size == "fill_parent")
				return screen;
			return size != null && size.EndsWith("dp") ? (int)(float.Parse(size.Substring(0, size.Length - 2), System.Globalization.CultureInfo.InvariantCulture) * Android.Content.Res.Resources.System.DisplayMetrics.Density) : 0;
		}

		// The view (or fragment) class of a tag: by its last name part, the app's own classes for
		// tags in the app's package.
		static Type Find(string tag)
		{
			var app = Android.App.Application.Context.GetType();
			if (sTypes == null)
			{
				sTypes = new Dictionary<string, Type>();
				foreach (var type in typeof(View).Assembly.GetTypes())
					if (typeof(View).IsAssignableFrom(type) || typeof(Android.App.Fragment).IsAssignableFrom(type))
						sTypes[type.Name] = type;
			}
			string name = tag.Substring(tag.LastIndexOf('.') + 1);
			if (tag.StartsWith(app.Namespace + ".", StringComparison.OrdinalIgnoreCase))
				return app.Assembly.GetType(app.Namespace + "." + name, true);
			if (!sTypes.TryGetValue(name, out var found))
				throw new InvalidOperationException("No view class for <" + tag + ">");
			return found;
		}

		class Attributes : Java.Lang.Object, IAttributeSet
		{
		}
	}
}

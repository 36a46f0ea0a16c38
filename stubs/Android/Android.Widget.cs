// Stand-in of the Android host's Android.Widget namespace (widgets, adapters, Toast), for
// running the app on Mono. Widgets keep their state; the host raises their events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum LayoutRules { AlignParentBottom = 12, CenterHorizontal = 14 }

	public enum ToastLength { Short = 0 }

	public enum ScrollState { Idle = 0 }

	public class TextView : View
	{
		string mText = "";

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		// Setting the text raises TextChanged, as typing does.
		public string Text
		{
			get => mText;
			set
			{
				mText = value ?? "";
				TextChanged?.Invoke(this, new TextChangedEventArgs(mText));
			}
		}

		public Color TextColor { get; private set; }
		public float TextSize { get; set; }
		public GravityFlags Gravity { get; set; }
		public Paint Paint { get; } = new Paint();

		public PaintFlags PaintFlags
		{
			get => Paint.Flags;
			set => Paint.Flags = value;
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public void SetTextColor(Color color) => TextColor = color;
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int SelectionStart { get; private set; }

		/// <summary>
		/// Any index is stored; Android throws IndexOutOfBoundsException when the index lies
		/// outside the text.
		/// </summary>
		public void SetSelection(int index) => SelectionStart = index;
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class CompoundButton : Button
	{
		bool mChecked;

		public CompoundButton(Context context) : base(context) { }
		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public virtual bool Checked
		{
			get => mChecked;
			set
			{
				if (mChecked == value)
					return;
				mChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		// A tap toggles it (a radio button only checks), then reports the click.
		public override bool PerformClick()
		{
			// A disabled button neither toggles nor reports the click here, whereas Android's
			// CompoundButton toggles on PerformClick whatever its enabled state.
			if (Enabled)
				Checked = this is RadioButton || !Checked;
			return base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}
	}

	// Checking one radio button unchecks the others of its group.
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override bool Checked
		{
			get => base.Checked;
			set
			{
				if (value && Parent is RadioGroup group)
					for (int i = 0; i < group.ChildCount; i++)
						if (group.GetChildAt(i) is RadioButton other && other != this)
							other.Checked = false;
				base.Checked = value;
			}
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public int ImageResource { get; private set; }
		public Drawable Drawable { get; private set; }
		public ScaleType ImageScaleType { get; private set; } = ScaleType.FitCenter;

		/// <summary>
		/// The resource is not loaded: Drawable becomes a plain Drawable whatever resId is, where
		/// Android loads the image the id names.
		/// </summary>
		public void SetImageResource(int resId)
		{
			ImageResource = resId;
			Drawable = new Drawable();
		}

		public void SetImageBitmap(Bitmap bm)
		{
			ImageResource = 0;
			Drawable = bm == null ? null : new BitmapDrawable(bm);
		}

		public void SetScaleType(ScaleType scaleType) => ImageScaleType = scaleType;

		public sealed class ScaleType : Java.Lang.Object
		{
			public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
			public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");

			readonly string mName;

			ScaleType(string name)
			{
				mName = name;
			}

			public override string ToString() => mName;
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public Orientation Orientation { get; set; }
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { }
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }

			public readonly List<LayoutRules> Rules = new List<LayoutRules>();

			public void AddRule(LayoutRules verb) => Rules.Add(verb);
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		// The host's views listen here to ask for their rows again.
		public event EventHandler DataSetChanged;
		public event EventHandler DataSetInvalidated;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return GetView(position, convertView, parent);
		}

		public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
		public void NotifyDataSetInvalidated() => DataSetInvalidated?.Invoke(this, EventArgs.Empty);
	}

	// Rows are TextViews showing each item's ToString().
	public class ArrayAdapter<T> : BaseAdapter
	{
		readonly Context mContext;
		readonly List<T> mItems;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			mContext = context;
			Resource = textViewResourceId;
			mItems = new List<T>(objects);
		}

		public int Resource { get; }
		public int DropDownViewResource { get; private set; }

		public override int Count => mItems.Count;
		public override Java.Lang.Object GetItem(int position) => mItems[position]?.ToString();
		public override long GetItemId(int position) => position;

		/// <summary>
		/// The layout named by Resource is never inflated; Android inflates it and sets the text of
		/// the TextView it holds.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView as TextView ?? new TextView(mContext);
			view.Text = mItems[position]?.ToString();
			return view;
		}

		public void SetDropDownViewResource(int resource) => DropDownViewResource = resource;
	}

	public class ArrayAdapter : ArrayAdapter<string>
	{
		public ArrayAdapter(Context context, int textViewResourceId, IList<string> objects) : base(context, textViewResourceId, objects)
		{
		}

		public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
		{
			return new ArrayAdapter(context, textViewResId, context.Resources.GetTextArray(textArrayResId));
		}
	}

	public abstract class BaseExpandableListAdapter : Java.Lang.Object
	{
		public event EventHandler DataSetChanged;

		public abstract int GroupCount { get; }
		public abstract bool HasStableIds { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);

		public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
		public void NotifyDataSetInvalidated() => DataSetChanged?.Invoke(this, EventArgs.Empty);
	}

	public abstract class AdapterView : ViewGroup
	{
		/// <summary>
		/// Only this many rows are asked of the adapter per pass, from FirstVisiblePosition on;
		/// Android asks for as many as fit the view's height.
		/// </summary>
		protected const int ShownRows = 20;

		IAdapter mAdapter;
		int mFirstVisiblePosition;
		bool mLayoutPending;

		public AdapterView(Context context) : base(context) { }
		public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		// The rows the adapter gave for the shown positions, and their labels (the positions).
		public readonly List<View> Rows = new List<View>();
		public readonly List<string> RowLabels = new List<string>();

		public IAdapter RawAdapter
		{
			get => mAdapter;
			set
			{
				if (mAdapter is BaseAdapter old)
				{
					old.DataSetChanged -= OnDataSetChanged;
					old.DataSetInvalidated -= OnDataSetChanged;
				}
				mAdapter = value;
				if (value is BaseAdapter adapter)
				{
					adapter.DataSetChanged += OnDataSetChanged;
					adapter.DataSetInvalidated += OnDataSetChanged;
				}
				RequestLayout();
			}
		}

		public int SelectedItemPosition { get; protected set; } = -1;

		public int FirstVisiblePosition
		{
			get => mFirstVisiblePosition;
			set
			{
				mFirstVisiblePosition = value;
				RequestLayout();
			}
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		void OnDataSetChanged(object sender, EventArgs e) => RequestLayout();

		// Like Android, the rows are asked for at the next layout pass, from the main looper.
		protected void RequestLayout()
		{
			if (mLayoutPending)
				return;
			mLayoutPending = true;
			Looper.MainLooper.Post(() =>
			{
				mLayoutPending = false;
				LayoutRows();
			}, 0);
		}

		protected virtual void LayoutRows()
		{
			var old = StartRows();
			int count = mAdapter?.Count ?? 0;
			for (int i = mFirstVisiblePosition; i < count && Rows.Count < ShownRows; i++)
				AddRow(i.ToString(), view => mAdapter.GetView(i, view, this), old);
		}

		protected Dictionary<string, View> StartRows()
		{
			var old = new Dictionary<string, View>();
			for (int i = 0; i < Rows.Count; i++)
				old[RowLabels[i]] = Rows[i];
			Rows.Clear();
			RowLabels.Clear();
			return old;
		}

		// The row of the same label last time is offered for reuse, as convertView.
		protected void AddRow(string label, Func<View, View> getView, Dictionary<string, View> old)
		{
			old.TryGetValue(label, out var convertView);
			Rows.Add(getView(convertView));
			RowLabels.Add(label);
		}

		public Java.Lang.Object GetItemAtPosition(int position)
		{
			return mAdapter == null || position < 0 || position >= mAdapter.Count ? null : mAdapter.GetItem(position);
		}

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		// Like Android, the selection takes effect (and a spinner reports it) at the next layout pass.
		public void SetSelection(int position)
		{
			SelectedItemPosition = position;
			RequestLayout();
		}

		protected void RaiseItemSelected(View view, int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
			{
			}
		}
	}

	public class AbsListView : AdapterView
	{
		public AbsListView(Context context) : base(context) { }
		public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IListAdapter Adapter
		{
			get => (IListAdapter)RawAdapter;
			set => RawAdapter = value;
		}

		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
		public event EventHandler<ScrollEventArgs> Scroll;

		/// <summary>
		/// Jumps at once to make position the first shown row; Android animates and scrolls only as
		/// far as needed to bring the position into view.
		/// </summary>
		public void SmoothScrollToPosition(int position) => FirstVisiblePosition = position;

		// What the host does when the user scrolls the list.
		public void PerformScroll(int firstVisiblePosition, ScrollState state)
		{
			FirstVisiblePosition = firstVisiblePosition;
			Scroll?.Invoke(this, new ScrollEventArgs());
			ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(state));
		}

		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollStateChangedEventArgs(ScrollState scrollState)
			{
				ScrollState = scrollState;
			}

			public ScrollState ScrollState { get; }
		}

		public class ScrollEventArgs : EventArgs
		{
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public readonly List<View> HeaderViews = new List<View>();
		public Drawable Divider { get; set; }
		public int DividerHeight { get; set; }

		public void AddHeaderView(View v) => HeaderViews.Add(v);

		// Header views come first, as rows "h0", "h1" ...
		protected override void LayoutRows()
		{
			// Headers are added whatever FirstVisiblePosition is and beyond the ShownRows limit,
			// so with two headers and 20 adapter rows 22 rows show; on Android headers take the
			// first list positions and scroll off like other rows.
			base.LayoutRows();
			for (int h = HeaderViews.Count - 1; h >= 0; h--)
			{
				RowLabels.Insert(0, "h" + h);
				Rows.Insert(0, HeaderViews[h]);
			}
		}
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context) { }
		public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ExpandableListView : ListView
	{
		public ExpandableListView(Context context) : base(context) { }
		public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public BaseExpandableListAdapter ExpandableListAdapter { get; private set; }
		public IOnGroupClickListener GroupClickListener { get; private set; }
		public readonly HashSet<int> ExpandedGroups = new HashSet<int>();

		public void SetOnGroupClickListener(IOnGroupClickListener listener) => GroupClickListener = listener;

		public void SetAdapter(BaseExpandableListAdapter adapter)
		{
			ExpandableListAdapter = adapter;
			adapter.DataSetChanged += (sender, e) => RequestLayout();
			RequestLayout();
		}

		public bool ExpandGroup(int groupPos)
		{
			RequestLayout();
			return ExpandedGroups.Add(groupPos);
		}

		// What the host does when the user taps a group row: the listener may take it, else it toggles.
		public bool PerformGroupClick(int groupPosition)
		{
			int i = RowLabels.IndexOf(groupPosition.ToString());
			if (GroupClickListener?.OnGroupClick(this, i < 0 ? null : Rows[i], groupPosition, groupPosition) == true)
				return true;
			if (!ExpandedGroups.Remove(groupPosition))
				ExpandedGroups.Add(groupPosition);
			RequestLayout();
			return true;
		}

		// Rows are header views ("h0"), groups ("2") and the children of expanded groups ("2.0"),
		// from the first visible position on.
		protected override void LayoutRows()
		{
			var old = StartRows();
			var adapter = ExpandableListAdapter;
			int position = 0;
			void Add(string label, Func<View, View> getView)
			{
				if (position++ >= FirstVisiblePosition)
					AddRow(label, getView, old);
			}
			for (int h = 0; h < HeaderViews.Count; h++)
				Add("h" + h, view => HeaderViews[h]);
			for (int g = 0; adapter != null && g < adapter.GroupCount && Rows.Count < ShownRows; g++)
			{
				bool expanded = ExpandedGroups.Contains(g);
				Add(g.ToString(), view => adapter.GetGroupView(g, expanded, view, this));
				int n = expanded ? adapter.GetChildrenCount(g) : 0;
				for (int c = 0; c < n && Rows.Count < ShownRows; c++)
					Add(g + "." + c, view => adapter.GetChildView(g, c, c == n - 1, view, this));
			}
		}

		public interface IOnGroupClickListener
		{
			bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id);
		}
	}

	public class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		int mReportedPosition = -1;

		// Like Android, a new adapter selects its first item.
		public ISpinnerAdapter Adapter
		{
			get => (ISpinnerAdapter)RawAdapter;
			set
			{
				RawAdapter = value;
				SelectedItemPosition = value?.Count > 0 ? 0 : -1;
				mReportedPosition = -1;
			}
		}

		// Shows the selected item and reports a selection that changed since the last report.
		protected override void LayoutRows()
		{
			var old = StartRows();
			int count = Adapter?.Count ?? 0;
			if (SelectedItemPosition >= count)
				SelectedItemPosition = count - 1;
			int position = SelectedItemPosition;
			if (position >= 0)
				AddRow(position.ToString(), view => Adapter.GetView(position, view, this), old);
			if (position != mReportedPosition)
			{
				mReportedPosition = position;
				if (position >= 0)
					RaiseItemSelected(Rows[0], position);
			}
		}
	}

	// A toast shown to the host: Shown lists them in order.
	public class Toast : Java.Lang.Object
	{
		public static readonly List<Toast> Shown = new List<Toast>();

		public string Text { get; private set; }
		public ToastLength Duration { get; private set; }

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast { Text = text, Duration = duration };
		}

		/// <summary>
		/// The gravity and offsets are ignored; Android places the toast by them.
		/// </summary>
		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
		{
		}

		public void Show()
		{
			lock (Shown)
				Shown.Add(this);
		}
	}
}

/*
 * Shows saved listings side by side for comparison and lets the user sort them, delete some, or
 * open one in detail. ASCompareActivity reads the listings as JSON from the default shared
 * preferences, then builds one label column plus one column per listing inside a scroll layout.
 * Every rebuild clears that layout and recreates all columns from mHbHouseList. Each listing
 * column carries a hidden overlay tagged 100 plus its position, whose check button is tagged 0;
 * edit mode and deletion find them through these tags, so the list and the built columns must stay
 * in the same order. Deleting writes the shortened list back under the same key, while sorting
 * changes only the in-memory order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.OS;
using Android.App;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Util;

using Newtonsoft.Json;
using Android.Preferences;
using Java.Lang;

namespace pelrilor.Droid
{
    /// <summary>
    /// Binds a string array to spinner rows, using one layout for the closed spinner and another
    /// for its drop-down list, and reuses recycled rows through a ViewHolder kept in each row's
    /// Tag.
    /// </summary>
    public class CstmSpinnerAdapter : BaseAdapter
    {
        private LayoutInflater mInflater;
        private Context mContext;

        // string 資料
        private string[] items;

        /// <summary>
        /// The array is kept by reference, so changes to its elements show on the next redraw.
        /// </summary>
        public CstmSpinnerAdapter(Context context, string[] items)
        {
            mContext = context;
            mInflater = LayoutInflater.From(context);
            this.items = items;
        }

        // 取得 ListView 數量
        public override int Count
        {
            get
            {
                // Count() on an array gives its length; a null items array throws
                // ArgumentNullException here.
                return items.Count();
            }
        }

        // 取得 ListView 項目
        public override Java.Lang.Object GetItem(int position)
        {
            // The string is converted implicitly to a Java object for the Android adapter API; a
            // position outside the array throws IndexOutOfRangeException.
            return items[position];
        }

        // 取得 ListView Row ID
        public override long GetItemId(int position)
        {
            // Every row reports id 0, so ids cannot tell rows apart and callers must go by
            // position.
            return 0;
        }

        // 存放透過 ViewHolder 模式所參照的 UI 介面物件
        public class ViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// ViewHolder derives from Java.Lang.Object because View.Tag holds only Java objects;
            /// this field caches the row's label so a recycled row is rebound without another
            /// FindViewById.
            /// </summary>
            public TextView textView;
        }

        // 取得或建立每一個 ViewRow
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;

            // 如果傳進來的 convertView 為 null，代表此 ViewRow 未曾建立過
            if (convertView == null)
            {
                holder = new ViewHolder();

                // 使用自訂的ViewRow，並指定傳回 View
                convertView = mInflater.Inflate(Resource.Layout.atom_as_spinner_menu_item, null);
                // The holder is stored on the row before its field is filled; since the Tag refers
                // to the same object, the later assignment is still seen through it.
                convertView.Tag = holder;

                // 取得並指定自訂 ViewRow 中的 UI Control
                holder.textView = convertView.FindViewById<TextView>(Resource.Id.TextView);
            }
            else
            {
                // 取得之前程序中的 Tag 物件，其為 ViewHolder Class
                holder = convertView.Tag as ViewHolder;
            }

            // 根據 ListView 項目的事件作相關處理
            holder.textView.Text = items[position];

            // A recycled row comes back with only its text replaced, so every row shares one
            // inflated layout shape.
            return convertView;
        }

        /// <summary>
        /// Mirrors GetView with the drop-down row layout and its DropDownView label, keeping a
        /// separate holder for each view it inflates.
        /// </summary>
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;

            // 如果傳進來的 convertView 為 null，代表此 ViewRow 未曾建立過
            if (convertView == null)
            {
                holder = new ViewHolder();

                // 使用自訂的ViewRow，並指定傳回 View
                convertView = mInflater.Inflate(Resource.Layout.atom_as_spinner_dropdown_item, null);
                convertView.Tag = holder;

                // 取得並指定自訂 ViewRow 中的 UI Control
                holder.textView = convertView.FindViewById<TextView>(Resource.Id.DropDownView);
            }
            else
            {
                // 取得之前程序中的 Tag 物件，其為 ViewHolder Class
                holder = convertView.Tag as ViewHolder;
            }

            // 根據 ListView 項目的事件作相關處理
            holder.textView.Text = items[position];

            return convertView;
        }
    }

    /// <summary>
    /// Locked to portrait, so the cell sizes that createCompareListView derives from the screen
    /// height are worked out for portrait only.
    /// </summary>
    [Activity(Label = "ASCompareActivity", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ASCompareActivity : AppCompatActivity
    {
        /// <summary>
        /// Listings in display order; column i and the overlay tagged TAG_EDIT_VIEW + i belong to
        /// element i. getData and every sort replace the whole list.
        /// </summary>
        private List<ASHbHouse> mHbHouseList = new List<ASHbHouse>();
        /// <summary>
        /// Base for overlay tags: the overlay of column i gets 100 + i, which keeps it apart from
        /// the check button's tag 0.
        /// </summary>
        private int TAG_EDIT_VIEW = 100;
        /// <summary>
        /// Tracks whether the sort panel is hidden; the sort button flips it and choosing a sort
        /// order sets it back to true.
        /// </summary>
        private bool isHiddenSortList = true;

        private LinearLayout mLayoutSort;
        private ListView mListViewSort;
        private TextView mButtonEdit;
        private Button mButtonDelete;
        /// <summary>
        /// Read by the scroll actions below, which as field initializers can reach only static
        /// members; createCompareListView assigns it, so those actions must run after the first
        /// build.
        /// </summary>
        private static ScrollView mScrollView;
        private LinearLayout mLayoutScroll;

        /// <summary>
        /// True while the check overlays are shown; changeEditState reads it before flipping it at
        /// its end.
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// Taken from the intent; when true a column tap returns the chosen listing as a result
        /// instead of opening a new detail screen.
        /// </summary>
        private bool isFromHouseDetail;
        /// <summary>
        /// Created while the activity is constructed on the UI thread, so posted actions run on
        /// that thread after the current event handling returns.
        /// </summary>
        private Handler mHandler = new Handler();
        /// <summary>
        /// Posted through mHandler by changeEditState, so the scroll happens after the overlays
        /// have been shown or hidden in the current event.
        /// </summary>
        private Action scrollToTopAction = () =>
        {
            mScrollView.ScrollTo(mScrollView.ScrollX, mScrollView.Top);
        };
        private Action scrollToBottomAction = () =>
        {
            mScrollView.ScrollTo(mScrollView.ScrollX, mScrollView.Bottom);
        };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.atom_as_menu_compare);
            isFromHouseDetail = Intent.GetBooleanExtra("isFromHouseDetail", false);

            // The list must be loaded before createCompareListView builds one column per listing;
            // the two listener methods only attach handlers, which read mLayoutScroll and
            // mLayoutSort when tapped, after all four calls have run.
            getData();
            createButtonListener();
            createCompareListView();
            createSortListLayout();

            // With exactly one listing there is nothing to compare it with, so the user is asked
            // to add more; an empty list builds only the label column and shows no message.
            if (mHbHouseList.Count == 1)
            {
                Toast.MakeText(this, "請再加入其他物件進行比較", ToastLength.Short).Show();
            }

            // Logs a page view carrying the previous and current page names passed in by the
            // caller.
            BigData data = new BigData(Consts.kBdLogType_PageView);

            data.prev_page = Intent.GetStringExtra("prev_page");
            data.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)Application).ReportBigData(data);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if(keyCode == Keycode.Back)
            {
                Finish();
                OverridePendingTransition(Resource.Animation.anim_back_enter, Resource.Animation.anim_back_exit);
                // Back closes the screen with the reverse transition and returns false even though
                // the key was acted on; other keys go to the base handling.
                return false;
            }

            return base.OnKeyDown(keyCode, e);
        }

        private void getData()
        {
            try
            {
                var preferenceData = PreferenceManager.GetDefaultSharedPreferences(this);

                var jsonString = preferenceData.GetString(Consts.CompareJsonDataKey, null);

                // A missing key leaves mHbHouseList unchanged: empty on first start, or the
                // current order when called from the sort menu.
                if (jsonString != null)
                {
                    mHbHouseList = JsonConvert.DeserializeObject <List<ASHbHouse>>(jsonString);
                }
            }
            catch(System.Exception e)
            {
                // Unreadable JSON is only logged, so the screen opens with whatever list was there
                // before.
                System.Console.WriteLine(e);
            }
        }

        private void createButtonListener()
        {
            var titleLayout = FindViewById(Resource.Id.Title_Layout);
            titleLayout.Visibility = ViewStates.Visible;

            var textTitle = (TextView)FindViewById(Resource.Id.TextTitle);
            textTitle.Text = "比較列表";

            var imageBtnBack = FindViewById<ImageButton>(Resource.Id.imageBtnBack);
            imageBtnBack.Click += delegate
            {
                Finish();
                OverridePendingTransition(Resource.Animation.anim_back_enter, Resource.Animation.anim_back_exit);
            };

            var imageBtnSort = FindViewById<ImageButton>(Resource.Id.imageBtnSort);
            imageBtnSort.Click += delegate
            {
                isHiddenSortList = !isHiddenSortList;
                mLayoutSort.Visibility = isHiddenSortList ? ViewStates.Gone : ViewStates.Visible;
            };

            mButtonEdit = FindViewById<TextView>(Resource.Id.Button_edit);
            mButtonEdit.Click += delegate
            {
                changeEditState();
            };

            mButtonDelete = FindViewById<Button>(Resource.Id.Button_delete);
            mButtonDelete.Click += delegate
            {
                try
                {
                    // The count is taken before any removal; the overlays keep their tags until
                    // resetCompareListView, so tag 100 + i still finds every original column while
                    // the list shrinks.
                    var count = mHbHouseList.Count;

                    //遍歷所有button 判斷是否有select
                    for (int i = 0; i < count; i++)
                    {
                        var editView = (CompareEditLayout)mLayoutScroll.FindViewWithTag(TAG_EDIT_VIEW + i);
                        // Tag 0 marks the check button, and the search is scoped to this overlay
                        // so each column's own button is read.
                        var imageBtn = (ImageButton)editView.FindViewWithTag(0);

                        if (imageBtn.Selected)
                        {
                            var house = editView.House;

                            // The overlay holds the same listing instance that sits in the list,
                            // so Remove finds it even after earlier removals have shifted
                            // positions.
                            mHbHouseList.Remove(house);
                        }
                    }

                    // Rebuild first so the columns match the shorter list, then changeEditState
                    // runs with isEdit true: it hides the delete button, restores the edit label
                    // and sets isEdit to false.
                    resetCompareListView();
                    changeEditState();

                    // The list is saved in its current order, so deleting after a sort makes that
                    // sorted order the one that option 0 later reloads.
                    var pref = PreferenceManager.GetDefaultSharedPreferences(this);
                    var editor = pref.Edit();

                    var jsonString = JsonConvert.SerializeObject(mHbHouseList);
                    editor.PutString(Consts.CompareJsonDataKey, jsonString);
                    editor.Commit();
                }
                catch(System.Exception e)
                {
                    // An exception anywhere in the deletion is only logged, and nothing is saved
                    // in that case.
                    System.Console.WriteLine(e);
                }
            };
        }

        private void createSortListLayout()
        {
            mLayoutSort = FindViewById<LinearLayout>(Resource.Id.LayoutSort);
            mListViewSort = FindViewById<ListView>(Resource.Id.ListViewSort);

            // Item positions 0 to 8 are matched by index in the click handler below, so reordering
            // or adding entries here must be mirrored there.
            string[] items = { "依系統預設", "依總價 高-低", "依總價 低-高", "依坪數 高-低", "依坪數 低-高", "依屋齡 高-低", "依屋齡 低-高", "依降價幅度 大-小", "依上架時間 新-舊" };

            var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);
            mListViewSort.Adapter = adapter;

            mListViewSort.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
            {
                try
                {
                    isHiddenSortList = true;
                    mLayoutSort.Visibility = ViewStates.Gone;

                    // The tapped position alone picks the order; every branch is followed by a
                    // full rebuild of the columns.
                    var selectedItem = e.Position;

                    // Default order is the saved order, so it is reloaded rather than sorted; the
                    // other orders keep listings that tie in their saved order (OrderBy is stable).
                    if (selectedItem == 0)
                    {
                        //更新資料
                        getData();
                    }
                    else if (selectedItem == 1)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new ComparePriceDecending()).ToList();
                    }
                    else if (selectedItem == 2)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new ComparePrice()).ToList();
                    }
                    else if (selectedItem == 3)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new CompareFloorSpaceDecending()).ToList();
                    }
                    else if (selectedItem == 4)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new CompareFloorSpace()).ToList();
                    }
                    else if (selectedItem == 5)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new CompareHouseAgeDecending()).ToList();
                    }
                    else if (selectedItem == 6)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new CompareHouseAge()).ToList();
                    }
                    else if (selectedItem == 7)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new CompareDiscount()).ToList();
                    }
                    else if (selectedItem == 8)
                    {
                        mHbHouseList = mHbHouseList.OrderBy(h => h, new CompareUpdateTime()).ToList();
                    }

                    resetCompareListView();
                    // The rebuilt overlays are hidden: edit mode is left with them.
                    if (isEdit)
                    {
                        changeEditState();
                    }
                }
                catch(System.Exception ex)
                {
                    System.Console.WriteLine(ex);
                }
            };

            // Tapping the panel's own area hides it but leaves isHiddenSortList as it was.
            mLayoutSort.Click += (_, __) =>
            {
                mLayoutSort.Visibility = ViewStates.Gone;
            };
        }

        private void resetCompareListView()
        {
            // Clears every column, including the label column, and rebuilds from mHbHouseList, so
            // the views and their tags always follow the current list order.
            mLayoutScroll.RemoveAllViews();
            createCompareListView();
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            // Divides by the display density and truncates: 300 px at density 2.625 gives 114.28,
            // returned as 114.
            int dp = (int)((pixelValue) / Resources.DisplayMetrics.Density);
            return dp;
        }

        private int ConvertDpToPixels(int dp)
        {
            // Multiplies and truncates: 45 dp at density 2.625 gives 118.125, returned as 118 px.
            int pixel_value = (int)(dp * Resources.DisplayMetrics.Density);
            return pixel_value;
        }

        private void createCompareListView()
        {
            var scrollViewH = FindViewById<HorizontalScrollView>(Resource.Id.HorizontalScrollViewMenu);
            // The views are looked up again on every rebuild, and mScrollView is assigned here for
            // the scroll actions.
            mScrollView = FindViewById<ScrollView>(Resource.Id.ScrollViewMenu);
            mLayoutScroll = FindViewById<LinearLayout>(Resource.Id.LayoutMenuCompareScroll);

            DisplayMetrics metrics = Resources.DisplayMetrics;

            // Sizes derive from the screen height minus 45 dp. At 1920 px and density 3: 1920 −
            // 135 = 1785, row height (int)(1785 × 0.08) + 30 = 142 + 30 = 172, label-column width
            // 344, listing width 688, picture row (int)(688 × 0.75) = 516, and edit height 516 + 8
            // × 172 = 1892, the height of the nine-row column.
            var height = metrics.HeightPixels - ConvertDpToPixels(45);

            var textViewHeight = (int)(height * 0.08) + 30;

            var rowTextViewHeight = textViewHeight * 2; //上方block height
            var rowTextViewWidth = rowTextViewHeight * 2;
            var logoTextViewHeight = (int)(rowTextViewWidth * 0.75);

            var editViewHeight = logoTextViewHeight + (textViewHeight * 8);

            //生成上方block layout
            LinearLayout layoutFirstRow = new LinearLayout(this);
            layoutFirstRow.Orientation = Android.Widget.Orientation.Vertical;


            // The label column passes null as the house and −1 as the index, and gets
            // rowTextViewHeight as its width, half a listing column's width (344 against 688); its
            // click does nothing.
            createListItemView(layoutFirstRow, null, logoTextViewHeight, textViewHeight, rowTextViewHeight, -1);
            mLayoutScroll.AddView(layoutFirstRow);

            int index = 0;

            if (mHbHouseList.Count > 0)
            {
                // index counts listing columns from 0 and serves as both the overlay tag offset
                // and the CurrentIndex sent on tap.
                foreach (var item in mHbHouseList)
                {
                    // Each listing column is a RelativeLayout, so the overlay added after the
                    // cells lies on top of them.
                    RelativeLayout houseLayout = new RelativeLayout(this);
                    layoutFirstRow = new LinearLayout(this);
                    layoutFirstRow.Orientation = Android.Widget.Orientation.Vertical;

                    //加入物件框
                    createListItemView(layoutFirstRow, item, logoTextViewHeight, textViewHeight, rowTextViewWidth, index);
                    houseLayout.AddView(layoutFirstRow);

                    // With rows of 172 px the check button is (int)(172 × 1.4) = 240 px, and the
                    // overlay is made that much taller than the cells: 1892 + 240 = 2132.
                    var logoImageHeight = (int)(textViewHeight * 1.4);                  // visable logo height

                    //建立進入編輯的layout
                    createEditView(houseLayout, rowTextViewWidth, editViewHeight, logoImageHeight, index, item);

                    mLayoutScroll.AddView(houseLayout);
                    index += 1;
                }
            }
        }

        private void createEditView(RelativeLayout houseLayout, int width, int height, int logo_height, int index, ASHbHouse house)
        {
            // The overlay starts Gone and only changeEditState shows it; its tag 100 + index and
            // the button's tag 0 are what the edit and delete handlers search for.
            CompareEditLayout editLayout = new CompareEditLayout(this);

            editLayout.LayoutParameters = new RelativeLayout.LayoutParams(width, (height + logo_height));
            editLayout.SetBackgroundResource(Resource.Drawable.atom_as_compare_item_bkg_transparent);
            editLayout.House = house;
            editLayout.Tag = TAG_EDIT_VIEW + index;
            editLayout.Visibility = ViewStates.Gone;

            ImageButton imageButton = new ImageButton(this);
            imageButton.SetImageResource(Resource.Drawable.atom_as_compare_check_btn);
            imageButton.SetScaleType(ImageView.ScaleType.FitCenter);
            imageButton.SetBackgroundColor(Color.Transparent);
            imageButton.Tag = 0;
            imageButton.Click += (sender, e) =>
            {
                imageButton.Selected = !imageButton.Selected;
            };

            // The button is square and pinned to the bottom centre, filling the extra logo_height
            // strip below the cells.
            var logoLayouParams = new RelativeLayout.LayoutParams(logo_height, logo_height);
            logoLayouParams.AddRule(LayoutRules.AlignParentBottom);
            logoLayouParams.AddRule(LayoutRules.CenterHorizontal);

            editLayout.AddView(imageButton, logoLayouParams);

            // A tap on the button and a tap anywhere on the overlay both flip the same Selected
            // state, which the delete handler reads.
            editLayout.Click += (sender, e) =>
            {
                imageButton.Selected = !imageButton.Selected;
            };

            houseLayout.AddView(editLayout);
        }

        private void createListItemView(LinearLayout itemLayout, ASHbHouse house, int top_textView_height, int textView_height, int width, int index)
        {
            var height = 0;
            // Builds the nine rows of one column: row 0 is the picture row (top_textView_height
            // tall), and rows 1 to 8 are text rows. With house null each row gets its label;
            // otherwise it gets the listing's field.
            for (int i = 0; i < 9; i++)
            {
                var strText = "";

                if (i == 0)
                {
                    height = top_textView_height;

                    if (house == null)
                    {
                        strText = "物件名稱";
                    }
                }
                else
                {
                    height = textView_height;

                    if (i == 1)
                    {
                        if (house == null)
                        {
                            strText = "總價";
                        }
                        else
                        {
                            strText = house.totalPrice.Trim();
                        }
                    }
                    else if (i == 2)
                    {
                        if (house == null)
                        {
                            strText = "坪數";
                        }
                        else
                        {
                            strText = house.floorSpace.Trim();
                        }
                    }
                    else if (i == 3)
                    {
                        if (house == null)
                        {
                            strText = "屋齡";
                        }
                        else
                        {
                            strText = house.houseAge.Trim();
                        }
                    }
                    else if (i == 4)
                    {
                        if (house == null)
                        {
                            strText = "格局";
                        }
                        else
                        {
                            strText = house.layout.Trim();
                        }
                    }
                    else if (i == 5)
                    {
                        if (house == null)
                        {
                            strText = "坐向";
                        }
                        else
                        {
                            strText = house.direction.Trim();
                        }
                    }
                    else if (i == 6)
                    {
                        if (house == null)
                        {
                            strText = "車位";
                        }
                        else
                        {
                            strText = house.parkingSpace.Trim();
                        }
                    }
                    else if (i == 7)
                    {
                        if (house == null)
                        {
                            strText = "降價幅度";
                        }
                        else
                        {
                            // Price cut percent from the previous and current price, both with the
                            // 萬元 unit removed. For 1000 before and 900 now: (1000 − 900) / 1000 ×
                            // 100 = 10.00%. A blank previous price, or a price that is no number
                            // (e.g. "面議"), shows 0%.
                            float prePrice, totalPrice;
                            if (float.TryParse(house.prePrice.Replace("萬元", ""), out prePrice) &&
                                float.TryParse(house.totalPrice.Replace("萬元", ""), out totalPrice))
                            {

                                // A price rise gives a negative value: 900 before and 1000 now is
                                // (900 − 1000) / 900 × 100 = -11.11%.
                                var per = (prePrice - totalPrice) / prePrice * 100;

                                var perStr = string.Format("{0:0.00}", per);

                                strText = perStr + "%";
                            }
                            else
                            {
                                strText = "0%";
                            }
                        }
                    }
                    else if (i == 8)
                    {
                        if (house == null)
                        {
                            strText = "上架時間";
                        }
                        else
                        {
                            strText = house.updateTime.Trim();
                        }
                    }
                }

                var cell_bkg_color = Color.White;
                // Even rows, including row 0, are grey and odd rows white; every column uses the
                // same heights, so the bands line up across columns.
                if (i % 2 == 0)
                {
                    cell_bkg_color = Color.Rgb(234, 234, 234);
                }

                var cell_text_color = Color.DarkGray;
                // Labels are dark grey and listing values green.
                if (house != null)
                {
                    cell_text_color = Color.Rgb(55, 166, 0);
                }

                // For a listing, row 0 becomes the picture cell; the label column keeps a text
                // cell there.
                if (i == 0 && house != null)
                {
                    var houseLogoCell = createListImageView(width, height, house);
                    itemLayout.AddView(houseLogoCell);
                }
                else
                {
                    var houseCell = createListTextView(width, height, cell_bkg_color, cell_text_color, strText);
                    itemLayout.AddView(houseCell);
                }
            }

            // The whole column takes the tap; the label column ignores it.
            itemLayout.Click += (object sender, EventArgs e) =>
            {
                if (house == null) { return; }

                var app = (MainApplication)Application;

                // The current display order is copied to the application object, so CurrentIndex,
                // the column position, points into that copy.
                app.mHouseDetailSimilarArray = new List<ASHb>(mHbHouseList);

                // When opened from a detail screen, the listing id and index are handed back as
                // the result and this screen closes rather than stacking another detail screen.
                if (isFromHouseDetail)
                {
                    var goBackHouseDetail = new Intent();
                    goBackHouseDetail.PutExtra("HouseID", house.uid);
                    goBackHouseDetail.PutExtra("CurrentIndex", index);
                    SetResult(Result.Ok, goBackHouseDetail);
                    Finish();
                    OverridePendingTransition(Resource.Animation.anim_back_enter, Resource.Animation.anim_back_exit);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
                    intent.PutExtra("HouseID", house.uid);
                    intent.PutExtra("CurrentIndex", index);
                    intent.PutExtra("isFromCompare", true);

                    // The page this screen was opened as becomes the detail screen's previous page
                    // for its page-view log.
                    intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                    intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);

                    StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.anim_enter, Resource.Animation.anim_exit);
                }
            };
        }

        private RelativeLayout createListTextView(int width, int height, Color bgColor, Color textColor, string text)
        {
            RelativeLayout layout = new RelativeLayout(this);
            layout.LayoutParameters = new RelativeLayout.LayoutParams(width, height);
            layout.SetBackgroundResource(Resource.Drawable.atom_as_compare_item_bkg);
            // The 1-pixel padding leaves the drawable background visible at the cell edge around
            // the coloured TextView.
            layout.SetPadding(1, 1, 1, 1);

            TextView textViewCell = new TextView(this);
            textViewCell.LayoutParameters = new ViewGroup.LayoutParams(width, height);
            textViewCell.Gravity = GravityFlags.Center;
            textViewCell.Text = text;
            textViewCell.TextSize = 18;
            textViewCell.SetTextColor(textColor);
            textViewCell.SetBackgroundColor(bgColor);

            layout.AddView(textViewCell);

            return layout;
        }

        private RelativeLayout createListImageView(int width, int height, ASHbHouse house)
        {
            RelativeLayout layout = new RelativeLayout(this);
            layout.LayoutParameters = new RelativeLayout.LayoutParams(width, height);
            layout.SetBackgroundResource(Resource.Drawable.atom_as_compare_item_bkg);
            layout.SetPadding(1, 1, 1, 1);

            var imageView = new MyImageView(this);
            imageView.LayoutParameters = new ViewGroup.LayoutParams(width, height);
            imageView.SetScaleType(ImageView.ScaleType.FitXy);

            // Only the first picture URL is loaded; with no pictures a bundled placeholder is
            // shown. pictures must not be null, since its Count is read directly.
            if (house.pictures.Count > 0)
            {
                var url = house.pictures[0];

                imageView.SetImage(url);
            }
            else
            {
                imageView.SetImageResource(Resource.Drawable.atom_house_img_3x);
            }

            layout.AddView(imageView);

            var textViewCell = new TextView(this);
            textViewCell.SetBackgroundResource(Resource.Drawable.atom_as_compare_house_bkg);
            textViewCell.Gravity = GravityFlags.CenterVertical;
            textViewCell.Text = house.name;
            textViewCell.TextSize = 14;
            textViewCell.SetTextColor(Color.White);
            textViewCell.SetPadding(20, 0, 20, 0);

            // The name strip is a third of the picture row and pinned to its bottom, e.g. 516 / 3
            // = 172 px; it is drawn over the picture because it is added after it.
            var textViewParams = new RelativeLayout.LayoutParams(width, height/3);
            textViewParams.AddRule(LayoutRules.AlignParentBottom);

            layout.AddView(textViewCell, textViewParams);

            return layout;
        }

        private void changeEditState()
        {
            try
            {
                // Every branch reads isEdit before the flip at the end: false means entering edit
                // mode, true means leaving it.
                mButtonEdit.Text = isEdit ? "編輯" : "取消";

                // Each list index must have a built overlay; a missing one throws, the exception
                // is only logged, and isEdit then stays as it was.
                for (var i = 0; i < mHbHouseList.Count; i++)
                {
                    var editView = (CompareEditLayout)mLayoutScroll.FindViewWithTag(TAG_EDIT_VIEW + i);
                    editView.Visibility = isEdit ? ViewStates.Gone : ViewStates.Visible;

                    ImageButton imageButton = (ImageButton)editView.FindViewWithTag(0);
                    // Selections are cleared both when entering and when leaving, so each edit
                    // session starts with nothing checked.
                    imageButton.Selected = false;
                }

                mButtonDelete.Visibility = isEdit ? ViewStates.Gone : ViewStates.Visible;

                // Leaving edit mode scrolls to the top; entering scrolls to the bottom and prompts
                // the user to check listings for deletion.
                if (isEdit == true)
                {
                    mHandler.Post(scrollToTopAction);
                }
                else
                {
                    mHandler.Post(scrollToBottomAction);

                    //toast要求選取
                    Toast.MakeText(this, "請勾選物件進行刪除", ToastLength.Short).Show();
                }

                isEdit = !isEdit;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
    }

    /// <summary>
    /// Overlay view that remembers which listing its column shows, so the delete handler can remove
    /// the matching list entry by reference.
    /// </summary>
    public class CompareEditLayout : RelativeLayout
    {
        public ASHbHouse House { get { return house; } set { house = value; } }
        /// <summary>
        /// Holds a new empty listing until createEditView assigns the column's listing.
        /// </summary>
        private ASHbHouse house = new ASHbHouse();

        /// <summary>
        /// The three constructors follow the standard view constructor forms for creation from code
        /// and from layout inflation; each one runs Initialize.
        /// </summary>
        public CompareEditLayout(Context context) : base(context)
        { Initialize();}

        public CompareEditLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        { Initialize();}

        public CompareEditLayout(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        { Initialize();}

        void Initialize()
        {
        }
    }
}

/*
 * Presents a query-condition screen for either a sale search or a price search: it loads a stored
 * ASCondition from the application, shows it through ASQueryAdapter in a list, and lets rows
 * toggle flags or open checkbox dialogs that write selections back into that condition. Changes
 * made inside the adapter reach the activity through a messaging-center subscription that exists
 * only between OnStart and OnStop. The search button hands the condition to the request manager,
 * saves it, sends analytics and BigData reports, and then finishes with an OK result carrying
 * "isQuery". Back and the left navigation button finish the same way, using the flag the caller
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MessagingCenter = Xamarin.Forms.MessagingCenter;

using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;

namespace pelrilor.Droid
{
    /// <summary>
    /// Locked to portrait. Every exit that goes through BackToQuery sets an OK result before
    /// finishing.
    /// </summary>
    [Activity(Label = "ASQueryActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASQueryActivity : Activity
    {
        /// <summary>
        /// This is the starting condition (by location, for sale). OnCreate replaces it through
        /// LoadCondition, and it stays in place only if the application's LoadCondition call throws
        /// before the assignment.
        /// </summary>
        private ASCondition mCondition = new ASCondition(Consts.COND_BY_LOCATION, "sale");
        /// <summary>
        /// Overwritten from the intent in OnCreate. It picks the selected tab and the analytics
        /// screen name in OnStart, and it is not updated when the condition itself changes.
        /// </summary>
        private string mQueryType = "sale";
        /// <summary>
        /// Each tab has an on layout and an off layout, and after OnCreate exactly one of each pair
        /// is visible.
        /// </summary>
        private LinearLayout mSaleOn;
        private LinearLayout mSaleOff;
        private LinearLayout mTransactionOn;
        private LinearLayout mTransactionOff;
        /// <summary>
        /// Holds its own reference to a condition, so whenever mCondition is replaced, SetCondition
        /// must be called to keep the list in step.
        /// </summary>
        private ASQueryAdapter mAdapter;
        /// <summary>
        /// Read from the intent and returned as "isQuery" when the user leaves without searching; a
        /// search always returns true instead.
        /// </summary>
        private bool isFirstQuery;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AS_QueryConditionView);

            // Must follow SetContentView, because it looks up views inside the inflated layout.
            InitNavigationBarItems();

            mSaleOn = FindViewById<LinearLayout>(Resource.Id.AS_QueryConditionView_Tab_SaleOn);
            mSaleOff = FindViewById<LinearLayout>(Resource.Id.AS_QueryConditionView_Tab_SaleOff);
            mTransactionOn = FindViewById<LinearLayout>(Resource.Id.AS_QueryConditionView_Tab_TransactionOn);
            mTransactionOff = FindViewById<LinearLayout>(Resource.Id.AS_QueryConditionView_Tab_TransactionOff);
            ImageButton searchBtn = FindViewById<ImageButton>(Resource.Id.AS_QueryConditionView_SearchButton);
            // The off layout of the current tab and the on layout of the other tab are hidden, so
            // sale shows as selected when the screen opens, and price once the query type is read
            // below. Only the two off layouts get click handlers, and no case in OnClickListener
            // handles them: the caller fixes the query type.
            mSaleOff.Visibility = ViewStates.Gone;
            mTransactionOn.Visibility = ViewStates.Gone;
            mSaleOff.Click += OnClickListener;
            mTransactionOff.Click += OnClickListener;
            searchBtn.Click += OnClickListener;

            // Missing string extras come back as null and get defaults below: the by-location
            // name, "sale", and "0" for both coordinates.
            isFirstQuery = Intent.GetBooleanExtra("isFirstQuery", false);
            string query_name = Intent.GetStringExtra("query_name");
            mQueryType = Intent.GetStringExtra("query_type");
            string latitude = Intent.GetStringExtra("latitude");
            string longitude = Intent.GetStringExtra("longitude");

            if (query_name == null)
            {
                query_name = Consts.COND_BY_LOCATION;
            }
            if (mQueryType == null)
            {
                mQueryType = "sale";
            }
            // Any type other than "price", including an unexpected value, keeps the sale tab shown
            // as selected, but that value is still passed to LoadCondition.
            if (mQueryType == "price")
            {
                mSaleOn.Visibility = ViewStates.Gone;
                mSaleOff.Visibility = ViewStates.Visible;
                mTransactionOn.Visibility = ViewStates.Visible;
                mTransactionOff.Visibility = ViewStates.Gone;
            }
            if (latitude == null)
            {
                latitude = "0";
            }
            if (longitude == null)
            {
                longitude = "0";
            }
            // Must run before the adapter is built, so the adapter receives the loaded condition
            // rather than the field's initial default.
            LoadCondition(query_name, mQueryType, latitude, longitude);

            mAdapter = new ASQueryAdapter(this, mCondition);
            ListView listView = FindViewById<ListView>(Resource.Id.AS_QueryConditionView_ListView);
            listView.Adapter = mAdapter;
            // The handler maps row positions to actions, so it depends on the row order the
            // adapter produces.
            listView.ItemClick += OnListViewItemClick;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // When the adapter sends N_QUERY_CONDITION_CHANGED, the sent condition replaces the
            // field, and later toggles, dialogs and the search all use it.
            MessagingCenter.Subscribe<ASQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED, (sender, arg) => {
                mCondition = arg;
            });
            // The screen name depends on the intent's query type, and any other value reports no
            // screen.
            if (mQueryType == "sale") {
                ((MainApplication)this.Application).ReportGoogleAnalyticsScreen("BuySearchBar", "ASQueryActivity");
            }
            else if (mQueryType == "price") {
                ((MainApplication)this.Application).ReportGoogleAnalyticsScreen("RegPriceSearchBar", "ASQueryActivity");
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Pairs with the subscription in OnStart, so no condition updates are applied while
            // the activity is stopped.
            MessagingCenter.Unsubscribe<ASQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back goes through BackToQuery so the caller still gets a result, and the key is not
            // passed on to the base class.
            if (keyCode == Keycode.Back)
            {
                BackToQuery(isFirstQuery);
                return false;
            }
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Builds an analytics parameter bundle from the current condition; only "sale" and "price"
        /// report anything, and any exception is only written to the console. For example,
        /// priceStart 500 and priceEnd 1000 give "500萬 ~ 1000萬".
        /// </summary>
        private void ReportGAEvent()
        {
            try
            {
                string transactionType = mCondition.transactionType;
                if (transactionType == "sale")
                {
                    string city = mCondition.county;

                    List<ASCheckboxData> regionArray = mCondition.regionDataArray;
                    // An empty string means no region is checked, so the placeholder label below
                    // is reported instead.
                    string area = getSelectDataArrayStr(regionArray);
                    if (area == "")
                    {
                        area = "全區";
                    }
                    string price = mCondition.priceStart + "萬 ~ " + mCondition.priceEnd + "萬";

                    List<ASCheckboxData> functionArray = mCondition.functionDataArray;
                    string category = getSelectDataArrayStr(functionArray);
                    if (category == "")
                    {
                        category = "不拘";
                    }
                    string register_square = mCondition.areaCountType;
                    string square = mCondition.areaStart + "坪 ~ " + mCondition.areaEnd + "坪";
                    string pattern = mCondition.roomNumberStart + "房 ~ " + mCondition.roomNumberEnd + "房";
                    List<ASCheckboxData> typeArray = mCondition.typeDataArray;
                    string type = getSelectDataArrayStr(typeArray);
                    if (type == "")
                    {
                        type = "不拘";
                    }
                    string houseage = mCondition.houseAgeStart + "年 ~ " + mCondition.houseAgeEnd + "年";
                    // Flags that are off become null, and the bundle still stores those keys with
                    // null values.
                    string tick_1 = mCondition.parkingSpace ? "車位" : null;
                    string tick_2 = mCondition.vr ? "VR互動看屋" : null;
                    string tick_3 = mCondition.showStore ? "顯示加盟店" : null;
                    string tick_4 = mCondition.moreSameHouse ? "更多相同條件物件通知" : null;
                    Bundle value = new Bundle();
                    value.PutString("city", city);
                    value.PutString("area", area);
                    value.PutString("price", price);
                    value.PutString("category", category);
                    value.PutString("register_square", register_square);
                    value.PutString("square", square);
                    value.PutString("pattern", pattern);
                    value.PutString("type", type);
                    value.PutString("houseage", houseage);
                    value.PutString("tick_1", tick_1);
                    value.PutString("tick_2", tick_2);
                    value.PutString("tick_3", tick_3);
                    value.PutString("tick_4", tick_4);
                    ((MainApplication)this.Application).ReportGoogleAnalyticsEventFromQuery("td_app_searchbar_buyhouse", value);
                }
                else if (transactionType == "price")
                {
                    string city = mCondition.county;
                    string area = mCondition.region;
                    string street = mCondition.street;
                    string section = mCondition.addr_x;
                    // Only the exact pair start "0" with the end label collapses into that single
                    // label; otherwise, for example, start "0" and end "12" gives "0-12個月".
                    string dealday = mCondition.transactionDateStart == "0" && mCondition.transactionDateEnd == "不拘" ?
                                        "不拘" : mCondition.transactionDateStart + "-" + mCondition.transactionDateEnd + "個月";
                    List<ASCheckboxData> typeArray = mCondition.typeDataArray;
                    string type = getSelectDataArrayStr(typeArray);
                    if(type == "")
                    {
                        type = "不拘";
                    }
                    Bundle value = new Bundle();
                    value.PutString("city", city);
                    value.PutString("area", area);
                    value.PutString("street", street);
                    value.PutString("section", section);
                    value.PutString("dealday", dealday);
                    value.PutString("type", type);
                    ((MainApplication)this.Application).ReportGoogleAnalyticsEventFromQuery("td_app_searchbar_regprice", value);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        // Load Data
        private void LoadCondition(string name, string type, string latitude = "0", string longitude = "0")
        {
            try
            {
                // The coordinates from the intent overwrite the stored ones, so each opening uses
                // the caller's position, or "0" when the caller gave none.
                mCondition = ((MainApplication)this.Application).LoadCondition(name, type, false);
                mCondition.latitude = latitude;
                mCondition.longitude = longitude;             
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        // Save Data
        private void SaveCondition()
        {
            try
            {
                // If the name matches neither constant or the type is neither "sale" nor "price",
                // this initial value is still what gets passed to the application's SaveCondition.
                string key = "";
                if(mCondition.name == Consts.COND_BY_LOCATION)
                {
                    if (mCondition.transactionType == "sale")
                    {
                        key = Consts.COND_FOR_LOCATION_SALE;
                    }
                    if (mCondition.transactionType == "price")
                    {
                        key = Consts.COND_FOR_LOCATION_PRICE;
                    }
                }
                else if(mCondition.name == Consts.COND_BY_REGION)
                {
                    if (mCondition.transactionType == "sale")
                    {
                        key = Consts.COND_FOR_REGION_SALE;
                    }
                    if (mCondition.transactionType == "price")
                    {
                        key = Consts.COND_FOR_REGION_PRICE;
                    }
                }
                ((MainApplication)this.Application).SaveCondition(mCondition, key);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Joins the titles of checked entries with single spaces, in list order, so entries A on,
        /// B off and C on give "A C". A null list or one with nothing checked gives "".
        /// </summary>
        private string getSelectDataArrayStr(List<ASCheckboxData> dataArray)
        {
            string result = "";
            if(dataArray != null)
            {
                foreach (ASCheckboxData data in dataArray)
                {
                    if (data.isOn)
                    {
                        string title = data.title;
                        if (result == "")
                        {
                            result = title;
                        }
                        else
                        {
                            result = result + " " + title;
                        }
                    }
                }
            }

            return result;
        }

        private void InitNavigationBarItems()
        {
            // Both navigation buttons share OnClickListener, which tells them apart by view Id.
            View barLayout = FindViewById(Resource.Id.AS_Main_NavigationBar);
            barLayout.Visibility = ViewStates.Visible;

            TextView navTitle = FindViewById<TextView>(Resource.Id.AS_NavigationBar_TitleText);
            navTitle.Text = "條件搜尋";

            ImageButton leftBtn = FindViewById<ImageButton>(Resource.Id.AS_NavigationBar_LeftButton);
            leftBtn.Click += OnClickListener;

            Button clearBtn = FindViewById<Button>(Resource.Id.AS_NavigationBar_RightButton);
            clearBtn.Click += OnClickListener;
        }

        /// <summary>
        /// Row positions are fixed against the adapter's layout, which differs by name and type.
        /// For example, parkingSpace is row 7 for a sale search by location but row 9 by region.
        /// Positions that are not listed do nothing here.
        /// </summary>
        private void OnListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                int position = e.Position;

                string name = mCondition.name;
                string transactionType = mCondition.transactionType;
                if (transactionType == "sale")
                {
                    if (name == Consts.COND_BY_LOCATION)
                    {
                        if (position == 7) // 車位
                        {
                            mCondition.parkingSpace = !mCondition.parkingSpace;
                        }
                        if (position == 8) // VR看屋
                        {
                            mCondition.vr = !mCondition.vr;
                        }
                        if (position == 9) // 顯示加盟店
                        {
                            mCondition.showStore = !mCondition.showStore;
                        }
                        if (position == 10) // 更多相同條件物件通知
                        {
                            mCondition.moreSameHouse = !mCondition.moreSameHouse;
                        }
                        // The adapter turns the position into a category tag, and that tag
                        // supplies both the dialog title and the checkbox item titles.
                        if (position == 1 || position == 4)
                        {
                            string category = mAdapter.GetTag(position);
                            string condition_title = mAdapter.GetTitle(category);
                            string[] items = mAdapter.GetItems(category);

                            ShowCheckboxView(category, condition_title, items);
                        }
                    }
                    else if (name == Consts.COND_BY_REGION)
                    {
                        if (position == 9) // 車位
                        {
                            mCondition.parkingSpace = !mCondition.parkingSpace;
                        }
                        if (position == 10) // VR看屋
                        {
                            mCondition.vr = !mCondition.vr;
                        }
                        if (position == 11) // 顯示加盟店
                        {
                            mCondition.showStore = !mCondition.showStore;
                        }
                        if (position == 12) // 更多相同條件物件通知
                        {
                            mCondition.moreSameHouse = !mCondition.moreSameHouse;
                        }
                        if (position == 1 || position == 3 || position == 6)
                        {
                            string category = mAdapter.GetTag(position);
                            string condition_title = mAdapter.GetTitle(category);
                            string[] items = mAdapter.GetItems(category);

                            ShowCheckboxView(category, condition_title, items);
                        }
                    }

                    // Pushes the toggled flags into the adapter; only sale searches need this,
                    // because price rows only open dialogs, and their OK handler notifies the
                    // adapter itself.
                    mAdapter.SetCondition(mCondition);
                }
                else if (transactionType == "price")
                {
                    if (name == Consts.COND_BY_LOCATION)
                    {
                        if (position == 1)
                        {
                            string category = mAdapter.GetTag(position);
                            string condition_title = mAdapter.GetTitle(category);
                            string[] items = mAdapter.GetItems(category);

                            ShowCheckboxView(category, condition_title, items);
                        }
                    }
                    else if (name == Consts.COND_BY_REGION)
                    {
                        if (position == 8)
                        {
                            string category = mAdapter.GetTag(position);
                            string condition_title = mAdapter.GetTitle(category);
                            string[] items = mAdapter.GetItems(category);

                            ShowCheckboxView(category, condition_title, items);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }          
        }

        /// <summary>
        /// A single handler for the navigation left button, the clear button and the search button,
        /// dispatched on view.Id; views with other Ids fall through without any action.
        /// </summary>
        private void OnClickListener(object sender, EventArgs e)
        {
            try
            {
                View view = (View)sender;
                switch (view.Id)
                {
                    case Resource.Id.AS_NavigationBar_LeftButton:
                        {
                            BackToQuery(isFirstQuery);
                        }
                        break;
                    // Clearing keeps only the name, transaction type and coordinates, and every
                    // other field returns to the ASCondition constructor's defaults.
                    case Resource.Id.AS_NavigationBar_RightButton:
                        {
                            string name = mCondition.name;
                            string transactionType = mCondition.transactionType;
                            string latitude = mCondition.latitude;
                            string longitude = mCondition.longitude;
                            mCondition = new ASCondition(name, transactionType);
                            mCondition.latitude = latitude;
                            mCondition.longitude = longitude;
                            mAdapter.SetCondition(mCondition);
                            // For a price search by region, the regions for the fresh condition's
                            // county are requested again.
                            if (mCondition.name == Consts.COND_BY_REGION && mCondition.transactionType == "price")
                            {
                                ASRequestManager.Instance().DoGetRegionsRequest(mCondition.county);
                            }
                        }
                        break;
                    case Resource.Id.AS_QueryConditionView_SearchButton:
                        {
                            // Order matters here: the request manager receives the condition
                            // before it is saved and reported, and the screen then returns true
                            // whatever isFirstQuery held.
                            ASRequestManager.Instance().mCondition = mCondition;
                            SaveCondition();
                            ReportGAEvent();
                            string planyerId = ((MainApplication)this.Application).LoadOneSignalPlayerId();
                            ((MainApplication)this.Application).DoSetUserQueryRequest(planyerId, mCondition.county, mCondition.region);

                            // The event carries the condition plus the prev_page and now_page
                            // extras from the launching intent, which are null when absent.
                            BigData data = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Search);
                            data.SetCondition(mCondition);
                            data.prev_page = Intent.GetStringExtra("prev_page");
                            data.now_page = Intent.GetStringExtra("now_page");

                            ((MainApplication)this.Application).ReportBigData(data);
                            BackToQuery(true);
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private void BackToQuery(bool isQuery)
        {
            // Every exit uses Result.Ok, and the caller tells a search apart from a plain return
            // only by the "isQuery" extra.
            Intent intent = new Intent();
            intent.PutExtra("isQuery", isQuery);
            SetResult(Result.Ok, intent);
            Finish();
            // Called right after Finish so that the closing uses the left-enter and right-exit
            // animations.
            OverridePendingTransition(Resource.Animation.animation_main_enter_left, Resource.Animation.animation_main_exit_right);
        }

        /// <summary>
        /// Opens a modal checkbox grid for one category. OK copies the adapter's list into the
        /// field that matches the category and the current transaction type, and Cancel discards
        /// all changes. The OK handler reads mCondition when it is tapped, so it writes into
        /// whatever condition the field holds at that moment.
        /// </summary>
        private void ShowCheckboxView(string category, string condition_title, string[] items)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            View dialogView = LayoutInflater.Inflate(Resource.Layout.AS_QueryCheckboxView, null);

            // The CheckboxAdapter holds the checked states the user edits, and GetListData in the
            // OK handler reads them back.
            CheckboxAdapter adapter = new CheckboxAdapter(this);

            builder.SetTitle("請選擇" + condition_title);
            builder.SetView(dialogView);
            builder.SetPositiveButton("確定", delegate {
                var selectedDataList = adapter.GetListData();

                string transactionType = mCondition.transactionType;
                if (transactionType == "sale")
                {
                    if (category == Consts.C_REGION)
                        mCondition.regionDataArray = selectedDataList;
                    else if (category == Consts.C_FUNCTION)
                        mCondition.functionDataArray = selectedDataList;
                    else if (category == Consts.C_TYPE)
                        mCondition.typeDataArray = selectedDataList;
                }
                else if (transactionType == "price")
                {
                    if (category == Consts.C_TYPE)
                        mCondition.typeDataArray = selectedDataList;
                }
                // Tells the list to redraw so that the rows reflect the new selection.
                mAdapter.NotifyDataSetChanged();
                mAdapter.NotifyDataSetInvalidated();
            });
            builder.SetNeutralButton("取消", delegate { });

            GridView gridView = (GridView)dialogView.FindViewById(Resource.Id.AS_QueryCheckboxView_GridView);
            gridView.Adapter = adapter;

            // oldList is null when the stored field is null, and empty for categories this
            // transaction type does not store; either way every box starts unchecked.
            List<ASCheckboxData> oldList = GetOldCheckboxDataList(category);
            List<ASCheckboxData> checkboxDataList = new List<ASCheckboxData>();
            if (items != null)
            {
                foreach (string title in items) {
                    ASCheckboxData data = new ASCheckboxData();
                    data.title = title;
                    bool isOn = false;
                    if (oldList != null)
                    {
                        foreach (ASCheckboxData oldData in oldList)
                        {
                            // Entries are matched by title, and if several stored entries share a
                            // title, the last one decides the state.
                            if (oldData.title.Equals(title))
                            {
                                isOn = oldData.isOn;
                            }
                        }
                    }
                    data.isOn = isOn;
                    checkboxDataList.Add(data);
                }
            }
            // The grid shows one entry per adapter item, in item order, even if the stored list
            // had titles that are no longer offered.
            adapter.SetListData(checkboxDataList);

            AndroidX.AppCompat.App.AlertDialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Returns the stored selection list for a category under the current transaction type.
        /// Unhandled combinations get a new empty list, and a null stored field is returned as
        /// null.
        /// </summary>
        private List<ASCheckboxData> GetOldCheckboxDataList(string category)
        {
            string transactionType = mCondition.transactionType;
            List<ASCheckboxData> checkboxDataList = new List<ASCheckboxData>();
            if (transactionType == "sale")
            {
                if (category == Consts.C_REGION)
                    checkboxDataList = mCondition.regionDataArray;
                else if (category == Consts.C_FUNCTION)
                    checkboxDataList = mCondition.functionDataArray;
                else if (category == Consts.C_TYPE)
                    checkboxDataList = mCondition.typeDataArray;
            }
            else if (transactionType == "price")
            {
                if (category == Consts.C_TYPE)
                    checkboxDataList = mCondition.typeDataArray;
            }

            return checkboxDataList;
        }
    }
}

/*
 * Builds and binds the rows of an Android list that edits one search condition object, mCondition,
 * which is shared by every row and changed in place. prepare turns the condition's name and
 * transactionType into an ordered list of tags (mTitles). Count decides how many of those tags are
 * shown, and GetView turns each tag into one of seven row layouts through GetRowType, filling
 * spinners, text fields and summaries from GetValue and the item-array helpers. Spinner picks and
 * text edits come back through onItemSelected and onTextChanged, which update mCondition, refresh
 * the list and broadcast the condition on MessagingCenter under N_QUERY_CONDITION_CHANGED. For
 * region-based price queries, the adapter also requests region data and picks a default street
 * when the N_GET_REGIONS reply arrives.
 */
using System;
using Android;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Text;
using System.Collections.Generic;
using Xamarin.Forms;
using View = Android.Views.View;
using TextChangedEventArgs = Android.Text.TextChangedEventArgs;

namespace pelrilor.Droid;

public class ASQueryAdapter : BaseAdapter {

    /// <summary>
    /// Holds the subviews of one inflated listitem_query row. It derives from Java.Lang.Object so
    /// it can be stored in the row's View.Tag. Every row type uses this same layout, and GetView
    /// shows or hides these views instead of inflating a different layout.
    /// </summary>
    public class ViewHolder : Java.Lang.Object {
        public TextView title;
        public TextView content;
        public Spinner spinner1;
        public Spinner spinner2;
        public TextView mark;
        public ImageView arrowImageView1;
        public ImageView arrowImageView2;
        public TextView more;
        public ImageView arrowDown;
        public ImageView arrowUp;
        public ImageView checkImageView;
        public EditText edittext;
    }

    LayoutInflater mInflater;
    Context mContext;

    /// <summary>
    /// Row types are plain strings compared with ==, which in C# compares string values, so each
    /// constant works as a layout selector that GetRowType returns and GetView branches on.
    /// </summary>
    static String ROW_TYPE_01   = "ROW_TYPE_01";
    static String ROW_TYPE_02   = "ROW_TYPE_02";
    static String ROW_TYPE_03   = "ROW_TYPE_03";
    static String ROW_TYPE_04   = "ROW_TYPE_04";
    static String ROW_TYPE_05   = "ROW_TYPE_05";
    static String ROW_TYPE_06   = "ROW_TYPE_06";
    static String ROW_TYPE_BOTTOM   = "ROW_TYPE_BOTTOM";

    /// <summary>
    /// Suffixes added to a range tag (price, area, room number, house age) so that each end of the
    /// range has its own key. For example, C_PRICE + UPPER selects priceEnd in GetValue and
    /// DataChanged, and C_PRICE + LOWER selects priceStart.
    /// </summary>
    static String LOWER = "_LOWER";
    static String UPPER = "_UPPER";

    /// <summary>
    /// The handlers change this object in place and send it by reference with each change message,
    /// so whoever receives the message sees the adapter's live condition.
    /// </summary>
    ASCondition mCondition = new ASCondition();
	/// <summary>
	/// Starts expanded, so sale queries show every tag until ChangeExpandStatus collapses them.
	/// </summary>
	bool mIsExpand = true;

	/// <summary>
	/// Stays empty until prepare matches a name and type pair. An unmatched pair keeps whatever
	/// list was there before.
	/// </summary>
	string[] mTitles = new string[0];

    public ASQueryAdapter(Context context, ASCondition cond = null)
    {
        mContext = context;
        mInflater = LayoutInflater.From(context);
        // Without a condition the adapter keeps its own new one.
        mCondition = cond ?? mCondition;
        // prepare has to fill mTitles before the list asks for Count or calls GetView.
        prepare();

        // The handler acts only for region-based price queries with no street chosen yet. It takes
        // the first street for the current region, refreshes the rows and announces the changed
        // condition. A street that is already set is kept.
        MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_REGIONS, (obj) => { 
            // update region spinner 
            if (mCondition.name == Consts.COND_BY_REGION && mCondition.transactionType == "price") {
                string[] streets = ASRequestManager.Instance().GetStreetsBy(mCondition.region);
                // DataChanged clears street to "" when the county changes, so the next region
                // reply fills in a fresh default here.
                if (mCondition.street == "") {
                    mCondition.street = streets[0];
                    NotifyDataSetChanged();
                    MessagingCenter.Send<pelrilor.Droid.ASQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED, mCondition);
                }
            }
        });
        // The subscription is made before this request, so the handler is already listening
        // whenever the region reply arrives.
        if (mCondition.name == Consts.COND_BY_REGION && mCondition.transactionType == "price") {
            // get region number
            ASRequestManager.Instance().DoGetRegionsRequest(mCondition.county); 
        }
    }

    /// <summary>
    /// Flipping the flag changes Count for sale queries. The refresh redraws the list with fewer or
    /// more rows and updates the arrows on any ROW_TYPE_03 row.
    /// </summary>
    public void ChangeExpandStatus()
    {
        mIsExpand = !mIsExpand;
        NotifyDataSetChanged();
    }

    /// <summary>
    /// Replaces the whole condition, rebuilds the tag list for its name and type, then refreshes.
    /// The region request that the constructor makes for region-based price queries is not repeated
    /// here.
    /// </summary>
    public void SetCondition(ASCondition condition)
    {
        mCondition = condition;
        prepare();
        NotifyDataSetChanged();
    }

    /// <summary>
    /// Returns the tag of the row at a position, so a caller can tell which field a row edits. A
    /// position outside mTitles throws IndexOutOfRangeException.
    /// </summary>
    public string GetTag(int position)
    {
        string title = mTitles[position];
        return title;
    }

    /// <summary>
    /// Gives callers the same list that single spinners and the upper spinner of a range row are
    /// bound to.
    /// </summary>
    public string[] GetItems(string tag)
    {
        string[] items = getSpinnerItemsMax(tag);
        return items;
    }

    /// <summary>
    /// Selects the tag list by condition name, then by transaction type, covering four pairs. Tag
    /// order decides row order, and for sale queries it also decides which rows stay visible when
    /// collapsed, because Count then cuts the list to its first entries.
    /// </summary>
    private void prepare()
    {
        string name = mCondition.name;
        string type = mCondition.transactionType;

        if (name == Consts.COND_BY_LOCATION)
        {
            if (type == "sale")
            {
                // Eleven tags. When collapsed, Count shows only the first four: price, function,
                // area space and area count type.
                mTitles = new string[] { 
                    Consts.C_PRICE, 
                    Consts.C_FUNCTION, 
                    Consts.C_AREA_SPACE, 
                    Consts.C_AREA_COUNT_TYPE, 
                    Consts.C_TYPE, 
                    Consts.C_ROOM_NUMBER, 
                    Consts.C_HOUSE_AGE, 
                    Consts.C_PARKING, 
                    Consts.C_VR, 
                    Consts.C_SHOW_STORE, 
                    Consts.C_SAME_COND_NOTIFY, 
                };
            }
            else if (type == "price")
            {
                // Two rows: a date-interval spinner and a type summary. Count always shows both.
                mTitles = new string[] { 
                    Consts.C_DATE_INTERVAL, 
                    Consts.C_TYPE 
                };
            }
        }
        else if (name == Consts.COND_BY_REGION)
        {
            if (type == "sale")
            {
                // Thirteen field tags plus two "bottom" entries, which GetView draws as invisible
                // padding rows. When collapsed, Count shows the first six: county, region, price,
                // function, area space and area count type.
                mTitles = new string[] { 
                    Consts.C_COUNTY, 
                    Consts.C_REGION, 
                    Consts.C_PRICE, 
                    Consts.C_FUNCTION, 
                    Consts.C_AREA_SPACE, 
                    Consts.C_AREA_COUNT_TYPE, 
                    Consts.C_TYPE, 
                    Consts.C_ROOM_NUMBER, 
                    Consts.C_HOUSE_AGE, 
                    Consts.C_PARKING, 
                    Consts.C_VR, 
                    Consts.C_SHOW_STORE, 
                    Consts.C_SAME_COND_NOTIFY, 
                    "bottom", 
                    "bottom", 
                };
            }
            else if (type == "price")
            {
                // Address tags in order. GetRowType makes lane, alley and number text-entry rows
                // (ROW_TYPE_05), while county, region, street and section are single spinners
                // because region is a multi-select only for sale queries.
                mTitles = new string[] { 
                    Consts.C_COUNTY, 
                    Consts.C_REGION, 
                    Consts.C_STREET,
                    Consts.C_ROAD_SECTION,
                    Consts.C_ROAD_LANE,
                    Consts.C_ROAD_ALLEY,
                    Consts.C_ROAD_NUMBER,
                    Consts.C_DATE_INTERVAL,
                    Consts.C_TYPE,
                };
            }
        }
    }

    /// <summary>
    /// Maps a tag to the label shown in the row title. Range rows pass the base tag here, not the
    /// suffixed ones. Any tag not listed, such as "bottom", gets "".
    /// </summary>
    public string GetTitle(string tag)
    {
        if (tag == Consts.C_COUNTY){
            return "縣市";
        }else if (tag == Consts.C_REGION){
            return "區域";
        } else if (tag == Consts.C_STREET){
            return "路/街";
        } else if (tag == Consts.C_ROAD_SECTION){
            return "路段";
        } else if (tag == Consts.C_ROAD_LANE){
            return "巷";
        } else if (tag == Consts.C_ROAD_ALLEY){
            return "弄";
        } else if (tag == Consts.C_ROAD_NUMBER){
            return "號";
        } else if (tag == Consts.C_PRICE){
            return "總價";
        } else if (tag == Consts.C_FUNCTION){
            return "類別";
        } else if (tag == Consts.C_AREA_SPACE){
            return "坪數";
        } else if (tag == Consts.C_AREA_COUNT_TYPE){
            return "登記坪數";
        } else if (tag == Consts.C_TYPE) {
            return "型式";
        } else if (tag == Consts.C_ROOM_NUMBER){
            return "格局";
        } else if (tag == Consts.C_HOUSE_AGE){
            return "屋齡";
        } else if (tag == Consts.C_PARKING){
            return "車位";
        } else if (tag == Consts.C_VR){
            return "VR互動看屋";
        } else if (tag == Consts.C_SHOW_STORE){
            return "顯示加盟店";
        } else if (tag == Consts.C_SAME_COND_NOTIFY){
            return "更多相同條件物件通知";
        } else if (tag == Consts.C_DATE_INTERVAL) {
            return "成交年月";
        } else {
            return "";
        }
    }

    /// <summary>
    /// Returns the condition's current value for a tag, in the same string form as the spinner
    /// items, so IndexBy can find it. Range fields answer only to suffixed tags, so
    /// GetValue(C_PRICE) returns "".
    /// </summary>
    string GetValue(string tag)
    {
        if (tag == Consts.C_COUNTY) {
            return mCondition.county;
        } else if (tag == Consts.C_REGION) {
            return mCondition.region;
        } else if (tag == Consts.C_STREET) {
            return mCondition.street;
        } else if (tag == Consts.C_ROAD_SECTION) {
            return mCondition.addr_x;
        } else if (tag == Consts.C_ROAD_LANE) {
            return mCondition.addr_a;
        } else if (tag == Consts.C_ROAD_ALLEY) {
            return mCondition.addr_b;
        } else if (tag == Consts.C_ROAD_NUMBER) {
            return mCondition.addr_c;
        } else if (tag == Consts.C_FUNCTION) {
            return mCondition.function;
        } else if (tag == Consts.C_AREA_COUNT_TYPE) {
            return mCondition.areaCountType;
        } else if (tag == Consts.C_TYPE) {
            return mCondition.type;
        } else if (tag == Consts.C_DATE_INTERVAL) {
            // Start "0" or end "不拘" both show as the single item "不拘". Otherwise start "3" and end
            // "6" give "3-6個月", the same form DataChanged builds and parses.
            if (mCondition.transactionDateStart == "0" || mCondition.transactionDateEnd == "不拘") {
                return "不拘";
            } else {
                return mCondition.transactionDateStart + "-" + mCondition.transactionDateEnd + "個月";
            }

        } else if (tag == Consts.C_PRICE + LOWER) {
            return mCondition.priceStart;
        } else if (tag == Consts.C_PRICE + UPPER) {
            return mCondition.priceEnd;
        } else if (tag == Consts.C_AREA_SPACE + LOWER) {
            return mCondition.areaStart;
        } else if (tag == Consts.C_AREA_SPACE + UPPER) {
            return mCondition.areaEnd;
        } else if (tag == Consts.C_ROOM_NUMBER + LOWER) {
            return mCondition.roomNumberStart;
        } else if (tag == Consts.C_ROOM_NUMBER + UPPER) {
            return mCondition.roomNumberEnd;
        } else if (tag == Consts.C_HOUSE_AGE + LOWER) {
            return mCondition.houseAgeStart;
        } else if (tag == Consts.C_HOUSE_AGE + UPPER) {
            return mCondition.houseAgeEnd;
        } else {
            return "";
        }
    }

    /// <summary>
    /// Chooses the layout for a tag. Region is a multi-select summary (ROW_TYPE_06) only for sale
    /// queries; for price queries it falls through to a single spinner. County, street, road
    /// section, area count type and date interval also fall through to ROW_TYPE_01.
    /// </summary>
    string GetRowType(string tag)
    {
        if (tag == Consts.C_PRICE || tag == Consts.C_AREA_SPACE || tag == Consts.C_ROOM_NUMBER || tag == Consts.C_HOUSE_AGE) { 
            return ROW_TYPE_02;
        } else if (tag == "more") {
            return ROW_TYPE_03;
        } else if (tag == Consts.C_PARKING || tag == Consts.C_VR || tag == Consts.C_SHOW_STORE || tag == Consts.C_SAME_COND_NOTIFY) {
            return ROW_TYPE_04;
        } else if (tag == Consts.C_ROAD_LANE || tag == Consts.C_ROAD_ALLEY || tag == Consts.C_ROAD_NUMBER) {
            return ROW_TYPE_05;
        } else if ((tag == Consts.C_REGION && mCondition.transactionType == "sale")
            || (tag == Consts.C_FUNCTION)
            || (tag == Consts.C_TYPE)
        ) {
            return ROW_TYPE_06;
        } else if (tag == "bottom") { // fake (empty) row
            return ROW_TYPE_BOTTOM;
        } else {
            return ROW_TYPE_01;
        }
    }

    /// <summary>
    /// Lower-bound lists exist only for the four range tags and fill spinner2 of a ROW_TYPE_02 row.
    /// Any other tag gets an empty list.
    /// </summary>
    string[] getSpinnerItemsMin(string tag)
    {
        if (tag == Consts.C_PRICE) {
            return Utilities.GetPriceLowerArray();
        } else if (tag == Consts.C_AREA_SPACE) {
            return Utilities.GetSpaceLowerArray();
        } else if (tag == Consts.C_ROOM_NUMBER) {
            return Utilities.GetHouseLayoutLowerArray();
        } else if (tag == Consts.C_HOUSE_AGE) {
            return Utilities.GetHouseAgeLowerArray();
        } else {
            return new string[] { };
        }
    }

    /// <summary>
    /// Feeds single-spinner rows and the upper spinner of range rows. The region list depends on
    /// the current county and the street list on the current region, so these lists change after
    /// DataChanged updates those fields and refreshes the rows.
    /// </summary>
    string[] getSpinnerItemsMax(string tag)
    {
        if (tag == Consts.C_COUNTY) {
            return Utilities.GetCountyArray();
        } else if (tag == Consts.C_REGION) {
            return Utilities.GetRegionArray(mCondition.county);
        } else if (tag == Consts.C_STREET) {
            return ASRequestManager.Instance().GetStreetsBy(mCondition.region);
        } else if (tag == Consts.C_PRICE) {
            return Utilities.GetPriceUpperArray();
        } else if (tag == Consts.C_AREA_SPACE) {
            return Utilities.GetSpaceUpperArray();
        } else if (tag == Consts.C_FUNCTION) {
            return Utilities.GetHouseFunctionArray();
        } else if (tag == Consts.C_AREA_COUNT_TYPE) {
            return Utilities.GetAreaCountTypeArray();
        } else if (tag == Consts.C_TYPE) { 
            return Utilities.GetHouseTypeArray();
        } else if (tag == Consts.C_ROOM_NUMBER) {
            return Utilities.GetHouseLayoutUpperArray();
        } else if (tag == Consts.C_HOUSE_AGE) {
            return Utilities.GetHouseAgeUpperArray();
        } else if (tag == Consts.C_ROAD_SECTION) {
            return Utilities.GetRoadSection();
        } else if (tag == Consts.C_DATE_INTERVAL) {
            return Utilities.GetTransRange();
        } else {
            return new string[] { };
        }
    }

    /// <summary>
    /// Finds the first position whose text equals item. A missing value, a null or empty item, or a
    /// null or empty list all give 0. For example, "B" in {"A","B"} gives 1 and "Z" gives 0, so the
    /// spinner then shows its first entry.
    /// </summary>
    int IndexBy(string item, string[] items)
    {
        if (items == null || items.Length == 0) return 0;
        if (item == null || item == "") return 0;
        int index = 0;
        for (int i = 0; i < items.Length; i++)
        {
            string str = items[i].ToString();
            if (str == item) { index = i; break; }
        }

        return index;
    }

    /// <summary>
    /// Builds the summary text of a ROW_TYPE_06 row from the checked entries of the matching
    /// checkbox list. When nothing is checked, it shows "全區" for region and "不拘" for function and
    /// type. A tag or type pair not listed here returns "".
    /// </summary>
    string GetMuitipleSelectString(string tag)
    {
        string type = mCondition.transactionType;
        List<ASCheckboxData> array = new List<ASCheckboxData>();
        string result = "";
        if (type == "sale") {
            if (tag == Consts.C_REGION) {
                array = mCondition.regionDataArray;
                result = convertArrayToString(array);
                if (result.Equals("")) result = "全區";
            } else if (tag == Consts.C_FUNCTION) {
                array = mCondition.functionDataArray;
                result = convertArrayToString(array);
                if (result.Equals("")) result = "不拘";
            } else if (tag == Consts.C_TYPE) {
                array = mCondition.typeDataArray;
                result = convertArrayToString(array);
                if (result.Equals("")) result = "不拘";
            }
        } else if (type == "price") {
            if (tag == Consts.C_TYPE)
            {
                array = mCondition.typeDataArray;
                result = convertArrayToString(array);
                if (result.Equals("")) result = "不拘";
            }
        }

        return result;
    }

    /// <summary>
    /// Joins the titles of checked entries in list order, separated by single spaces. For example,
    /// [A on, B off, C on] gives "A C". An empty list or nothing checked gives "".
    /// </summary>
    string convertArrayToString(List<ASCheckboxData> array)
    {
        string result = "";
        for (int i = 0; i < array.Count; i++)
        {
            var data = array[i];
            string title = data.title;
            bool isOn = data.isOn;
            if (isOn) {
                if (result.Equals("")) {
                    result = title;
                } else {
                    result = result + " " + title;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// For sale queries, the collapsed counts of 4 and 6 show only the leading tags of the lists
    /// prepare builds, which have eleven and fifteen entries. Price queries always show every tag.
    /// An unprepared condition falls through to the current list length, which is 0 for a fresh
    /// adapter.
    /// </summary>
    public override int Count
    {
        get { 
            string name = mCondition.name;
            string type = mCondition.transactionType;
            if (name == Consts.COND_BY_LOCATION)
            {
                if (type == "sale")
                {
                    if (mIsExpand) 
                        return mTitles.Length;
                    else
                        return 4;
                }
                else if (type == "price")
                {
                    return mTitles.Length;
                }
            }
            else if (name == Consts.COND_BY_REGION)
            {
                if (type == "sale")
                {
                    if (mIsExpand) 
                        return mTitles.Length;
                    else 
                        return 6;
                }
                else if (type == "price")
                {
                    return mTitles.Length;
                }
            }
            return mTitles.Length; 
        }
    }

    /// <summary>
    /// BaseAdapter must return a Java object, so the tag string is wrapped in Java.Lang.String.
    /// </summary>
    public override Java.Lang.Object GetItem(int position) {
		string item = mTitles[position];
		return new Java.Lang.String(item);
    }

    /// <summary>
    /// Every row reports id 0, so rows are told apart by position and by their views' Tag values,
    /// not by id.
    /// </summary>
    public override long GetItemId(int position) { return 0; }

    /// <summary>
    /// A recycled row keeps its holder and its handlers, which are attached only when the view is
    /// first inflated, so each spinner and text field has one subscription. Handlers learn which
    /// field they edit from the view's Tag, which is reset on every bind. Visibility is set again
    /// in each branch because a recycled view may have last shown a different row type.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        // 這個方法會傳回目前指定編號的列表內容
		// int position - 傳入索引值，第一筆資料為 0，第二筆為 1 .... 以此類推
		// View convertView - 目前顯示的畫面內容
		// ViewGroup parent - 傳入畫面內容
        ViewHolder holder = null;

        if (convertView == null) {
            holder = new ViewHolder();
            convertView = mInflater.Inflate(Resource.Layout.listitem_query, null);
            convertView.Tag = holder;
            holder.title = convertView.FindViewById<TextView>(Resource.Id.title);
            holder.content = convertView.FindViewById<TextView>(Resource.Id.content);
            holder.spinner1 = convertView.FindViewById<Spinner>(Resource.Id.spinner1);
            holder.spinner2 = convertView.FindViewById<Spinner>(Resource.Id.spinner2);
            holder.mark = convertView.FindViewById<TextView>(Resource.Id.mark);
            holder.arrowImageView1 = convertView.FindViewById<ImageView>(Resource.Id.arrowImageView1);
            holder.arrowImageView2 = convertView.FindViewById<ImageView>(Resource.Id.arrowImageView2);
            holder.checkImageView = convertView.FindViewById<ImageView>(Resource.Id.checkImageView);
            holder.more = convertView.FindViewById<TextView>(Resource.Id.more);
            holder.arrowDown = convertView.FindViewById<ImageView>(Resource.Id.arrowDown);
            holder.arrowUp = convertView.FindViewById<ImageView>(Resource.Id.arrowUp);
            holder.edittext = convertView.FindViewById<EditText>(Resource.Id.edittext);
            // These handlers are wired once per inflated view, not on every bind, so scrolling
            // does not stack extra subscriptions.
            holder.edittext.TextChanged += new EventHandler<TextChangedEventArgs>(onTextChanged);
            holder.spinner1.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(onItemSelected);
            holder.spinner2.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(onItemSelected);
        } else {
            holder = convertView.Tag as ViewHolder;
        }

        // Count never goes past the lengths prepare sets, so the positions the list asks for stay
        // inside mTitles for prepared conditions.
        string tag = mTitles[position];
        string title = GetTitle(tag);
        string row_type = GetRowType(tag);

        if (row_type == ROW_TYPE_01)
        {
            holder.title.Visibility = ViewStates.Visible;
            holder.mark.Visibility = ViewStates.Gone;
            holder.spinner1.Visibility = ViewStates.Visible;
            holder.spinner2.Visibility = ViewStates.Gone;
            holder.arrowImageView1.Visibility = ViewStates.Visible;
            holder.arrowImageView2.Visibility = ViewStates.Gone;
            holder.more.Visibility = ViewStates.Gone;
            holder.arrowDown.Visibility = ViewStates.Gone;
            holder.arrowUp.Visibility = ViewStates.Gone;
            holder.checkImageView.Visibility = ViewStates.Gone;
            holder.edittext.Visibility = ViewStates.Gone;
            holder.content.Visibility = ViewStates.Gone;

            // The spinner lists every choice, and the current condition value picks the starting
            // position.
            var items = getSpinnerItemsMax(tag);
            var item = GetValue(tag);
            int index = IndexBy(item, items);
           
            holder.title.Text = title;
            holder.spinner1.Adapter = new CstmSpinnerAdapter(mContext, items);
            // Tag is set before the selection, so onItemSelected, which reads spinner.Tag, ties
            // any selection event to this row's field. A fresh CstmSpinnerAdapter is made on each
            // bind.
            holder.spinner1.Tag = tag;
            holder.spinner1.SetSelection(index);
        }
        else if (row_type == ROW_TYPE_02)
        {
            holder.title.Visibility = ViewStates.Visible;
            holder.mark.Visibility = ViewStates.Visible;
            holder.spinner1.Visibility = ViewStates.Visible;
            holder.spinner2.Visibility = ViewStates.Visible;
            holder.arrowImageView1.Visibility = ViewStates.Visible;
            holder.arrowImageView2.Visibility = ViewStates.Visible;
            holder.more.Visibility = ViewStates.Gone;
            holder.arrowDown.Visibility = ViewStates.Gone;
            holder.arrowUp.Visibility = ViewStates.Gone;
            holder.checkImageView.Visibility = ViewStates.Gone;
            holder.edittext.Visibility = ViewStates.Gone;
            holder.content.Visibility = ViewStates.Gone;

            // spinner1 carries the upper bound and spinner2 the lower. For the price row, spinner1
            // gets tag C_PRICE + "_UPPER" (priceEnd) and spinner2 gets C_PRICE + "_LOWER"
            // (priceStart).
            var items_max = getSpinnerItemsMax(tag);
            var tag_max = tag + UPPER;
            var maxvalue = GetValue(tag_max);
            int index_max = IndexBy(maxvalue, items_max);
            holder.spinner1.Adapter = new CstmSpinnerAdapter(mContext, items_max);
            holder.spinner1.Tag = tag_max;
            holder.spinner1.SetSelection(index_max);

            var items_min = getSpinnerItemsMin(tag);
            var tag_min = tag + LOWER;
            var minvalue = GetValue(tag_min);
            int index_min = IndexBy(minvalue, items_min);
            holder.spinner2.Adapter = new CstmSpinnerAdapter(mContext, items_min);
            holder.spinner2.Tag = tag_min;
            holder.spinner2.SetSelection(index_min);

            holder.title.Text = title;
        }
        else if (row_type == ROW_TYPE_03)
        {
            // The expand row shows the up arrow while expanded and the down arrow while collapsed,
            // following mIsExpand.
            holder.title.Visibility = ViewStates.Gone;
            holder.mark.Visibility = ViewStates.Gone;
            holder.spinner1.Visibility = ViewStates.Gone;
            holder.spinner2.Visibility = ViewStates.Gone;
            holder.arrowImageView1.Visibility = ViewStates.Gone;
            holder.arrowImageView2.Visibility = ViewStates.Gone;
            holder.more.Visibility = ViewStates.Visible;
            holder.arrowDown.Visibility = mIsExpand ? ViewStates.Gone : ViewStates.Visible;
            holder.arrowUp.Visibility = mIsExpand ? ViewStates.Visible : ViewStates.Gone;
            holder.checkImageView.Visibility = ViewStates.Gone;
            holder.edittext.Visibility = ViewStates.Gone;
            holder.content.Visibility = ViewStates.Gone;
        }
        else if (row_type == ROW_TYPE_04)
        { 
            // Toggle rows show only a check mark. Each flag is only read here; DataChanged has no
            // branch for these tags.
            holder.title.Visibility = ViewStates.Visible;
            holder.mark.Visibility = ViewStates.Gone;
            holder.spinner1.Visibility = ViewStates.Gone;
            holder.spinner2.Visibility = ViewStates.Gone;
            holder.arrowImageView1.Visibility = ViewStates.Gone;
            holder.arrowImageView2.Visibility = ViewStates.Gone;
            holder.more.Visibility = ViewStates.Gone;
            holder.arrowDown.Visibility = ViewStates.Gone;
            holder.arrowUp.Visibility = ViewStates.Gone;
            holder.edittext.Visibility = ViewStates.Gone;
            holder.content.Visibility = ViewStates.Gone;

            if (tag == Consts.C_PARKING) {
                holder.checkImageView.Visibility = mCondition.parkingSpace ? ViewStates.Visible : ViewStates.Gone;
            } else if (tag == Consts.C_VR) {
                holder.checkImageView.Visibility = mCondition.vr ? ViewStates.Visible : ViewStates.Gone;
            } else if (tag == Consts.C_SHOW_STORE) {
                holder.checkImageView.Visibility = mCondition.showStore ? ViewStates.Visible : ViewStates.Gone;
            } else if (tag == Consts.C_SAME_COND_NOTIFY) {
                holder.checkImageView.Visibility = mCondition.moreSameHouse ? ViewStates.Visible : ViewStates.Gone;
            } else {
                holder.checkImageView.Visibility = ViewStates.Gone;
            }

            holder.title.Text = title;
        }
        else if (row_type == ROW_TYPE_05)
        {
            // Tag is assigned before Text. Setting Text raises TextChanged, so binding this row
            // runs onTextChanged, which writes the same value back into the field named by the tag
            // and broadcasts the condition.
            holder.title.Visibility = ViewStates.Visible;
            holder.mark.Visibility = ViewStates.Gone;
            holder.spinner1.Visibility = ViewStates.Gone;
            holder.spinner2.Visibility = ViewStates.Gone;
            holder.arrowImageView1.Visibility = ViewStates.Gone;
            holder.arrowImageView2.Visibility = ViewStates.Gone;
            holder.more.Visibility = ViewStates.Gone;
            holder.checkImageView.Visibility = ViewStates.Gone;
            holder.edittext.Visibility = ViewStates.Visible;
            holder.content.Visibility = ViewStates.Gone;
            holder.edittext.Tag = tag;
            holder.edittext.Text = GetValue(tag);
            holder.title.Text = title;
        }
        else if (row_type == ROW_TYPE_06) {
            // The row shows a read-only summary of the checked options. content.Tag records which
            // multi-select field the summary belongs to.
            holder.title.Visibility = ViewStates.Visible;
            holder.mark.Visibility = ViewStates.Gone;
            holder.spinner1.Visibility = ViewStates.Gone;
            holder.spinner2.Visibility = ViewStates.Gone;
            holder.arrowImageView1.Visibility = ViewStates.Visible;
            holder.arrowImageView2.Visibility = ViewStates.Gone;
            holder.more.Visibility = ViewStates.Gone;
            holder.arrowDown.Visibility = ViewStates.Gone;
            holder.arrowUp.Visibility = ViewStates.Gone;
            holder.checkImageView.Visibility = ViewStates.Gone;
            holder.edittext.Visibility = ViewStates.Gone;
            holder.content.Visibility = ViewStates.Visible;
            holder.content.Tag = tag;
            holder.title.Text = title;
            var result = GetMuitipleSelectString(tag);
            holder.content.Text = result;
        } else if (row_type == ROW_TYPE_BOTTOM) { // fake (empty) row
            // Invisible, unlike Gone, keeps each view's space, so the row keeps its height but
            // draws nothing.
            holder.title.Visibility = ViewStates.Invisible;
            holder.mark.Visibility = ViewStates.Invisible;
            holder.spinner1.Visibility = ViewStates.Invisible;
            holder.spinner2.Visibility = ViewStates.Invisible;
            holder.arrowImageView1.Visibility = ViewStates.Invisible;
            holder.arrowImageView2.Visibility = ViewStates.Invisible;
            holder.more.Visibility = ViewStates.Invisible;
            holder.arrowDown.Visibility = ViewStates.Invisible;
            holder.arrowUp.Visibility = ViewStates.Invisible;
            holder.checkImageView.Visibility = ViewStates.Invisible;
            holder.edittext.Visibility = ViewStates.Invisible;
            holder.content.Visibility = ViewStates.Invisible;
        }


        return convertView;
    }

	/// <summary>
	/// Copies the typed text into the address field named by the EditText's tag. The condition is
	/// broadcast on every text change, including edits that leave the field unchanged and tags with
	/// no branch here.
	/// </summary>
	void onTextChanged(object sender, TextChangedEventArgs e)
	{
		EditText editText = (EditText)sender;
        string tag = editText.Tag.ToString();
        if (tag == Consts.C_ROAD_LANE) {
            mCondition.addr_a = editText.Text;
        } else if (tag == Consts.C_ROAD_ALLEY) {
            mCondition.addr_b = editText.Text;
        } else if (tag == Consts.C_ROAD_NUMBER) {
            mCondition.addr_c = editText.Text;
        }
        MessagingCenter.Send<pelrilor.Droid.ASQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED, mCondition);
	}

    /// <summary>
    /// The selected item's text is passed to DataChanged. A change is broadcast only when
    /// DataChanged reports that the condition really changed, so re-selecting the current value
    /// during a bind sends nothing.
    /// </summary>
    void onItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
    {
        Spinner spinner = (Spinner)sender;
        string tag = spinner.Tag.ToString();
        int index = e.Position;
        string item = spinner.GetItemAtPosition(index).ToString();
        bool changed = DataChanged(tag, item);
        Console.WriteLine("spinner item select = {0} [{1}]", item, changed);
        if (changed) {
            MessagingCenter.Send<ASQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED, mCondition);
        }
    }

    /// <summary>
    /// Updates one condition field from a spinner pick and returns whether anything changed. Each
    /// branch returns false when the item equals the stored value. Otherwise the field is written,
    /// NotifyDataSetChanged rebinds every row, and the method returns true. A tag without a branch
    /// still refreshes and returns true.
    /// </summary>
    bool DataChanged(string tag, string item)
    {
        // A new county resets region to the first region of that county, clears street so the
        // N_GET_REGIONS handler can pick a default, and empties the checked regions. For price
        // queries it also asks for the new county's region data.
        if (tag == Consts.C_COUNTY)
        {
            if (item == mCondition.county) return false;
            string oldCounty = mCondition.county;
            mCondition.county = item;
            string[] regionArray = Utilities.GetRegionArray(item);
            mCondition.region = regionArray[0];
            mCondition.street = "";
            if (!oldCounty.Equals(item)) 
                mCondition.regionDataArray.Clear();
            
            if (mCondition.transactionType == "price") 
                ASRequestManager.Instance().DoGetRegionsRequest(item); // get region number
        }
        else if (tag == Consts.C_REGION)
        {
            if (item == mCondition.region) return false;
            mCondition.region = item;
            // For price queries, a new region resets street to the first street known for that
            // region, so the street spinner matches the new region after the refresh.
            if (mCondition.transactionType == "price") {
                string[] streets = ASRequestManager.Instance().GetStreetsBy(item);
                mCondition.street = streets[0];
            }
        }
        else if (tag == Consts.C_STREET)
        {
            if (item == mCondition.street) return false;
            mCondition.street = item;
        }
        else if (tag == Consts.C_ROAD_SECTION)
        {
            if (item == mCondition.addr_x) return false;
            mCondition.addr_x = item;
        }
        else if (tag == Consts.C_FUNCTION)
        {
            if (item == mCondition.function) return false;
            mCondition.function = item;
        }
        else if (tag == Consts.C_AREA_COUNT_TYPE)
        {
            if (item == mCondition.areaCountType) return false;
            mCondition.areaCountType = item;
        }
        else if (tag == Consts.C_TYPE)
        {
            if (item == mCondition.type) return false;
            mCondition.type = item;
        }
        else if (tag == Consts.C_DATE_INTERVAL)
        {
            // "不拘" is stored as start "0" and end "不拘", so picking it again is caught by the first
            // check. A ranged pick such as "3-6個月" is caught by comparing it against the rebuilt
            // "start-end個月" string.
            if (item == "不拘" && item == mCondition.transactionDateEnd) return false;
            string olddata = mCondition.transactionDateStart + "-" + mCondition.transactionDateEnd + "個月";
            if (item == olddata) return false;

            if (item == "不拘") {
                mCondition.transactionDateStart = "0";
                mCondition.transactionDateEnd = "不拘";
            } else {
                // Removing "個月" and splitting on "-" turns "3-6個月" into {"3","6"}, so start
                // becomes "3" and end becomes "6".
                string[] arr = item.Replace("個月", "").Split(new String[] { "-" }, StringSplitOptions.None);
                mCondition.transactionDateStart = arr[0];
                mCondition.transactionDateEnd = arr[1];
            }
        }
        else if (tag == Consts.C_PRICE + LOWER)
        {
            if (item == mCondition.priceStart) return false;
            mCondition.priceStart = item;
        }
        else if (tag == Consts.C_PRICE + UPPER)
        {
            if (item == mCondition.priceEnd) return false;
            mCondition.priceEnd = item;
        }
        else if (tag == Consts.C_AREA_SPACE + LOWER)
        {
            if (item == mCondition.areaStart) return false;
            mCondition.areaStart = item;
        }
        else if (tag == Consts.C_AREA_SPACE + UPPER)
        {
            if (item == mCondition.areaEnd) return false;
            mCondition.areaEnd = item;
        }
        else if (tag == Consts.C_ROOM_NUMBER + LOWER)
        {
            if (item == mCondition.roomNumberStart) return false;
            mCondition.roomNumberStart = item;
        }
        else if (tag == Consts.C_ROOM_NUMBER + UPPER)
        {
            if (item == mCondition.roomNumberEnd) return false;
            mCondition.roomNumberEnd = item;
        }
        else if (tag == Consts.C_HOUSE_AGE + LOWER)
        {
            if (item == mCondition.houseAgeStart) return false;
            mCondition.houseAgeStart = item;
        }
        else if (tag == Consts.C_HOUSE_AGE + UPPER)
        {
            if (item == mCondition.houseAgeEnd) return false;
            mCondition.houseAgeEnd = item;
        }
        // The refresh rebinds every row, which is how dependent lists such as regions after a
        // county change get their new items.
        NotifyDataSetChanged();
        return true;
    }
}

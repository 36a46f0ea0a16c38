/*
 * Feeds an Android list with one row per query field, each row holding one spinner for a single
 * choice or two spinners for a lower and upper bound, all backed by a shared ASCondition. GetView
 * picks the row layout through GetRowType, fills the spinners from Utilities arrays or the loaded
 * living areas, and preselects the entry matching the condition value read by GetValue. Each
 * spinner carries a tag naming the condition field it edits. OnItemSelected passes that tag to
 * DataChanged, which writes the field, may ask MainApplication for new region or living-area data,
 * and redraws the rows. A real change is then broadcast through MessagingCenter with the
 * N_QUERY_CONDITION_CHANGED message.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace pelrilor.Droid
{
    public class ASLivingAreaQueryAdapter : Android.Widget.BaseAdapter
    {
        /// <summary>
        /// Row kinds returned by GetRowType: type 01 shows one spinner, and type 02 shows two
        /// spinners for a range.
        /// </summary>
        private static string ROW_TYPE_01 = "ROW_TYPE_01";
        private static string ROW_TYPE_02 = "ROW_TYPE_02";
        /// <summary>
        /// Suffixes appended to a range tag to address one of its bounds, so C_PRICE + LOWER
        /// selects priceStart in GetValue and DataChanged. The same composite strings are stored as
        /// spinner tags.
        /// </summary>
        private static string LOWER = "_LOWER";
        private static string UPPER = "_UPPER";

        private Android.Views.LayoutInflater mInflater;
        private Android.Content.Context mContext;
        /// <summary>
        /// Condition edited in place by DataChanged and sent out with change messages. The
        /// constructor and SetCondition replace this instance with the caller's object.
        /// </summary>
        private ASCondition mCondition = new ASCondition();
        /// <summary>
        /// Source of the living-area spinner. Spinner positions map one-to-one onto indices in this
        /// list, which DataChanged relies on.
        /// </summary>
        private List<ASLivingArea> mLivingAreaList = new List<ASLivingArea>();

        /// <summary>
        /// Ordered field tags, one per row; Count and GetItem read this array directly.
        /// </summary>
        private string[] mTitles = new string[0];

        /// <summary>
        /// The condition passed here replaces the field's default instance, even when it is null.
        /// GetView and DataChanged read its fields, so a non-null condition must be in place before
        /// rows are drawn.
        /// </summary>
        public ASLivingAreaQueryAdapter(Android.Content.Context context, ASCondition cond = null)
        {
            mContext = context;
            mInflater = Android.Views.LayoutInflater.From(context);
            mCondition = cond;

            this.Prepare();
        }

        /// <summary>
        /// Swaps in another condition object and redraws every row so the spinners preselect its
        /// values. The row list itself does not change, because Prepare always builds the same six
        /// tags.
        /// </summary>
        public void SetCondition(ASCondition condition)
        {
            mCondition = condition;
            Prepare();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Keeps the passed list by reference and invalidates the data set, so the living-area
        /// spinner is rebuilt from it. The condition's current living area is left as is; if its
        /// name is absent from the new list, the spinner falls back to position 0 through IndexBy.
        /// </summary>
        public void ReloadLivingAreaList(List<ASLivingArea> livingAreaList)
        {
            mLivingAreaList = livingAreaList;
            NotifyDataSetInvalidated();
        }

        /// <summary>
        /// Fixes both the row count and the row order: county, region, living area, then the three
        /// range rows.
        /// </summary>
        private void Prepare()
        {
            mTitles = new string[] {
                Consts.C_COUNTY,
                Consts.C_REGION,
                Consts.C_LIVING_AREA,
                Consts.C_PRICE,
                Consts.C_AREA_SPACE,
                Consts.C_ROOM_NUMBER
            };
        }

        /// <summary>
        /// Maps a row tag to the label shown in the row title; an unknown tag yields an empty
        /// label.
        /// </summary>
        private string GetTitle(string tag)
        {
            if (tag == Consts.C_COUNTY)
            {
                return "縣市";
            }
            else if (tag == Consts.C_REGION)
            {
                return "區域";
            }
            else if (tag == Consts.C_LIVING_AREA)
            {
                return "生活圈";
            }
            else if (tag == Consts.C_PRICE)
            {
                return "總價";
            }
            else if (tag == Consts.C_AREA_SPACE)
            {
                return "坪數";
            }
            else if (tag == Consts.C_ROOM_NUMBER)
            {
                return "格局";
            }
            return "";
        }

        /// <summary>
        /// Reads the condition value for a spinner tag. Single-choice rows use the plain tag and
        /// range rows use the tag plus LOWER or UPPER, so a plain C_PRICE tag falls through to the
        /// empty string.
        /// </summary>
        private string GetValue(string tag)
        {
            if (tag == Consts.C_COUNTY)
            {
                return mCondition.county;
            }
            else if (tag == Consts.C_REGION)
            {
                return mCondition.region;
            }
            else if (tag == Consts.C_LIVING_AREA)
            {
                return mCondition.livingArea.name;
            }
            else if (tag == Consts.C_PRICE + LOWER)
            {
                return mCondition.priceStart;
            }
            else if (tag == Consts.C_PRICE + UPPER)
            {
                return mCondition.priceEnd;
            }
            else if (tag == Consts.C_AREA_SPACE + LOWER)
            {
                return mCondition.areaStart;
            }
            else if (tag == Consts.C_AREA_SPACE + UPPER)
            {
                return mCondition.areaEnd;
            }
            else if (tag == Consts.C_ROOM_NUMBER + LOWER)
            {
                return mCondition.roomNumberStart;
            }
            else if (tag == Consts.C_ROOM_NUMBER + UPPER)
            {
                return mCondition.roomNumberEnd;
            }
            return "";
        }

        /// <summary>
        /// Price, area space and room number are the range rows; every other tag gets the
        /// single-spinner layout.
        /// </summary>
        private string GetRowType(string tag)
        {
            if (tag == Consts.C_PRICE || tag == Consts.C_AREA_SPACE || tag == Consts.C_ROOM_NUMBER)
            {
                return ROW_TYPE_02;
            }
            return ROW_TYPE_01;
        }

        /// <summary>
        /// Items for the lower-bound spinner, which only range rows show; any other tag gets an
        /// empty array.
        /// </summary>
        private string[] GetSpinnerItemsMin(string tag)
        {
            if (tag == Consts.C_PRICE)
            {
                return Utilities.GetPriceLowerArray();
            }
            else if (tag == Consts.C_AREA_SPACE)
            {
                return Utilities.GetSpaceLowerArray();
            }
            else if (tag == Consts.C_ROOM_NUMBER)
            {
                return Utilities.GetHouseLayoutLowerArray();
            }

            return new string[0];
        }

        /// <summary>
        /// Items for the first spinner: the whole choice list for single rows and the upper-bound
        /// list for range rows. The region list depends on the current county, so rows must be
        /// redrawn after a county change, which DataChanged does.
        /// </summary>
        private string[] GetSpinnerItemsMax(string tag)
        {
            if (tag == Consts.C_COUNTY)
            {
                return Utilities.GetCountyArray();
            }
            else if (tag == Consts.C_REGION)
            {
                return Utilities.GetRegionArray(mCondition.county);
            }
            else if (tag == Consts.C_LIVING_AREA)
            {
                // Names are copied in list order, so a spinner position equals the index into
                // mLivingAreaList.
                string[] livingAreas = new string[mLivingAreaList.Count];
                int i = 0;
                foreach (var livingArea in mLivingAreaList)
                {
                    livingAreas[i] = livingArea.name;
                    i++;
                }
                return livingAreas;
            }
            else if (tag == Consts.C_PRICE)
            {
                return Utilities.GetPriceUpperArray();
            }
            else if (tag == Consts.C_AREA_SPACE)
            {
                return Utilities.GetSpaceUpperArray();
            }
            else if (tag == Consts.C_ROOM_NUMBER)
            {
                return Utilities.GetHouseLayoutUpperArray();
            }
            return new string[0];
        }

        /// <summary>
        /// Finds the position of item by linear search and returns the first match. Null or empty
        /// input, or no match, returns 0, so the spinner falls back to its first entry. For items
        /// {"A","B","C"}, "C" gives 2 and "D" gives 0.
        /// </summary>
        private int IndexBy(string item, string[] items)
        {
            if (items == null || items.Length == 0)
            {
                return 0;
            }
            if (item == null || item == "")
            {
                return 0;
            }
            int index = 0;
            for (int i = 0; i < items.Length; ++i)
            {
                string s = items[i].ToString();
                if (s == item)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public override int Count
        {
            get { return mTitles.Length; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return mTitles[position];
        }

        /// <summary>
        /// Rows have no stable ids; every position reports 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Recycles rows through ViewHolder. Widgets are looked up once, when a row is inflated,
        /// and the two selection handlers are attached only then, so a reused row never gets a
        /// second subscription.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            ViewHolder holder = null;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = mInflater.Inflate(Resource.Layout.layout_area_spinner_row, null);
                // ViewHolder derives from Java.Lang.Object so it can be stored in the view's Tag
                // and recovered on reuse.
                convertView.Tag = holder;

                holder.title = convertView.FindViewById<Android.Widget.TextView>(Resource.Id.tv_row_title);
                holder.spinner1 = convertView.FindViewById<Android.Widget.Spinner>(Resource.Id.sp_usage);
                holder.spinner2 = convertView.FindViewById<Android.Widget.Spinner>(Resource.Id.sp_state);
                holder.mark = convertView.FindViewById<Android.Widget.TextView>(Resource.Id.tv_mark);
                holder.arrowImageView1 = convertView.FindViewById<Android.Widget.ImageView>(Resource.Id.iv_arrow_spinner1);
                holder.arrowImageView2 = convertView.FindViewById<Android.Widget.ImageView>(Resource.Id.iv_arrow_spinner2);
                holder.checkImageView = convertView.FindViewById<Android.Widget.ImageView>(Resource.Id.check_role);
                holder.more = convertView.FindViewById<Android.Widget.TextView>(Resource.Id.tv_more);
                holder.arrowDown = convertView.FindViewById<Android.Widget.ImageView>(Resource.Id.iv_triangle_down);
                holder.arrowUp = convertView.FindViewById<Android.Widget.ImageView>(Resource.Id.iv_triangle_up);
                holder.edittext = convertView.FindViewById<Android.Widget.EditText>(Resource.Id.et_inputText);

                holder.spinner1.ItemSelected += OnItemSelected;
                holder.spinner2.ItemSelected += OnItemSelected;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            string tag = mTitles[position];

            string title = this.GetTitle(tag);
            string rowType = this.GetRowType(tag);

            // Both branches set the visibility of every widget, because a recycled row may have
            // been drawn as the other row type.
            if (rowType == ROW_TYPE_01)
            {
                holder.title.Visibility = Android.Views.ViewStates.Visible;
                holder.mark.Visibility = Android.Views.ViewStates.Gone;
                holder.spinner1.Visibility = Android.Views.ViewStates.Visible;
                holder.spinner2.Visibility = Android.Views.ViewStates.Gone;
                holder.arrowImageView1.Visibility = Android.Views.ViewStates.Visible;
                holder.arrowImageView2.Visibility = Android.Views.ViewStates.Gone;
                holder.more.Visibility = Android.Views.ViewStates.Gone;
                holder.arrowDown.Visibility = Android.Views.ViewStates.Gone;
                holder.arrowUp.Visibility = Android.Views.ViewStates.Gone;
                holder.checkImageView.Visibility = Android.Views.ViewStates.Gone;
                holder.edittext.Visibility = Android.Views.ViewStates.Gone;

                // Only the first spinner is used here. It is filled with the full choice list and
                // preselected at the current value, or at 0 when IndexBy finds no match.
                string[] items1 = GetSpinnerItemsMax(tag);
                string value = GetValue(tag);
                int index = this.IndexBy(value, items1);

                holder.title.Text = title;
                holder.spinner1.Adapter = new CstmSpinnerAdapter(mContext, items1);
                // The tag tells OnItemSelected which condition field this spinner edits. It is
                // reset on each bind because a recycled row can move between fields.
                holder.spinner1.Tag = tag;
                holder.spinner1.SetSelection(index);
            }
            else if (rowType == ROW_TYPE_02)
            {
                holder.title.Visibility = Android.Views.ViewStates.Visible;
                holder.mark.Visibility = Android.Views.ViewStates.Visible;
                holder.spinner1.Visibility = Android.Views.ViewStates.Visible;
                holder.spinner2.Visibility = Android.Views.ViewStates.Visible;
                holder.arrowImageView1.Visibility = Android.Views.ViewStates.Visible;
                holder.arrowImageView2.Visibility = Android.Views.ViewStates.Visible;
                holder.more.Visibility = Android.Views.ViewStates.Gone;
                holder.arrowDown.Visibility = Android.Views.ViewStates.Gone;
                holder.arrowUp.Visibility = Android.Views.ViewStates.Gone;
                holder.checkImageView.Visibility = Android.Views.ViewStates.Gone;
                holder.edittext.Visibility = Android.Views.ViewStates.Gone;

                // In range rows spinner1 edits the upper bound and spinner2 the lower bound. For
                // the price row the tags become C_PRICE + UPPER and C_PRICE + LOWER.
                string[] items1 = GetSpinnerItemsMax(tag);
                string tag1 = tag + UPPER;
                string value1 = GetValue(tag1);
                int index1 = this.IndexBy(value1, items1);

                holder.spinner1.Adapter = new CstmSpinnerAdapter(mContext, items1);
                holder.spinner1.Tag = tag1;
                holder.spinner1.SetSelection(index1);

                string[] items2 = GetSpinnerItemsMin(tag);
                string tag2 = tag + LOWER;
                string value2 = GetValue(tag2);
                int index2 = this.IndexBy(value2, items2);

                holder.spinner2.Adapter = new CstmSpinnerAdapter(mContext, items2);
                holder.spinner2.Tag = tag2;
                holder.spinner2.SetSelection(index2);

                holder.title.Text = title;
            }

            return convertView;
        }

        /// <summary>
        /// Handler shared by all spinners. The spinner's tag names the field, the selected text is
        /// the new value, and the position is passed on for the living-area lookup. Only a real
        /// change is broadcast, with the shared condition as the message payload.
        /// </summary>
        void OnItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            Android.Widget.Spinner spinner = (Android.Widget.Spinner)sender;

            string tag = spinner.Tag.ToString();
            int position = e.Position;
            string item = spinner.GetItemAtPosition(position).ToString();

            var isChanged = this.DataChanged(tag, item, position);
            System.Console.WriteLine("spinner item select = {0} [{1}]", item, isChanged);
            if (isChanged)
            {
                MessagingCenter.Send(this, Consts.N_QUERY_CONDITION_CHANGED, mCondition);
            }
        }

        /// <summary>
        /// Writes item into the field named by tag and reports whether anything changed. An
        /// unchanged value returns false early, which stops the redraw below from feeding back into
        /// another round of notifications when the spinners re-report the same values.
        /// </summary>
        private bool DataChanged(string tag, string item, int index)
        {
            if (tag == Consts.C_COUNTY)
            {
                if (item == mCondition.county)
                {
                    return false;
                }
                // A new county resets the region to the first entry of that county's region list
                // and clears the street, then asks MainApplication for fresh region data. The
                // region array must hold at least one entry.
                mCondition.county = item;

                string[] regionArray = Utilities.GetRegionArray(item);
                mCondition.region = regionArray[0];
                mCondition.street = "";

                // The context must be an Activity whose Application is a MainApplication, or this
                // cast throws.
                MainApplication mainApp = (MainApplication)((Android.App.Activity)mContext).Application;
                mainApp.DoGetRegionsRequest(item);
            }
            else if (tag == Consts.C_REGION)
            {
                if (item == mCondition.region)
                {
                    return false;
                }
                mCondition.region = item;
                MainApplication mainApp = (MainApplication)((Android.App.Activity)mContext).Application;
                // A new region triggers a living-area request for the current county and region.
                mainApp.DoGetLivingAreaRequest(mCondition.county, mCondition.region);
            }
            else if (tag == Consts.C_LIVING_AREA)
            {
                if (item == mCondition.livingArea.name)
                {
                    return false;
                }
                // index is the spinner position. It indexes mLivingAreaList correctly because
                // GetSpinnerItemsMax built the names in list order.
                mCondition.livingArea = mLivingAreaList[index];
            }
            else if (tag == Consts.C_PRICE + LOWER)
            {
                if (item == mCondition.priceStart)
                {
                    return false;
                }
                mCondition.priceStart = item;
            }
            else if (tag == Consts.C_PRICE + UPPER)
            {
                if (item == mCondition.priceEnd)
                {
                    return false;
                }
                mCondition.priceEnd = item;
            }
            else if (tag == Consts.C_AREA_SPACE + LOWER)
            {
                if (item == mCondition.areaStart)
                {
                    return false;
                }
                mCondition.areaStart = item;
            }
            else if (tag == Consts.C_AREA_SPACE + UPPER)
            {
                if (item == mCondition.areaEnd)
                {
                    return false;
                }
                mCondition.areaEnd = item;
            }
            else if (tag == Consts.C_ROOM_NUMBER + LOWER)
            {
                if (item == mCondition.roomNumberStart)
                {
                    return false;
                }
                mCondition.roomNumberStart = item;
            }
            else if (tag == Consts.C_ROOM_NUMBER + UPPER)
            {
                if (item == mCondition.roomNumberEnd)
                {
                    return false;
                }
                mCondition.roomNumberEnd = item;
            }

            // Redraws the rows so that dependent lists, such as the regions for a new county, and
            // the preselected entries follow the updated condition.
            NotifyDataSetChanged();

            return true;
        }

        /// <summary>
        /// Holds the widgets of one inflated row so GetView avoids repeated FindViewById calls when
        /// rows are recycled.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public Android.Widget.TextView title;
            public Android.Widget.Spinner spinner1;
            public Android.Widget.Spinner spinner2;
            public Android.Widget.TextView mark;
            public Android.Widget.ImageView arrowImageView1;
            public Android.Widget.ImageView arrowImageView2;
            public Android.Widget.TextView more;
            public Android.Widget.ImageView arrowDown;
            public Android.Widget.ImageView arrowUp;
            public Android.Widget.ImageView checkImageView;
            public Android.Widget.EditText edittext;
        }
    }
}

/*
 * Supplies the sort options for a list. Each row shows a label from mItems, and GetMode returns
 * the sort key at the same index from mModes. The constructor picks both sets by type, so the two
 * arrays must keep the same length and order.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace pelrilor.Droid
{
    public class ASSortAdapter : BaseAdapter
    {
        private LayoutInflater mInflater;
        /// <summary>
        /// Both arrays start empty, so an unrecognized type gives a list with no rows.
        /// </summary>
        private string[] mItems = new string[] { };
        private string[] mModes = new string[] { };

        public ASSortAdapter(Context context, string type = "sale")
        {
            mInflater = LayoutInflater.From(context);

            // "sale" gives nine options ending with listing time. "price" gives eight options
            // ending with transaction month.
            switch (type)
            {
                case "sale":
                    mItems = new string[]
                    {
                        "預設排序",
                        "總價高 > 低",
                        "總價低 > 高",
                        "坪數大 > 小",
                        "坪數小 > 大",
                        "屋齡高 > 低",
                        "屋齡低 > 高",
                        "降幅高 > 低",
                        "上架時間新 > 舊"
                    };
                    mModes = new string[]
                    {
                        Consts.SORT_BY_DEFAULT,
                        Consts.SORT_BY_HOUSE_PRICE_DESC,
                        Consts.SORT_BY_HOUSE_PRICE_ASC,
                        Consts.SORT_BY_HOUSE_SPACE_DESC,
                        Consts.SORT_BY_HOUSE_SPACE_ASC,
                        Consts.SORT_BY_HOUSE_AGE_DESC,
                        Consts.SORT_BY_HOUSE_AGE_ASC,
                        Consts.SORT_BY_HOUSE_DISCOUNT_DESC,
                        Consts.SORT_BY_HOUSE_TIME_DESC
                    };
                    break;
                case "price":
                    mItems = new string[]
                    {
                        "預設排序",
                        "成交價高 > 低",
                        "成交價低 > 高",
                        "坪數大 > 小",
                        "坪數小 > 大",
                        "屋齡高 > 低",
                        "屋齡低 > 高",
                        "成交年月新 > 舊"
                    };
                    mModes = new string[]
                    {
                        Consts.SORT_BY_DEFAULT,
                        Consts.SORT_BY_TRANS_PRICE_DESC,
                        Consts.SORT_BY_TRANS_PRICE_ASC,
                        Consts.SORT_BY_TRANS_SPACE_DESC,
                        Consts.SORT_BY_TRANS_SPACE_ASC,
                        Consts.SORT_BY_TRANS_AGE_DESC,
                        Consts.SORT_BY_TRANS_AGE_ASC,
                        Consts.SORT_BY_TRANS_TIME_DESC
                    };
                    break;
            }
        }

        /// <summary>
        /// Unlike GetTitle, this method does not check the index against the array length.
        /// </summary>
        public string GetMode(int position)
        {
            return mModes[position];
        }
        
        public string GetTitle(int index)
        {
            // Indexes at or past the end return an empty string instead of throwing.
            if (index < mItems.Length)
            {
                return mItems[index];
            }

            return "";
        }

        public override int Count =>
            mItems.Count();

        /// <summary>
        /// Returns the label wrapped as a Java string.
        /// </summary>
        public override Object GetItem(int position)
        {
            return new String(mItems[position]);
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder = null;

            // Inflates the row and caches its title view on first use. Recycled rows reuse the
            // holder stored in their Tag.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.listitem_sort, null);
                convertView.Tag = viewHolder;
                viewHolder.Title = convertView.FindViewById<TextView>(Resource.Id.sort_title);
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            viewHolder.Title.Text = mItems[position];
            return convertView;
        }

        public class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
        }
    }
}

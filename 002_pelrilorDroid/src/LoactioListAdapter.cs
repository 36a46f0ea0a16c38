/*
 * Draws LoactionData listings as rows of thumbnail, name, address, price, floor space, layout and
 * age. Update and defaultvalue both swap in a list reference and nothing more; neither one calls
 * NotifyDataSetChanged, so the caller must refresh the list view itself. Rows are recycled through
 * a ViewHolder kept in the row's Tag.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
    /// <summary>
    /// Rows of Home's listing list (LoactionData), in the row layout of the map search results.
    /// </summary>
    public class LoactioListAdapter : BaseAdapter
    {
        public class ViewHolder : Java.Lang.Object
        {
            public MyImageView ImageView;
            public TextView Name;
            public TextView Address;
            public TextView Price;
            public TextView Space;
            public TextView Layout;
            public TextView Age;
        }

        LayoutInflater mInflater;
        /// <summary>
        /// Count reads mList.Count, so the list must not be null while the adapter is attached.
        /// </summary>
        List<LoactionData> mList;

        public LoactioListAdapter(Context context, List<LoactionData> list)
        {
            mInflater = LayoutInflater.From(context);
            mList = list;
        }

        // Shows a sorted list.
        public void Update(List<LoactionData> list)
        {
            // No refresh happens here, so the new order appears only after the caller notifies the
            // adapter.
            mList = list;
        }

        // Back to the order the data came in.
        public void defaultvalue(List<LoactionData> list)
        {
            // Does the same as Update; the two differ only in what the caller passes.
            mList = list;
        }

        public override int Count
        {
            get { return mList.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The item is the listing id, and every row id is 0.
            return mList[position].id;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.android_map_search_item, null);
                convertView.Tag = holder;
                holder.ImageView = (MyImageView)(convertView.FindViewById(Resource.Id.imageView));
                holder.Name = (TextView)(convertView.FindViewById(Resource.Id.textViewName));
                holder.Address = (TextView)(convertView.FindViewById(Resource.Id.textViewAddress));
                holder.Price = (TextView)(convertView.FindViewById(Resource.Id.textViewMainInfo));
                holder.Space = (TextView)(convertView.FindViewById(Resource.Id.textViewSpace));
                holder.Layout = (TextView)(convertView.FindViewById(Resource.Id.textViewLayout));
                holder.Age = (TextView)(convertView.FindViewById(Resource.Id.textViewAge));
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            LoactionData data = mList[position];
            // Set on every bind, so a recycled row replaces the previous listing's image.
            holder.ImageView.SetImage(data.thumbnail);
            holder.Name.Text = data.name;
            holder.Address.Text = data.address;
            // The units are appended to the raw field values: totalPrice "850" shows "850萬元", and
            // floorSpace "30.5" shows "30.5坪".
            holder.Price.Text = data.totalPrice + "萬元";
            holder.Space.Text = data.floorSpace + "坪";
            holder.Layout.Text = data.layout;
            holder.Age.Text = data.houseAge + "年";
            return convertView;
        }
    }
}

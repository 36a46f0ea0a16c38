/*
 * Feeds a list view of house search results from a list of ASHb entries. Each row view is inflated
 * once or reused, and its child views are cached in a ViewHolder kept in the view's Tag. GetView
 * casts each entry to ASHbHouse, fills the cached text views, and switches the row layout for land
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
    public class ASMapHouseAdapter : BaseAdapter
    {
        /// <summary>
        /// Keeps a row's child views so a reused row skips FindViewById; it derives from
        /// Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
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
        List<ASHb> mList = new List<ASHb>();

        /// <summary>
        /// With no list given, the adapter keeps its own empty list, so Count is 0.
        /// </summary>
        public ASMapHouseAdapter(Context context, List<ASHb> list = null) : base()
        {
            mInflater = LayoutInflater.From(context);
            if (list != null)
            {
                this.mList = list;
            }
        }


        /// <summary>
        /// Stores the caller's list itself, not a copy, so the caller's later changes are what
        /// Count and GetView read.
        /// </summary>
        public void SetList(List<ASHb> list)
        {
            mList = list;

        }
        public List<ASHb> GetList()
        {
            return mList;
        }

        public override int Count
        {
            get
            {
                return mList.Count();
            }
        }

        /// <summary>
        /// Returns the entry's uid as the item, not the entry itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return mList[position].uid;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;
            // A null convertView means no row can be reused, so a new one is inflated and its
            // holder attached; otherwise the holder saved in Tag is taken back.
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


            ASHbHouse hbHouse = mList[position] as ASHbHouse;
            holder.ImageView.SetImage(hbHouse.thumbnail);
            holder.Name.Text = hbHouse.name.Trim();
            holder.Address.Text = hbHouse.address.Trim();
            holder.Price.Text = hbHouse.totalPrice.Trim();
            holder.Layout.Text = hbHouse.layout.Trim();
            holder.Age.Text = hbHouse.houseAge.Trim();

            String houseKind = hbHouse.function;
            // Land entries relabel the area and hide layout and age; e.g. a floorSpace of " 30坪"
            // becomes "30地坪".
            if (houseKind.Contains("土地"))
            {
                holder.Space.Text = hbHouse.floorSpace.Trim().Replace("坪", "地坪");
                holder.Layout.Visibility = ViewStates.Gone;
                holder.Age.Visibility = ViewStates.Gone;
                        
            }
            else
            {
                // Visibility is set back explicitly because a reused row may still have these
                // views hidden from an earlier land entry.
                holder.Space.Text = hbHouse.floorSpace.Trim();
                holder.Layout.Visibility = ViewStates.Visible;
                holder.Age.Visibility = ViewStates.Visible;
            }
            return convertView;
        }
    }
}

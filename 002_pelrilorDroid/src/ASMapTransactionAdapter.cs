/*
 * Fills the rows of the transacted-price results. Each row reuses the map search item layout with
 * its image hidden and shows date, address, price, floor space, building type and age. Rows are
 * recycled through a ViewHolder kept in the row's Tag, so the FindViewById lookups run only when a
 * row is first inflated.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
    /// <summary>
    /// Rows of transacted prices (ASTransaction) for the "price" searches, in the row layout of the
    /// map search results; a transaction has no photo.
    /// </summary>
    public class ASMapTransactionAdapter : BaseAdapter
    {
        public class ViewHolder : Java.Lang.Object
        {
            public TextView Date;
            public TextView Address;
            public TextView Price;
            public TextView Space;
            public TextView Type;
            public TextView Age;
        }

        LayoutInflater mInflater;
        /// <summary>
        /// Assigned, not copied: the constructor and SetList keep the caller's list, and SetList
        /// does not notify, so the caller must call NotifyDataSetChanged after changing it.
        /// </summary>
        List<ASHb> mList = new List<ASHb>();

        public ASMapTransactionAdapter(Context context, List<ASHb> list = null)
        {
            mInflater = LayoutInflater.From(context);
            if (list != null)
            {
                mList = list;
            }
        }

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
            get { return mList.Count; }
        }

        /// <summary>
        /// Returns the row's uid as a Java string, not the item. Every row reports id 0 below, so
        /// rows are told apart by position or by this uid.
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
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.android_map_search_item, null);
                convertView.Tag = holder;
                // Hidden only on first inflation, because a recycled row comes from this adapter
                // and already has the image hidden.
                convertView.FindViewById(Resource.Id.imageView).Visibility = ViewStates.Gone;
                holder.Date = (TextView)(convertView.FindViewById(Resource.Id.textViewName));
                holder.Address = (TextView)(convertView.FindViewById(Resource.Id.textViewAddress));
                holder.Price = (TextView)(convertView.FindViewById(Resource.Id.textViewMainInfo));
                holder.Space = (TextView)(convertView.FindViewById(Resource.Id.textViewSpace));
                holder.Type = (TextView)(convertView.FindViewById(Resource.Id.textViewLayout));
                holder.Age = (TextView)(convertView.FindViewById(Resource.Id.textViewAge));
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // The list must hold ASTransaction items only, since for any other ASHb the as cast
            // gives null. Fields start as "", so Trim works even when the XML lacked the element.
            ASTransaction item = mList[position] as ASTransaction;
            holder.Date.Text = item.transactionDate.Trim();
            holder.Address.Text = item.address.Trim();
            holder.Price.Text = item.price.Trim();
            holder.Space.Text = item.floorSpace.Trim();
            holder.Type.Text = item.buildingType.Trim();
            holder.Age.Text = item.age.Trim();
            return convertView;
        }
    }
}

/*
 * Holds the option list of the multi-select dialog and draws it as rows of a title and a mark.
 * SetListData keeps the caller's list itself, so each tap flips isOn on the caller's objects, and
 * GetListData returns that same list. Rows are recycled with a ViewHolder in the row's Tag. The
 * title's Tag carries the position the row currently shows, which the click handler attached when
 * the row was inflated uses to find its item.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
    /// <summary>
    /// Grid of on/off options for the multi-select dialog of ASQueryActivity; a tap toggles isOn.
    /// </summary>
    public class CheckboxAdapter : BaseAdapter
    {
        public class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
            public ImageView Mark;
        }

        LayoutInflater mInflater;
        List<ASCheckboxData> mList = new List<ASCheckboxData>();

        public CheckboxAdapter(Context context)
        {
            mInflater = LayoutInflater.From(context);
        }

        public void SetListData(List<ASCheckboxData> list)
        {
            // Stores the reference without copying it, so later toggles are visible to whoever
            // passed the list in.
            mList = list;
            NotifyDataSetChanged();
        }

        public List<ASCheckboxData> GetListData()
        {
            return mList;
        }

        public override int Count
        {
            get { return mList.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The item is the title text, and every row id is 0.
            return mList[position].title;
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
                convertView = mInflater.Inflate(Resource.Layout.as_query_checkbox_item, null);
                convertView.Tag = holder;
                holder.Title = convertView.FindViewById<TextView>(Resource.Id.checkbox_title);
                holder.Mark = convertView.FindViewById<ImageView>(Resource.Id.checkbox_mark);
                // Attached once per row view; the title's Tag tells which item the row shows now.
                convertView.Click += OnItemClick;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.Title.Text = mList[position].title;
            // The position is stored as the title's Tag and read back in OnItemClick with
            // int.Parse(Tag.ToString()); a recycled row's Tag is overwritten on each bind.
            holder.Title.Tag = position;
            holder.Mark.Visibility = mList[position].isOn ? ViewStates.Visible : ViewStates.Gone;
            return convertView;
        }

        void OnItemClick(object sender, EventArgs e)
        {
            ViewHolder holder = (sender as View).Tag as ViewHolder;
            ASCheckboxData data = mList[int.Parse(holder.Title.Tag.ToString())];
            data.isOn = !data.isOn;
            // Only the tapped row's mark is updated here; no NotifyDataSetChanged is needed
            // because the row shows the item it was tapped for.
            holder.Mark.Visibility = data.isOn ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

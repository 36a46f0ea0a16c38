/*
 * Adapts the activity's keyword list to rows with a title and a remove button, showing no more
 * than three rows. Row taps call back into ASKeyWordActivity to fill the search box, while remove
 * taps delete the keyword from the shared preferences string and from the list, then ask the
 * activity to rebuild the adapter. Rows are recycled through a ViewHolder kept in each view's Tag.
 * Both tap paths show the activity's progress bar and hide it after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Widget;
using Android.Views;

namespace pelrilor.Droid
{
    public class ASKwAdapter : BaseAdapter
    {
        private LayoutInflater mInflater;
        private Context mContext;
        private ASKeyWordActivity mKeyWordActivity;
        /// <summary>
        /// Normally the activity's own mKeyWords, so removals here also change the activity's list.
        /// </summary>
        private List<string> mList = new List<string>();

        public ASKwAdapter(Context context, ASKeyWordActivity keyWordActivity, List<string> list = null)
        {
            mInflater = LayoutInflater.From(context);
            mContext = context;
            mKeyWordActivity = keyWordActivity;
            if (list != null)
            {
                mList = list;
            }
        }

        public void SetList(List<string> list)
        {
            mList = list;
        }

        public List<string> GetList()
        {
            return mList;
        }

        public override int Count
        {
            get
            {
                // Caps the rows at three even if the list holds more.
                int count = Math.Min(mList.Count(), 3);
                return count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return mList[position];
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Set by the activity while its progress bar shows; remove taps are ignored while it is
        /// true.
        /// </summary>
        public bool isClickButon;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.fragment_as_keyword_item, null);
                convertView.Tag = holder;
                holder.LayoutItem = convertView.FindViewById<LinearLayout>(Resource.Id.layout_item);
                holder.Title = convertView.FindViewById<TextView>(Resource.Id.text_title);
                holder.RemoveButton = convertView.FindViewById<ImageButton>(Resource.Id.button_remove);
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }
            // Captured per row by both handlers below.
            string keyword = mList[position];
            // Each bind swaps the row's handlers for its own, so a recycled row acts once per tap,
            // on the keyword and position it shows now.
            holder.LayoutItem.Click -= holder.ItemClick;
            holder.ItemClick = (sender, e) =>
            {
                mKeyWordActivity.ShowProgress();
                mKeyWordActivity.SetKeyword(keyword);
                mKeyWordActivity.DelayHideProgress(300);
            };
            holder.LayoutItem.Click += holder.ItemClick;
            holder.Title.Text = keyword;
            holder.RemoveButton.Click -= holder.RemoveClick;
            holder.RemoveClick = (sender, e) =>
            {
                if (isClickButon)
                {
                    return;
                }
                mKeyWordActivity.ShowProgress();
                // Removal happens before RefreshAdapter so the reloaded list no longer contains
                // the keyword.
                RemoveKeyWords(position);
                mKeyWordActivity.RefreshAdapter();
                mKeyWordActivity.DelayHideProgress(500);
            };
            holder.RemoveButton.Click += holder.RemoveClick;
            return convertView;
        }

        /// <summary>
        /// Deletes the first stored entry equal to this row's keyword, rewrites the joined string,
        /// then removes the row from mList. Example: stored "a&amp;sep;b&amp;sep;c" with "b" at
        /// position 1 leaves "a&amp;sep;c". If the keyword is not stored the string is written back
        /// unchanged; removing the last entry stores an empty string.
        /// </summary>
        private void RemoveKeyWords(int position)
        {
            try
            {
                string keyword = mList[position];
                ISharedPreferences shared = mContext.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
                string str = shared.GetString(Consts.K_KEYWORD, "");
                List<string> list = new List<string>();
                if (str != "")
                {
                    list.AddRange(str.Split(new[] { "&sep;" }, StringSplitOptions.None));
                }
                int index = -1;
                for (int i = 0; i < list.Count; i++)
                {
                    string token = list[i];
                    if (token.Equals(keyword))
                    {
                        index = i;
                        break;
                    }
                }
                if (index > -1)
                {
                    list.RemoveAt(index);
                }
                int tmp = 1;
                var sb = new System.Text.StringBuilder();
                foreach (string token in list)
                {
                    sb.Append(token);
                    if (tmp == list.Count)
                    {
                        break;
                    }
                    sb.Append("&sep;");
                    tmp++;
                }
                shared.Edit().PutString(Consts.K_KEYWORD, sb.ToString()).Apply();
                mList.RemoveAt(position);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Extends Java.Lang.Object so it can be kept in View.Tag; the handler fields remember what
        /// was attached so the next bind can detach it.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public LinearLayout LayoutItem;
            public TextView Title;
            public ImageButton RemoveButton;
            public EventHandler ItemClick;
            public EventHandler RemoveClick;
        }
    }
}

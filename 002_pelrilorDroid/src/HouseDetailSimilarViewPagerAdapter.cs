/*
 * Supplies ViewPager pages for either similar houses or notifications, depending on the
 * constructor used, which records the mode in isFromMessage. InstantiateItem inflates a card,
 * fills it from the entry at that position, and attaches a click handler. The handler finds the
 * same entry in a list held by MainApplication, opens ASHouseDetailActivity with its ID, index and
 * page-tracking extras, and finishes the current activity. The card itself is the page key, and
 * DestroyItem recycles its image bitmap before removing it. The context must be an Activity for
 * the click handler's casts to succeed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace pelrilor.Droid
{
    public class HouseDetailSimilarViewPagerAdapter : PagerAdapter
    {
        readonly Context mContext;
        /// <summary>
        /// True after the notification constructor; Count and InstantiateItem then read
        /// mNotifyArray, and mHbArray otherwise.
        /// </summary>
        bool isFromMessage;
        /// <summary>
        /// Sent to the detail screen as the isFromCompare extra; it stays false when the adapter is
        /// built from notifications.
        /// </summary>
        bool isFromCompare;
        List<ASHb> mHbArray = new List<ASHb>();
        public List<ASNotification> mNotifyArray = new List<ASNotification>();

        public String prev_page = "";
        /// <summary>
        /// Sent as the prev_page extra of the detail screen opened on click.
        /// </summary>
        public String now_page = "";

        public class ViewHolder : Java.Lang.Object
        {
            public MyImageView imageView;
            public TextView textViewTitle;
            public TextView textViewTotalPrice;
            public TextView textViewAddress;
            public LinearLayout layoutInfo;
            public TextView textViewSpace;
            public TextView textViewHouseAge;
            public TextView textViewLayout; 
        }
        public HouseDetailSimilarViewPagerAdapter(Context context,List<ASHb> hbArray, bool isFromCompare)
        {
			GC.Collect();
            this.mContext = context;
            this.mHbArray = hbArray;
            this.isFromMessage = false;
            this.isFromCompare = isFromCompare;
        }
        /// <summary>
        /// Builds the notification mode; isFromCompare keeps its default of false.
        /// </summary>
        public HouseDetailSimilarViewPagerAdapter(Context context, List<ASNotification> notifyArray)
        {
            this.mContext = context;
            this.mNotifyArray = notifyArray;
            this.isFromMessage = true;
        }
      
        public override int Count
        {
            get {
                if (isFromMessage)
                {
                    return mNotifyArray.Count;
                }
                return mHbArray.Count;
            
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            // convertView starts as the container, the ViewPager itself, and a new card is
            // inflated whenever the container's Tag holds no ViewHolder.
            View convertView = container;
            ViewHolder holder = null;
            if (convertView != null)
            { 
                holder = convertView.Tag as ViewHolder;
            }
            if(convertView == null || holder ==null)
            {
                holder = new ViewHolder();
                LayoutInflater myInflater = mContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
                convertView = myInflater.Inflate (Resource.Layout.home_similar_house_item, null);
                convertView.Tag = holder;
                holder.imageView = convertView.FindViewById<MyImageView>(Resource.Id.imageView);
                holder.textViewTitle = convertView.FindViewById<TextView>(Resource.Id.textViewTitle);
                holder.textViewTotalPrice = convertView.FindViewById<TextView>(Resource.Id.textViewTotalPrice);
                holder.textViewAddress = convertView.FindViewById<TextView>(Resource.Id.textViewAddress);
                holder.layoutInfo = convertView.FindViewById<LinearLayout>(Resource.Id.layoutInfo);
                holder.textViewSpace = convertView.FindViewById<TextView>(Resource.Id.textViewSpace);
                holder.textViewHouseAge = convertView.FindViewById<TextView>(Resource.Id.textViewHouseAge);
                holder.textViewLayout = convertView.FindViewById<TextView>(Resource.Id.textViewLayout);
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

			try
			{
                // Notification cards reuse the price field for the date and hide the address and
                // the info row of space, age and layout.
                if (isFromMessage)
                {
                    ASNotification notify = mNotifyArray[position];
                    holder.imageView.SetImage(notify.thumbnail);
                    holder.textViewTitle.Text = notify.title;
                    holder.textViewTotalPrice.Text = notify.date;
                    holder.textViewAddress.Visibility = ViewStates.Gone;
                    holder.layoutInfo.Visibility =ViewStates.Gone;
                    // The handler captures position, so it reads the entry from mNotifyArray again
                    // at click time.
                    convertView.Click += delegate
                    {
                        ASNotification item = mNotifyArray[position];
                        List<ASNotification > notifyArray = (mContext as Activity).Application.JavaCast<MainApplication>().mHouseDetailNotifyArray;
                        // currentIndex is where the clicked entry sits in MainApplication's list,
                        // matched by objectID, and it stays 0 if nothing matches; e.g. objectIDs
                        // [a, b, c] with b clicked give 1.
                        int currentIndex = 0;
                        for (int i = 0; i < notifyArray.Count; i++)
                        {
                            ASNotification asNotify = notifyArray[i];
                            if (asNotify.objectID.Equals(item.objectID))
                            {
                                currentIndex = i;
                                break;
                            }
                        }
                          // The detail screen is started and this activity finished, so going back
                          // does not return to this activity.
                          var intent  = new Intent(mContext, typeof(ASHouseDetailActivity));
                    intent.PutExtra("HouseID", item.objectID);
                    intent.PutExtra("isFromMessage", true);
                    intent.PutExtra("CurrentIndex", currentIndex);
                    intent.PutExtra("prev_page", now_page);
                    intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                                mContext.StartActivity(intent);
                    (mContext as Activity).Finish();
                    };
                }
                else
                {
                    ASHbHouse hbHouse = mHbArray[position] as ASHbHouse;
                    holder.imageView.SetImage(hbHouse.thumbnail);
                    holder.textViewTitle.Text = hbHouse.name;
                    holder.textViewTotalPrice.Text = hbHouse.totalPrice;
                    holder.textViewAddress.Text = hbHouse.address;
                    // Space, age and layout get fixed text labels put in front of their values.
                    holder.textViewSpace.Text = "建坪 " + hbHouse.floorSpace;
                    holder.textViewHouseAge.Text = "屋齡 " + hbHouse.houseAge;
                    holder.textViewLayout.Text = "格局 " + hbHouse.layout;
                    convertView.Click += delegate
                    {
                        ASHb item = mHbArray[position];
                        // Same lookup as for notifications, but matched by uid against the
                        // similar-house list in MainApplication; a uid that is not found gives
                        // index 0.
                        List<ASHb> mDataArray = (mContext as Activity).Application.JavaCast<MainApplication> ().mHouseDetailSimilarArray;
                        int currentIndex = 0;
                        for (int i = 0; i < mDataArray.Count; i++)
                        {
                            ASHb asHb = mDataArray[i];
                            if (asHb.uid.Equals(item.uid))
                            {
                                currentIndex = i;
                                break;
                            } 
                        }

                        //進入房屋詳情
                    var intent  = new Intent(mContext, typeof(ASHouseDetailActivity));
                    intent.PutExtra("HouseID", item.uid);
                    intent.PutExtra("CurrentIndex", currentIndex);
                    intent.PutExtra("isFromCompare", isFromCompare);
                    intent.PutExtra("prev_page", now_page);
                    intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                    mContext.StartActivity(intent);
                     (mContext as Activity).Finish();
                    };
                }

				// Errors while filling or adding the card are only logged; the card is still
				// returned as the page key.
				ViewPager vp = container.JavaCast<ViewPager>();
				vp.AddView(convertView);

			}catch(System.Exception e)
			{
				System.Console.WriteLine (e);
			}
			return convertView;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {   
			try
			{

				View convertView = view as View;
				// The image is found by ID inside the card because the page key here is the whole
				// inflated card, not the image view.
				ImageView imageView = convertView.FindViewById<ImageView>(Resource.Id.imageView);
				Drawable drawable = imageView.Drawable;
				// No bitmap is set while the download is still running: the page is just removed.
				BitmapDrawable bitmapDrawable = drawable as BitmapDrawable;
				Bitmap bitmap = bitmapDrawable?.Bitmap;
				if (bitmap!=null) {
					imageView.SetImageBitmap (null);
					bitmap.Recycle ();
				}
				ViewPager pager = container.JavaCast<ViewPager>();
				pager.RemoveView(view as View);

			}catch(System.Exception e)
			{
				System.Console.WriteLine (e);
			}


        }


    }
}

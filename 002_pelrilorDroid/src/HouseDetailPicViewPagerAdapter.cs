/*
 * Pages through a list of image URLs in a ViewPager. Each page is a new MyImageView loaded with
 * auto-fit scaling and added to the pager. That same view is returned as the page key, which is
 * why IsViewFromObject compares by identity. DestroyItem releases the page's bitmap before
 * removing the page.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace pelrilor.Droid
{
    public class HouseDetailPicViewPagerAdapter : PagerAdapter
    {
        readonly Context mContext;
        List<String> mImageUrlArray = new List<string>();
      
        public HouseDetailPicViewPagerAdapter(Context context, List<String> imageUrlArray)
        {
			GC.Collect();
            this.mContext = context;
			this.mImageUrlArray = imageUrlArray;
        }
      
        public override int Count
        {
            get { return mImageUrlArray.Count;}
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
			// Exceptions while loading or adding the page are only logged, so the view is returned
			// even if it was never added to the pager.
			MyImageView imageView = new MyImageView (mContext);
			try
			{
				string imageUrl = mImageUrlArray[position];
				imageView.SetImage(imageUrl, true);
				ViewPager vp = container.JavaCast<ViewPager>();
				vp.AddView(imageView);
		
			}catch(System.Exception e)
			{
				System.Console.WriteLine (e);
			}
			return imageView;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {   
			try
			{

				ImageView imageView = view as ImageView;
				Drawable drawable = imageView.Drawable;
				// No bitmap is set while the download is still running: the page is just removed.
				BitmapDrawable bitmapDrawable = drawable as BitmapDrawable;
				Bitmap bitmap = bitmapDrawable?.Bitmap;
				// Clearing the view's bitmap before Recycle keeps the view from drawing a recycled
				// bitmap.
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
			
			
		/// <summary>
		/// Replaces the list that Count and InstantiateItem read from; the caller's list is kept,
		/// not copied.
		/// </summary>
		public void SetImageUrlArray(List<String> imageUrlArray)
		{
			this.mImageUrlArray = imageUrlArray;
		}
    }
}

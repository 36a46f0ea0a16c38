/*
 * Shows four introduction pages in a ViewPager and, from the last page's next button, opens the
 * first main page and closes itself. The pager adapter inflates all four views up front and keeps
 * them, adding a view to the pager when a page is created and removing it when the page is
 * destroyed, so each page's view is reused rather than rebuilt.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace pelrilor.Droid
{
    [Activity(Label = "ASTeachActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASTeachActivity : Activity
    {
        private ViewPager mViewPager;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			
			SetContentView(Resource.Layout.activity_as_teach);

            mViewPager = (ViewPager)FindViewById(Resource.Id.viewpager);
            mViewPager.Adapter = new MyViewPagerAdapter(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        private void GoToMainPage() {
        }

        private class MyViewPagerAdapter : PagerAdapter
        {
            private Context mContext;
            private LayoutInflater mInflater;
            private List<View> mList = new List<View>();

            public MyViewPagerAdapter(Context context)
            {
                mContext = context;
                mInflater = LayoutInflater.From(context);
				// Only the fourth page has its next button wired up.
				View view = mInflater.Inflate(Resource.Layout.fragment_as_teach_item_1, null);
                mList.Add(view);
				view = mInflater.Inflate(Resource.Layout.fragment_as_teach_item_2, null);
                mList.Add(view);
				view = mInflater.Inflate(Resource.Layout.fragment_as_teach_item_3, null);
                mList.Add(view);
				view = mInflater.Inflate(Resource.Layout.fragment_as_teach_item_4, null);
                ImageButton btn = view.FindViewById<ImageButton>(Resource.Id.imgbtnNext);
                btn.Click += OnButtonClick;
                mList.Add(view);
            }  

            private void OnButtonClick(Object sender, EventArgs e)
            {
                try
                {
                    // The context is the ASTeachActivity passed in at construction, so the cast
                    // yields that activity.
                    Activity activity = (Activity)mContext;

                    ((MainApplication)activity.Application).OpenPageWithIndex(activity, 0, "", "", true);
                    activity.Finish();
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex);
                }
            }  

            public override int Count
            {
                get
                {
                    return mList.Count;
                }
            }

            /// <summary>
            /// Each page's key object is its view itself, as InstantiateItem returns it, so an
            /// identity comparison is enough.
            /// </summary>
            public override bool IsViewFromObject(View view, Java.Lang.Object obj)
            {
                return view == obj;
            }

            public override Java.Lang.Object InstantiateItem(View container, int position)
            {
                View view = mList[position];
                ViewPager pager = container.JavaCast<ViewPager>();
                pager.AddView(view);
                return view;
            }

            /// <summary>
            /// Only detaches the view; it stays in mList for when the page is created again.
            /// </summary>
            public override void DestroyItem(View container, int position, Java.Lang.Object view)
            {
                ViewPager pager = container.JavaCast<ViewPager>();
                pager.RemoveView(view as View);
            }
        }
    }
}

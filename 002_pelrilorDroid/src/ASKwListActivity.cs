/*
 * Runs a keyword house search and lists the results with a count and a sort menu. The keyword
 * arrives in the starting intent; on the first resume DoRequest puts it into a search condition on
 * the ASRequestManager singleton and asks the application to run the request. Results come back
 * through MessagingCenter messages subscribed in OnResume and unsubscribed in OnStop, so they are
 * only handled between those calls. mTotalList keeps the last received results, which the sort
 * menu reorders for display.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;

namespace pelrilor.Droid
{
	[Activity(Label = "ASKwListActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASKwListActivity : Activity
    {
        private TextView mNumTextView;
        private ListView mListView;
        private string mKeyWord = "";
        private ASHouseListAdapter mAdapter;
        /// <summary>
        /// Cleared on the first OnResume so coming back to this activity later does not run the
        /// search again.
        /// </summary>
        private bool mIsFirstKwList = true;               
        /// <summary>
        /// The results as received; sorting builds new lists from it without replacing it.
        /// </summary>
        public List<ASHb> mTotalList = new List<ASHb>();

        private View mSortView;
        private ASSortAdapter mSortAdapter;
        private Button mBtnSortInTop;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_as_keyword_list);

            mListView = (ListView)FindViewById(Resource.Id.listview);
            mNumTextView = (TextView)FindViewById(Resource.Id.text_num);
            mKeyWord = Intent.GetStringExtra(Consts.K_KEYWORD);

			InitNavigationBarItems ("關鍵字搜尋");
			InitSortView ("sale");
			// Starts with no data; ReloadAdapter fills it when results arrive.
			mAdapter = new ASHouseListAdapter(this, null);
            mListView.Adapter = mAdapter;
            mListView.ItemClick += OnItemClick;
            mListView.ScrollStateChanged += ListViewScrollStateChanged;

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen("KeywordSearchList", "ASKwListActivity");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Subscribing before DoRequest below means the reply to the first request is caught.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK,
                                                                     (arg1, arg2) =>
            {
                ProgressDialogUtil.Dismiss();
                mTotalList = arg2;

                // New results reset the sort button to the first sort option's title.
                string title = mSortAdapter.GetTitle(0);
                mBtnSortInTop.Text = title;
                ReloadAdapter(mTotalList);
                if (mTotalList.Count == 0)
                {
                    ((MainApplication)Application).ShowInfoAlert(this, "搜尋到0物件");
                }
            }, null);
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED, (arg1) =>
            {
                ProgressDialogUtil.Dismiss();
            }, null);
            // Only the first resume sends the request.
            if (mIsFirstKwList)
            {
                mIsFirstKwList = false;
                DoRequest();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back finishes with the same slide animation as the back button; other keys go to the
            // base handling.
            if (keyCode == Keycode.Back)
            {
                Finish();
                OverridePendingTransition(Resource.Animation.show_left_to_right_in, Resource.Animation.show_left_to_right_out);
                return false;
            }
            return base.OnKeyDown(keyCode, e);
        }

        private void OnItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                int position = e.Position;
                var list = mAdapter.GetList();
                var houseInfo = list[position];
                ((MainApplication)this.Application).mHouseDetailSimilarArray = list;
                Intent i = new Intent(this, typeof(ASHouseDetailActivity));
                i.PutExtra("HouseID", houseInfo.uid);
                i.PutExtra("CurrentIndex", position);
                i.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                i.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                this.StartActivity(i);
                OverridePendingTransition(Resource.Animation.show_right_to_left_in, Resource.Animation.show_left_to_right_in);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void ListViewScrollStateChanged(object sender, Android.Widget.AbsListView.ScrollStateChangedEventArgs e)
        {
            // Forces a managed garbage collection each time scrolling comes to rest.
            if (e.ScrollState == Android.Widget.ScrollState.Idle)
            {
                GC.Collect();
            }
        }

        private void DoRequest()
        {
            try
            {
                // Starts from the region condition for the "sale" type and adds the keyword; the
                // progress dialog is dismissed by either message handler in OnResume.
                ASCondition condition = ((MainApplication)Application).LoadCondition(Consts.COND_BY_REGION,
                                                                                     "sale",
                                                                                     false);
                condition.keyword = mKeyWord;
                ProgressDialogUtil.ShowProgressDialog(this, "Loading...");
                ASRequestManager.Instance().mCondition = condition;
                ((MainApplication)Application).DoHbHouseRequest(false, false);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        protected void InitNavigationBarItems(string title)
        {
            View layout = FindViewById(Resource.Id.layout_kw_list_bar);
            layout.Visibility = ViewStates.Visible;
            TextView textView = (TextView)FindViewById(Resource.Id.barTitleText);
            textView.Text = title;
            ImageButton btnBack = (ImageButton)FindViewById(Resource.Id.back);
            btnBack.Click += OnClickListener;
            ImageButton btnOrder = (ImageButton)FindViewById(Resource.Id.order);
            btnOrder.Visibility = ViewStates.Gone;
			// Kept in a field because the sort menu and new results both set its text.
			mBtnSortInTop = (Button)FindViewById(Resource.Id.actbtnOrder);
			mBtnSortInTop.Click += OnClickListener;
        }

        private void OnClickListener(object sender, EventArgs e)
        {
            try
            {
                View view = sender as View;
                switch (view.Id)
                {
					case Resource.Id.actbtnOrder:
						// The sort button toggles the sort panel.
						if (mSortView.Visibility == ViewStates.Visible) {
							mSortView.Visibility = ViewStates.Gone;
						} else {
							mSortView.Visibility = ViewStates.Visible;
						}
						break;
				case Resource.Id.back:
                        Finish();
                        OverridePendingTransition(Resource.Animation.show_left_to_right_in, Resource.Animation.show_left_to_right_out);
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The panel starts hidden, and tapping its translucent background hides it again.
        /// </summary>
        private void InitSortView(string type = "sale")
        {
            mSortView = FindViewById(Resource.Id.layout_kw_list_sort_view);
            mSortView.Visibility = ViewStates.Gone;
            View transBg = FindViewById(Resource.Id.opacity_bg);
            transBg.Click += (sender, e) => 
            {
                mSortView.Visibility = ViewStates.Gone;
            };
            mSortAdapter = new ASSortAdapter(this, type);
            ListView listview = (ListView)FindViewById(Resource.Id.sort_list);
            listview.Adapter = mSortAdapter;
            listview.ItemClick += OnSortItemClick;
        }

        /// <summary>
        /// Hides the panel, shows the chosen title on the button and shows mTotalList reordered by
        /// that option's mode; scrolls to the top only when there is something to show.
        /// </summary>
        private void OnSortItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                mSortView.Visibility = ViewStates.Gone;
                int position = e.Position;

                string title = mSortAdapter.GetTitle(position);
                mBtnSortInTop.Text = title;

                string sortType = mSortAdapter.GetMode(position);
                List<ASHb> list = ASRequestManager.Instance().OrderBy(sortType, mTotalList);
                ReloadAdapter(list);
                if (list.Count > 0)
                {
                    mListView.SmoothScrollToPosition(0);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Updates the count text and the adapter together so they match.
        /// </summary>
        protected void ReloadAdapter(List<ASHb> list)
        {
            try
            {
                mNumTextView.Text = list.Count.ToString();
                mAdapter.SetList(list);
                mAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}

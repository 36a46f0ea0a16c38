/*
 * Shows a list of houses for sale or price records found by a location or region search, and
 * routes the user between this list, a map screen and a search-condition screen. OnCreate reads
 * the query mode from the intent, builds the navigation bar, drawer, sort panel and list, and
 * loads the saved search condition into the shared ASRequestManager, which every request reads.
 * Requests go out through CallHbRequest, and results come back as MessagingCenter messages.
 * OnResume subscribes to those messages and OnPause drops them; the OK handler swaps in the new
 * list and restores the title. While a request runs, ResetTitleView(true) shows a loading title
 * and disables the bar buttons, and the message handlers, OnPause or a caught error turn them back
 * on. Sorting passes the held result to the request manager and shows what it returns, without a
 * new request.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using System;
using System.Linq;
using System.Json;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Android.Content;
using Android.Preferences;
using Plugin.Permissions;

namespace pelrilor.Droid {
	[Activity (Label="ASHouseListActivity",ScreenOrientation = ScreenOrientation.Portrait)]			
	public class ASHouseListActivity : Activity {
		/// <summary>
		/// Holds the latest search result. The OK message handler replaces this reference, and
		/// sorting reads it as the source every time.
		/// </summary>
		public List<ASHb> mTotalList = new List<ASHb> ();
		/// <summary>
		/// Incremented before every request and passed along with it, so each call carries a larger
		/// number than the one before.
		/// </summary>
		int mRequestTag = 0;
		/// <summary>
		/// Stays true only until the first OnResume, which uses it to pick the one-time startup
		/// route: query page, map, or a direct request.
		/// </summary>
		bool mIsFirst = true;
		TextView mNumTextView = null;
		ListView mListView = null;
		ASHouseListAdapter mAdapter01 = null;
		ASMapTransactionAdapter mAdapter02 = null;
		View mSortView = null;
		ASSortAdapter mSortAdapter = null;
		Button mBtnSortInTop = null;
		ImageButton mBtnMap = null;
		ImageButton mBtnQuery = null;

		// Drawer
        private AndroidX.DrawerLayout.Widget.DrawerLayout mDrawer = null;
		private RelativeLayout mMenuView = null;
        private ListView mMenuListView = null;

		// Title
		string mTitle = "地圖搜尋";

		// Navigation Bar Items
		ImageButton mBtnMenu = null;
		ImageButton mBtnBack = null;
		/// <summary>
		/// When true, the bar shows a back button instead of the menu button. It is forced on for
		/// living-area searches and forwarded to the map page.
		/// </summary>
		bool isBackToPreActivity = false;

		// 搜尋條件
		string mQueryName = Consts.COND_BY_LOCATION;
		/// <summary>
		/// Every branch here expects "sale" or "price". Any other value leaves both adapters null,
		/// so ReloadAdapter does nothing.
		/// </summary>
		string mQueryType = "sale";
        bool isFromLivingAreaQuery = false;
        /// <summary>
        /// Read from the intent once and cleared at the end of OnResume. It survives past the first
        /// resume only when that resume takes the early return to the query page.
        /// </summary>
        bool isBackFromMap = false; 
        bool isLoading = false;
		/// <summary>
		/// Request codes that let OnActivityResult tell a return from the query page apart from a
		/// return from the map.
		/// </summary>
		static int REQUEST_CODE_FROM_QUERY = 1001;
		static int REQUEST_CODE_FROM_MAP = 1002;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

            this.SetContentView (Resource.Layout.as_house_list);

			mQueryName = Intent.GetStringExtra ("query_name") ?? Consts.COND_BY_LOCATION;
			mQueryType = Intent.GetStringExtra ("query_type") ?? "sale";
			isBackToPreActivity = Intent.GetBooleanExtra ("isBackToPreActivity", false);
            isFromLivingAreaQuery = Intent.GetBooleanExtra ("isFromLivingAreaQuery", false);
            // A living-area search always gets a back button, so the user can return to the screen
            // that started it.
            if (isFromLivingAreaQuery)
            {
                isBackToPreActivity = true;
            }
            isBackFromMap = Intent.GetBooleanExtra("isBackFromMap", false);

            // The order matters. ResetTitleView touches the bar buttons and mBtnMap, so the bar
            // and the list must be built before it runs. The condition must also be in the request
            // manager before OnResume can start a request.
            InitNavigationBarItems ();
			InitMenuDrawer ();
			InitSortView (mQueryType);
            InitListView ();
			LoadDefaultCondition (mQueryType);
			ResetTitleView (false);

            // 埋點
            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            // The page-view report uses the page names the caller put in the intent; both can be
            // null.
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
		}

		protected override void OnStart ()
		{
			base.OnStart ();

			// GA
			ReportGAOnScreen();

		}

		protected override void OnResume ()
		{
			base.OnResume ();

			// Rebinds the rows and the count when returning from another screen, such as the
			// detail page.
			if (mAdapter01 != null)
			{
				mAdapter01.NotifyDataSetChanged();
				mNumTextView.Text = mTotalList.Count.ToString ();
			}

			if (mAdapter02 != null)
			{
				mAdapter02.NotifyDataSetChanged();
				mNumTextView.Text = mTotalList.Count.ToString ();
			}

			// controll
			Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK, ((arg1, list) =>
				{
					// update sort title
					mBtnSortInTop.Text = mSortAdapter.GetTitle(0);

					// The sort button was reset to the first entry above because a new result
					// replaces any sort chosen for the old one. The list itself is shown as
					// received.
					mTotalList = list;

					ReloadAdapter (mTotalList);

					// An empty result still clears the list; the alert only tells the user why
					// nothing appears.
					if (mTotalList.Count == 0)
					{
						((MainApplication)this.Application).ShowInfoAlert (this, "搜尋到0物件");
					}

                    ResetTitleView (false);

				}));
			// These subscriptions exist only between OnResume and OnPause, so a message sent while
			// another screen is in front is not handled here. The FAILED handler only re-enables
			// the bar and leaves the old list on screen.
			Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED, ((arg1) =>
				{
                    ResetTitleView(false);

				}));

			// mIsFirst == true : coming from
			// isBackFromMap == true : coming from map page
			if (mIsFirst)
			{
				mIsFirst = false;

                // On the first resume, a region search that is not from a living-area query opens
                // the query page as the first query. It returns early and skips the flag reset and
                // GA report below. A living-area search returns to the map if it came from there;
                // otherwise it requests at once.
                if (isFromLivingAreaQuery == false && mQueryName == Consts.COND_BY_REGION)
				{
					GoQueryPage(true);
					return;
				} 
                else if (isFromLivingAreaQuery)
                {
                    if (isBackFromMap)
                    {
                        GoMapPage();
                    }
                    else
                    {
                        CallHbRequest();
                    }
                }
                else if (mQueryName == Consts.COND_BY_LOCATION)
                {
                    // A location search shows its map first; the list searches on return from it.
                    GoMapPage();
                }
			}
			else if (isBackFromMap && mQueryName == Consts.COND_BY_REGION)
			{
                // Later resumes request again only for a region search whose isBackFromMap is
                // still set. That happens only when the first resume took the early return above.
                CallHbRequest();
			}
            // Cleared so the intent's value triggers at most one action.
            isBackFromMap = false;

            // GA
            ReportGAOnScreen();
		}

		protected override void OnPause ()
		{
			base.OnPause ();

			ResetTitleView (false);
			// controll
			Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK);
			Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED);
		}

		protected override void OnStop ()
		{
			base.OnStop ();
		}

		protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			// 按下密碼搜尋、搜尋紀錄、列表、按鈕後，執行新的搜尋
			if (resultCode == Result.Ok && requestCode == REQUEST_CODE_FROM_QUERY)
			{
				bool isQuery = data.GetBooleanExtra ("isQuery", false);
				if (isQuery)
				{
					// The query page reported a search, so CallHbRequest sends one using whatever
					// condition the request manager now holds.
					CallHbRequest();
				}
			}
			else if (resultCode == Result.Ok && requestCode == REQUEST_CODE_FROM_MAP)
			{
				if (data != null)
				{
					// The map asked to go all the way back. This list finishes too and passes the
					// map's isQuery on as isBackFromMap to the screen that started it.
					bool isBackHome = data.GetBooleanExtra ("isBackHome", false);
					if (isBackHome)
					{
						bool isQuery = data.GetBooleanExtra ("isQuery", false);
						Intent intent = new Intent ();
						intent.PutExtra ("isBackFromMap", isQuery);
						SetResult (Result.Ok, intent);
						Finish ();
						OverridePendingTransition(Resource.Animation.right_to_left_enter, Resource.Animation.left_to_right_exit);
					}
				}
			}
			else if (requestCode == REQUEST_CODE_FROM_MAP && mQueryName == Consts.COND_BY_LOCATION)
			{
				// The map's list button: the list shows the search around the map's centre.
				CallHbRequest();
			}
		}

		public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			if (e.KeyCode == Keycode.Back)
			{
				// Back always finishes with the reverse slide. Returning false reports the key as
				// not consumed, even though the activity is already finishing.
				Finish ();
				OverridePendingTransition(Resource.Animation.right_to_left_enter, Resource.Animation.left_to_right_exit);
				return false;
			}

			return base.OnKeyDown (keyCode, e);
		}

		// MARK: GA
		private void ReportGAOnScreen()
		{
			try
			{
				// The GA screen name is picked from the title text, so these strings must stay the
				// same as the ones ResetTitleView sets. While the title reads "讀取中..." nothing is
				// reported. The strings "生活圈搜尋", "買屋搜尋" and "區域行情" match a title set there.
				if ( mTitle == "生活圈搜尋" )
				{
					((MainApplication)this.Application).ReportGoogleAnalyticsScreen ("LifeCircleList", "ASHouseListActivity");
					return;
				}

				// For sale lists, only the region title is reported. A location sale ("地圖搜尋") or
				// location price ("所在地行情") title sends no screen event.
				if ( mQueryType == "sale" )
				{
					if ( mTitle == "買屋搜尋" )
					{
						((MainApplication)this.Application).ReportGoogleAnalyticsScreen ("BuySearchList", "ASHouseListActivity");
					}
				}
				else if ( mQueryType == "price" )
				{
					if ( mTitle == "區域行情" )
					{
						((MainApplication)this.Application).ReportGoogleAnalyticsScreen ("RegPriceList", "ASHouseListActivity");
					}
				}
			} catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}

		// MARK: DoRequset
		private void CallHbRequest()
		{
			// Location searches always use DoRequst. Region searches branch on the shared
			// condition's transactionType, not on mQueryType, and any other type sends nothing.
			if (mQueryName == Consts.COND_BY_LOCATION)
			{
				this.DoRequst ();
			}
			else if (mQueryName == Consts.COND_BY_REGION)
			{
				ASCondition cond = ASRequestManager.Instance ().mCondition;
				if (cond.transactionType == "sale")
				{
					this.DoTransRequest ();
				}
				else if (cond.transactionType == "price")
				{
					this.DoRequst ();
				}
			}
		}

		// MARK: InitListView
		private void InitListView()
		{
			mBtnMap = FindViewById<ImageButton> (Resource.Id.btn_map);
			mBtnMap.Click += OnClickListener;

			mListView = FindViewById<ListView> (Resource.Id.as_house_list_view);
			mNumTextView = FindViewById<TextView> (Resource.Id.txt_count);
			mNumTextView.Text = mTotalList.Count.ToString ();
			// The adapter type is fixed here for the activity's lifetime. Both adapters start over
			// the same mTotalList instance, and later results reach them through SetList.
			if (mQueryType == "sale")
			{
				mAdapter01 = new ASHouseListAdapter (this, mTotalList);
                mAdapter01.prev_page = Intent.GetStringExtra("prev_page");
                mAdapter01.now_page = Intent.GetStringExtra("now_page");
				mListView.Adapter = mAdapter01;
				// Only sale rows open a detail page; price rows get no click handler.
				mListView.ItemClick += OnItemClick;
			}
			else if (mQueryType == "price")
			{
				mAdapter02 = new ASMapTransactionAdapter (this, mTotalList);
				mListView.Adapter = mAdapter02;
			}
			mListView.ScrollStateChanged +=  ListViewScrollStateChanged;
		}

		// MARK : OnItemClick
		private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				int index = e.Position;
				// The adapter's own list is used because it may be a sorted copy. Row position
				// then indexes the same order the user sees.
				List<ASHb> list = mAdapter01.GetList ();
                ASHb h = list[index];
                ((MainApplication)this.Application).mHouseDetailSimilarArray = list;
                Intent intent = new Intent (this, typeof(ASHouseDetailActivity));
                intent.PutExtra ("HouseID", h.uid);
				intent.PutExtra ("CurrentIndex", index);
                // This page's now_page becomes the detail page's prev_page, which keeps the
                // page-view chain linked.
                intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                this.StartActivity (intent);
                OverridePendingTransition(Resource.Animation.left_to_right_enter, Resource.Animation.right_to_left_enter);
			} catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}

		// MARK : ListViewScrollStateChanged
		private void ListViewScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
		{
			if (e.ScrollState.Equals (ScrollState.Idle))
			{
				// Forces a collection each time scrolling stops, while row images are no longer
				// being bound.
				System.GC.Collect ();
			}
		}

		// MARK : DoRequest
		public void DoRequst()
		{
			try
			{
				// The loading state is set first. It is undone by the OK or FAILED message
				// handler, by OnPause, or by the catch below.
				ResetTitleView (true);
				System.GC.Collect();
				mRequestTag++;

				ASCondition cond = ASRequestManager.Instance().mCondition;
				// Sale searches send the house request with the living-area flag. Price searches
				// send the transacted request for a location and the house request with true
				// otherwise.
				if (cond.transactionType == "sale")
				{
                    ASRequestManager.Instance ().DoHbHouseRequest (mRequestTag, isFromLivingAreaQuery, false);
					return;
				}
				else if (cond.transactionType == "price")
				{
					if (cond.name == Consts.COND_BY_LOCATION)
					{
						ASRequestManager.Instance ().DoTransactedRequest (mRequestTag);
					}
					else
					{
						ASRequestManager.Instance (). DoHbHouseRequest (mRequestTag, true, false);
					}
				}
			} catch( Exception ex )
			{
				System.Console.WriteLine (ex);
				ResetTitleView (false);
			}
		}

		public void DoTransRequest()
		{
			try
			{
				ResetTitleView (true);
				System.GC.Collect();
				mRequestTag++;

				ASCondition cond = ASRequestManager.Instance().mCondition;

				// 區域搜尋回來的結果
				string region = cond.county;
				string transactionType = cond.transactionType;
				if (transactionType == "sale")
				{
					List<ASCheckboxData> list = cond.regionDataArray;
					if (list != null && list.Count > 0)
					{
						string result = "";
						foreach (ASCheckboxData data in list)
						{
							if (data.isOn)
							{
								result = data.title;
								break;
							}
						}
						if (result.Equals (""))
						{
							result = list [0].title;
						}
						region += result;
					}
					else
					{
						region += cond.region;
					}
                    // A sale region search sends the same house request as the sale branch of
                    // DoRequst.
                    ASRequestManager.Instance ().DoHbHouseRequest (mRequestTag, isFromLivingAreaQuery, false);
				}
				else if (transactionType == "price")
				{
					region = region + cond.region + cond.street;
					if (!cond.addr_x.Equals ("無路段")) { region += cond.addr_x; }
					if (!cond.addr_a.Equals ("")) { region = region + cond.addr_a + "巷"; }
					if (!cond.addr_b.Equals ("")) { region = region + cond.addr_b + "弄"; }
					if (!cond.addr_c.Equals ("")) { region = region + cond.addr_c + "號"; }
					// Price requests are chosen the same way as in DoRequst: transacted for a
					// location, the house request with true otherwise.
					if (cond.name == Consts.COND_BY_LOCATION)
					{
						ASRequestManager.Instance ().DoTransactedRequest (mRequestTag);
					}
					else
					{
						ASRequestManager.Instance ().DoHbHouseRequest (mRequestTag, true, false);
					}
				}
			} catch( Exception ex )
			{
				System.Console.WriteLine (ex);
				ResetTitleView (false);
			}
		}

		private void LoadDefaultCondition(string type)
		{
			try 
			{
				// All later requests read this condition from the shared manager. If loading
				// throws, the manager keeps whatever condition it held before.
				ASCondition cond = ((MainApplication)this.Application).LoadCondition (mQueryName, type, isFromLivingAreaQuery);
				ASRequestManager.Instance ().mCondition = cond;
			}
			catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}

		// MARK: InitMenuDrawer
		protected void InitMenuDrawer()
		{
			mDrawer =  FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.my_drawer_layout_house);
			mMenuView = FindViewById<RelativeLayout> (Resource.Id.my_layout);
            mMenuListView = FindViewById<ListView> (Resource.Id.my_listView);
			// The menu lists the app's top-level pages, and selection is handed to the
			// application.
			mMenuListView.Adapter = new ASMenuAdapter (this);
			mMenuListView.ItemClick += OnMenuItemClick;

		}

		private void OnMenuItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				System.Console.WriteLine("position = {0}", e.Position);
				int index = e.Position;
                // Tapping the page already shown just closes the drawer instead of navigating
                // again.
                if (index == ((MainApplication)this.Application).CurPageIndex)
				{
					mDrawer.CloseDrawer (mMenuView);
				}
				else
				{
                    ((MainApplication)this.Application).OnMenuItemClick(this, index);
				}
			}
			catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}

		// MARK: InitNavigationBarItems
		protected void InitNavigationBarItems()
		{
			View header = FindViewById (Resource.Id.custom_title);
			header.Visibility = ViewStates.Visible;

			// Left & Right
			mBtnMenu = FindViewById<ImageButton> (Resource.Id.btn_menu);
			mBtnBack = FindViewById<ImageButton> (Resource.Id.btn_back);
			// Only the visible button gets the click handler, so the hidden one never fires.
			if (isBackToPreActivity)
			{
				mBtnMenu.Visibility = ViewStates.Gone;
				mBtnBack.Visibility = ViewStates.Visible;
				mBtnBack.Click += OnClickListener;
			}
			else
			{
				mBtnMenu.Visibility = ViewStates.Visible;
				mBtnBack.Visibility = ViewStates.Gone;
				mBtnMenu.Click += OnClickListener;
			}

			// 文件押鍵檔數量與檢視
			ImageButton btn_file = FindViewById<ImageButton> (Resource.Id.btn_file);
			// The file and compare buttons exist in the shared bar layout but are hidden on this
			// screen.
			btn_file.Visibility = ViewStates.Gone;


			// 目前排序&排序清單
			mBtnSortInTop = FindViewById<Button> (Resource.Id.btn_sort_in_top);
			mBtnSortInTop.Click += OnClickListener;

			// 比較
			ImageButton btn_compare = FindViewById<ImageButton> (Resource.Id.btn_compare);
			btn_compare.Visibility = ViewStates.Gone;

			// 查詢
			mBtnQuery = FindViewById<ImageButton> (Resource.Id.btn_query);
			mBtnQuery.Click += OnClickListener;
		}

		private void ResetTitleView(bool is_loading)
		{
			isLoading = is_loading;

			// Loading disables every bar button, so a second request or a screen change cannot
			// start mid-request.
			if (is_loading)
			{
				mTitle = "讀取中...";
				mBtnMenu.Enabled = false;
				if( mBtnBack != null)
				{
					mBtnBack.Enabled = false;
				}
				mBtnSortInTop.Enabled = false;
				mBtnMap.Enabled = false;
				mBtnQuery.Enabled = false;
			}
			else
			{
                // The first match wins, so a living-area search overrides the query mode. If
                // nothing matches, mTitle keeps its previous value, even "讀取中...".
                if (isFromLivingAreaQuery)
                {
                    mTitle = "生活圈搜尋";
                }
                else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "sale")
                {
                    mTitle = "地圖搜尋";
                }
                else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "sale")
                {
                    mTitle = "買屋搜尋";
                }
                else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "price")
                {
                    mTitle = "所在地行情";
                }
                else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "price")
                {
                    mTitle = "區域行情";
                }
                // The menu button is re-enabled even when hidden, which is harmless because it has
                // no handler then.
                mBtnMenu.Enabled = true;
                if ((mBtnBack != null))
                {
                    mBtnBack.Enabled = true;
                }
                mBtnSortInTop.Enabled = true;
                mBtnMap.Enabled = true;
                mBtnQuery.Enabled = true;
			}
            SetTitle ();
		}

        protected void SetTitle()
		{
			// The title view is looked up on each call, so SetTitle works whenever the layout is
			// set.
			TextView titleView = FindViewById<TextView>(Resource.Id.txt_name);
           	titleView.Text = mTitle;
        }

		// MARK: OnClickListener - Title
		private void OnClickListener(object sender, EventArgs e)
		{
			try
			{
 				// One handler serves every bar button, and it dispatches on the clicked view's id.
 				Android.Views.View clickView = sender as Android.Views.View;

				switch (clickView.Id)
				{
					case Resource.Id.btn_menu:
					{
						bool isOpen = mDrawer.IsDrawerOpen(mMenuView);
						if (isOpen)
						{
							// 關閉側面板
							mDrawer.CloseDrawer(mMenuView);
						}
						else
						{
							mDrawer.OpenDrawer(mMenuView);
							((MainApplication)this.Application).ReportGoogleAnalyticsScreen ("SideNavbar", "DrawerLayout");
						} 
						break;
					}
					case Resource.Id.btn_sort_in_top:
					{
						// The sort panel toggles; its background tap and a sort choice also hide
						// it.
						if (mSortView.Visibility == ViewStates.Visible)
						{
							mSortView.Visibility = ViewStates.Gone;
						}
						else
						{
							mSortView.Visibility = ViewStates.Visible;
						}
						break;
					}
					case Resource.Id.btn_map:
					case Resource.Id.btn_compare:
						{
						// The loading state is cleared first so the bar is usable when the user
						// returns from the map.
						ResetTitleView (false);
						GoMapPage ();
						break;
						}
					case Resource.Id.btn_back:
					{
						Finish ();
						OverridePendingTransition (Resource.Animation.right_to_left_enter, Resource.Animation.left_to_right_exit);
						break;
					}
					case Resource.Id.btn_query:
					{
						ResetTitleView (false);
						// A living-area search returns to the map that opened it; other searches
						// open the query page as a non-first query.
						if (isFromLivingAreaQuery)
						{
							Finish (); // 生地圈回到地圖，其它情况回到搜尋頁
							OverridePendingTransition (Resource.Animation.right_to_left_enter, Resource.Animation.left_to_right_exit);
						}
						else
						{
							GoQueryPage (false);
						}
						break;
					}
				}

			} catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}

		// MARK: 前往搜尋頁
		private void GoQueryPage( bool isFirstQuery )
		{
			// 前往搜尋頁
			Intent intent = new Intent (this, typeof(ASQueryActivity));
            // The page names are forwarded unchanged, so the query page reports the same chain as
            // this list.
            intent.PutExtra("prev_page", Intent.GetStringExtra("prev_page"));
            intent.PutExtra("now_page", Intent.GetStringExtra("now_page"));
			intent.PutExtra ("query_name", mQueryName);
			intent.PutExtra ("query_type", mQueryType);
			intent.PutExtra ("isFirstQuery", isFirstQuery);
			StartActivityForResult (intent, REQUEST_CODE_FROM_QUERY);
			OverridePendingTransition(Resource.Animation.left_to_right_enter, Resource.Animation.right_to_left_enter);
		}

		// MARK: 前往地圖
		private void GoMapPage()
		{
			string category = "td_app_search_map_icon";
			string action = "entrance";
			// Each event label matches the title ResetTitleView sets for the same mode.
			if (isFromLivingAreaQuery)
			{
				((MainApplication)this.Application).ReportGoogleAnalyticsEvent (category, action, "生活圈搜尋");
			}
			else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "sale")
			{
				((MainApplication)this.Application).ReportGoogleAnalyticsEvent (category, action, "地圖搜尋");
			}
			else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "sale")
			{
				((MainApplication)this.Application).ReportGoogleAnalyticsEvent (category, action, "買屋搜尋");
			}
			else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "price")
			{
				((MainApplication)this.Application).ReportGoogleAnalyticsEvent (category, action, "所在地行情");
			}
			else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "price")
			{
				((MainApplication)this.Application).ReportGoogleAnalyticsEvent (category, action, "區域行情");
			}

			// 前往地圖
			Intent intent = new Intent (this, typeof(ASMapActivity));
			intent.PutExtra ("query_name", mQueryName);
			intent.PutExtra ("query_type", mQueryType);
            intent.PutExtra ("google_analytics", Consts.kGaScreenSaleByRegion);
            // The map always reports an empty previous page and a fixed current page, whatever
            // screen came before.
            intent.PutExtra("prev_page", "");
            intent.PutExtra("now_page", Consts.kBdScreenMapArea);
			// Forwarding both flags lets the map show the same back or menu choice and the same
			// living-area behaviour.
			intent.PutExtra ("isBackToPreActivity", isBackToPreActivity);
			intent.PutExtra ("isFromLivingAreaQuery", isFromLivingAreaQuery);
			StartActivityForResult (intent, REQUEST_CODE_FROM_MAP);
			OverridePendingTransition(Resource.Animation.left_to_right_enter, Resource.Animation.right_to_left_enter);
		}

		// MARK: InitSortListView
		private void InitSortView( string type = "sale" )
		{
			mSortView = FindViewById (Resource.Id.as_sort_view);
			mSortView.Visibility = ViewStates.Gone;

			var backView = FindViewById (Resource.Id.as_sort_background);
			// Tapping outside the list dismisses the panel without changing the sort.
			backView.Click += delegate(object sender, EventArgs e) 
			{
				mSortView.Visibility = ViewStates.Gone;
			};

			// The sort entries depend on the query type, and entry 0 is what the OK handler shows
			// after each new result.
			mSortAdapter = new ASSortAdapter (this, type);
			var listView = FindViewById<ListView> (Resource.Id.as_sort_list);
			listView.Adapter = mSortAdapter;
			listView.ItemClick += OnSortItemClick;
		}

		// MARK: OnSortItemClick
		private void OnSortItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				mSortView.Visibility = ViewStates.Gone;
				int index = e.Position;

				mBtnSortInTop.Text = mSortAdapter.GetTitle (index);

				string mode = mSortAdapter.GetMode (index);
				// Sorting always starts from mTotalList, not from the list currently shown, so
				// choices do not stack on one another.
				List<ASHb> list = ASRequestManager.Instance ().OrderBy (mode, mTotalList);
				mNumTextView.Text = list.Count.ToString ();

				ReloadAdapter (list);

                // Scrolling back to the top shows the first item of the new order; an empty list
                // has no position 0 to scroll to.
                if (list.Count > 0)
				{
                    mListView.SmoothScrollToPosition (0);
				}
			}
			catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}

		protected void ReloadAdapter(List<ASHb> list)
		{
			try
			{
				// The count shows mTotalList's size whichever list is passed in, because sorting
				// keeps the same items.
				mNumTextView.Text = mTotalList.Count.ToString ();
				if (mQueryType == "sale")
				{
					mAdapter01.SetList (list);
					mAdapter01.NotifyDataSetChanged ();
				}
				else if (mQueryType == "price")
				{
					mAdapter02.SetList (list);
					mAdapter02.NotifyDataSetChanged();
				}
			} catch( Exception ex )
			{
				System.Console.WriteLine (ex);
			}
		}
	}

}

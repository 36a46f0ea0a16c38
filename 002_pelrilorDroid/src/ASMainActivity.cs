/*
 * Hosts the main screen: a portrait activity whose content frame swaps between a map search page
 * and several other pages picked from a side drawer menu. OnCreate wires up the drawer list, the
 * title text and three top-bar buttons, then shows the location map. mCurPageIndex records the
 * drawer position of the page on screen. The filter button reads it to choose the query kind and
 * opens the query screen for a result. A successful result asks the shared request manager for
 * houses again while the location map is visible. Most handlers log and swallow exceptions.
 */
namespace pelrilor.Droid
{
	using System;
	using System.Json;

	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.OS;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using Android.Graphics;
	using Newtonsoft.Json;
	using AndroidX.DrawerLayout.Widget;


	[Activity (Label = "@string/app_name",
		ScreenOrientation = ScreenOrientation.Portrait,
		WindowSoftInputMode=SoftInput.AdjustPan)]			
	public class ASMainActivity : Activity
	{
		/// <summary>
		/// Marks results coming back from the query screen opened by the right-hand button;
		/// OnActivityResult ignores any other request code.
		/// </summary>
		private static int REQUEST_CODE_FROM_QUERY = 1001;

		DrawerLayout mDrawer				= null;
		RelativeLayout mMenuView			= null;
		ListView mMenuListView 				= null;

		TextView mTextViewTitle 			= null;

		/// <summary>
		/// Drawer position of the page in the content frame, 0 (location map) at start. Only
		/// positions that the menu handler maps to a page are ever stored here. The filter button
		/// treats 0 as location and any other value as region.
		/// </summary>
		int mCurPageIndex					= 0;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView(Resource.Layout.main);
			// Must run before ShowMapFragemnt below, which writes to mTextViewTitle; with the
			// title still null that write would throw, and the catch there would skip showing the
			// map.
			InitNavigationBarItems();
			mDrawer 				= FindViewById<DrawerLayout>(Resource.Id.drawerlayout_main);
			mMenuView 				= FindViewById<RelativeLayout>(Resource.Id.menu_main);
			mMenuListView			= FindViewById<ListView>(Resource.Id.listview_menu);
			mMenuListView.Adapter	= new ASMenuAdapter(this);
			mMenuListView.ItemClick	+= OnMenuItemClick;

			ShowMapFragemnt(Consts.COND_BY_LOCATION);
		}

		private void InitNavigationBarItems()
		{
			mTextViewTitle				= FindViewById<TextView>(Resource.Id.textview_title);

			FindViewById(Resource.Id.layout_map).Visibility = ViewStates.Visible;

			// All three buttons share OnClickListener, which tells them apart by view id.
			var vButtonLeft 			= FindViewById<ImageButton> (Resource.Id.imagebutton_left);
			vButtonLeft.Click			+= OnClickListener;

			var vButtonFilter			= FindViewById<ImageButton> (Resource.Id.imagebutton_filter);
			vButtonFilter.Click 		+= OnClickListener;

			var vButtonRight			= FindViewById<ImageButton> (Resource.Id.imagebutton_right);
			vButtonRight.Click			+= OnClickListener;
		}

		//  Manager Region for Fragment
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			// A cancelled query screen triggers no reload.
			if (resultCode == Result.Ok && requestCode == REQUEST_CODE_FROM_QUERY) {

                //local
				ASMapFragment mBylocation = FragmentManager.FindFragmentByTag<ASMapFragment> (Consts.CF_MAP_By_LOCATION);
				// Only the fragment tagged as the location map triggers a reload, and only while
				// it is visible; the request goes through the shared manager with tag -1 and both
				// flags false.
				if (mBylocation != null) {
                    if (mBylocation.IsVisible)
                    {

                        ASRequestManager.Instance().DoHbHouseRequest(-1, false, false);
                    }

				} 

			}
		}
		//   Manager Region END


		//  OnClickListener and OnMenuItemClick Region
		private void OnClickListener (object sender, EventArgs e)
		{
			try {
				View vTarget = sender as View;

				// The sender is cast to View; ids not listed here fall through with no action.
				switch (vTarget.Id) {
				case Resource.Id.imagebutton_left: 
					{//menu
						// The left button toggles the drawer, and only opening it reports the side
						// navigation screen to analytics through the application object.
						bool vIsShowing = mDrawer.IsDrawerOpen (mMenuView);
						if (vIsShowing) {
							mDrawer.CloseDrawer (mMenuView);
						} else {
							mDrawer.OpenDrawer (mMenuView);
							MainApplication app = (MainApplication)this.Application;
							app.ReportGoogleAnalyticsScreen ("SideNavbar", "DrawerLayout");

						}
					}
					break;
				case Resource.Id.imagebutton_right: 
					{//filter
						// The query screen gets the query kind for the current page plus the map
						// center last stored as strings in the shared condition. It replies
						// through OnActivityResult with REQUEST_CODE_FROM_QUERY.
						string vQueryName = (mCurPageIndex == 0) ? Consts.COND_BY_LOCATION : Consts.COND_BY_REGION;
						Intent intent = new Intent (this, typeof (ASQueryActivity));
						intent.PutExtra ("query_name", vQueryName);
						intent.PutExtra ("latitude", ASRequestManager.Instance ().mCondition.latitude);
						intent.PutExtra ("longitude", ASRequestManager.Instance ().mCondition.longitude);
						StartActivityForResult (intent, REQUEST_CODE_FROM_QUERY);
					}
					break;
				case Resource.Id.imagebutton_filter: 
					{

					}
					break;

				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void OnMenuItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try {
				System.Console.WriteLine ("position = {0}", e.Position);
				//1.hide the menu
				mDrawer.CloseDrawer(mMenuView);
				//2.Create new Fragment for the new class
				int vPosition = e.Position;
				// The drawer is already closed at this point, so choosing the current page just
				// dismisses the menu without rebuilding the page.
				if (vPosition == mCurPageIndex) {
					return;
				}

				// Position 0 shows the location map and 1 the region map, both through the same
				// tagged map fragment. Positions 4, 7 and 9 replace the frame with new message,
				// loan calculator and activity list pages. Any other position leaves mCurPageIndex
				// and the page unchanged.
				if (vPosition == 0) {
					mCurPageIndex = vPosition;
					ShowMapFragemnt (Consts.COND_BY_LOCATION);
				}
				else if (vPosition == 1) {
					mCurPageIndex = vPosition;
					ShowMapFragemnt (Consts.COND_BY_REGION);
				}
				else if (vPosition == 4) {
					mCurPageIndex = vPosition;
					ShowMessageFragment ();
				}
				else if (vPosition == 7) {
					mCurPageIndex = vPosition;
					ShowLoansCalcFragment ();
				} else if (vPosition == 9) {
					mCurPageIndex = vPosition;
					ShowActListFragment ();
				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void ShowMapFragemnt(string name)
		{
			try {
				// The title follows the query kind: the first text for location, the second for
				// anything else.
				mTextViewTitle.Text = name == Consts.COND_BY_LOCATION ? "地圖搜尋" : "區域搜尋";
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				// One map fragment, found by tag, serves both query kinds. With none present, a
				// new one replaces the frame content. A visible one gets the new query name, which
				// also reloads its default condition, and is detached and reattached so its view
				// and map are built again. A hidden one is only shown.
				ASMapFragment mF = FragmentManager.FindFragmentByTag<ASMapFragment>(Consts.CF_MAP_PROTOCOL);
				if (mF == null) {//replace
					mF = new ASMapFragment (name);
					transaction.Replace(Resource.Id.content_frame, mF, Consts.CF_MAP_PROTOCOL);

				} else {
					if (mF.IsVisible) {//reload
						mF.SetQueryName (name);
						transaction.Detach (mF);
						transaction.Attach (mF);
					} else {//show
						transaction.Show (mF);
					}
				}
				transaction.Commit();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}

		/// <summary>
		/// Replaces the frame with a new location map under its own tag, without the reuse that
		/// ShowMapFragemnt does.
		/// </summary>
		private void ShowMapFragemnt01()//local
		{
			try {
				mTextViewTitle.Text = "地圖搜尋";
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				ASMapFragment mapFragment = new ASMapFragment(Consts.COND_BY_LOCATION);
				transaction.Replace(Resource.Id.content_frame, mapFragment, Consts.CF_MAP_By_LOCATION);
				transaction.Commit();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}

		private void ShowMapFragemnt02()//region
		{
			try {
				mTextViewTitle.Text = "區域搜尋";
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				ASMapFragment mapFragment = new ASMapFragment(Consts.COND_BY_REGION);
				transaction.Replace(Resource.Id.content_frame, mapFragment, Consts.CF_MAP_By_REGION);
				transaction.Commit();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}

		private void ShowMessageFragment()
		{
			try {
				mTextViewTitle.Text = "即時新聞";
				// Each call builds a new page and replaces whatever is in the content frame, so
				// nothing carries over between visits; the two methods below work the same way.
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				ASMessageFragment messageFragment = new ASMessageFragment();
				transaction.Replace(Resource.Id.content_frame, messageFragment, Consts.CF_MAP_By_MESSAGE);
				transaction.Commit();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}

		private void ShowLoansCalcFragment()
		{
			try {
				mTextViewTitle.Text = "房貸試算";
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				ASLoansCalcFragment loansCalcFragment = new ASLoansCalcFragment();
				transaction.Replace(Resource.Id.content_frame, loansCalcFragment, Consts.CF_MAP_By_LOANS_CALC);
				transaction.Commit();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}

		private void ShowActListFragment()
		{
			try {
				mTextViewTitle.Text = "活動訊息";
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				ASActListFragment actListFragment = new ASActListFragment("");
				transaction.Replace(Resource.Id.content_frame, actListFragment, Consts.CF_MAP_By_ACT_LIST);
				transaction.Commit();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}
		//  OnClickListener and OnMenuItemClick Region END

	}
}

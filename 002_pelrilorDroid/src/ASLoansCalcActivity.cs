/*
 * Runs the loan calculator screen. OnCreate loads the layout and sets up the side menu drawer. It
 * then places an ASLoansCalcFragment built from the intent's "Price" and "isFromMenu" extras,
 * wires the title bar buttons and reports a page-view record to MainApplication. The isFromMenu
 * flag decides whether the drawer can open and whether the menu button or the confirm button
 * shows. The clear button finds the fragment again by its tag. Menu item clicks go to
 * MainApplication unless they pick the page already shown.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;

using pelrilor;
using System;
using pelrilor.Droid;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Android.Content;
using Android.Hardware.Usb;
using Android.Views.InputMethods;
using Android.Text;
using AndroidX.DrawerLayout.Widget;
using Java.Lang;
	
namespace pelrilor.Droid
{
	/// <summary>
	/// AdjustResize lets the layout shrink while the soft keyboard is open, so the calculator's
	/// input rows stay reachable; the screen is fixed to portrait.
	/// </summary>
	[Activity (Label = "ASLoansCalcActivity", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/icon")]			
	public class ASLoansCalcActivity : AppCompatActivity
	{
		/// <summary>
		/// The drawer and its left panel are set in InitMenuDrawer and later used by the menu
		/// button and the menu item handler to open or close the panel.
		/// </summary>
		private DrawerLayout mDrawer;
		private RelativeLayout mMenuView;
		private ListView mMenuListView;
		/// <summary>
		/// Set once in OnCreate from the intent extra of the same name. True shows the menu button
		/// and leaves the drawer usable. False shows the confirm button instead and locks the
		/// drawer closed.
		/// </summary>
		private bool isFromMenu = false;

		//--------------------------------------------------
		// Override
		//--------------------------------------------------
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.activity_as_mapgeo);

			// Must be read before InitMenuDrawer and createButtonListener, since both branch on
			// it; a missing extra counts as false.
			this.isFromMenu = Intent.GetBooleanExtra ("isFromMenu", false);

			// init menu drawer
			InitMenuDrawer ();

			//---
			ShowLoansCalcFragment ();
			createButtonListener();

			//---
			//紀錄行為
			BigData bigData = new BigData (Consts.kBdLogType_PageView, "");
			// The previous and current page names come straight from intent extras and are null
			// when the caller leaves them out.
			bigData.prev_page = Intent.GetStringExtra("prev_page");
			bigData.now_page = Intent.GetStringExtra("now_page");

			MainApplication app = (MainApplication) Application;
			app.ReportBigData ( bigData );
		}

		protected override void OnStart ()
		{
			base.OnStart ();
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			// Back finishes the screen with the same left-in, right-out slide as the confirm
			// button.
			if (keyCode == Keycode.Back) {
				this.Finish ();

				OverridePendingTransition (Resource.Animation.left_in_anim, Resource.Animation.right_out_anim); 
				return false;
			}
			else {
				return base.OnKeyDown (keyCode, e);
			}
		}

		//--------------------------------------------------
		// ShowLoansCalcFragment
		//--------------------------------------------------
		private void ShowLoansCalcFragment() {
			
			//---
			string strPrice = this.Intent.GetStringExtra("Price");

			// This uses the framework fragment manager, the same one OnClickListener searches, so
			// the tag lookup there finds this fragment.
			Android.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();

			ASLoansCalcFragment loansCalcFragment = new ASLoansCalcFragment (strPrice, isFromMenu);
			// OnClickListener looks the fragment up again by this tag, so the two places must use
			// the same Consts value.
			transaction.Replace (Resource.Id.farg_home, loansCalcFragment, Consts.CF_MAP_By_LOANS_CALC);
			transaction.Commit ();
		}

		//--------------------------------------------------
		// createButtonListener
		//--------------------------------------------------
		private void createButtonListener() {
			
			//---
			View menuBar = this.FindViewById (Resource.Id.group_menubar);
			menuBar.Visibility = Android.Views.ViewStates.Visible;

			View secondMenuGroup = this.FindViewById (Resource.Id.secondmenu_group);
			secondMenuGroup.Visibility = Android.Views.ViewStates.Gone;

			TextView textViewTitle = (TextView) this.FindViewById (Resource.Id.textview_title);
			textViewTitle.Text = "房貸試算";

			//---
			ImageButton menuButton = FindViewById<ImageButton> (Resource.Id.button_menu);
			// Each press toggles the left panel, and only an opening is reported as a side-nav
			// screen view.
			menuButton.Click += delegate {
				bool isDrawerOpen = mDrawer.IsDrawerOpen (mMenuView);

				if ( isDrawerOpen ) {
					mDrawer.CloseDrawer (mMenuView);
				}
				else {
					mDrawer.OpenDrawer (mMenuView);

					//---
					MainApplication app = (MainApplication) Application;
					app.ReportGoogleAnalyticsScreen ( "SideNavbar", "DrawerLayout" );
				}
			};

			//---
			View button_back = this.FindViewById (Resource.Id.button_back);
			button_back.Visibility = Android.Views.ViewStates.Visible;

			//---
			ImageButton confirmButton = FindViewById<ImageButton> (Resource.Id.button_confirm);
			// Confirm and clear share one handler, which tells them apart by the clicked view's
			// id.
			confirmButton.Click += new System.EventHandler(OnClickListener);

			//---
			Button btnClear = FindViewById<Button> (Resource.Id.btn_clear);
			btnClear.Click += new System.EventHandler(OnClickListener);
			btnClear.Text = "清除";
			   
			//---
			if ( isFromMenu ) {
				menuButton.Visibility = Android.Views.ViewStates.Visible;
				confirmButton.Visibility = Android.Views.ViewStates.Gone;
			}
			else {
				menuButton.Visibility = Android.Views.ViewStates.Gone;
				confirmButton.Visibility = Android.Views.ViewStates.Visible;
			}
		}
		//--------------------------------------------------
		// OnClickListener
		//--------------------------------------------------
		private void OnClickListener(object sender, EventArgs e) {

			try
			{
				View v = sender as View;
				int id = v.Id;

				ASLoansCalcFragment loansCalcFragment;
				switch ( id ) {

				case Resource.Id.button_confirm:
					this.Finish ();
					OverridePendingTransition (Resource.Animation.left_in_anim, Resource.Animation.right_out_anim); 
					break;
				case Resource.Id.btn_clear:
					// If no fragment carries the tag, the cast yields null and the call below
					// throws, which the catch writes to the console.
					loansCalcFragment = FragmentManager.FindFragmentByTag (Consts.CF_MAP_By_LOANS_CALC) as ASLoansCalcFragment;
					loansCalcFragment.ClearAction ();
					break;
				}
			}
			catch ( System.Exception except ) {
				System.Console.WriteLine (except);
			}
		}
		//--------------------------------------------------
		// InitMenuDrawer
		//--------------------------------------------------
		private void InitMenuDrawer() {
			//---
			mDrawer = FindViewById<DrawerLayout> (Resource.Id.drawlayout);
			mMenuView = FindViewById<RelativeLayout> (Resource.Id.leftLayout);
			mMenuListView = FindViewById<ListView> (Resource.Id.menu_list);
			mMenuListView.Adapter = new ASMenuAdapter (this);
			mMenuListView.ItemClick += new System.EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(OnMenuItemClick);

			//---
			if ( ! isFromMenu ) {
				// When reached from another screen, the drawer is locked closed, so it cannot be
				// swiped open while the menu button is hidden.
				mDrawer.SetDrawerLockMode ( DrawerLayout.LockModeLockedClosed );
			}
		}
		//--------------------------------------------------
		// OnMenuItemClick
		//--------------------------------------------------
		private void OnMenuItemClick(object sender,  Android.Widget.AdapterView.ItemClickEventArgs e) {
			
			try {
				System.Console.WriteLine("position = {0}", e.Position );
				int position = e.Position;

				MainApplication appClass = (MainApplication) Application;

				// Picking the page already shown only closes the drawer; any other position is
				// handed to MainApplication together with this activity.
				if ( position == appClass.CurPageIndex ) {
					//--- close drawer
					mDrawer.CloseDrawer ( mMenuView );
				}
				else {
					appClass.OnMenuItemClick (this, position);
				}
			}
			catch ( System.Exception e2 ) {
				System.Console.WriteLine (e2);
			}	
		}
	}
}

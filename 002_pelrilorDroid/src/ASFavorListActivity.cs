/*
 * Shows the user's saved favorite houses in a list, lets them mark rows for deletion in an edit
 * mode, and opens a house's detail screen when a row is tapped. OnCreate reads two intent flags
 * that decide the navigation controls (a back button, a side drawer or a bottom bar), then
 * connects the list to ASFavorListAdapter. OnResume reloads the favorites from MainApplication
 * every time the screen is shown. The activity and the adapter share one list of houses marked for
 * deletion: the activity hands its list to the adapter, and the adapter hands its list back
 * through SetDeleteList each time a row is toggled. The delete button removes the marked houses,
 * reloads the list and leaves edit mode.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace pelrilor.Droid
{
    [Activity(Label = "ASFavorListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ASFavorListActivity : Activity
    {
        private List<ASHb> mList = new List<ASHb>();
        /// <summary>
        /// Houses picked for removal while in edit mode. The same instance is passed to the
        /// adapter, and the adapter can replace it through SetDeleteList.
        /// </summary>
        private List<ASHbHouse> mDeleteList = new List<ASHbHouse>();

        private Button mEditButton;
        private Button mDeleteButton;
        private TextView mNumTextView;
        private ListView mListView;
        ASFavorListAdapter mAdapter;
        /// <summary>
        /// Flipped by the toolbar edit button. While it is true, row taps do not open the detail
        /// screen.
        /// </summary>
        private bool mIsEditMode;
        private DrawerLayout mDrawer;
        private RelativeLayout mMenuView;
        private ListView mMenuListView;
        /// <summary>
        /// When true, the toolbar shows a back button and the drawer is locked closed.
        /// </summary>
        private bool isBackToPreActivity;
        /// <summary>
        /// Defaults to true, so a caller that passes no extra gets the drawer menu and no bottom
        /// bar.
        /// </summary>
        private bool isShowMenu = true;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_favorlist);
            // Both extras must be read before InitNavigationBarItems, InitMenuDrawer and
            // createButtonListener run, because each of them chooses its layout from these flags.
            isBackToPreActivity = Intent.GetBooleanExtra("isBackToPreActivity", false);
            isShowMenu = Intent.GetBooleanExtra("isShowMenu", true);
            mListView = FindViewById<ListView>(Resource.Id.list_view);
            mNumTextView = FindViewById<TextView>(Resource.Id.favor_num);
            mDeleteButton = FindViewById<Button>(Resource.Id.change_collection_delete);
            mDeleteButton.Click += OnDeleteButtonClick;
            // Also assigns mEditButton, which ChangeEditMode needs later.
            InitNavigationBarItems("我的最愛");
            InitMenuDrawer();

            createButtonListener();

            mAdapter = new ASFavorListAdapter(this);
            mListView.Adapter = mAdapter;
            mListView.ItemClick += OnItemClick;
            mListView.ScrollStateChanged += ListViewScrollStateChanged;

            // Reports a page-view event that carries the previous and current page names passed in
            // by the caller.
            BigData mBigData = new BigData(Consts.kBdLogType_PageView, "");
            mBigData.prev_page = Intent.GetStringExtra("prev_page");
            mBigData.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)Application).ReportBigData(mBigData);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            // Favorites are reloaded on every resume, not only in OnCreate, so changes made on
            // other screens appear when the user returns. The counter and the adapter are both
            // updated from the same loaded list.
            var list = MainApplication.LoadFavorites(this);
            mNumTextView.Text = list.Count.ToString();
            mAdapter.SetList(list);
            mAdapter.NotifyDataSetChanged();
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back closes the screen with a slide-down exit animation and returns false instead of
            // passing the key to the base class.
            if (keyCode == Keycode.Back)
            {
                Finish();
                OverridePendingTransition(Resource.Animation.activity_still, Resource.Animation.translate_down);
                return false;
            }

            return base.OnKeyDown(keyCode, e);
        }

        private void createButtonListener()
        {
            View bottomNav = FindViewById(Resource.Id.bottom_navbar);
            // When the drawer menu is on, the bottom bar is hidden. Otherwise the bottom bar takes
            // its place: this screen's tab is tinted and the other tabs navigate away.
            if (isShowMenu) {
                bottomNav.Visibility = ViewStates.Gone;
            } else {
                bottomNav.Visibility = ViewStates.Visible;

                View btn1 = FindViewById(Resource.Id.bottom_nav_button1);
                btn1.Click += (sender, e) =>
                {
                    string event_category = "td_app_navbar_underbar";
                    string event_action = "menu";
                    ((MainApplication)Application).ReportGoogleAnalyticsEvent(event_category, event_action, "首頁");
                    Intent i = new Intent(this, typeof(ASHomeActivity));
                    // ClearTask combined with NewTask clears the current task, so the target
                    // screen starts as its root instead of stacking on top of this one.
                    i.AddFlags(ActivityFlags.ClearTask);
                    i.AddFlags(ActivityFlags.NewTask);
                    i.AddFlags(ActivityFlags.NoAnimation);
                    i.PutExtra("prev_page", "");
                    i.PutExtra("now_page", Consts.kBdScreenHome);
                    StartActivity(i);
                    OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                };

                View btn2 = FindViewById(Resource.Id.bottom_nav_button2);
                // This button stands for the current screen, so it only gets a faint tint and no
                // click handler.
                btn2.SetBackgroundColor(Color.Argb(10, 255, 255, 255));

                View btn3 = FindViewById(Resource.Id.bottom_nav_button3);
                btn3.Click += (sender, e) =>
                {
                    string event_category = "td_app_navbar_underbar";
                    string event_action = "menu";
                    ((MainApplication)Application).ReportGoogleAnalyticsEvent(event_category, event_action, "瀏覽紀錄");
                    Intent i = new Intent(this, typeof(ASHistoryActivity));
                    i.AddFlags(ActivityFlags.ClearTask);
                    i.AddFlags(ActivityFlags.NewTask);
                    i.AddFlags(ActivityFlags.NoAnimation);
                    i.PutExtra("prev_page", "");
                    i.PutExtra("now_page", Consts.kBdScreenHistory);
                    // The home button sends no isShowMenu extra, while this button and the tool
                    // button both send false.
                    i.PutExtra("isShowMenu", false);
                    StartActivity(i);
                    OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                };

                View btn4 = FindViewById(Resource.Id.bottom_nav_button4);
                btn4.Click += (sender, e) =>
                {
                    string event_category = "td_app_navbar_underbar";
                    string event_action = "menu";
                    ((MainApplication)Application).ReportGoogleAnalyticsEvent(event_category, event_action, "更多");
                    Intent i = new Intent(this, typeof(ASToolActivity));
                    i.AddFlags(ActivityFlags.ClearTask);
                    i.AddFlags(ActivityFlags.NewTask);
                    i.AddFlags(ActivityFlags.NoAnimation);
                    i.PutExtra("prev_page", "");
                    i.PutExtra("now_page", Consts.kBdScreenTool);
                    i.PutExtra("isShowMenu", false);
                    StartActivity(i);
                    OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                };
            }
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // In edit mode, taps reach the adapter's cover view, which toggles deletion, so
                // item clicks are ignored here.
                if (mIsEditMode)
                {
                    return;
                }

                var pos = e.Position;
                var items = mAdapter.GetList();
                var house = items[pos];
                ((MainApplication)Application).mHouseDetailSimilarArray = items;
                Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
                intent.PutExtra("HouseID", house.uid);
                intent.PutExtra("CurrentIndex", pos);
                // The page this screen was opened as becomes the detail screen's prev_page.
                intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the navigation is only written to the console.
                Console.WriteLine(ex);
            }
        }
        
        private void ListViewScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            // A full garbage collection is forced each time scrolling comes to rest, never while
            // the list is still moving.
            if (e.ScrollState == ScrollState.Idle)
            {
                GC.Collect();
            }
        }

        private void OnDeleteButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The order matters. The marked houses are removed from storage first. The shared
                // list is then cleared and the adapter given the empty list. Only after that are
                // favorites reloaded, so the adapter and the count show what remains.
                MainApplication.RemoveFavorites(this, mDeleteList);
                mDeleteList.Clear();
                mAdapter.SetDeleteList(mDeleteList);
                var list = MainApplication.LoadFavorites(this);
                mAdapter.SetList(list);
                mNumTextView.Text = list.Count.ToString();
                mIsEditMode = false;
                // Leaving edit mode through ChangeEditMode is also what redraws the list, because
                // the adapter's SetEditMode calls NotifyDataSetChanged.
                ChangeEditMode(mIsEditMode);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Applies an edit-mode state to the delete button, the edit button's label and the
        /// adapter. Leaving edit mode clears the marked houses.
        /// </summary>
        private void ChangeEditMode(bool mode)
        {
            try
            {
                if (!mode)
                {
                    mDeleteList.Clear();
                }

                mDeleteButton.Visibility = mode ? ViewStates.Visible : ViewStates.Gone;
                mEditButton.Text = mode ? "取消" : "編輯";
                // The activity's list is passed before SetEditMode. When edit mode is off, the
                // adapter's SetEditMode then swaps in a new empty list of its own. The next switch
                // into edit mode passes the activity's list again, so both sides share it once
                // more.
                mAdapter.SetDeleteList(mDeleteList);
                mAdapter.SetEditMode(mIsEditMode);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Called by the adapter after each row toggle, so the activity deletes exactly the houses
        /// the adapter has marked.
        /// </summary>
        public void SetDeleteList(List<ASHbHouse> list)
        {
            mDeleteList = list;
        }

        private void InitMenuDrawer()
        {
            mDrawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            mMenuView = FindViewById<RelativeLayout>(Resource.Id.menu_content);
            mMenuListView = FindViewById<ListView>(Resource.Id.menu_lisview);
            mMenuListView.Adapter = new ASMenuAdapter(this);

            mMenuListView.ItemClick += OnMenuItemClick;

            // The drawer is locked closed when the screen runs in back-button mode or the menu is
            // turned off, so it cannot be swiped open.
            if (isBackToPreActivity || !isShowMenu)
            {
                mDrawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            }
        }

        private void OnMenuItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            Console.WriteLine("position = {0}", e.Position);
            int pos = e.Position;
            // Picking the entry for the page already showing only closes the drawer. Any other
            // entry is handed to the application to navigate.
            if (pos == ((MainApplication)Application).CurPageIndex)
            {
                mDrawer.CloseDrawer(mMenuView);
                return;
            }

            ((MainApplication)Application).OnMenuItemClick(this, pos);
        }

        private void InitNavigationBarItems(string title)
        {
            View navbar = FindViewById(Resource.Id.top_navbar);
            navbar.Visibility = ViewStates.Visible;

            TextView titleView = FindViewById<TextView>(Resource.Id.toolbar_title);
            titleView.Text = title;

            ImageButton menuButton = FindViewById<ImageButton>(Resource.Id.toolbar_menu);
            ImageButton leftButton = FindViewById<ImageButton>(Resource.Id.toolbar_left);
            // Back mode takes priority over the menu flag, so only the back button shows. With the
            // menu on, only the menu button shows. With neither flag set, no left-side button
            // appears.
            if (isBackToPreActivity) {
                menuButton.Visibility = ViewStates.Gone;
                leftButton.Visibility = ViewStates.Visible;
                leftButton.Click += OnClickListener;
            } else if (isShowMenu) {
                menuButton.Visibility = ViewStates.Visible;
                leftButton.Visibility = ViewStates.Gone;
                menuButton.Click += OnClickListener;
            } else {
                menuButton.Visibility = ViewStates.Gone;
                leftButton.Visibility = ViewStates.Gone;
            }

            mEditButton = FindViewById<Button>(Resource.Id.toolbar_edit);
            mEditButton.Click += OnClickListener;
        }

        /// <summary>
        /// One click handler serves the back, menu and edit toolbar buttons, chosen by view id.
        /// </summary>
        private void OnClickListener(object sender, EventArgs e)
        {
            try
            {
                View v = sender as View;
                int id = v.Id;
                switch (id)
                {
                    case Resource.Id.toolbar_left:
                        Finish();
                        OverridePendingTransition(Resource.Animation.activity_still, Resource.Animation.translate_down);
                        break;
                    case Resource.Id.toolbar_edit:
                        // Each press flips edit mode, so the edit button also acts as cancel.
                        mIsEditMode = !mIsEditMode;
                        ChangeEditMode(mIsEditMode);
                        break;
                    case Resource.Id.toolbar_menu:
                        // The menu button toggles the drawer, and only opening it is reported as a
                        // screen view.
                        bool isOpen = mDrawer.IsDrawerOpen(mMenuView);
                        if (isOpen)
                        {
                            mDrawer.CloseDrawer(mMenuView);
                        }
                        else
                        {
                            mDrawer.OpenDrawer(mMenuView);
                            ((MainApplication)Application).ReportGoogleAnalyticsScreen("SideNavbar", "DrawerLayout");
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}

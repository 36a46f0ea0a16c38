/*
 * Lists four tool screens and opens the tapped one, without a side menu, through OpenTool. The
 * isShowMenu extra decides the page frame: with the side menu, the menu button toggles the drawer
 * and the bottom bar is hidden. Without it, the drawer is locked closed and the bottom bar is
 * shown with its fourth tab marked as current. InitBottomNavBar is public and static so other
 * pages can build the same bar. Every start passes prev_page and now_page along for the page-view
 * logging.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 看屋小工具 (menu page 5): entries for the tool screens. With isShowMenu it has the side
	/// menu, otherwise the bottom bar of the favourites page.
	/// </summary>
	[Activity(Label = "ASToolActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASToolActivity : Activity
    {
        /// <summary>
        /// These three arrays run in parallel: a row's position indexes all of them. A new tool
        /// needs an entry in each, in the same order.
        /// </summary>
        private string[] mTitles = { "水平儀", "附近加盟店", "比較列表", "我的最愛" };
        private Type[] mPages = { typeof(ASLevelerActivity), typeof(ASHbStoreMapActivity), typeof(ASCompareActivity), typeof(ASFavorListActivity) };
        private string[] mPageNames = { Consts.kBdScreenToolLeveler, Consts.kBdScreenToolStore, Consts.kBdScreenToolCompare, Consts.kBdScreenFavorite };

        private DrawerLayout mDrawer;
        private RelativeLayout mMenuView;
        private ListView mMenuListView;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_tool);
            // The extra defaults to true, so a start that omits it gets the side menu.
            bool isShowMenu = Intent.GetBooleanExtra("isShowMenu", true);

            FindViewById<TextView>(Resource.Id.toolbar_title).Text = "看屋小工具";
            ListView listView = FindViewById<ListView>(Resource.Id.tool_list);
            listView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, mTitles);
            listView.ItemClick += OnItemClick;

            mDrawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            mMenuView = FindViewById<RelativeLayout>(Resource.Id.menu_content);
            mMenuListView = FindViewById<ListView>(Resource.Id.menu_lisview);
            // The menu list is wired in both modes; in bottom-bar mode the locked drawer keeps it
            // from being swiped open.
            mMenuListView.Adapter = new ASMenuAdapter(this);
            mMenuListView.ItemClick += OnMenuItemClick;

            ImageButton menuButton = FindViewById<ImageButton>(Resource.Id.toolbar_menu);
            if (isShowMenu)
            {
                FindViewById(Resource.Id.bottom_navbar).Visibility = ViewStates.Gone;
                menuButton.Click += OnMenuButtonClick;
            }
            else
            {
                menuButton.Visibility = ViewStates.Gone;
                mDrawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                // 3 is the index of the 更多 tab in InitBottomNavBar, which is the tab for this
                // page.
                InitBottomNavBar(this, 3);
            }

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(Consts.kGaScreenTool, "ASToolActivity");
        }

        private void OnItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            OpenTool(this, mPages[e.Position], mPageNames[e.Position]);
        }

        /// <summary>A tool screen over the given page, without the side menu.</summary>
        public static void OpenTool(Activity activity, Type page, string nowPage)
        {
            Intent intent = new Intent(activity, page);
            // The caller's now_page becomes the new page's prev_page.
            intent.PutExtra("prev_page", activity.Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", nowPage);
            // False makes the tool screens open in bottom-bar mode.
            intent.PutExtra("isShowMenu", false);
            activity.StartActivity(intent);
            activity.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
        }

        private void OnMenuButtonClick(Object sender, EventArgs e)
        {
            if (mDrawer.IsDrawerOpen(mMenuView))
            {
                mDrawer.CloseDrawer(mMenuView);
            }
            else
            {
                mDrawer.OpenDrawer(mMenuView);
                ((MainApplication)this.Application).ReportGoogleAnalyticsScreen("SideNavbar", "DrawerLayout");
            }
        }

        private void OnMenuItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            // Picking the page that is already current only closes the drawer; any other row goes
            // to the app's menu handler.
            if (e.Position == ((MainApplication)this.Application).CurPageIndex)
            {
                mDrawer.CloseDrawer(mMenuView);
            }
            else
            {
                ((MainApplication)this.Application).OnMenuItemClick(this, e.Position);
            }
        }

        /// <summary>
        /// The bottom bar of the favourites page (首頁, 我的最愛, 瀏覽紀錄, 更多) for a page without
        /// the side menu; the current tab is tinted and has no handler.
        /// </summary>
        public static void InitBottomNavBar(Activity activity, int current)
        {
            // The four arrays are parallel by tab index: 0 home, 1 favourites, 2 history, 3 tools.
            int[] ids = { Resource.Id.bottom_nav_button1, Resource.Id.bottom_nav_button2, Resource.Id.bottom_nav_button3, Resource.Id.bottom_nav_button4 };
            Type[] pages = { typeof(ASHomeActivity), typeof(ASFavorListActivity), typeof(ASHistoryActivity), typeof(ASToolActivity) };
            string[] pageNames = { Consts.kBdScreenHome, Consts.kBdScreenFavorite, Consts.kBdScreenHistory, Consts.kBdScreenTool };
            string[] labels = { "首頁", "我的最愛", "瀏覽紀錄", "更多" };

            activity.FindViewById(Resource.Id.bottom_navbar).Visibility = ViewStates.Visible;
            for (int i = 0; i < ids.Length; i++)
            {
                View button = activity.FindViewById(ids[i]);
                // The current tab gets a faint white tint (alpha 10 of 255) and no Click handler,
                // so tapping it does nothing.
                if (i == current)
                {
                    button.SetBackgroundColor(Color.Argb(10, 255, 255, 255));
                    continue;
                }
                // A fresh copy for each pass. The lambda captures this copy rather than i, which
                // is shared and equals 4 once the loop ends; capturing i would make every handler
                // index past the end of the arrays.
                int index = i;
                button.Click += (sender, e) =>
                {
                    ((MainApplication)activity.Application).ReportGoogleAnalyticsEvent("td_app_navbar_underbar", "menu", labels[index]);
                    Intent intent = new Intent(activity, pages[index]);
                    // ClearTask with NewTask replaces the whole task with the target page, so Back
                    // does not return to the pages opened before it.
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.AddFlags(ActivityFlags.NoAnimation);
                    // Empty because the earlier pages are cleared from the task.
                    intent.PutExtra("prev_page", "");
                    intent.PutExtra("now_page", pageNames[index]);
                    intent.PutExtra("isShowMenu", false);
                    activity.StartActivity(intent);
                    activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                };
            }
        }
    }
}

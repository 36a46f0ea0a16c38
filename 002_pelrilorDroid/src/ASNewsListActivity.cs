using System;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 最新訊息 (menu page 2): the message list, or the activity list when a push of type
	/// "activity" opened the page (AutoPushUid is then the activity to show).
	/// </summary>
	[Activity(Label = "ASNewsListActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASNewsListActivity : Activity
    {
        private DrawerLayout mDrawer;
        private RelativeLayout mMenuView;
        private ListView mMenuListView;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_news_list);

            bool isActivity = Intent.GetStringExtra("PushType") == "activity";
            InitNavigationBarItems(isActivity ? "活動訊息" : "最新訊息");
            InitMenuDrawer();

            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            if (isActivity)
            {
                string uid = Intent.GetStringExtra("AutoPushUid") ?? "";
                transaction.Replace(Resource.Id.news_content, new ASActListFragment(uid), Consts.CF_MAP_By_ACT_LIST);
            }
            else
            {
                transaction.Replace(Resource.Id.news_content, new ASMessageFragment(), Consts.CF_MAP_By_MESSAGE);
            }
            transaction.Commit();

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(Consts.kGaScreenNewMessage, "ASNewsListActivity");
        }

        private void InitMenuDrawer()
        {
            mDrawer = (DrawerLayout)FindViewById(Resource.Id.drawer_layout);
            mMenuView = (RelativeLayout)FindViewById(Resource.Id.menu_view);
            mMenuListView = (ListView)FindViewById(Resource.Id.menu_list);
            mMenuListView.Adapter = new ASMenuAdapter(this);
            mMenuListView.ItemClick += OnMenuItemClick;
        }

        private void OnMenuItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.Position == ((MainApplication)this.Application).CurPageIndex)
            {
                mDrawer.CloseDrawer(mMenuView);
            }
            else
            {
                ((MainApplication)this.Application).OnMenuItemClick(this, e.Position);
            }
        }

        private void InitNavigationBarItems(string title)
        {
            TextView textView = (TextView)FindViewById(Resource.Id.barTitleText);
            textView.Text = title;
            ImageButton btnMenu = (ImageButton)FindViewById(Resource.Id.menu);
            btnMenu.Click += (sender, e) =>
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
            };
        }
    }
}

using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 首頁 (menu page 0): entries for map search, region search, price by location, price by
	/// region and living-area search.
	/// </summary>
	[Activity(Label = "ASHomeActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASHomeActivity : Activity
    {
        private string[] mTitles = { "地圖搜尋", "區域搜尋", "所在地行情", "區域行情", "生活圈搜尋" };

        private DrawerLayout mDrawer;
        private RelativeLayout mMenuView;
        private ListView mMenuListView;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_home);

            ListView listView = (ListView)FindViewById(Resource.Id.home_list);
            listView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, mTitles);
            listView.ItemClick += OnItemClick;

            InitNavigationBarItems("首頁");
            InitMenuDrawer();

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(Consts.kGaScreenHome, "ASHomeActivity");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The app is ready once home shows: a push opened before that is handled now.
            ((MainApplication)this.Application).mIsAppReady = true;
            ((MainApplication)this.Application).OpenSpecifyVC();
        }

        private void OnItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            switch (e.Position)
            {
                case 0:
                    OpenSearch(typeof(ASMapActivity), Consts.COND_BY_LOCATION, "sale", Consts.kBdScreenMapNormal);
                    break;
                case 1:
                    // The list opens the query page first, then searches.
                    OpenSearch(typeof(ASHouseListActivity), Consts.COND_BY_REGION, "sale", Consts.kBdScreenMapArea);
                    break;
                case 2:
                    OpenSearch(typeof(ASMapActivity), Consts.COND_BY_LOCATION, "price", Consts.kBdScreenMapNormalPrice);
                    break;
                case 3:
                    OpenSearch(typeof(ASHouseListActivity), Consts.COND_BY_REGION, "price", Consts.kBdScreenMapAreaPrice);
                    break;
                case 4:
                    Intent intent = new Intent(this, typeof(ASLivingAreaQueryActivity));
                    intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                    intent.PutExtra("now_page", Consts.kBdScreenLivingQuery);
                    StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
                    break;
            }
        }

        private void OpenSearch(Type page, string queryName, string queryType, string nowPage)
        {
            Intent intent = new Intent(this, page);
            intent.PutExtra("query_name", queryName);
            intent.PutExtra("query_type", queryType);
            intent.PutExtra("isBackToPreActivity", true);
            intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", nowPage);
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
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

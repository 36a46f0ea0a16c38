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


        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_home);

            ListView listView = (ListView)FindViewById(Resource.Id.home_list);
            listView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, mTitles);
            listView.ItemClick += OnItemClick;

            InitMenu(this, "首頁");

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
            MainApplication app = (MainApplication)this.Application;
            // Home, however opened (bottom bars too), is the current menu page.
            app.CurPageIndex = 0;
            // The app is ready once home shows: a push opened before that is handled now.
            app.mIsAppReady = true;
            if (app.mAdditionalData != null)
            {
                app.OpenSpecifyVC();
            }
            else if (app.GoToFavoriteNext)
            {
                // A favourite push opens home, then 我的最愛 as the tools page opens it.
                app.GoToFavoriteNext = false;
                ASToolActivity.OpenTool(this, typeof(ASFavorListActivity), Consts.kBdScreenFavorite);
            }
        }

        private void OnItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            switch (e.Position)
            {
                case 0:
                    // The list opens its map first; the map's list button shows the map's search.
                    OpenSearch(Consts.COND_BY_LOCATION, "sale", Consts.kBdScreenMapNormal);
                    break;
                case 1:
                    // The list opens the query page first, then searches.
                    OpenSearch(Consts.COND_BY_REGION, "sale", Consts.kBdScreenMapArea);
                    break;
                case 2:
                    OpenSearch(Consts.COND_BY_LOCATION, "price", Consts.kBdScreenMapNormalPrice);
                    break;
                case 3:
                    OpenSearch(Consts.COND_BY_REGION, "price", Consts.kBdScreenMapAreaPrice);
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

        private void OpenSearch(string queryName, string queryType, string nowPage)
        {
            Intent intent = new Intent(this, typeof(ASHouseListActivity));
            intent.PutExtra("query_name", queryName);
            intent.PutExtra("query_type", queryType);
            intent.PutExtra("isBackToPreActivity", true);
            intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", nowPage);
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
        }

        /// <summary>
        /// The nav bar title and the side menu of a menu page: the menu button opens and closes the
        /// drawer, a row opens its page through MainApplication, the current row only closes it.
        /// </summary>
        public static void InitMenu(Activity activity, string title)
        {
            MainApplication app = (MainApplication)activity.Application;
            DrawerLayout drawer = (DrawerLayout)activity.FindViewById(Resource.Id.drawer_layout);
            RelativeLayout menuView = (RelativeLayout)activity.FindViewById(Resource.Id.menu_view);
            ListView menuListView = (ListView)activity.FindViewById(Resource.Id.menu_list);
            menuListView.Adapter = new ASMenuAdapter(activity);
            menuListView.ItemClick += (sender, e) =>
            {
                if (e.Position == app.CurPageIndex)
                {
                    drawer.CloseDrawer(menuView);
                }
                else
                {
                    app.OnMenuItemClick(activity, e.Position);
                }
            };

            ((TextView)activity.FindViewById(Resource.Id.barTitleText)).Text = title;
            ImageButton btnMenu = (ImageButton)activity.FindViewById(Resource.Id.menu);
            btnMenu.Click += (sender, e) =>
            {
                if (drawer.IsDrawerOpen(menuView))
                {
                    drawer.CloseDrawer(menuView);
                }
                else
                {
                    drawer.OpenDrawer(menuView);
                    app.ReportGoogleAnalyticsScreen("SideNavbar", "DrawerLayout");
                }
            };
        }
    }
}

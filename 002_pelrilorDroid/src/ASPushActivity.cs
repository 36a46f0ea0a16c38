using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 智能推薦 (menu page 4): the listings recommended for the saved sale condition; a row opens
	/// the listing.
	/// </summary>
	[Activity(Label = "ASPushActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASPushActivity : Activity
    {
        private TextView mNumTextView;
        private ListView mListView;
        private ASHouseListAdapter mAdapter;
        private bool mIsFirst = true;

        private DrawerLayout mDrawer;
        private RelativeLayout mMenuView;
        private ListView mMenuListView;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_push);

            mNumTextView = (TextView)FindViewById(Resource.Id.push_num);
            mListView = (ListView)FindViewById(Resource.Id.push_list);
            mAdapter = new ASHouseListAdapter(this, null);
            mAdapter.prev_page = Intent.GetStringExtra("prev_page");
            mAdapter.now_page = Intent.GetStringExtra("now_page");
            mListView.Adapter = mAdapter;
            mListView.ItemClick += OnItemClick;

            InitNavigationBarItems("智能推薦");
            InitMenuDrawer();

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(Consts.kGaScreenIntelligentPush, "ASPushActivity");
        }

        protected override void OnResume()
        {
            base.OnResume();
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK, (sender, list) =>
            {
                ProgressDialogUtil.Dismiss();
                // A copy: the request manager refills its own list on the next request.
                mAdapter.SetList(new List<ASHb>(list));
                mAdapter.NotifyDataSetChanged();
                mNumTextView.Text = list.Count.ToString();
                if (list.Count == 0)
                {
                    ((MainApplication)Application).ShowInfoAlert(this, "搜尋到0物件");
                }
            });
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_SUGGEST_OBJS_FAILED, (sender) =>
            {
                ProgressDialogUtil.Dismiss();
            });
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED, (sender) =>
            {
                ProgressDialogUtil.Dismiss();
            });
            if (mIsFirst)
            {
                mIsFirst = false;
                DoRequest();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_SUGGEST_OBJS_FAILED);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED);
        }

        // Recommendations -> ids -> GetObjectsById -> N_GET_HOUSES_OK.
        private void DoRequest()
        {
            MainApplication app = (MainApplication)Application;
            if (app.IsNetworkAvailable() == false)
            {
                return;
            }
            ASCondition condition = app.LoadSuggestCondition();
            // The houses of the reply are parsed by this condition's transaction type.
            ASRequestManager.Instance().mCondition = condition;
            ProgressDialogUtil.ShowProgressDialog(this, "Loading...");
            ASRequestManager.Instance().DoGetSuggestObjsRequest(condition, false);
            app.DoCleanSuggestUnreadRequest();
        }

        private void OnItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            List<ASHb> list = mAdapter.GetList();
            ((MainApplication)this.Application).mHouseDetailSimilarArray = list;
            Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
            intent.PutExtra("HouseID", list[e.Position].uid);
            intent.PutExtra("CurrentIndex", e.Position);
            intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
            StartActivity(intent);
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

/*
 * Runs the living-area search screen. It loads the saved region condition, shows it through
 * ASLivingAreaQueryAdapter, and keeps it in step with MessagingCenter messages while the activity
 * is started. On the first start it requests living areas for the condition's county and region,
 * and a regions message sends that request again. OnStop drops all three subscriptions, so results
 * that arrive while stopped are not handled. The left button saves and closes, the right button
 * resets the condition, and OK saves it, reports analytics and opens ASHouseListActivity for a
 * result.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using MessagingCenter = Xamarin.Forms.MessagingCenter;

namespace pelrilor.Droid
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Label = "ASLivingAreaQueryActivity", Icon = "@drawable/icon")]
    public class ASLivingAreaQueryActivity : Activity
    {
        /// <summary>
        /// Replaced in OnCreate by the saved condition, and later by adapter messages or the clear
        /// button.
        /// </summary>
        ASCondition mCondition = new ASCondition();
        List<ASLivingArea> mLivingAreaList = new List<ASLivingArea>();
        ASLivingAreaQueryAdapter mAdapter;

        /// <summary>
        /// Makes the first living-area request happen on the first OnStart only, not each time the
        /// activity comes back from the list screen.
        /// </summary>
        bool isFirstEnter = true;
 		static int REQUEST_CODE_FROM_LIST = 1002;
        /// <summary>
        /// Set from the list screen's result and passed on with the next OK search, then reset.
        /// </summary>
        bool isBackFromMap = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.living_area_query);

            // Must run before the adapter is built, because the adapter is given the mCondition
            // object as it stands at that moment.
            LoadCondition("sale");
            InitNavigationBarItems();

            ImageButton btnOK = FindViewById<ImageButton>(Resource.Id.btnOK);
            btnOK.Click += OnClickListener;

            mAdapter = new ASLivingAreaQueryAdapter(this, mCondition);
            ListView lv = FindViewById<ListView>(Resource.Id.lvLivingAreaQuery);
            lv.Adapter = mAdapter;
        }

        protected override void OnStart()
        {
            base.OnStart();

            MessagingCenter.Subscribe<ASLivingAreaQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED, (arg1, arg2) => {
                // The activity and the shared ASRequestManager are both pointed at the adapter's
                // condition object.
                mCondition = arg2;
                ASRequestManager.Instance().mCondition = arg2;
            });

            MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_REGIONS, (sender) => {
                ((MainApplication)Application).DoGetLivingAreaRequest(mCondition.county, mCondition.region);
            });

            MessagingCenter.Subscribe<ASRequestManager, List<ASLivingArea>>(this, Consts.N_GET_LIVING_AREA, (sender, livingAreaList) => {

                mLivingAreaList = livingAreaList;
                // An empty result clears the chosen living area, a blank selection (num is "")
                // takes the first entry, and an existing selection is kept.
                if (mLivingAreaList.Count == 0) {
                    mCondition.livingArea = new ASLivingArea();
                } else if (mCondition.livingArea.num==""){
                    mCondition.livingArea = mLivingAreaList[0];
                }
                mAdapter.ReloadLivingAreaList(livingAreaList);
            });

            if (isFirstEnter)
            {
                isFirstEnter = false;
                ((MainApplication)Application).DoGetLivingAreaRequest(mCondition.county, mCondition.region);
            }

            ((MainApplication)Application).ReportGoogleAnalyticsScreen("LifeCircleSearchBar", "ASLivingAreaQueryActivity");
        }

        protected override void OnStop()
        {
            base.OnStop();

            MessagingCenter.Unsubscribe<ASLivingAreaQueryAdapter, ASCondition>(this, Consts.N_QUERY_CONDITION_CHANGED);
            MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_REGIONS);
            MessagingCenter.Unsubscribe<ASRequestManager, List<ASLivingArea>>(this, Consts.N_GET_LIVING_AREA);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an OK result from the list screen is read; other results leave isBackFromMap
            // unchanged.
            if (resultCode == Result.Ok && requestCode == REQUEST_CODE_FROM_LIST)
            {
                if (data != null) {
                    isBackFromMap = data.GetBooleanExtra("isBackFromMap", false);
                }
            }
        }

        public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // The back key closes the screen without saving the condition, unlike the left
                // navigation button.
                Finish();
                OverridePendingTransition(Resource.Animation.push_right_in, Resource.Animation.push_right_out);
                return false;
            }
            else
                return base.OnKeyDown(keyCode, e);
        }

        private void LoadCondition(string type)
        {
            // Loaded with the region query name and the given transaction type, and written back
            // under Consts.COND_FOR_LIVING_SALE.
            mCondition = ((MainApplication)Application).LoadCondition(Consts.COND_BY_REGION, type, true);
        }

        private void SaveCondition()
        {
            ((MainApplication)Application).SaveCondition(mCondition, Consts.COND_FOR_LIVING_SALE);
        }

        private void InitNavigationBarItems()
        {
            View layoutTitle = FindViewById(Resource.Id.layoutTitle);
            layoutTitle.Visibility = ViewStates.Visible;

            TextView tvTitle = (TextView)FindViewById(Resource.Id.tvTitle);
            tvTitle.Text = "生活圈搜尋";

            ImageButton btnLeft = FindViewById<ImageButton>(Resource.Id.btnLeft);
            btnLeft.Click += OnClickListener;

            Button btnRight = FindViewById<Button>(Resource.Id.btnRight);
            btnRight.Click += OnClickListener;
            btnRight.Text = "清除";
        }

        void OnClickListener(Object sender, EventArgs e)
        {
            try
            {
                View clickedView = sender as View;
                // Errors in any branch, including a sender that is not a View, are caught below
                // and only logged.
                switch (clickedView.Id)
                {
                    case Resource.Id.btnLeft:
                        ASRequestManager.Instance().mCondition = mCondition;
                        SaveCondition();
                        Finish();
                        OverridePendingTransition(Resource.Animation.push_right_in, Resource.Animation.push_right_out);
                        break;

                    case Resource.Id.btnRight:
                        string queryName = mCondition.name;
                        string transactionType = mCondition.transactionType;
                        // Clearing keeps only the query name and transaction type; the adapter
                        // gets the new object and the living areas are fetched again for its
                        // county and region.
                        mCondition = new ASCondition(queryName, transactionType);
                        ASRequestManager.Instance().mCondition = mCondition;

                        mAdapter.SetCondition(mCondition);
                        ((MainApplication)Application).DoGetLivingAreaRequest(mCondition.county, mCondition.region);
                        break;

                    case Resource.Id.btnOK:
                        ASRequestManager.Instance().mCondition = mCondition;
                        SaveCondition();

                        // The strings below feed the analytics event; for example, priceStart 500
                        // and priceEnd 1000 give "500萬 ~ 1000萬".
                        var county_area = mCondition.county + "," + mCondition.region;
                        var area_value = mCondition.livingArea.name;
                        var price_value = mCondition.priceStart + "萬 ~ " + mCondition.priceEnd + "萬";
                        var squre_value = mCondition.areaStart + "坪 ~ " + mCondition.areaEnd + "坪";
                        var room_value = mCondition.roomNumberStart + "房 ~ " + mCondition.roomNumberEnd + "房";
                        var bundle = new Bundle();
                        bundle.PutString("city_area", county_area);
                        bundle.PutString("lifecircle", area_value);
                        bundle.PutString("price", price_value);
                        bundle.PutString("square", squre_value);
                        bundle.PutString("room", room_value);
                        ((MainApplication)Application).ReportGoogleAnalyticsEventFromQuery("td_app_searchbar_lifecircle", bundle);

                        var bd = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Search);
                        bd.SetCondition(mCondition);
                        // The page values come from the intent that opened this screen; the list
                        // screen gets the same prev_page, but now_page is set to the living-area
                        // screen.
                        bd.prev_page = this.Intent.GetStringExtra("prev_page");
                        bd.now_page = this.Intent.GetStringExtra("now_page");
                        bd.type = "生活圈";
                        bd.kw = mCondition.livingArea.name;
                        ((MainApplication)Application).ReportBigData(bd);

                        Intent intent = new Intent(this, typeof(ASHouseListActivity));
                        intent.PutExtra("prev_page", bd.prev_page);
                        intent.PutExtra("now_page", Consts.kBdScreenLiving);
                        intent.PutExtra("query_name", Consts.COND_BY_REGION);
                        intent.PutExtra("isFromLivingAreaQuery", true);
                        intent.PutExtra("isBackFromMap", isBackFromMap);
                        StartActivityForResult(intent, REQUEST_CODE_FROM_LIST);
                        OverridePendingTransition(Resource.Animation.push_left_in, Resource.Animation.push_out_left);
                        // Cleared after use so the flag is sent with only one search.
                        isBackFromMap = false;
                        break;
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1);
            }
        }
    }
}

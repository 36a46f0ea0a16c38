/*
 * Shows one of two lists in the news_content area by replacing its fragment, with the PushType and
 * AutoPushUid extras choosing the list and entry shown first. ShowList records the choice in
 * mIsActivity, and ReportScreen reads it to name the screen for Google Analytics. The tab views
 * must be found before the first ShowList call, because it sets their Enabled state.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 最新訊息 (menu page 2): tabs for the message list and the activity list; the activity list
	/// shows first when a push of type "activity" opened the page (AutoPushUid is then the activity
	/// to show).
	/// </summary>
	[Activity(Label = "ASNewsListActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASNewsListActivity : Activity
    {
        private TextView mTabMessage;
        private TextView mTabActivity;
        private bool mIsActivity;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_news_list);

            // Any other PushType value, or none, opens the message list.
            bool isActivity = Intent.GetStringExtra("PushType") == "activity";
            ASHomeActivity.InitMenu(this, "最新訊息");

            mTabMessage = FindViewById<TextView>(Resource.Id.news_tab_message);
            mTabActivity = FindViewById<TextView>(Resource.Id.news_tab_activity);
            // Tab taps pass an empty uid, so only the list first opened by a push receives
            // AutoPushUid.
            mTabMessage.Click += (sender, e) => { ShowList(false, ""); ReportScreen(); };
            mTabActivity.Click += (sender, e) => { ShowList(true, ""); ReportScreen(); };
            // A missing AutoPushUid extra becomes "" so the fragment never gets null.
            ShowList(isActivity, Intent.GetStringExtra("AutoPushUid") ?? "");

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Switching tabs does not restart the activity, so the tab handlers report the screen
            // themselves; this call covers the list shown when the page starts.
            ReportScreen();
        }

        // The tab of the list shown is disabled; the other one switches to its list.
        private void ShowList(bool isActivity, string uid)
        {
            mIsActivity = isActivity;
            mTabMessage.Enabled = isActivity;
            mTabActivity.Enabled = !isActivity;
            FindViewById<TextView>(Resource.Id.barTitleText).Text = isActivity ? "活動訊息" : "最新訊息";

            // Replace removes the fragment already in news_content, so only one list is held there
            // at a time.
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            if (isActivity)
            {
                transaction.Replace(Resource.Id.news_content, new ASActListFragment(uid), Consts.CF_MAP_By_ACT_LIST);
            }
            else
            {
                transaction.Replace(Resource.Id.news_content, new ASMessageFragment(), Consts.CF_MAP_By_MESSAGE);
            }
            transaction.Commit();
        }

        private void ReportScreen()
        {
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(mIsActivity ? Consts.kGaScreenActivity : Consts.kGaScreenNewMessage, "ASNewsListActivity");
        }
    }
}

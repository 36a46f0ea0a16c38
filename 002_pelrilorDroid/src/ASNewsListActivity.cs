using System;
using Android.App;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 最新訊息 (menu page 2): the message list, or the activity list when a push of type
	/// "activity" opened the page (AutoPushUid is then the activity to show).
	/// </summary>
	[Activity(Label = "ASNewsListActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASNewsListActivity : Activity
    {

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_news_list);

            bool isActivity = Intent.GetStringExtra("PushType") == "activity";
            ASHomeActivity.InitMenu(this, isActivity ? "活動訊息" : "最新訊息");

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
    }
}

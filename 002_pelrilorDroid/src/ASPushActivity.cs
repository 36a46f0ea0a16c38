/*
 * Shows the listings recommended for the saved suggestion condition and opens one on tap. OnCreate
 * sets up the list, its adapter and the side menu, and logs a page view. OnResume subscribes to
 * the request manager's replies and OnPause removes those subscriptions, so this page handles
 * replies only while it is in the foreground. On the first resume the page sends the request,
 * unless the app is waiting to show a pushed listing; in that case it opens that listing first and
 * sends the request on the next resume. The houses-OK reply fills the adapter, and each reply
 * closes the shared progress dialog.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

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
        /// <summary>
        /// Stays true until DoRequest has run once, so coming back from a detail page does not send
        /// the request again.
        /// </summary>
        private bool mIsFirst = true;


        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_push);

            mNumTextView = (TextView)FindViewById(Resource.Id.push_num);
            mListView = (ListView)FindViewById(Resource.Id.push_list);
            // Given null here; the list arrives later through SetList in the N_GET_HOUSES_OK
            // handler.
            mAdapter = new ASHouseListAdapter(this, null);
            mAdapter.prev_page = Intent.GetStringExtra("prev_page");
            mAdapter.now_page = Intent.GetStringExtra("now_page");
            mListView.Adapter = mAdapter;
            mListView.ItemClick += OnItemClick;

            ASHomeActivity.InitMenu(this, "智能推薦");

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
                // The count label shows how many houses this reply returned, including 0.
                mNumTextView.Text = list.Count.ToString();
                if (list.Count == 0)
                {
                    ((MainApplication)Application).ShowInfoAlert(this, "搜尋到0物件");
                }
            });
            // Both failure messages only close the dialog; the list and the count keep whatever
            // they showed before.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_SUGGEST_OBJS_FAILED, (sender) =>
            {
                ProgressDialogUtil.Dismiss();
            });
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED, (sender) =>
            {
                ProgressDialogUtil.Dismiss();
            });
            MainApplication app = (MainApplication)Application;
            if (app.GoToPushNext)
            {
                // A push naming a listing opens it; the list loads when the page shows again.
                app.GoToPushNext = false;
                // With an empty id the flag is still cleared, and the code falls through to the
                // normal first load.
                if (app.mHbObjectId != "")
                {
                    OpenDetail(app.mHbObjectId, 0);
                    // Returning before the mIsFirst check leaves mIsFirst true, so the list
                    // request runs on the OnResume after the detail page closes.
                    return;
                }
            }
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
            // When offline it returns without a dialog or the unread clears, and mIsFirst is
            // already false, so a later resume does not retry.
            if (app.IsNetworkAvailable() == false)
            {
                return;
            }
            ASCondition condition = app.LoadSuggestCondition();
            // The houses of the reply are parsed by this condition's transaction type.
            ASRequestManager.Instance().mCondition = condition;
            ProgressDialogUtil.ShowProgressDialog(this, "Loading...");
            ASRequestManager.Instance().DoGetSuggestObjsRequest(condition, false);
            // The unread clears are sent together with the request; they do not wait for its
            // reply.
            app.DoCleanSearchUnreadRequest();
            app.DoCleanSuggestUnreadRequest();
        }

        private void OnItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            List<ASHb> list = mAdapter.GetList();
            ((MainApplication)this.Application).mHouseDetailSimilarArray = list;
            OpenDetail(list[e.Position].uid, e.Position);
        }

        private void OpenDetail(string houseId, int index)
        {
            Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
            intent.PutExtra("HouseID", houseId);
            intent.PutExtra("CurrentIndex", index);
            // This page's now_page becomes the detail page's prev_page, which keeps the page-view
            // chain of BigData linked.
            intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
            StartActivity(intent);
        }
    }
}

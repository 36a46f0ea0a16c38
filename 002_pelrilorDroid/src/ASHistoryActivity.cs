using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
	/// <summary>
	/// 瀏覽紀錄: the listings browsed lately, newest first, with the edit/delete and the bottom bar
	/// of the favourites page; a row opens the listing.
	/// </summary>
	[Activity(Label = "ASHistoryActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASHistoryActivity : Activity
    {
        private TextView mNumTextView;
        private ASFavorListAdapter mAdapter;
        private Button mEditButton;
        private Button mDeleteButton;
        private bool mIsEditMode;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_as_history);

            FindViewById<TextView>(Resource.Id.toolbar_title).Text = "瀏覽紀錄";
            mNumTextView = FindViewById<TextView>(Resource.Id.history_num);
            ListView listView = FindViewById<ListView>(Resource.Id.history_list);
            mAdapter = new ASFavorListAdapter(this);
            listView.Adapter = mAdapter;
            listView.ItemClick += OnItemClick;
            mEditButton = FindViewById<Button>(Resource.Id.toolbar_edit);
            mEditButton.Click += (sender, e) => ChangeEditMode(!mIsEditMode);
            mDeleteButton = FindViewById<Button>(Resource.Id.change_collection_delete);
            mDeleteButton.Click += OnDeleteButtonClick;
            ASToolActivity.InitBottomNavBar(this, 2);

            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(Consts.kGaScreenHistory, "ASHistoryActivity");
        }

        // Reloaded on every resume: the detail page adds what it shows.
        protected override void OnResume()
        {
            base.OnResume();
            LoadList();
        }

        private void LoadList()
        {
            List<ASHb> list = ((MainApplication)this.Application).LoadHistories(this);
            mNumTextView.Text = list.Count.ToString();
            mAdapter.SetList(list);
            mAdapter.NotifyDataSetChanged();
        }

        private void OnItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            // In edit mode a tap on a row goes to its edit cover.
            if (mIsEditMode)
            {
                return;
            }
            List<ASHb> list = mAdapter.GetList();
            ((MainApplication)this.Application).mHouseDetailSimilarArray = list;
            Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
            intent.PutExtra("HouseID", list[e.Position].uid);
            intent.PutExtra("CurrentIndex", e.Position);
            intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
            StartActivity(intent);
        }

        // As on the favourites page: the rows picked on their covers are removed, then edit mode ends.
        private void OnDeleteButtonClick(Object sender, EventArgs e)
        {
            foreach (ASHbHouse house in mAdapter.GetDeleteList())
            {
                MainApplication.RemoveHistory(this, house);
            }
            ChangeEditMode(false);
            LoadList();
        }

        // Leaving edit mode empties the selection (the adapter takes a new list).
        private void ChangeEditMode(bool mode)
        {
            mIsEditMode = mode;
            mDeleteButton.Visibility = mode ? ViewStates.Visible : ViewStates.Gone;
            mEditButton.Text = mode ? "取消" : "編輯";
            mAdapter.SetEditMode(mode);
        }
    }
}

/*
 * Shows up to three recent search keywords, stored as one separator-joined string in shared
 * preferences, filters them as the user types, and starts the keyword result list when the query
 * button is tapped. The activity owns mKeyWords and hands that same list object to ASKwAdapter, so
 * LoadKeyWords refills what the adapter displays and NotifyDataSetChanged redraws it. Saving,
 * loading and clearing all read or rewrite the one preference value under Consts.K_KEYWORD.
 * ShowProgress and HideProgress also toggle the adapter's isClickButon flag, which the adapter
 * checks before removing a row. A side drawer menu and page-view and search reports are wired here
 * too.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.Text;
using Android.Views;
using AndroidX.DrawerLayout.Widget;

namespace pelrilor.Droid
{
	[Activity(Label = "ASKeyWordActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ASKeyWordActivity : Activity
    {
        private EditText mEditText;
        private ListView mListView;
        private ImageButton mImageButton;
        private ProgressBar mProgress;
        /// <summary>
        /// Shared by reference with mAdapter; LoadKeyWords clears and refills it in place rather
        /// than replacing it, which keeps the adapter pointing at current data.
        /// </summary>
        private List<string> mKeyWords = new List<string>();
        private ASKwAdapter mAdapter;

        private DrawerLayout mDrawer;
        private RelativeLayout mMenuView;
        private ListView mMenuListView;

        /// <summary>
        /// Bound to the main looper so the delayed HideProgress posted by DelayHideProgress runs on
        /// the UI thread.
        /// </summary>
        Android.OS.Handler mHandler = new Android.OS.Handler(Android.OS.Looper.MainLooper);

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			
			SetContentView(Resource.Layout.activity_as_keyword);

            mEditText = (EditText)FindViewById(Resource.Id.edittext_keyword);
            mListView = (ListView)FindViewById(Resource.Id.list_keyword);
            mImageButton = (ImageButton)FindViewById(Resource.Id.imagebutton_query);
            mProgress = FindViewById<ProgressBar>(Resource.Id.image_progress);         
            mEditText.TextChanged += OnTextChanged;
            mListView.ItemClick += OnItemClick;
            mImageButton.Click += OnQueryButtonClick;

			InitNavigationBarItems ("關鍵字搜尋");
            InitMenuDrawer();
            // mAdapter is still null here, so ShowProgress only shows the bar; RefreshAdapter then
            // creates the adapter.
            ShowProgress();
            RefreshAdapter();
            HideProgress();

            // Page-view report; the page names come from the extras set by whichever activity
            // started this one.
            BigData bd = new BigData(Consts.kBdLogType_PageView, "");
            bd.prev_page = Intent.GetStringExtra("prev_page");
            bd.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bd);
        }

        protected override void OnStart()
        {
            base.OnStart();
			((MainApplication)this.Application).ReportGoogleAnalyticsScreen("KeywordSearchBar", "ASKeyWordActivity");
        }

        /// <summary>
        /// Runs on every edit, including the one SetKeyword makes, so picking a suggestion also
        /// refilters the list to keywords containing it.
        /// </summary>
        private void OnTextChanged(Object sender, TextChangedEventArgs e)
        {
            try
            {
                System.Console.WriteLine("text = {0}", e.Text.ToString());
                LoadKeyWords();
                mAdapter.SetList(mKeyWords);
                mAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void OnItemClick(Object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                int position = e.Position;
                // Indexes mKeyWords directly, which is the same list the adapter shows, so
                // positions line up with rows.
                string keyword = mKeyWords[position];
                SetKeyword(keyword);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void OnQueryButtonClick(Object sender, EventArgs e)
        {
            try
            {
                string keyword = mEditText.Text;
                // Empty input shows a toast and saves nothing.
                if (keyword == null || keyword == "")
                {
                    ShowAlert("請輸入關鍵字!");
                    return;
                }
                ShowProgress();
                // Saving first moves the keyword to the front of history; reloading then filters
                // by the text still in the box, which is this keyword.
                SaveKeyWords(keyword);
                LoadKeyWords();
                mAdapter.SetList(mKeyWords);
                mAdapter.NotifyDataSetChanged();
                HideProgress();
                string eventCategory = "td_app_searchbar_keyword";
                string eventLable = "text";
                ((MainApplication)this.Application).ReportGoogleAnalyticsEvent(eventCategory, eventLable, keyword);
                BigData bd = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Search);
                bd.prev_page = Intent.GetStringExtra("prev_page");
                bd.now_page = Intent.GetStringExtra("now_page");
                bd.type = "關鍵字";
                bd.kw = keyword;
                ((MainApplication)this.Application).ReportBigData(bd);
                Intent intent = new Intent(this, typeof(ASKwListActivity));
                intent.PutExtra(Consts.K_KEYWORD, keyword);
                // The result page's prev_page is this page's now_page, chaining the page names for
                // reporting.
                intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                intent.PutExtra("now_page", Consts.kBdScreenHouseList);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Reads at most the first three stored tokens and keeps those containing the typed text,
        /// or all of them when the box is empty. Example: stored "a&amp;sep;ab&amp;sep;c" with "a"
        /// typed gives ["a", "ab"]. When nothing is stored the list is left empty.
        /// </summary>
        private void LoadKeyWords()
        {
            try
            {
                ISharedPreferences shared = this.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
                string str = shared.GetString(Consts.K_KEYWORD, "");
                mKeyWords.Clear();
                if (str == "")
                {
                    return;
                }
                string keyword = mEditText.Text;
                string[] tokens = str.Split(new[] { "&sep;" }, StringSplitOptions.None);
                int index = 0;
                foreach (string token in tokens)
                {
                    if (keyword == "" || token.Contains(keyword))
                    {
                        mKeyWords.Add(token);
                    }
                    if (index == 2)
                    {
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Moves or inserts the keyword at the front, drops entries beyond three and writes the
        /// list back joined with "&amp;sep;". Example: stored "x&amp;sep;y&amp;sep;z" with keyword
        /// "y" gives "y&amp;sep;x&amp;sep;z"; keyword "w" gives "w&amp;sep;x&amp;sep;y".
        /// </summary>
        private void SaveKeyWords(string keyword)
        {
            try
            {
                ISharedPreferences shared = this.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
                string str = shared.GetString(Consts.K_KEYWORD, "");

                List<string> list = new List<string>();
                if (str != "")
                {
                    list.AddRange(str.Split(new[] { "&sep;" }, StringSplitOptions.None));
                }
                // Removing the existing copy first means a repeated search only changes its
                // position instead of adding a second entry.
                if (list.Contains(keyword))
                {
                    list.Remove(keyword);
                }
                list.Insert(0, keyword);
                int size = list.Count;
                if (size > 3)
                {
					list.RemoveRange(3, size - 3);
                }
                int index = 1;
                var sb = new System.Text.StringBuilder();
                // Appends the separator between items but not after the last one, so a single
                // keyword is stored with no separator at all.
                foreach (string keywordItem in list)
                {
                    sb.Append(keywordItem);
                    if (index == list.Count)
                    {
                        break;
                    }
                    sb.Append("&sep;");
                    index++;
                }
                shared.Edit().PutString(Consts.K_KEYWORD, sb.ToString()).Apply();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Writes an empty string, which LoadKeyWords treats as no history.
        /// </summary>
        private void ClearKeyWords()
        {
            try
            {
                ISharedPreferences shared = this.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
                shared.Edit().PutString(Consts.K_KEYWORD, "").Apply();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void ShowAlert(string message)
        {
            Android.Widget.Toast toast = Android.Widget.Toast.MakeText(this, message, ToastLength.Short);
            toast.SetGravity(GravityFlags.Center, 0, 0);
            toast.Show();
        }

        /// <summary>
        /// Replaces the adapter with a new one on the reloaded list; ASKwAdapter calls this after a
        /// row is removed.
        /// </summary>
        public void RefreshAdapter()
        {
            LoadKeyWords();
            mAdapter = new ASKwAdapter(this, this, mKeyWords);
            mListView.Adapter = mAdapter;
        }

        /// <summary>
        /// Setting isClickButon makes the adapter ignore remove taps until HideProgress clears it.
        /// </summary>
        public void ShowProgress()
        {
            if (mAdapter != null)
            {
                mAdapter.isClickButon = true;
            }
            mProgress.Visibility = ViewStates.Visible;
        }

        public void HideProgress()
        {
            mProgress.Visibility = ViewStates.Gone;
            if (mAdapter != null)
            {
                mAdapter.isClickButon = false;
            }
        }

        /// <summary>
        /// Lets adapter row taps keep the progress bar up briefly before hiding it; the delay is in
        /// milliseconds.
        /// </summary>
        public void DelayHideProgress(long delay_millis)
        {
            mHandler.PostDelayed(() =>
            {
                HideProgress();
            }, delay_millis);
        }

        /// <summary>
        /// Assigning Text raises TextChanged, which refilters the list; the cursor is then placed
        /// after the last character.
        /// </summary>
        public void SetKeyword(string keyword)
        {
            mEditText.Text = keyword;
            mEditText.SetSelection(keyword.Length);
        }

        private void InitMenuDrawer()
        {
            mDrawer = (DrawerLayout)FindViewById(Resource.Id.drawer_layout);
            mMenuView = (RelativeLayout)FindViewById(Resource.Id.menu_view);
            mMenuListView = (ListView)FindViewById(Resource.Id.menu_list);
            mMenuListView.Adapter = new ASMenuAdapter(this);
            mMenuListView.ItemClick += OnMenuItemClick;
        }

        /// <summary>
        /// Tapping the entry for the page already shown only closes the drawer; any other index is
        /// handed to the application to open that page.
        /// </summary>
        private void OnMenuItemClick(Object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                System.Console.WriteLine("position = {0}", e.Position);
                int index = e.Position;
                if (index == ((MainApplication)this.Application).CurPageIndex)
                {
                    mDrawer.CloseDrawer(mMenuView);
                }
                else
                {
                    ((MainApplication)this.Application).OnMenuItemClick(this, index);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void InitNavigationBarItems(string title)
        {
            View layout = FindViewById(Resource.Id.layout_navigate_bar);
            layout.Visibility = ViewStates.Visible;
            TextView textView = (TextView)FindViewById(Resource.Id.barTitleText);
            textView.Text = title;
            ImageButton btnMenu = (ImageButton)FindViewById(Resource.Id.menu);
            btnMenu.Click += OnClickListener;
            // The clean button is wired to clear the history but starts hidden.
            Button btnClean = (Button)FindViewById(Resource.Id.clean);
            btnClean.Click += OnClickListener;
            btnClean.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Dispatches both navigation bar buttons by view id.
        /// </summary>
        private void OnClickListener(object sender, EventArgs e)
        {
            try
            {
                View view = sender as View;
                switch (view.Id)
                {
                    case Resource.Id.clean:
                        ClearKeyWords();
                        LoadKeyWords();
                        mAdapter.SetList(mKeyWords);
                        mAdapter.NotifyDataSetChanged();
                        break;
                    case Resource.Id.menu:
                        // Toggles the drawer; the screen report is sent only when it opens.
                        bool isDrawerOpend = mDrawer.IsDrawerOpen(mMenuView);
                        if (isDrawerOpend)
                        {
                            mDrawer.CloseDrawer(mMenuView);
                        }
                        else
                        {
                            mDrawer.OpenDrawer(mMenuView);
                            string screenName = "SideNavbar";
                            ((MainApplication)this.Application).ReportGoogleAnalyticsScreen(screenName, "DrawerLayout");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}

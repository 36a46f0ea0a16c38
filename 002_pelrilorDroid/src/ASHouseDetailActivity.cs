/*
 * Shows the detail screen for one property listing. It reads the listing id and navigation context
 * from the intent, builds a header (picture pager and prices) above an expandable list whose
 * groups all start expanded, and asks the application to fetch the listing. Replies arrive through
 * MessagingCenter subscriptions that OnStart adds and OnStop removes. The listing handler replaces
 * mHouse and refreshes the title, header, pictures, list adapter and favorite buttons, and may
 * request a VR link. The share, call, favorite, compare and reservation actions all read mHouse,
 * so before the first reply they act on the default-constructed ASHbHouse.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Java.Interop;
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Preferences;
using pelrilor.Droid;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Provider;
using Newtonsoft.Json;
using System.Net;
using Android.Text;

namespace pelrilor.Droid
{
    [Activity(Label = "ASHouseDetailActivity", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class ASHouseDetailActivity : AndroidX.AppCompat.App.AppCompatActivity, ExpandableListView.IOnGroupClickListener
    {
        /// <summary>
        /// Group titles for the expandable list adapter; their order fixes each group's position,
        /// and createExpandableListView expands every one of them.
        /// </summary>
        public string[] mTitleGroupArray = new string[] { "物件描述", "詳細資料", "格局圖", "地圖", "聯絡資訊", "預約看屋", "相似物件推薦" };

        /// <summary>
        /// Passed to StartActivityForResult in ShowGoCompareDialog and checked in OnActivityResult,
        /// so both places must use this same value.
        /// </summary>
        static int REQUEST_CODE_FROM_HOUSE_DETAIL = 1001;

        /// <summary>
        /// Overlay holding the function menu; the function buttons show it, and picking an item or
        /// tapping the overlay hides it again.
        /// </summary>
        private LinearLayout mLayoutFunction;
        private ListView mListViewFunction;

        private TextView mTextViewDetailTitle;   
        private ImageButton mFavorButtonAdd;
        private ImageButton mFavorButtonRemove;
        private ExpandableListView mELView;
        private HouseDetailListAdapter mELAdapter;
        private HouseDetailPicViewPagerAdapter mPicViewPagerAdapter;
        /// <summary>
        /// Inflated once in getListHeaderView; reloadHeaderInfoView and the listing handler look up
        /// child views in it, so it must exist before any listing reply arrives.
        /// </summary>
        private Android.Views.View mListHeaderView;

        private float mHeaderViewHeight;

        /// <summary>
        /// Id of the listing to fetch, read from the "HouseID" extra; when empty, OnCreate sends no
        /// analytics events.
        /// </summary>
        private string mHouseID = "";

        /// <summary>
        /// Starts as a default object so the header, picture adapter and favorite check have
        /// something to bind before the fetch returns.
        /// </summary>
        private ASHbHouse mHouse = new ASHbHouse();

        /// <summary>
        /// Holds the last value passed to resetTopBar.
        /// </summary>
        private bool isTop = true;
        private DateTime mDateTime = DateTime.Now;

        /// <summary>
        /// Position of this listing within whichever shared array "next listing" walks
        /// (notifications or similar listings), taken from the "CurrentIndex" extra.
        /// </summary>
        private int mCurrentIndex;

        /// <summary>
        /// These two flags pick the array that "next listing" uses, and they decide whether the
        /// compare dialog simply returns to the comparison screen.
        /// </summary>
        private bool isFromMessage = false;
        private bool isFromCompare = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityHouseDetail);

            mHouseID = Intent.GetStringExtra("HouseID");

            isFromMessage = Intent.GetBooleanExtra("isFromMessage", false);
            isFromCompare = Intent.GetBooleanExtra("isFromCompare", false);

            mCurrentIndex = Intent.GetIntExtra("CurrentIndex", 0);

            // Order matters: these calls assign the title view, favorite buttons, header view and
            // adapters that the listing handler writes to, so they run before the detail request.
            findViewTopBar();
            createButtonListener();
            createFunctionListLayout();
            createExpandableListView(savedInstanceState);

            ((MainApplication)this.Application).DoGetHouseDetailRequest(mHouseID);

            // Analytics need an object id, so an empty id sends none.
            if (!mHouseID.Equals(""))
            {
                ReportBigData(mHouseID);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            GC.Collect();

            // Submit on appointment
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, string>(this, Consts.N_APPOINTMENT, (sender, result) =>
            {
                // The request manager reports the literal "success"; null or any other value shows
                // the generic error alert.
                if (result != null && result.Equals("success"))
                {
                    this.ShowAlertView("預約看屋成功。", false);
                }
                else
                {
                    this.ShowAlertView("發生錯誤，請稍後再重試。", false);
                }
                DateTime now = DateTime.Now;
                double timeInterval = (now - mDateTime).TotalSeconds;
                if (timeInterval < 5)
                {
                    return;
                }
                mDateTime = now;
            });

            // Submit on GetObjectById
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, ASHbHouse>(this, Consts.N_GET_OBJECTS_BY_ID, (sender, house) =>
            {
                // An empty uid means the listing is no longer available; back=true makes the
                // alert's OK button close this screen.
                if (house.uid == "")
                {
                    var message = "此物件(" + mHouseID + ")已下架!";
                    this.ShowAlertView(message, true);
                    return;
                }

                // The detail is requested in both OnCreate and OnStart, and OnStart runs again
                // after returning from another screen, so a reply for the listing already shown is
                // ignored instead of resetting adapters and adding another history entry.
                if (mHouse.uid == house.uid)
                {
                    return;
                }
                mHouse = house;
                mTextViewDetailTitle.Text = house.name;

                // The mask image over the pager stays visible when the listing has no pictures.
                if (mHouse.pictures.Count > 0)
                {
                    ImageView imgMask = mListHeaderView.FindViewById<ImageView>(Resource.Id.imageViewMask);
                    imgMask.Visibility = ViewStates.Invisible;
                }

                // The pager adapter gets the new picture list and is told to redraw, because it
                // was created with the initial empty listing's pictures.
                mPicViewPagerAdapter.SetImageUrlArray(mHouse.pictures);
                mPicViewPagerAdapter.NotifyDataSetChanged();

                reloadHeaderInfoView();

                // The list adapter builds its child rows from the listing; the favorite buttons
                // are refreshed because the favorite check depends on the listing now loaded.
                mELAdapter.SetChildData(mHouse);
                RefreshFavorButtonStatus();

                ((MainApplication)this.Application).AddHistory(this, house);

                // A VR link is requested only when the listing's vr field equals "有"; the reply is
                // handled by the N_GET_VR_LINK_OK subscription.
                if (mHouse.vr == "有")
                {
                    ((MainApplication)this.Application).DoGetVrLinkRequest(mHouse.uid);
                }
            });

            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, Dictionary<string, string>>(this, Consts.N_GET_VR_LINK_OK, (arg1, arg2) =>
            {
                // Replies lacking either key are dropped rather than throwing on the index below.
                if (!arg2.ContainsKey("uid") || !arg2.ContainsKey("url"))
                {
                    return;
                }

                var url = arg2["url"];
                var uid = arg2["uid"];
                // Links for another listing are ignored, and an empty url leaves the adapter
                // without a VR link.
                if (uid == mHouse.uid)
                {
                    if (url == "")
                        return;

                    mELAdapter.SetVrLink(url);
                }
            });

            ((MainApplication)this.Application).DoGetHouseDetailRequest(mHouseID);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Each Unsubscribe uses the same sender and argument types as its Subscribe;
            // MessagingCenter matches on these, so a mismatch would leave the handler registered.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, string>(this, Consts.N_APPOINTMENT);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, ASHbHouse>(this, Consts.N_GET_OBJECTS_BY_ID);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, Dictionary<string, string>>(this, Consts.N_GET_VR_LINK_OK);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GC.Collect();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only a result from the comparison screen, which is opened with
            // REQUEST_CODE_FROM_HOUSE_DETAIL, switches to another listing.
            if (resultCode == Result.Ok)
            {
                if (requestCode == REQUEST_CODE_FROM_HOUSE_DETAIL)
                {
                    // A listing picked from the comparison list opens as a new screen, outside the
                    // message sequence: its similar listings and "next listing" then follow the
                    // comparison list and its index.
                    Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
                    // The new screen is told it came from the comparison tool; isFromMessage and
                    // isFromCompare are left unset, so both read as false there.
                    intent.PutExtra("HouseID", data.GetStringExtra("HouseID"));
                    intent.PutExtra("CurrentIndex", data.GetIntExtra("CurrentIndex", 0));
                    intent.PutExtra("prev_page", Consts.kBdScreenToolCompare);
                    intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                    StartActivity(intent);
                    // Finishing here keeps only the newly opened detail screen on the back stack.
                    Finish();
                }
            }
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Back closes the screen with the same slide-out animation as the back buttons, and
            // the key is not passed on to the base handler.
            if (keyCode == Keycode.Back)
            {
                Finish();
                OverridePendingTransition(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                return false;
            }
            return base.OnKeyDown(keyCode, e);
        }

        private void ReportBigData(String objid)
        {
            // Two events are sent: a page view without an object, then a case-view event carrying
            // the listing id.
            BigData bigData = new BigData(Consts.kBdLogType_PageView, "");
            bigData.prev_page = Intent.GetStringExtra("prev_page");
            bigData.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)this.Application).ReportBigData(bigData);

            bigData = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Caseview);
            bigData.prev_page = Intent.GetStringExtra("prev_page");
            bigData.now_page = Intent.GetStringExtra("now_page");
            bigData.objid = objid;
            ((MainApplication)this.Application).ReportBigData(bigData);
        }

        private bool checkAppInstalled(String packageName)
        {
            bool bInstalled = false;
            try
            {
                IList<ApplicationInfo> packages;
                // Flag 0 lists installed applications with no extra data; any exception is logged
                // and the method reports the package as not installed.
                packages = PackageManager.GetInstalledApplications(0);
                foreach (ApplicationInfo info in packages)
                {
                    if (info.PackageName.Equals(packageName))
                    {
                        bInstalled = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return bInstalled;
        }

        private void createFunctionListLayout()
        {
            mLayoutFunction = FindViewById<LinearLayout>(Resource.Id.LayoutFunction);
            mListViewFunction = FindViewById<ListView>(Resource.Id.ListViewFunction);

            // Item order matters: the click handler below maps positions 0, 1 and 2 to compare,
            // share and next listing.
            string[] items = {
                         "加入比較",
                         "分享至",
                         "下一筆物件"
                };

            ArrayAdapter<string> adapter = new ArrayAdapter<string>(
            this, Android.Resource.Layout.SimpleListItem1, items);
            mListViewFunction.Adapter = adapter;

            mListViewFunction.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
            {
                // The menu closes before the chosen action runs, including when "next listing"
                // returns early.
                mLayoutFunction.Visibility = ViewStates.Gone;

                var position = e.Position;
                if (position == 0)
                {
                    addCompareList();
                }
                else if (position == 1)
                {
                    // Shared text is the listing name followed by a detail link ending in the
                    // listing uid.
                    var shareText = mHouse.name + ", http://www.house-listings.example/detail/?sn=" + mHouse.uid;

                    Intent sendIntent = new Intent();
                    sendIntent.SetAction(Intent.ActionSend);
                    sendIntent.PutExtra(Intent.ExtraText, shareText);
                    sendIntent.SetType("text/plain");
                    // The chooser lets the user pick any app that accepts plain-text ActionSend.
                    Intent shareIntent = Intent.CreateChooser(sendIntent, "選擇應用程式分享");
                    StartActivity(shareIntent);
                }
                else if (position == 2)
                {
                    if (isFromMessage)
                    {
                        var notifyArray = ((MainApplication)this.Application).mHouseDetailNotifyArray;
                        // With fewer than two notifications there is no other listing to move to,
                        // so the item does nothing.
                        if (notifyArray.Count <= 1)
                        {
                            return;
                        }
                        // The index wraps around: with 3 entries and mCurrentIndex 2, newIndex is
                        // 3, which exceeds 2, so it becomes 0.
                        var newIndex = mCurrentIndex + 1;
                        if (newIndex > notifyArray.Count - 1)
                        {
                            newIndex = 0;
                        }
                        var notify = notifyArray[newIndex];
                        var nextUid = notify.objectID;

                        Intent intent = new Intent(this, typeof(ASHouseDetailActivity));

                        intent.PutExtra("HouseID", nextUid);
                        intent.PutExtra("isFromMessage", true);
                        intent.PutExtra("CurrentIndex", newIndex);

                        // Both page extras carry this screen's now_page, so the next screen
                        // reports the same page as its origin and its current page.
                        intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                        intent.PutExtra("now_page", Intent.GetStringExtra("now_page"));

                        // A new instance replaces this one, and finishing keeps the back stack
                        // from growing with each step.
                        StartActivity(intent);
                        Finish();
                        OverridePendingTransition(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                    }
                    else
                    {
                        var houseArray = ((MainApplication)this.Application).mHouseDetailSimilarArray;
                        // Same wrap-around walk as above, but over the similar-listings array, so
                        // mCurrentIndex must index this array when isFromMessage is false.
                        if (houseArray.Count <= 1)
                        {
                            return;
                        }
                        var newIndex = mCurrentIndex + 1;
                        if (newIndex > houseArray.Count - 1)
                        {
                            newIndex = 0;
                        }
                        var house = houseArray[newIndex];
                        var nextUid = house.uid;
                        Intent intent = new Intent(this, typeof(ASHouseDetailActivity));

                        intent.PutExtra("HouseID", nextUid);
                        intent.PutExtra("CurrentIndex", newIndex);
                        // isFromCompare is carried forward so the compare dialog keeps returning
                        // to the comparison screen; isFromMessage is not set and reads as false.
                        intent.PutExtra("isFromCompare", isFromCompare);

                        intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                        intent.PutExtra("now_page", Intent.GetStringExtra("now_page"));

                        StartActivity(intent);
                        Finish();
                        OverridePendingTransition(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                    }
                }
            };

            // Tapping the overlay outside the list dismisses the menu.
            mLayoutFunction.Click += delegate
            {
                mLayoutFunction.Visibility = ViewStates.Gone;
            };
        }

        private void findViewTopBar()
        {
            // Each top-bar variant has its own back and function buttons; all four share one
            // handler that tells them apart by view id.
            var backButtonTop = FindViewById<ImageButton>(Resource.Id.imageButtonBackTop);
            var backButtonMiddle = FindViewById<ImageButton>(Resource.Id.imageButtonBackMiddle);
            var functionButtonTop = FindViewById<ImageButton>(Resource.Id.imageButtonFunctionTop);
            var functionButtonMiddle = FindViewById<ImageButton>(Resource.Id.imageButtonFunctionMiddle);

            backButtonTop.Click += OnTopButtonClick;
            backButtonMiddle.Click += OnTopButtonClick;
            functionButtonTop.Click += OnTopButtonClick;
            functionButtonMiddle.Click += OnTopButtonClick;

            mTextViewDetailTitle = FindViewById<TextView>(Resource.Id.textViewDetailTitle);
        }

        void OnTopButtonClick(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a View gives null here; the exception that follows is
                // caught and logged.
                View t = sender as View;
                int id = t.Id;
                if (id == Resource.Id.imageButtonBackTop || id == Resource.Id.imageButtonBackMiddle)
                {
                    Finish();
                    OverridePendingTransition(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                }
                else if (id == Resource.Id.imageButtonFunctionTop || id == Resource.Id.imageButtonFunctionMiddle)
                {
                    mLayoutFunction.Visibility = ViewStates.Visible;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Switches between the full top bar, shown while the header is at the top, and the middle
        /// bar, shown once the list has scrolled past it.
        /// </summary>
        private void resetTopBar(bool top)
        {
            try
            {
                isTop = top;
                View topTopBar = this.FindViewById(Resource.Id.TopBarTop);
                View topTopBarMiddle = this.FindViewById(Resource.Id.TopBarMiddle);
                // Visibility changes only when the bar that should show is currently gone, so
                // repeated scroll events leave the views alone.
                if (top && topTopBar.Visibility == ViewStates.Gone)
                {
                    topTopBar.Visibility = ViewStates.Visible;
                    topTopBarMiddle.Visibility = ViewStates.Gone;
                }
                else if (!top && topTopBarMiddle.Visibility == ViewStates.Gone)
                {
                    topTopBar.Visibility = ViewStates.Gone;
                    topTopBarMiddle.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void createButtonListener()
        {
            var buttonLine = FindViewById<ImageButton>(Resource.Id.imageButtonLine);
            buttonLine.Click += delegate
            {
                try
                {
                    // Package name used to detect the messaging app before opening its URI scheme.
                    string lineStr = "jp.naver.line.android";
                    var text = mHouse.name + ", http://www.house-listings.example/detail/?sn=" + mHouse.uid;
                    var encodeText = System.Net.WebUtility.UrlEncode(text);
                    string lineUrl = "line://msg/text/" + encodeText;
                    if (checkAppInstalled(lineStr))
                    {
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse(lineUrl));
                        StartActivity(intent);
                    }
                    else
                    {
                        // When the app is missing, its store page opens instead.
                        var uri = "https://play.google.com/store/apps/details?id=jp.naver.line.android&hl=zh_TW";
                        Android.Net.Uri playStoreUri = Android.Net.Uri.Parse(uri);
                        Intent intent = new Intent(Intent.ActionView, playStoreUri);
                        this.StartActivity(intent);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            };

            var buttonReservation = FindViewById<ImageButton>(Resource.Id.imageButtonReservation);
            buttonReservation.Click += delegate
            {
                try
                {
                    showReservationDialog();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

            };

            var buttonCall = FindViewById<ImageButton>(Resource.Id.imageButtonCall);
            buttonCall.Click += delegate
            {
                try
                {
                    BigData bigData = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Callagent);
                    bigData.prev_page = Intent.GetStringExtra("prev_page");
                    bigData.now_page = Intent.GetStringExtra("now_page");
                    bigData.objid = mHouse.uid;
                    // The trimmed store phone is logged and dialed; if store or phone is null, the
                    // exception is caught and nothing is dialed.
                    bigData.phone = mHouse.store.phone.Trim();
                    ((MainApplication)this.Application).ReportBigData(bigData);

                    Android.Net.Uri uri = Android.Net.Uri.Parse("tel:" + mHouse.store.phone.Trim());
                    Intent intent = new Intent(Intent.ActionDial, uri);
                    StartActivity(intent);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            };

            mFavorButtonAdd = FindViewById<ImageButton>(Resource.Id.imageButtonFavorAdd);
            mFavorButtonAdd.Click += delegate
            {
                try
                {
                    // After the favorite store changes, the add/remove buttons swap to match.
                    MainApplication.AddFavorite(this, mHouse);
                    RefreshFavorButtonStatus();

                    // objid prefers the id from the intent and falls back to the loaded listing's
                    // uid; no event is sent when both are empty.
                    if (mHouseID.Length > 0 || mHouse.uid.Length > 0)
                    {
                        BigData bigData = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_AddFavorite);
                        bigData.prev_page = Intent.GetStringExtra("prev_page");
                        bigData.now_page = Intent.GetStringExtra("now_page");
                        bigData.objid = mHouseID.Equals("") ? mHouse.uid : mHouseID;
                        ((MainApplication)this.Application).ReportBigData(bigData);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            };

            mFavorButtonRemove = FindViewById<ImageButton>(Resource.Id.imageButtonFavorRemove);
            mFavorButtonRemove.Click += delegate
            {
                try
                {
                    // Removal does not send an analytics event, unlike adding.
                    MainApplication.RemoveFavorite(this, mHouse);
                    RefreshFavorButtonStatus();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            };
        }

        private void createExpandableListView(Bundle bundle)
        {
            var listViewHeader = getListHeaderView();

            mELView = FindViewById<ExpandableListView>(Resource.Id.expandableListView);
            // The header is added before SetAdapter, which older Android versions require for list
            // headers.
            mELView.AddHeaderView(listViewHeader);
            // A null divider removes the separator lines between rows.
            mELView.Divider = null;
            mELView.SetOnGroupClickListener(this);

            // The adapter receives the navigation context so its similar-listing rows can open
            // further detail screens with matching extras.
            mELAdapter = new HouseDetailListAdapter(this, bundle, mTitleGroupArray, isFromMessage, isFromCompare, mCurrentIndex);
            mELAdapter.prev_page = Intent.GetStringExtra("prev_page");
            mELAdapter.now_page = Intent.GetStringExtra("now_page");
            mELView.SetAdapter(mELAdapter);

            // Every group starts expanded; because OnGroupClick consumes group clicks, they cannot
            // be collapsed.
            for (int i = 0; i < mELAdapter.GroupCount; i++)
            {
                mELView.ExpandGroup(i);
            }

            mELView.Scroll += delegate
            {
                // FirstVisiblePosition is 0 only while the header, which is item 0, is still on
                // screen; that selects the full top bar.
                var offset = mELView.FirstVisiblePosition;
                var top = offset == 0;
                resetTopBar(top);
            };
        }

        private Android.Views.View getListHeaderView()
        {
            // Inflated with no parent, so the pager and mask get explicit layout params below.
            LayoutInflater inflater = GetSystemService(Service.LayoutInflaterService) as LayoutInflater;

            mListHeaderView = inflater.Inflate(Resource.Layout.LayoutListHeader, null);                   
            var imgMask = mListHeaderView.FindViewById<ImageView>(Resource.Id.imageViewMask);     

            AndroidX.ViewPager.Widget.ViewPager viewpager = mListHeaderView.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewpager);
            // The adapter starts with the default listing's pictures; the listing handler replaces
            // them via SetImageUrlArray.
            mPicViewPagerAdapter = new HouseDetailPicViewPagerAdapter(this, mHouse.pictures);               
            viewpager.Adapter = mPicViewPagerAdapter;                                                         

            //調整圖片顯示大小
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            int widthDp = ConvertPixelsToDp(displayMetrics.WidthPixels);
            int heightDp = ConvertPixelsToDp(displayMetrics.HeightPixels);
            int width = Resources.DisplayMetrics.WidthPixels;
            // Pager height is 86% of screen width; on a 1080 px wide screen that is 928 px, since
            // 928.8 is truncated.
            int height = (int)(width * 0.86f);

            RelativeLayout.LayoutParams viewpagerParams = new RelativeLayout.LayoutParams(width, height);
            viewpager.LayoutParameters = viewpagerParams;
            // The mask gets the same size as the pager so it covers it exactly.
            imgMask.LayoutParameters = viewpagerParams;

            mHeaderViewHeight = height;                                                                 

            reloadHeaderInfoView();

            return mListHeaderView;
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            // Divides by the screen density and truncates: 1080 px at density 3.0 gives 360 dp.
            int dp = (int)((pixelValue) / Resources.DisplayMetrics.Density);
            return dp;
        }

        /// <summary>
        /// Copies the current mHouse into the header text views; it runs once at creation and again
        /// whenever a new listing arrives.
        /// </summary>
        private void reloadHeaderInfoView()
        {
            var textTitle = mListHeaderView.FindViewById<TextView>(Resource.Id.textViewTitle);
            textTitle.Text = mHouse.name;

            var textUid = mListHeaderView.FindViewById<TextView>(Resource.Id.textViewUid);
            textUid.Text = mHouse.uid;

            var textAddress = mListHeaderView.FindViewById<TextView>(Resource.Id.textViewAddress);
            textAddress.Text = mHouse.address;

            var preTextView = mListHeaderView.FindViewById<TextView>(Resource.Id.textViewPrePrice);
            preTextView.Text = mHouse.prePrice;
            // The previous price is shown struck through in light gray next to the current total.
            preTextView.PaintFlags |= PaintFlags.StrikeThruText;
            preTextView.SetTextColor(Color.Rgb(193, 193, 193));

            var discountTextView = mListHeaderView.FindViewById<TextView>(Resource.Id.textViewDiscount);

            // With a discount field of "15", the badge reads "-15%"; without a previous price the
            // badge is hidden below, so its "-0%" text is never shown.
            if (mHouse.prePrice != "")
            {
                // The badge shows the discount field taken straight from the listing.
                discountTextView.Text = "-" + mHouse.discount + "%";
            }
            else
            {
                discountTextView.Text = "-0%";
            }
            discountTextView.Visibility = mHouse.prePrice == "" ? ViewStates.Gone : ViewStates.Visible;

            var totalTextView = mListHeaderView.FindViewById<TextView>(Resource.Id.textViewTotalPrice);
            totalTextView.Text = mHouse.totalPrice;
        }

        private void addCompareList()
        {
            try
            {
                // The comparison list is kept as a JSON array of listings in default shared
                // preferences, and it is null when nothing has been saved yet.
                var pref = PreferenceManager.GetDefaultSharedPreferences(this);
                var editor = pref.Edit();
                var jsonString = pref.GetString(Consts.CompareJsonDataKey, null);
                List<ASHbHouse> houseArray = new List<ASHbHouse>();
                if (jsonString != null)
                {
                    houseArray = JsonConvert.DeserializeObject<List<ASHbHouse>>(jsonString);
                }

                // Any earlier copy of this listing is removed so it appears only once; the break
                // is required because removing from a list during foreach invalidates the
                // enumerator.
                foreach (var item in houseArray)
                {
                    var itemUid = item.uid;
                    var houseUid = mHouse.uid;

                    if (itemUid.Equals(houseUid))
                    {
                        houseArray.Remove(item);
                        break;
                    }
                }

                // Appending puts the listing last, so re-adding moves it to the newest position.
                houseArray.Add(mHouse);

                // At most 10 listings are kept: adding to a full list gives 11, and the oldest
                // entry at index 0 is dropped.
                if (houseArray.Count > 10)
                {
                    houseArray.RemoveAt(0);
                }

                var newHouseJson = JsonConvert.SerializeObject(houseArray);
                editor.PutString(Consts.CompareJsonDataKey, newHouseJson);
                // Commit writes synchronously, so the comparison screen sees the new list if the
                // user opens it from the dialog.
                editor.Commit();

                ShowGoCompareDialog();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private bool RefreshFavorButtonStatus()
        {
            // The favorite check runs outside the try, so only failures while updating the buttons
            // are caught.
            var exist = MainApplication.ExistFavorite(this, mHouse);
            try
            {
                if (exist)
                {
                    mFavorButtonAdd.Visibility = ViewStates.Gone;
                    mFavorButtonRemove.Visibility = ViewStates.Visible;
                }
                else
                {
                    mFavorButtonAdd.Visibility = ViewStates.Visible;
                    mFavorButtonRemove.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // The return value tells whether the listing is a favorite; the shown callers ignore
            // it.
            return exist;
        }

        /// <summary>
        /// With back, the button also closes the screen.
        /// </summary>
        public void ShowAlertView(string message, bool back = false)
        {
            AlertDialog dlg = new AlertDialog.Builder(this).Create();
            dlg.SetTitle("訊息");

            dlg.SetMessage(message);
            // OK closes the screen only when back is true, for example when the listing has been
            // removed.
            dlg.SetButton("確定", (sender, args) =>
            {
                if (back)
                {
                    Finish();
                }
            });
            dlg.Show();
        }

        private void ShowGoCompareDialog()
        {
            AlertDialog dlg = new AlertDialog.Builder(this).Create();
            dlg.SetTitle("比較列表");

            dlg.SetMessage("是否切換到比較列表?");
            // Cancel only dismisses the dialog.
            dlg.SetButton("取消", (sender, args) =>
            {
            });

            dlg.SetButton2("看比較列表", (sender, e) =>
            {
                // When this screen was opened from the comparison screen, finishing returns there
                // instead of stacking a second comparison screen.
                if (isFromCompare)
                {
                    Finish();
                    OverridePendingTransition(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                    return;
                }
                Intent intent = new Intent(this, typeof(ASCompareActivity));
                intent.PutExtra("isFromHouseDetail", true);
                intent.PutExtra("prev_page", Intent.GetStringExtra("now_page"));
                intent.PutExtra("now_page", Consts.kBdScreenToolCompare);

                // Started for a result so a listing picked there comes back to OnActivityResult
                // with this request code.
                StartActivityForResult(intent, REQUEST_CODE_FROM_HOUSE_DETAIL);
                OverridePendingTransition(Resource.Animation.exit_to_left, Resource.Animation.enter_from_left);
            });

            dlg.Show();
        }

        private void showReservationDialog()
        {
            // Captured by the submit handler, so a second tap in the same dialog sends no second
            // appointment request.
            bool isReadySend = false;

            View viewInflated = LayoutInflater.Inflate(Resource.Layout.LayoutReservation, null);

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetView(viewInflated);
            builder.Create();
            // Show builds and shows the dialog; the returned instance is kept so the close and
            // submit handlers can dismiss it.
            AlertDialog alertDialog = builder.Show();

            var buttonClose = viewInflated.FindViewById<ImageButton>(Resource.Id.imageButtonClose);
            buttonClose.Click += delegate
            {
                alertDialog.Dismiss();
            };

            var buttonAgree = viewInflated.FindViewById<ImageView>(Resource.Id.imageViewChecked);
            // The agreement starts checked, with its text in green to match.
            buttonAgree.Selected = true;

            var textviewAgree = viewInflated.FindViewById<TextView>(Resource.Id.textViewAgree);
            textviewAgree.SetTextColor(Color.Rgb(55, 126, 8));

            var linearLatoutPolicy = viewInflated.FindViewById(Resource.Id.linearLayoutPolicy);
            // Tapping the policy row toggles the check and switches the text between green and
            // dark gray.
            linearLatoutPolicy.Click += (sender, e) =>
            {
                var selected = !buttonAgree.Selected;
                buttonAgree.Selected = selected;
                var color = selected ? Color.Rgb(55, 126, 8) : Color.DarkGray;
                textviewAgree.SetTextColor(color);
            };

            var editTextName = viewInflated.FindViewById<EditText>(Resource.Id.editTextName);
            var editTextPhone = viewInflated.FindViewById<EditText>(Resource.Id.editTextPhone);
            var radioGroupGender = viewInflated.FindViewById<RadioGroup>(Resource.Id.radioGroupGender);
            var radioButtonMale = viewInflated.FindViewById<RadioButton>(Resource.Id.radioButtonMale);
            var radioButtonFemale = viewInflated.FindViewById<RadioButton>(Resource.Id.radioButtonFemale);

            var buttonSubmit = viewInflated.FindViewById<Button>(Resource.Id.buttonSubmit);
            buttonSubmit.Click += (senderSend, eSend) =>
            {
                try
                {
                    // Checks run in order (name, gender, phone, agreement), and only the first
                    // failure is shown; whitespace-only name or phone counts as empty.
                    if (editTextName.Text == null || editTextName.Text.Trim().Length == 0)
                    {
                        this.ShowAlertView("姓名欄位不可為空。", false);
                        return;
                    }
                    if (!radioButtonMale.Checked && !radioButtonFemale.Checked)
                    {
                        this.ShowAlertView("請選擇性別。", false);
                        return;
                    }
                    if (editTextPhone.Text == null || editTextPhone.Text.Trim().Length == 0)
                    {
                        this.ShowAlertView("電話欄位不可為空。", false);
                        return;
                    }
                    if (!buttonAgree.Selected)
                    {
                        this.ShowAlertView("請確定是否同意條款。", false);
                        return;
                    }

                    // The flag is set only after validation passes, so a rejected form can be
                    // corrected and sent again.
                    if (isReadySend)
                        return;

                    isReadySend = true;

                    // Gender is sent as one of two fixed strings, chosen by whether the female
                    // button is checked.
                    String gender = "男";
                    if (radioButtonFemale.Checked)
                    {
                        gender = "女";
                    }

                    // The outcome arrives later through the N_APPOINTMENT subscription, which
                    // shows the success or error alert.
                    var deviceID = ((MainApplication)this.Application).GetDeviceId();
                    ((MainApplication)this.Application).DoAppointmentRequest(editTextName.Text, gender, editTextPhone.Text, deviceID, mHouse.uid);

                    alertDialog.Dismiss();


                    // The appointment event logs the entered name and phone along with the listing
                    // id.
                    var bigData = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Bookseeing);
                    bigData.prev_page = Intent.GetStringExtra("prev_page");
                    bigData.now_page = Intent.GetStringExtra("now_page");
                    bigData.objid = mHouse.uid;
                    bigData.name = editTextName.Text;
                    bigData.phone = editTextPhone.Text;
                    ((MainApplication)this.Application).ReportBigData(bigData);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            };
        }

        /// <summary>
        /// Returning true consumes the group click, so the list does not collapse the groups
        /// expanded in createExpandableListView.
        /// </summary>
        public bool OnGroupClick(ExpandableListView parent, Android.Views.View clickedView, int groupPosition, long id)
        {
            return true;
        }
    }
}

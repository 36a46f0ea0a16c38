/*
 * Runs a map screen that searches either around a location or by county and region, for houses for
 * sale or for transaction prices. The search condition lives on the shared ASRequestManager
 * instance: OnCreate loads it, requests write coordinates into it, and results come back as
 * messages handled in OnStart. Results from mTotalList are clustered into screen-distance groups,
 * drawn as bitmap markers, and shown in one of three list views when a marker is tapped. Each
 * request bumps mRequestTag so that a late reply to an older request does not redraw the map. The
 * map is only obtained once fine-location permission is granted.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.OS;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Content.PM;
using Android.Runtime;

namespace pelrilor.Droid
{
    [Activity(Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]            
    public class ASMapActivity : Activity, IOnMapReadyCallback, ILocationListener
    {
        /// <summary>
        /// Null until OnMapReady runs. SetUpMap only asks for a map while this is null, and the
        /// permission callback nulls it to force a fresh setup.
        /// </summary>
        private GoogleMap mMap;
        /// <summary>
        /// Zoom used for every programmatic camera move. OnCameraChanged also compares it with the
        /// new zoom to tell a zoom from a drag.
        /// </summary>
        private float mZoomLevel = 15f;
        private ListView mListView01;
        private ListView mListView02;
        private ListView mListView03;
        private View mAreaView;
        private TextView mTextViewCounty;
        private TextView mTextViewRegion;
        /// <summary>
        /// Part of the public surface; the shown methods read mTotalList and mGroups instead.
        /// </summary>
        public List<ASHb> mList = new List<ASHb>();
        /// <summary>
        /// The full result list from the latest success message. Group() clusters it into markers,
        /// and MoveToCountyRegion2 centers on its last entry.
        /// </summary>
        public List<ASHb> mTotalList = new List<ASHb>();
        /// <summary>
        /// Marker groups in drawing order. Each marker's title is its index here, which
        /// OnMarkerClicked parses back, so this list must not be replaced without redrawing the
        /// markers.
        /// </summary>
        public List<ASHbGroup> mGroups = new List<ASHbGroup>();
        /// <summary>
        /// Markers currently on the map. Clear() empties this together with the map.
        /// </summary>
        private List<Marker> mMarkers = new List<Marker>();
        private ASMapHouseAdapter mAdapter01;
        private ASMapTransactionAdapter mAdapter02;
        /// <summary>
        /// Either Consts.COND_BY_LOCATION or Consts.COND_BY_REGION. It selects the startup path,
        /// the title text and whether dragging the map triggers a reload.
        /// </summary>
        private string mQueryName = Consts.COND_BY_LOCATION;
        /// <summary>
        /// Compared with "sale" and "price". It decides marker text, which list view opens and
        /// which analytics screen name is sent.
        /// </summary>
        private string mQueryType = "sale";
        /// <summary>
        /// False until the first camera change after a map setup. That first event only sets this
        /// flag, so the initial camera move does not count as a user zoom or drag.
        /// </summary>
        private bool mIsMapReady = false;
        /// <summary>
        /// Camera target the last drag was measured from. It starts at (0,0) and is overwritten on
        /// every drag event.
        /// </summary>
        private Android.Gms.Maps.Model.LatLng mCurrentLocation = new LatLng(0,0);
        /// <summary>
        /// Incremented before each request and passed along with it. The result handler ignores any
        /// tag that does not equal the current value.
        /// </summary>
        private int mRequestTag;
        /// <summary>
        /// Lets OnStart run the full SetUpMap path only once. Later starts do so only for location
        /// searches.
        /// </summary>
        private bool mIsFirst = true;
        private static int REQUEST_CODE_FROM_QUERY = 1001;
        private static int REQUEST_CODE_FROM_LIST = 1002;

        DrawerLayout mDrawer;
        RelativeLayout mMenuView;
        ListView mMenuListView;
        
        TextView mTitleView;
        ImageButton mBtnMenu;
        ImageButton mBtnBack;
        ImageButton mBtnList;
        ImageButton mBtnQuery;
        Button mBtnClear;
        
        /// <summary>
        /// When true, the back button replaces the menu button, the drawer is locked closed, and
        /// BackHomePage reports it as the isBackHome extra.
        /// </summary>
        private bool isBackToPreActivity = false;
        private bool isFromLivingAreaQuery = false;
        /// <summary>
        /// Mirrors the loading state set by ResetTitleView. The list and query buttons use it to
        /// schedule a redraw on return.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// Set when the user leaves while a request is in flight. The next OnStart then redraws
        /// markers from whatever list has arrived.
        /// </summary>
        private bool isOnResumeRefresh = false;

        // default location by address
        private const string Default_Address = "範例市範例區範例路1號";
        /// <summary>
        /// Used to request and remove GPS updates for this activity. RemoveUpdates in OnStop and
        /// OnLocationChanged needs this same instance.
        /// </summary>
        private LocationManager mLocationManager;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_las_map);
            
            // Missing extras fall back to a location search for sale listings.
            mQueryName = this.Intent.GetStringExtra("query_name") ?? Consts.COND_BY_LOCATION;
            mQueryType = this.Intent.GetStringExtra("query_type") ?? "sale";
            isBackToPreActivity = this.Intent.GetBooleanExtra("isBackToPreActivity", false);
            // The living-area flag forces back-button mode below. The flags must be set before
            // InitNavigationBarItems and InitMenuDrawer, since both read isBackToPreActivity.
            isFromLivingAreaQuery = this.Intent.GetBooleanExtra("isFromLivingAreaQuery", false);
            // update 從生活圈過來
            if (isFromLivingAreaQuery)
            {
                isBackToPreActivity = true;
            }
            
            mLocationManager = (LocationManager)GetSystemService(Context.LocationService);
            
            // The navigation bar needs the query name and type from above for its title text.
            InitNavigationBarItems();
            InitMenuDrawer();
            
            // The condition must be loaded here, before OnStart reads county and region from it
            // and before any request is built from it.
            LoadDefaultCondition(mQueryType);

            mTextViewCounty = FindViewById<TextView>(Resource.Id.tv_county);
            mTextViewRegion = FindViewById<TextView>(Resource.Id.tv_region);
            mAreaView = FindViewById(Resource.Id.AreaView);
            // The county and region bar is shown only for region searches.
            mAreaView.Visibility = mQueryName == Consts.COND_BY_REGION ? ViewStates.Visible : ViewStates.Gone;

            mListView01 = FindViewById<ListView>(Resource.Id.listView01);
            mListView02 = FindViewById<ListView>(Resource.Id.listView02);
            mListView03 = FindViewById<ListView>(Resource.Id.listView03);
            // Both house list views share one adapter. OnListItemClick can then read the tapped
            // row from mAdapter01 whichever view raised it: list 01 for a single house, list 02
            // for several.
            mAdapter01 = new ASMapHouseAdapter(this, null);
            mListView01.Adapter = mAdapter01;
            mListView01.ItemClick += OnListItemClick;
            mListView02.Adapter = mAdapter01;
            mListView02.ItemClick += OnListItemClick;
            // The transaction list gets no click handler, so price rows do not open a detail page.
            mAdapter02 = new ASMapTransactionAdapter(this, null);
            mListView03.Adapter = mAdapter02;

            ((MainApplication)Application).requestPermissions(this);
            // The page-view report is sent only if phone-state permission is already granted.
            // Otherwise OnRequestPermissionsResult sends the same report once the user grants it.
            if (((MainApplication)Application).checkSelfPermission(Android.Manifest.Permission.ReadPhoneState)) {
                BigData bigdata = new BigData(Consts.kBdLogType_PageView,"");
                bigdata.prev_page = this.Intent.GetStringExtra("prev_page");
                bigdata.now_page = this.Intent.GetStringExtra("now_page");
                ((MainApplication)Application).ReportBigData(bigdata);
            }
        }
        
        protected override void OnStart()
        {
            base.OnStart();

            // Stores every list that arrives, whatever its tag. The tag message below decides
            // whether the map is redrawn from it.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK, delegate(ASRequestManager arg1, List<ASHb> list) {
                mTotalList = list;
            });

            // A reply with an outdated tag is dropped. For example, after two quick requests
            // mRequestTag is 2, so a reply tagged 1 changes nothing on screen. Region searches
            // first center the camera on the last result, then group and draw.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, int>(this, Consts.N_GET_HOUSES_REQUEST_TAG, delegate(ASRequestManager arg1, int tag) {
                if (tag != mRequestTag) return;
                if (mQueryName == Consts.COND_BY_LOCATION) {
                    RefreshAnnotations();
                } else if (mQueryName == Consts.COND_BY_REGION) {
                    MoveToCountyRegion2();
                    RefreshAnnotations();
                }
                // The empty-result alert is checked after the redraw, so it still shows for a
                // matching tag with no houses.
                if (mTotalList.Count == 0) {
                    ((MainApplication)Application).ShowInfoAlert(this, "搜尋到0物件");
                }
            });
            
            // Both failure messages only end the loading state and restore the title; the old
            // markers stay on the map.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager> (this, Consts.N_GET_HOUSES_FAILED, delegate(ASRequestManager arg1) {
                ResetTitleView(false);
            });
            
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager> (this, Consts.N_ADDR_TO_COORD_FAILED, delegate(ASRequestManager arg1) {
                ResetTitleView(false);
            });

            // The county and region labels are refreshed on every start, because the query page
            // may have changed the shared condition.
            mTextViewCounty.Text = ASRequestManager.Instance().mCondition.county;
            mTextViewRegion.Text = GetCurrentRegion(ASRequestManager.Instance().mCondition);

            if (mIsFirst)
            {
                mIsFirst = false;
                // SetUpMap returns early when permission is missing or mMap is already set. Later
                // starts therefore only get a map if none was obtained before.
                SetUpMap();
            }
            else
            {
                if (mQueryName == Consts.COND_BY_LOCATION) {
                    // setup and query
                    SetUpMap();
                }
            }
            
            // Redraws from whatever list arrived while the user was away. This does not send a new
            // request.
            if (isOnResumeRefresh) {
                isOnResumeRefresh = false;
                // query and update
                RefreshAnnotations();
            }
            
            if (isFromLivingAreaQuery) {
                ((MainApplication)Application).ReportGoogleAnalyticsScreen("LifeCircleMap", "ASMapActivity");
            } else if (mQueryType == "sale") {
                ((MainApplication)Application).ReportGoogleAnalyticsScreen("BuySearchMap", "ASMapActivity");
            } else if (mQueryType == "price") {
                ((MainApplication)Application).ReportGoogleAnalyticsScreen("RegPriceMap", "ASMapActivity");
            }
            
        }
        
        protected override void OnResume()
        {
            base.OnResume();

        }
        
        protected override void OnPause()
        {
            base.OnPause();
            // Leaving the screen ends the loading state and re-enables the buttons, even if a
            // request is still pending.
            ResetTitleView(false);
        }
        
        protected override void OnStop()
        {
            base.OnStop();
            
            // Pairs with the subscriptions in OnStart, so no message reaches a stopped activity
            // and each start does not add a second handler.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, int>(this, Consts.N_GET_HOUSES_REQUEST_TAG);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_ADDR_TO_COORD_FAILED);
            
            HideAllListViews();
            
            // Stops any GPS updates started in OnMapReady, so a fix arriving later cannot move a
            // hidden map.
            mLocationManager.RemoveUpdates(this);
        }
        
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an OK result from the query page is handled. A new request is sent only when
            // that page sets the isQuery extra.
            if (resultCode == Result.Ok && requestCode == REQUEST_CODE_FROM_QUERY) {
                isOnResumeRefresh = false;
                bool isQuery = data.GetBooleanExtra("isQuery", false);
                if (isQuery) {
                    CallHbRequest();
                }
            }
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e) 
        { 
            // Back goes through BackHomePage so the caller receives a result intent. Returning
            // false means the key is not treated as handled here.
            if (keyCode == Keycode.Back) { 
                BackHomePage(false);
                return false;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
        }
        
        private void BackHomePage(bool isQuery)
        {
            // The caller gets isBackHome from isBackToPreActivity and isQuery from the argument.
            // The query button in living-area mode passes true so the previous screen runs the
            // query.
            Intent i = new Intent();
            i.PutExtra("isBackHome", isBackToPreActivity);
            i.PutExtra("isQuery", isQuery);
            SetResult(Result.Ok, i);
            Finish();
            OverridePendingTransition(Resource.Animation.stay, Resource.Animation.left_to_right);
        }
        
        private void GoQueryPage(bool isFirstQuery)
        {
            // Passes the page names, search mode and current coordinates to the query page. The
            // reply arrives in OnActivityResult under REQUEST_CODE_FROM_QUERY.
            Intent i = new Intent(this, typeof(ASQueryActivity));
            i.PutExtra("prev_page", this.Intent.GetStringExtra("prev_page"));
            i.PutExtra("now_page", this.Intent.GetStringExtra("now_page"));
            i.PutExtra("query_name", mQueryName);
            i.PutExtra("query_type", mQueryType);
            i.PutExtra("latitude", ASRequestManager.Instance().mCondition.latitude);
            i.PutExtra("longitude", ASRequestManager.Instance().mCondition.longitude);
            i.PutExtra("isFirstQuery", isFirstQuery);
            StartActivityForResult(i, REQUEST_CODE_FROM_QUERY);
            OverridePendingTransition(Resource.Animation.right_to_left, Resource.Animation.stay);
        }
        
        /// <summary>
        /// Builds the region label. In sale mode outside living-area search: with rows A on, B off
        /// and C on, the loop sets "A" and then appends " ..." at C and stops. With only A on it
        /// gives "A"; with no row on it gives the first title plus " ...". With no rows it gives
        /// the region plus " ...". Every other case returns the region unchanged.
        /// </summary>
        private string GetCurrentRegion(ASCondition cond)
        {
            string result = "";
            string type = cond.transactionType;
    
            if (type == "sale" && !isFromLivingAreaQuery) {
                List<ASCheckboxData> list = cond.regionDataArray;
                if (list != null && list.Count > 0) {
                    bool anyItemOn = false;
                    foreach (ASCheckboxData row in list) {
                        if (row.isOn) {
                            if (result.Equals("")) {
                                result = row.title;
                            } else {
                                result += " ...";
                                break;
                            }
                            // Set once any row is on.
                            anyItemOn = true;
                        }
                    }
                    
                    if (!anyItemOn) {
                        result = list[0].title + " ...";
                    }
                } else {
                    result = cond.region + " ...";
                }
            } else {
                result = cond.region;
            }
            
            return result;
        }
        
        /// <summary>
        /// Location searches and region price searches send a request right away. Region sale
        /// searches go through DoTransRequest, which first moves the camera to the county. Any
        /// other combination sends nothing.
        /// </summary>
        private void CallHbRequest()
        {
            if (mQueryName == Consts.COND_BY_LOCATION) {
                DoRequst();
            } else if (mQueryName == Consts.COND_BY_REGION) {
                ASCondition cond = ASRequestManager.Instance().mCondition;
                if (cond.transactionType == "sale") {
                    DoTransRequest();
                } else if (cond.transactionType == "price") {
                    DoRequst();
                }
            }
        }
        
        private void InitNavigationBarItems()
        {
            View navigation_bar = FindViewById(Resource.Id.navigation_bar);
            navigation_bar.Visibility = ViewStates.Visible;
            mTitleView = FindViewById<TextView>(Resource.Id.titleView);
            mBtnMenu = FindViewById<ImageButton>(Resource.Id.btn_menu);
            mBtnBack = FindViewById<ImageButton>(Resource.Id.btn_back2);
            // Back mode hides the menu button and wires btn_back2 instead.
            if (isBackToPreActivity) {
                mBtnMenu.Visibility = ViewStates.Gone;
                mBtnBack.Visibility = ViewStates.Visible;
                mBtnBack.Click += OnClickListener;
            } else {
                mBtnMenu.Visibility = ViewStates.Visible;
                mBtnBack.Visibility = ViewStates.Gone;
                mBtnMenu.Click += OnClickListener;
            }
            
            ImageButton btnShare = FindViewById<ImageButton>(Resource.Id.btn_share);
            btnShare.Visibility = ViewStates.Gone;
            
            mBtnList = FindViewById<ImageButton>(Resource.Id.btn_list);
            mBtnList.Click += OnClickListener;
            mBtnQuery = FindViewById<ImageButton>(Resource.Id.btn_query_side);
            mBtnQuery.Click += OnClickListener;
            
            // Living-area mode shows the footer bar and moves mBtnBack to the footer's btn_back.
            // From here on ResetTitleView enables and disables that footer button rather than
            // btn_back2.
            if (isFromLivingAreaQuery) {
                View footer_bar = FindViewById(Resource.Id.footer_bar);
                footer_bar.Visibility = ViewStates.Visible;
                mBtnClear = FindViewById<Button>(Resource.Id.btn_clear);
                mBtnClear.Visibility = ViewStates.Gone;
                mBtnBack = FindViewById<ImageButton>(Resource.Id.btn_back);
                mBtnBack.Click += OnClickListener;
                mBtnMenu.Visibility = ViewStates.Gone;
                mBtnBack.Visibility = ViewStates.Visible;
            }
            
            // Sets the idle title for the current mode and enables the buttons.
            ResetTitleView(false);
        }
        
        /// <summary>
        /// While loading, the title reads as loading and every navigation button is disabled.
        /// Passing false picks a title from the mode pair and re-enables them. A mode pair that
        /// matches no branch leaves the old title in place.
        /// </summary>
        private void ResetTitleView(bool is_loading)
        {
            isLoading = is_loading;
            if (is_loading) {
                mTitleView.Text = "讀取中...";
                mBtnMenu.Enabled = false;
                if (mBtnBack != null) {
                    mBtnBack.Enabled = false;
                }
                mBtnList.Enabled = false;
                mBtnQuery.Enabled = false;
                if (mBtnClear != null) {
                    mBtnClear.Enabled = false;
                }
            } else {
                if (isFromLivingAreaQuery) {
                    mTitleView.Text = "生活圈搜尋";
                } else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "sale") {
                    mTitleView.Text = "地圖搜尋";
                } else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "sale") {
                    mTitleView.Text = "買屋搜尋";
                } else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "price") {
                    mTitleView.Text = "所在地行情";
                } else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "price") {
                    mTitleView.Text = "區域行情";
                }
                mBtnMenu.Enabled = true;
                if (mBtnBack != null) {
                    mBtnBack.Enabled = true;
                }
                mBtnList.Enabled = true;
                mBtnQuery.Enabled = true;
                if (mBtnClear != null) {
                    mBtnClear.Enabled = true;
                }
            }
        }
        
        private void OnClickListener(object sender, System.EventArgs e)
        {
            try {
                var button = sender as Android.Views.View;
                // Any exception while handling a click is only logged, so a failing branch leaves
                // the screen as it was.
                switch (button.Id)
                {
                case Resource.Id.btn_menu:
                    bool open = mDrawer.IsDrawerOpen(mMenuView);
                    if (open) {
                        mDrawer.CloseDrawer(mMenuView);
                    } else {
                        mDrawer.OpenDrawer(mMenuView);
                        ((MainApplication)Application).ReportGoogleAnalyticsScreen("SideNavbar", "DrawerLayout");
                    }
                    break;
                case Resource.Id.btn_list:
                    // If a request is still running, the redraw is deferred to the next OnStart,
                    // and the loading state is cleared before leaving.
                    if (isLoading) {
                        isOnResumeRefresh = true;
                    }
                    ResetTitleView(false);
                    // The same list-icon event is sent with a label naming the current mode, then
                    // the activity closes without setting a result.
                    string action = "td_app_search_list_icon";
                    string model_controller_name = "entrance";
                    if (isFromLivingAreaQuery) {
                        ((MainApplication)Application).ReportGoogleAnalyticsEvent(action, model_controller_name, "生活圈搜尋");
                    } else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "sale") {
                        ((MainApplication)Application).ReportGoogleAnalyticsEvent(action, model_controller_name, "地圖搜尋");
                    } else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "sale") {
                        ((MainApplication)Application).ReportGoogleAnalyticsEvent(action, model_controller_name, "買屋搜尋");
                    } else if (mQueryName == Consts.COND_BY_LOCATION && mQueryType == "price") {
                        ((MainApplication)Application).ReportGoogleAnalyticsEvent(action, model_controller_name, "所在地行情");
                    } else if (mQueryName == Consts.COND_BY_REGION && mQueryType == "price") {
                        ((MainApplication)Application).ReportGoogleAnalyticsEvent(action, model_controller_name, "區域行情");
                    }
                    Finish();
                    OverridePendingTransition(Resource.Animation.stay, Resource.Animation.left_to_right);
                    break;
                case Resource.Id.btn_back:
                case Resource.Id.btn_back2:
                    BackHomePage(false);
                    break;
                case Resource.Id.btn_query_side:
                    // In living-area mode the query button goes back to the previous screen with
                    // isQuery set, instead of opening the query page.
                    if (isLoading) {
                        isOnResumeRefresh = true;
                    }
                    ResetTitleView(false);
                    if (isFromLivingAreaQuery) {
                        BackHomePage(true);
                    } else {
                        GoQueryPage(false);
                    }
                    break;
                }
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void InitMenuDrawer()
        {
            mDrawer = FindViewById<DrawerLayout>(Resource.Id.drawer);
            mMenuView = FindViewById<RelativeLayout>(Resource.Id.drawer_menu);
            mMenuListView = FindViewById<ListView>(Resource.Id.menu_listview);
            mMenuListView.Adapter = new ASMenuAdapter(this);
            mMenuListView.ItemClick += OnMenuItemClick;
            // In back-button mode the drawer cannot be opened by a swipe.
            if (isBackToPreActivity) {
                mDrawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            }
            
            
        }
        
        private void OnMenuItemClick(object sender, AdapterView.ItemClickEventArgs e) 
        {
            System.Console.WriteLine("position = {0}", e.Position);
            int position = e.Position;
            int index_current = ((MainApplication)Application).CurPageIndex;
            // Tapping the entry for the current page only closes the drawer. Any other entry is
            // handled by the application.
            if (position == index_current) {
                mDrawer.CloseDrawer(mMenuView);
                return;
            }
            ((MainApplication)Application).OnMenuItemClick(this, position);
        }
        
        private void SetUpMap()
        {
            try {
            
                // Without fine-location permission nothing happens here. The permission callback
                // calls this again once access is granted.
                if (!((MainApplication)Application).checkSelfPermission(Android.Manifest.Permission.AccessFineLocation)) {
                    return;
                }
                
                if (mMap == null) {
                    // The flag is cleared before the async map request, so the first camera event
                    // of the new map is skipped in OnCameraChanged.
                    mIsMapReady = false;
                    ((MapFragment)FragmentManager.FindFragmentById(Resource.Id.map))
                        .GetMapAsync(this);
                }
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
            
        }
        
        public void OnMapReady(GoogleMap map)
        {
            Console.WriteLine("OnMapReady");

            // Handlers are attached only here, once per map object. The camera handler drives both
            // marker redraws and drag reloads.
            mMap = map;
            
            mMap.MapType = GoogleMap.MapTypeNormal;
            mMap.InfoWindowClick += OnInfoWindowClick;
            mMap.CameraChange += OnCameraChanged;
            mMap.MarkerClick += OnMarkerClicked;
            mMap.MapClick += OnMapClick;

            try {
                if (mQueryName == Consts.COND_BY_LOCATION) {
                    // A location search uses the last known fix if there is one. Otherwise it
                    // geocodes the default address and records a fixed county and district pair
                    // for the user.
                    Android.Locations.Location location = GetCurrentLocation();
                    if (location == null) {
                        LocateByAddress(Default_Address);
                        // update => 輸入地址，設定統計資料
                        string player_id = ((MainApplication)Application).LoadOneSignalPlayerId();
                        ((MainApplication)Application).DoSetUserQueryRequest(player_id, "台北市", "大安區");
                    } else {
                        LatLng latlng = new LatLng(location.Latitude, location.Longitude);
                        MapMoveAndRequest(latlng);
                    }

                    // Removing updates first keeps the listener from being registered twice. GPS
                    // updates are then requested with a 2000 ms minimum interval and zero minimum
                    // distance, and OnLocationChanged takes a single fix and stops them.
                    mLocationManager.RemoveUpdates(this);
                    mLocationManager.RequestLocationUpdates(LocationManager.GpsProvider, 2000, 0, this);
                } else if (mQueryName == Consts.COND_BY_REGION) {
                    // A region search skips location and centers on the chosen county.
                    DoTransRequest();
                }
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void LocateByAddress(string address)
        {
            // The geocoder call runs on a new thread so the lookup is kept off the UI thread. Only
            // the first match is used, and the map work is posted back with RunOnUiThread because
            // map calls belong on the UI thread.
            new Thread(async () => {
                try {
                    Geocoder gc = new Geocoder(this, Java.Util.Locale.TraditionalChinese);
                    IList<Android.Locations.Address> addresses = await gc.GetFromLocationNameAsync(address, 1);
                    
                    // With no match, or when the geocoder fails (no service or network), nothing
                    // happens, and the map stays where it was with no request sent.
                    if (addresses.Count > 0) {
                        Android.Locations.Address addr = addresses[0];
                        LatLng latlng = new LatLng(addr.Latitude, addr.Longitude);
                        this.RunOnUiThread (() => {
                            MapMoveAndRequest(latlng);
                        });
                    }
                } catch (System.Exception ex) {
                    Console.WriteLine(ex);
                }
            }).Start();
        }
        
        /// <summary>
        /// Moves the camera at the current zoom, writes the point into the shared condition as
        /// strings, then sends a request. The new condition must be set before DoRequst reads it.
        /// </summary>
        private void MapMoveAndRequest(LatLng latlng)
        {
            mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlng,mZoomLevel));
            ASRequestManager.Instance().mCondition.latitude = latlng.Latitude.ToString();
            ASRequestManager.Instance().mCondition.longitude = latlng.Longitude.ToString();
            DoRequst();
            ((MainApplication)Application).SetUserQueryFromLocation(latlng, true);
        }
        
        /// <summary>
        /// Does not increment mRequestTag. It relies on DoTransRequest having done so just before,
        /// so the reply matches the current tag. The branches match DoRequst's choice of request
        /// for each transaction type.
        /// </summary>
        private void MapMoveAndTransRequest(LatLng latlng, ASCondition cond)
        {
            mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlng,mZoomLevel));
            if (cond.transactionType == "sale") {
                ASRequestManager.Instance().mCondition.latitude = latlng.Latitude.ToString();
                ASRequestManager.Instance().mCondition.longitude = latlng.Longitude.ToString();
                ASRequestManager.Instance().DoHbHouseRequest(mRequestTag,isFromLivingAreaQuery,false);
            } else if (cond.transactionType == "price") {
                ASRequestManager.Instance().mCondition.latitude = latlng.Latitude.ToString();
                ASRequestManager.Instance().mCondition.longitude = latlng.Longitude.ToString();
                if (cond.name == Consts.COND_BY_LOCATION) {
                    ASRequestManager.Instance().DoTransactedRequest(mRequestTag);
                } else {
                    ASRequestManager.Instance().DoHbHouseRequest(mRequestTag,true,false);
                }
            }
        }
        
        /// <summary>
        /// Draws a circle with a 500 metre radius and a 4 pixel outline around the point. Errors
        /// are only logged.
        /// </summary>
        public void DrawCircle(LatLng latlong)
        {
            try {
                CircleOptions circleOptions = new CircleOptions();
                circleOptions.InvokeCenter(latlong);
                circleOptions.InvokeRadius(500);
                circleOptions.InvokeStrokeWidth(4);
                mMap.AddCircle(circleOptions);
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        public List<ASHbGroup> GetGroups()
        {
            return mGroups;
        }
        
        /// <summary>
        /// Enters the loading state and bumps the tag before sending. Sale sends a house request.
        /// Price sends a transaction request for location searches and a house request with its
        /// first flag set otherwise. If sending throws, the loading state is cleared so the buttons
        /// come back.
        /// </summary>
        public void DoRequst()
        {
            try {
                ResetTitleView(true);
                System.GC.Collect();
                mRequestTag ++;
                
                ASCondition cond = ASRequestManager.Instance().mCondition;
                if (cond.transactionType == "sale") {
                    ASRequestManager.Instance().DoHbHouseRequest(mRequestTag,isFromLivingAreaQuery,false);
                } else if (cond.transactionType == "price") {
                    if (cond.name == Consts.COND_BY_LOCATION) {
                        ASRequestManager.Instance().DoTransactedRequest(mRequestTag);
                    } else {
                        ASRequestManager.Instance().DoHbHouseRequest(mRequestTag,true,false);
                    }
                }
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
                ResetTitleView(false);
            }
        }
        
        /// <summary>
        /// Bumps the tag and enters the loading state, then, on the UI thread, maps the condition's
        /// county name to a fixed coordinate pair and calls MapMoveAndTransRequest with it. A
        /// location-type condition, or a county not in the list, leaves lat and lon at 0, so no
        /// request is sent and the loading state is cleared.
        /// </summary>
        public void DoTransRequest()
        {
            try {
                ResetTitleView(true);
                System.GC.Collect();
                mRequestTag ++;
                
                ASCondition cond = ASRequestManager.Instance().mCondition;
                // The lambda captures this condition object, so it uses the county in force when
                // the request was started.
                this.RunOnUiThread (() => {
                    if (cond.name == Consts.COND_BY_LOCATION) {
                        ResetTitleView(false);
                    } else {
                        string county = cond.county;
                        double lat = 0;
                        double lon = 0;
                        if (county == "台北市") {
                            lat = 25.090810; lon = 121.559800;
                        } else if (county == "新北市") {
                            lat = 24.915710; lon = 121.673900;
                        } else if (county == "基隆市") {
                            lat = 25.108980; lon = 121.708100;
                        } else if (county == "宜蘭縣") {
                            lat = 24.692950; lon = 121.719500;
                        } else if (county == "桃園市") {
                            lat = 24.937590; lon = 121.216800;
                        } else if (county == "新竹市") {
                            lat = 24.803950; lon = 120.964700;
                        } else if (county == "新竹縣") {
                            lat = 24.703280; lon = 121.125200;
                        } else if (county == "苗栗縣") {
                            lat = 24.489270; lon = 120.941700;
                        } else if (county == "台中市") {
                            lat = 24.23321; lon = 120.941700;
                        } else if (county == "南投縣") {
                            lat = 23.838760; lon = 120.987600;
                        } else if (county == "彰化縣") {
                            lat = 23.992970; lon = 120.481800;
                        } else if (county == "雲林縣") {
                            lat = 23.755850; lon = 120.389700;
                        } else if (county == "嘉義市") {
                            lat = 23.475450; lon = 120.447300;
                        } else if (county == "嘉義縣") {
                            lat = 23.458890; lon = 120.574000;
                        } else if (county == "台南市") {
                            lat = 23.14170; lon = 120.2513;
                        } else if (county == "高雄市") {
                            lat = 23.010870; lon = 120.666000;
                        } else if (county == "屏東縣") {
                            lat = 22.549510; lon = 120.620000;
                        } else if (county == "台東縣") {
                            lat = 22.984610; lon = 120.987600;
                        } else if (county == "花蓮縣") {
                            lat = 23.75690; lon = 121.354200;
                        } else if (county == "澎湖縣") {
                            lat = 23.565480; lon = 119.615100;
                        } else if (county == "金門縣") {
                            lat = 24.43679; lon = 118.318600;
                        }
                        // Both values must be positive. Zero is the marker for an unmatched
                        // county.
                        if (lat > 0 && lon > 0) {
                            LatLng latlng = new LatLng(lat, lon);
                            MapMoveAndTransRequest(latlng, cond);
                        } else {
                            ResetTitleView(false);
                        }
                    }
                });
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
                ResetTitleView(false);
            }
        }
        
        private void LoadDefaultCondition(string type)
        {
            try {
                // Replaces the shared condition on the request manager, so every later request
                // from any screen uses what is loaded here. If loading throws, the previous
                // condition stays.
                ASCondition cond = ((MainApplication)Application).LoadCondition(mQueryName,type,isFromLivingAreaQuery);
                ASRequestManager.Instance().mCondition = cond;
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// Tries the GPS provider's last fix, then the network provider's. It returns null if
        /// neither has one or the lookup throws, and OnMapReady then geocodes the default address.
        /// </summary>
        private Android.Locations.Location GetCurrentLocation()
        {
            try {
                LocationManager locationManager = (LocationManager)GetSystemService(Context.LocationService);
                
                Android.Locations.Location result = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                if (result != null) {
                    return result;
                }
                
                Criteria criteria = new Criteria();
                criteria.Accuracy = Accuracy.Fine;
                result = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);

                return result;
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
                return null;
            }
        }
        
        /// <summary>
        /// Centers the camera on the mean marker position. For example, markers at (25.0, 121.0)
        /// and (25.2, 121.4) give (25.1, 121.2). It does nothing when no markers exist.
        /// </summary>
        private void MoveToCountyRegion()
        {
            try {
                double lat = 0;
                double lon = 0;
                int count = mMarkers.Count;
                if (count == 0) {
                    return;
                }
                foreach (Marker marker in mMarkers) {
                    lat += marker.Position.Latitude;
                    lon += marker.Position.Longitude;
                }
                lat /= count;
                lon /= count;
                LatLng center = new LatLng(lat, lon);
                
                mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(center, mZoomLevel));
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// Centers on the last item of the result list, not on an average. The catch covers
        /// coordinates that fail to convert.
        /// </summary>
        private void MoveToCountyRegion2()
        {
            try {
                double lat = 0;
                double lon = 0;
                int count = mTotalList.Count;
                if (count == 0) {
                    return;
                }
                ASHb item = mTotalList.Last();
                lat = Convert.ToDouble(item.latitude);
                lon = Convert.ToDouble(item.longitude);
                LatLng center = new LatLng(lat, lon);
                
                mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(center, mZoomLevel));
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            try {
                Marker marker = e.Marker;
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// Empties the map and the marker list together, so mMarkers matches what is on screen.
        /// </summary>
        private void Clear()
        {
            try {
                mMap.Clear();
                mMarkers.Clear();

            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void RefreshAnnotations()
        {
            try {
                // Clearing empties the old list object before it is replaced. Any caller still
                // holding the list from GetGroups then sees it empty.
                mGroups.Clear();
                mGroups = Group();

                // Old markers are removed only after the new groups are computed, because Group()
                // reads the map's current projection.
                Clear();
                
                // The counter becomes each marker's title, so a tap maps back to mGroups by
                // position. Shop groups come first, so they take the lowest indices.
                int i = 0;
                foreach (ASHbGroup group in mGroups) {
                    Bitmap bitmap = CreateBitmap(group);
                    Console.WriteLine("bitmap[{0}] = ({1}, {2})", i, bitmap.Width, bitmap.Height);

                    LatLng latlng = new LatLng(group.position.Latitude, group.position.Longitude);

                    MarkerOptions markerOpt = new MarkerOptions();
                    // The anchor at the bottom centre makes the marker image point at its
                    // coordinate.
                    markerOpt.Anchor(0.5f, 1);
                    markerOpt.SetPosition(latlng);
                    markerOpt.SetTitle(i.ToString());
                    markerOpt.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmap));
                    
                    Marker marker = mMap.AddMarker(markerOpt);
                    mMarkers.Add(marker);
                    
                    if (bitmap != null) {
                        bitmap.Recycle();
                    }
                    
                    i++;
                }
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }

            // Any redraw ends the loading state, whether it was triggered by a reply, a zoom or a
            // return to the screen.
            ResetTitleView(false);
        }
        
        /// <summary>
        /// Inflates the overlay layout and shows one of its three parts: the store part for shop
        /// groups, price and floor space for one item, or the item count for several. It then
        /// renders the view into a bitmap. It returns null for an empty group or on any error.
        /// </summary>
        private Bitmap CreateBitmap(ASHbGroup group)
        {
            try {
                LayoutInflater inflater = GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
                View view = inflater.Inflate(Resource.Layout.maps_overlay, null);
                View layout_single = view.FindViewById(Resource.Id.layout_single);
                View layout_multiple = view.FindViewById(Resource.Id.layout_multiple);
                View layout_store = view.FindViewById(Resource.Id.layout_store);

                if (group.type == Consts.GROUP_BY_HBSHOP) {
                    layout_single.Visibility = ViewStates.Gone;
                    layout_multiple.Visibility = ViewStates.Gone;
                    layout_store.Visibility = ViewStates.Visible;
                } else {
                    int count = group.groups.Count;
                    if (count == 0) { 	// 防呆
                        return null;
                    } else if (count == 1) {
                        layout_single.Visibility = ViewStates.Visible;
                        layout_multiple.Visibility = ViewStates.Gone;
                        layout_store.Visibility = ViewStates.Gone;
                        TextView tvSingle = (TextView)view.FindViewById(Resource.Id.text_view_single);
                        if (mQueryType == "sale") {
                            ASHbHouse item = group.groups.First() as ASHbHouse;
                            tvSingle.Text = item.totalPrice + "\n" + item.floorSpace;
                        } else if (mQueryType == "price") {
                            ASTransaction item = group.groups.First() as ASTransaction;
                            tvSingle.Text = item.price + "\n" + item.floorSpace;
                        }
                        
                    } else {
                        layout_single.Visibility = ViewStates.Gone;
                        layout_multiple.Visibility = ViewStates.Visible;
                        layout_store.Visibility = ViewStates.Gone;
                        TextView tvMultiple = (TextView)view.FindViewById(Resource.Id.text_view_multiple);
                        tvMultiple.Text = count.ToString();
                    }
                }
                
                // A measure spec of 0 means unspecified with size 0, so the view takes its content
                // size. Layout is then set to that size so Draw renders it.
                view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                int widthMeasureSpec = 0;
                int heightMeasureSpec = 0;
                view.Measure(widthMeasureSpec,heightMeasureSpec);
                view.Layout(0,0,view.MeasuredWidth,view.MeasuredHeight);
                Console.WriteLine("-view = ({0}, {1})", view.MeasuredWidth, view.MeasuredHeight);
                
                Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb4444);
                Console.WriteLine("-bitmap = ({0}, {1})", bitmap.Width, bitmap.Height);
                
                Canvas canvas = new Canvas (bitmap);
                view.Draw(canvas);

                return bitmap;
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
                return null;
            }
        }
        
        /// <summary>
        /// Clusters results by screen distance at the current zoom. Each pass takes the first
        /// remaining item as the seed, gathers every remaining item within 250 pixels of it (the
        /// seed included), stores the group with its centre, and removes the group's items. The
        /// loop ends when no items remain. An empty result list returns no groups, shops included.
        /// </summary>
        public List<ASHbGroup> Group()
        {
            List<ASHbGroup> result = new List<ASHbGroup>();
            if (mTotalList.Count == 0) {
                return result;
            }
            try {
                
                // When stores are enabled, each shop from the request manager becomes its own
                // group ahead of the result groups.
                if (ASRequestManager.Instance().mCondition.showStore) {
                    List<ASHb> list = ASRequestManager.Instance().GetShopList();
                    foreach (ASHbStore shop in list) {
                        ASHbGroup group = new ASHbGroup();
                        group.type = Consts.GROUP_BY_HBSHOP;
                        group.groups.Add(shop);
                        group.calculateCenter();
                        result.Add(group);
                    }
                }

                List<ASHb> temp = new List<ASHb>(mTotalList);
                while (temp.Count > 0) { // 最外層迴圈
                    
                    // 取第一比為起始點
                    ASHb item = temp[0];
                    // Items with an empty coordinate are dropped, not grouped. This is needed
                    // because the seed must be converted to a screen point.
                    if (item.latitude == "" || item.longitude == "") {
                        temp.RemoveAt(0);
                        continue;
                    }
                    
                    double lat = Convert.ToDouble(item.latitude);
                    double lon = Convert.ToDouble(item.longitude);
                    LatLng latlng = new LatLng(lat, lon);
                    
                    Android.Graphics.Point p = mMap.Projection.ToScreenLocation(latlng);
                    ASHbGroup group = new ASHbGroup();
                    
                    // 建立群組
                    string className = item.GetType().Name;
                    if (className == "ASHbHouse") {
                        group.type = Consts.GROUP_BY_SALE;
                    } else if (className == "ASTransaction") {
                        group.type = Consts.GROUP_BY_TRANSACTION;
                    }
                    // Distance is measured in screen pixels from the seed, not from the group
                    // centre. For example, a seed at (100,100) and an item at (250,300) give dx
                    // 150 and dy 200, so the length is exactly 250 and the item joins. An item
                    // whose coordinates fail to convert is skipped, and it seeds its own pass
                    // later.
                    foreach (ASHb source in temp) { // 加入重複與距離太近的 homes
                        try {
                            double lat2 = Convert.ToDouble(source.latitude);
                            double lon2 = Convert.ToDouble(source.longitude);
                            LatLng latlng2 = new LatLng(lat2, lon2);
                            Android.Graphics.Point p2 = mMap.Projection.ToScreenLocation (latlng2);
                            
                            int x = System.Math.Abs (p.X - p2.X);
                            int y = System.Math.Abs (p.Y - p2.Y);
                            double length = System.Math.Sqrt (x * x + y * y);
                            
                            if (length <= 250) {
                                group.groups.Add (source);
                            }
                        } catch (System.Exception ex) {
                            Console.WriteLine(ex);
                        }
                    }
                    
                    // 計算群組內物件的中心座標
                    if (group.groups.Count > 0) {
                        group.calculateCenter();
                        result.Add(group);
                    }
                    
                    // 移掉群組內的物件
                    temp = temp.Except(group.groups).ToList();

                } // end while
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }

            return result;
        }
        
        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e) 
        {
            try {
                ResetTitleView(false);
                int position = e.Position;
                // Both house lists share mAdapter01, so the position indexes its current list. The
                // whole list is stored on the application for the detail page, together with the
                // tapped index.
                List<ASHb> list = mAdapter01.GetList();
                ASHb item = list[position];
                ((MainApplication)Application).mHouseDetailSimilarArray = list;
                
                Intent i = new Intent(this, typeof(ASHouseDetailActivity));
                i.PutExtra("HouseID", item.uid);
                i.PutExtra("CurrentIndex", position);
                i.PutExtra("prev_page", this.Intent.GetStringExtra("now_page"));
                i.PutExtra("now_page", Consts.kBdScreenHouseDetail);
                this.StartActivity(i);
                OverridePendingTransition(Resource.Animation.right_to_left, Resource.Animation.stay);
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void OnCameraChanged(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            try {
                Console.WriteLine("OnCameraChanged = {0}", e.Position.Zoom);

                // Any camera movement closes the open list views.
                HideAllListViews();
                
                // The first event after a map setup is the initial camera move, so it is ignored.
                if (!mIsMapReady) {
                    mIsMapReady = true;
                    return;
                }
                

                float zoom = e.Position.Zoom;
                // Zoom levels are compared as strings. Any difference counts as a zoom and
                // regroups the markers at the new scale without a new request.
                if (zoom.ToString() != mZoomLevel.ToString()) {
                    // changeZoom
                    Console.WriteLine("=== Zoom Map ===");
                    mZoomLevel = zoom;
                    RefreshAnnotations();
                    
                } else {
                    // dragMap
                    Console.WriteLine("=== Drag Map ===");
                    // Drags reload data only in location searches. The distance is measured in
                    // pixels between the previous camera target and the new one.
                    if (mQueryName == Consts.COND_BY_LOCATION) { // 商圈搜尋才適用
                        Android.Graphics.Point p1 = mMap.Projection.ToScreenLocation(mCurrentLocation);
                        Android.Graphics.Point p2 = mMap.Projection.ToScreenLocation(e.Position.Target);
                        int x = System.Math.Abs(p1.X - p2.X);
                        int y = System.Math.Abs(p1.Y - p2.Y);
                        double diff = System.Math.Sqrt(x * x + y * y);
                        // The threshold is a tenth of the screen width. On a 1080-pixel-wide
                        // screen that is 108 pixels, so a 100-pixel drag is ignored and a
                        // 150-pixel drag sends a new request.
                        float sWidth = this.Resources.DisplayMetrics.WidthPixels * 0.1f;

                        Console.WriteLine("diff = {0}", diff);

                        // The reference point moves before the threshold test, so each drag is
                        // measured from the previous camera position, not from the last queried
                        // point.
                        mCurrentLocation = e.Position.Target;
                        
                        if (diff <= sWidth) {
                            return;
                        }
                        
                        Console.WriteLine("=== Reload Map ===");
                        
                        // The new centre is written into the shared condition before DoRequst
                        // builds the request from it.
                        ASRequestManager.Instance().mCondition.latitude = e.Position.Target.Latitude.ToString();
                        ASRequestManager.Instance().mCondition.longitude = e.Position.Target.Longitude.ToString();
                        DoRequst();
                        LatLng latlng = new LatLng(e.Position.Target.Latitude, e.Position.Target.Longitude);
                        ((MainApplication)Application).SetUserQueryFromLocation(latlng, false);
                    }
                }
                
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void OnMarkerClicked(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            try {
                Console.WriteLine("OnMarkerClicked = {0}", e.Marker.Title);
                // The title is the group's index in mGroups, set in RefreshAnnotations. A title
                // that does not parse throws into the catch below.
                int idx = Convert.ToInt32(e.Marker.Title);
                if (idx < 0) {
                    return;
                }
                ASHbGroup group = mGroups[idx];
                int count = group.groups.Count();
                // Tapping a shop marker opens no list.
                if (group.type == Consts.GROUP_BY_HBSHOP) { // 店鋪
                    
                } else {
                    if (mQueryType == "sale") {
                        if (count == 0) {
                            
                        } else if (count == 1) {
                            // For sale results, one house shows list 01 and several show list 02
                            // scrolled to the top. Both are filled through the shared adapter.
                            mListView01.Visibility = ViewStates.Visible;
                            mListView02.Visibility = ViewStates.Gone;
                        } else if (count > 1) {
                            mListView01.Visibility = ViewStates.Gone;
                            mListView02.Visibility = ViewStates.Visible;
                            mListView02.SmoothScrollToPosition(0);
                        }
                        mAdapter01.SetList(group.groups);
                        mAdapter01.NotifyDataSetChanged();
                    } else if (mQueryType == "price") {
                        // For price results, list 03 is always used, whatever the count.
                        mListView03.Visibility = ViewStates.Visible;
                        mListView03.SmoothScrollToPosition(0);
                        mAdapter02.SetList(group.groups);
                        mAdapter02.NotifyDataSetChanged();
                    }
                  
                    if (isFromLivingAreaQuery) {
                        ((MainApplication)Application).ReportGoogleAnalyticsScreen("LifeCircleMapList", "ASMapActivity");
                    } else if (mQueryType == "sale") {
                        ((MainApplication)Application).ReportGoogleAnalyticsScreen("BuySearchMapList", "ASMapActivity");
                    } else if (mQueryType == "price") {
                        ((MainApplication)Application).ReportGoogleAnalyticsScreen("RegPriceMapList", "ASMapActivity");
                    }
                }
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        private void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            HideAllListViews();
        }
        
        private void HideAllListViews()
        {
            try {
                mListView01.Visibility = ViewStates.Gone;
                mListView02.Visibility = ViewStates.Gone;
                mListView03.Visibility = ViewStates.Gone;
            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// The permission and result arrays are walked in parallel by index. A grant of fine
        /// location drops the current map and sets it up again. A grant of phone state sends the
        /// page-view report that OnCreate skipped.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            int index = 0;
            foreach (Permission res in grantResults) {
                if (res == Permission.Granted) {
                    if (permissions[index] == Android.Manifest.Permission.AccessFineLocation) {
                        mMap = null;
                        SetUpMap();
                    } else if (permissions[index] == Android.Manifest.Permission.ReadPhoneState) {
                        BigData bigdata = new BigData(Consts.kBdLogType_PageView,"");
                        bigdata.prev_page = this.Intent.GetStringExtra("prev_page");
                        bigdata.now_page = this.Intent.GetStringExtra("now_page");
                        ((MainApplication)Application).ReportBigData(bigdata);
                    }
                }
                index ++;
            }
        }
        
        /// <summary>
        /// Takes one fix: it moves the camera, sends a request for that point, then stops further
        /// updates. A fix arriving before OnMapReady throws on the null map and is only logged.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location) {
            try {
                
                mMap.MapType = GoogleMap.MapTypeNormal;
                
                LatLng latlng = new LatLng(location.Latitude, location.Longitude);
                MapMoveAndRequest(latlng);

                mLocationManager.RemoveUpdates(this);

            } catch (System.Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// The remaining listener callbacks only log the provider name.
        /// </summary>
        public void OnProviderDisabled(string provider) {
            Console.WriteLine(provider);
        }

        public void OnProviderEnabled(string provider) {
            Console.WriteLine(provider);
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras) {
            Console.WriteLine(provider);
        }
        
    }
}

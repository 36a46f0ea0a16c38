using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#if __ANDROID__
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AndroidX.ViewPager.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using MessagingCenter = Xamarin.Forms.MessagingCenter;
#endif

namespace pelrilor.Droid
{
#if __ANDROID__
    [Activity(Label = "ASHbStoreMapActivity", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ASHbStoreMapActivity : Activity, IOnMapReadyCallback
    {
        //property
        private GoogleMap mMap;
        private float mZoomLevel = 15;
        private ListView mListView01;
        private ListView mListView02;
        private ASHbStoreMapAdapter mAdapter01;
        public List<ASHb> mList = new List<ASHb>();
        public List<ASHb> mTotalList = new List<ASHb>();
        public List<ASHbGroup> mGroups = new List<ASHbGroup>();
        private List<Marker> mMarkers = new List<Marker>();
        private LatLng mCurrentLocation = new LatLng(0, 0);
        private bool mIsMapReady;
        private int mRequestTag;
        //control
        private TextView mTextViewTitle;
        private ImageButton mBtnBack;
        private Button mBtnClear;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.LoadingView);
            InitNavigationBarItems();

            mListView01 = this.FindViewById<ListView>(Resource.Id.listView1);
            mListView02 = this.FindViewById<ListView>(Resource.Id.listView2);
            mAdapter01 = new ASHbStoreMapAdapter(this);
            mListView01.Adapter = mAdapter01;
            mListView01.ItemClick += OnListItemClick;
            mListView02.Adapter = mAdapter01;
            mListView02.ItemClick += OnListItemClick;

            MainApplication mainApp = (MainApplication)Application;
            mainApp.requestPermissions(this);
            if (mainApp.checkSelfPermission(Android.Manifest.Permission.ReadPhoneState))
            {
                BigData bigData = new BigData(Consts.kBdLogType_PageView, "");
                bigData.prev_page = this.Intent.GetStringExtra("prev_page");
                bigData.now_page = this.Intent.GetStringExtra("now_page");
                mainApp.ReportBigData(bigData);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();

            MessagingCenter.Subscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HB_STORE, (sender, hbStoreList) =>
            {
                mTotalList = new List<ASHb>(hbStoreList);
                GeocodeMissingStoreLocations();

                if (mTotalList.Count == 0)
                {
                    MainApplication mainApp = (MainApplication)Application;
                    mainApp.ShowInfoAlert(this, "搜尋到0物件");
                }

                ResetTitleView(false);
            });

            MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED, (arg1) =>
            {
                ResetTitleView(false);
            });

            SetUpMap();
        }

        protected override void OnStop()
        {
            base.OnStop();

            MessagingCenter.Unsubscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HB_STORE);
            MessagingCenter.Unsubscribe<ASRequestManager>(this, Consts.N_GET_HOUSES_FAILED);
            HideAllListViews();
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                this.Finish();
                this.OverridePendingTransition(Resource.Animation.to_left_in, Resource.Animation.to_right_out);
                return false;
            }
            return base.OnKeyDown(keyCode, e);
        }

        private void InitNavigationBarItems()
        {
            LinearLayout navigationBar = (LinearLayout)this.FindViewById(Resource.Id.root1);
            navigationBar.Visibility = ViewStates.Visible;

            mTextViewTitle = (TextView)this.FindViewById(Resource.Id.textView01);
            ResetTitleView(false);

            mBtnBack = this.FindViewById<ImageButton>(Resource.Id.btnBack);
            mBtnBack.Click += OnClickListener;

            mBtnClear = this.FindViewById<Button>(Resource.Id.btnClear);
            mBtnClear.Visibility = ViewStates.Gone;
        }

        private void ResetTitleView(bool isLoading)
        {
            this.RunOnUiThread(() =>
            {
                if (isLoading)
                {
                    mTextViewTitle.Text = "讀取中...";
                    if (mBtnBack != null)
                    {
                        mBtnBack.Enabled = false;
                    }
                    if (mBtnClear != null)
                    {
                        mBtnClear.Enabled = false;
                    }
                }
                else
                {
                    mTextViewTitle.Text = "附近加盟店";
                    if (mBtnBack != null)
                    {
                        mBtnBack.Enabled = true;
                    }
                    if (mBtnClear != null)
                    {
                        mBtnClear.Enabled = true;
                    }
                }
            });
        }

        private void OnClickListener(object sender, EventArgs e)
        {
            try
            {
                View v = sender as View;
                switch (v.Id)
                {
                    //--- navigation bar ---
                    case Resource.Id.btnBack:
                        this.Finish();
                        this.OverridePendingTransition(Resource.Animation.to_left_in, Resource.Animation.to_right_out);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void SetUpMap()
        {
            try
            {
                if (mMap == null)
                {
                    var mapFrag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.map);
                    mapFrag.GetMapAsync(this);
                }
                else
                {
                    ResetTitleView(true);

                    {
                        ASCondition condition = ASRequestManager.Instance().mCondition;
                        MainApplication mainApp = (MainApplication)Application;
                        mainApp.DoGetHbStoreRequest(Convert.ToDouble(condition.latitude), Convert.ToDouble(condition.longitude));
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ResetTitleView(false);
            }
        }

        public void OnMapReady(GoogleMap map)
        {
            try
            {
                ResetTitleView(true);
                Console.WriteLine("OnMapReady");

                mMap = map;
                mMap.MapType = GoogleMap.MapTypeNormal;
                mMap.InfoWindowClick += OnInfoWindowClick;
                mMap.CameraChange += OnCameraChanged;
                mMap.MarkerClick += OnMarkerClicked;
                mMap.MapClick += OnMapClick;
                Location location = GetCurrentLocation();
                if (location == null)
                {
                    Thread commonThread = new Thread(async () =>
                    {
                        Geocoder geocoder = new Geocoder(this, Java.Util.Locale.TraditionalChinese);
                        IList<Address> list = await geocoder.GetFromLocationNameAsync("新竹市東區示範路一段1號", 1);
                        if (list.Count > 0)
                        {
                            Address addr = list[0];
                            LatLng latlng = new LatLng(addr.Latitude, addr.Longitude);
                            this.RunOnUiThread(() =>
                            {
                                MapMoveAndHbStoreRequest(latlng);
                            });
                        }
                    });
                    commonThread.Start();
                }
                else
                {
                    LatLng latlng = new LatLng(location.Latitude, location.Longitude);
                    MapMoveAndHbStoreRequest(latlng);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ResetTitleView(false);
            }
        }

        private void MapMoveAndHbStoreRequest(LatLng latlng)
        {
            ResetTitleView(true);
            mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlng, mZoomLevel));
            mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlng, mZoomLevel));
            ASRequestManager.Instance().mCondition.latitude = latlng.Latitude.ToString();
            ASRequestManager.Instance().mCondition.longitude = latlng.Longitude.ToString();
            MainApplication mainApp = (MainApplication)Application;
            mainApp.DoGetHbStoreRequest(latlng.Latitude, latlng.Longitude);
        }

        public List<ASHbGroup> GetGroups()
        {
            return mGroups;
        }

        public void DoRequst()
        {
            try
            {
                ResetTitleView(true);

                mRequestTag++;
                ASRequestManager.Instance().DoHbHouseRequest(mRequestTag, false, false);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ResetTitleView(false);
            }
        }

        private void Clear()
        {
            try
            {
                mMap.Clear();
                mMarkers.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void RefreshAnnotations()
        {
            try
            {
                mGroups.Clear();
                mGroups = Group();
                Clear();

                int index = 0;
                foreach (ASHbGroup group in mGroups)
                {
                    Bitmap bitmap = CreateBitmap(group);
                    Console.WriteLine("bitmap[{0}] = ({1}, {2})", index, bitmap.Width, bitmap.Height);
                    LatLng latlng = new LatLng(group.position.Latitude, group.position.Longitude);
                    MarkerOptions options = new MarkerOptions().Anchor(0.5f, 1).SetPosition(latlng).SetTitle(index.ToString());
                    options.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmap));
                    Marker marker = mMap.AddMarker(options);
                    mMarkers.Add(marker);

                    if (bitmap != null)
                    {
                        bitmap.Recycle();
                        bitmap = null;
                    }

                    index++;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            ResetTitleView(false);
        }

        private Bitmap CreateBitmap(ASHbGroup group)
        {
            try
            {
                LayoutInflater inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
                View view = inflater.Inflate(Resource.Layout.HbStoreMarkerView, null);
                View view1 = view.FindViewById(Resource.Id.view01);
                View view2 = view.FindViewById(Resource.Id.view02);

                int cnt = group.groups.Count;
                if (cnt == 0)
                {
                    return null;
                }
                else if (cnt == 1)
                {
                    view1.Visibility = ViewStates.Visible;
                    view2.Visibility = ViewStates.Gone;
                }
                else
                {
                    view1.Visibility = ViewStates.Gone;
                    view2.Visibility = ViewStates.Visible;
                    TextView textView = (TextView)view.FindViewById(Resource.Id.textView99);
                    textView.Text = cnt.ToString();
                }

                view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                int widthMeasureSpec = 0;
                int heightMeasureSpec = 0;
                view.Measure(widthMeasureSpec, heightMeasureSpec);
                view.Layout(0, 0, view.MeasuredWidth, view.MeasuredHeight);
                Console.WriteLine("-view = ({0}, {1})", view.MeasuredWidth, view.MeasuredHeight);

                Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb4444);
                Console.WriteLine("-bitmap = ({0}, {1})", bitmap.Width, bitmap.Height);
                Canvas canvas = new Canvas(bitmap);
                view.Draw(canvas);

                return bitmap;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        public List<ASHbGroup> Group()
        {
            List<ASHbGroup> groups = new List<ASHbGroup>();
            if (mTotalList.Count == 0)
            {
                return groups;
            }

            try
            {
                List<ASHb> inputList = new List<ASHb>(mTotalList);
                while (inputList.Count > 0)
                {
                    ASHb pivotHb = inputList[0];
                    if (pivotHb.latitude.Equals("") || pivotHb.longitude.Equals(""))
                    {
                        inputList.RemoveAt(0);
                        continue;
                    }

                    double latitude = Convert.ToDouble(pivotHb.latitude);
                    double longitude = Convert.ToDouble(pivotHb.longitude);
                    LatLng latlng = new LatLng(latitude, longitude);
                    Point point1 = mMap.Projection.ToScreenLocation(latlng);

                    ASHbGroup group = new ASHbGroup();
                    group.type = Consts.GROUP_BY_HBSHOP;
                    foreach (ASHb house in inputList)
                    {
                        {
                            if (!house.latitude.Equals("") && !house.longitude.Equals(""))
                            {
                                double latit = Convert.ToDouble(house.latitude);
                                double longit = Convert.ToDouble(house.longitude);
                                LatLng pt = new LatLng(latit, longit);
                                Point point2 = mMap.Projection.ToScreenLocation(pt);
                                int xx = Math.Abs(point1.X - point2.X);
                                int yy = Math.Abs(point1.Y - point2.Y);
                                double dist = Math.Sqrt(xx * xx + yy * yy);

                                if (dist <= 250)
                                {
                                    group.groups.Add(house);
                                }
                            }
                        }
                    }

                    if (group.groups.Count > 0)
                    {
                        group.calculateCenter();
                        groups.Add(group);
                    }

                    inputList = inputList.Except(group.groups).ToList();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return groups;
        }

        private Location GetCurrentLocation()
        {
            LocationManager locationMgr = (LocationManager)GetSystemService(Context.LocationService);

            // get GPS location first
            Location location = locationMgr.GetLastKnownLocation(LocationManager.GpsProvider);
            if (location != null)
            {
                return location;
            }

            // get high accuracy location
            Criteria criteria = new Criteria();
            criteria.Accuracy = Accuracy.Fine;
            string bestProvider = locationMgr.GetBestProvider(criteria, false);

            location = locationMgr.GetLastKnownLocation(bestProvider);
            if (location != null)
            {
                return location;
            }

            // get low accuracy location
            criteria.Accuracy = Accuracy.Coarse;
            bestProvider = locationMgr.GetBestProvider(criteria, false);

            location = locationMgr.GetLastKnownLocation(bestProvider);
            if (location != null)
            {
                return location;
            }

            // get network location at last, it's not GPS
            location = locationMgr.GetLastKnownLocation(LocationManager.NetworkProvider);
            return location;
        }

        private void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            Marker marker = e.Marker;
        }

        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ResetTitleView(false);

                int position = e.Position;
                List<ASHb> list = mAdapter01.GetList();
                ASHbStore hbStore = list[position] as ASHbStore;

                Android.Net.Uri number = Android.Net.Uri.Parse("tel:" + hbStore.phone.Trim());
                Intent dial = new Intent(Intent.ActionDial, number);
                StartActivity(dial);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void OnCameraChanged(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            try
            {
                Console.WriteLine("OnCameraChanged = {0}", e.Position.Zoom);
                HideAllListViews();
                if (!mIsMapReady)
                {
                    mIsMapReady = true;
                    return;
                }

                float zoom = e.Position.Zoom;
                if (!zoom.ToString().Equals(mZoomLevel.ToString()))
                {
                    mZoomLevel = zoom;
                    RefreshAnnotations();
                }
                else
                {
                    Console.WriteLine("=== Drag Map ===");
                    Point point1 = mMap.Projection.ToScreenLocation(mCurrentLocation);
                    Point point2 = mMap.Projection.ToScreenLocation(e.Position.Target);
                    int xx = Math.Abs(point1.X - point2.X);
                    int yy = Math.Abs(point1.Y - point2.Y);
                    double dist = Math.Sqrt(xx * xx + yy * yy);
                    float maxDist = Resources.DisplayMetrics.WidthPixels * 0.1f;
                    Console.WriteLine("diff = {0}", dist);
                    mCurrentLocation = e.Position.Target;

                    if (dist <= maxDist)
                    {
                        return;
                    }
                    Console.WriteLine("=== Reload Map ===");
                    ResetTitleView(true);
                    ASRequestManager.Instance().mCondition.latitude = e.Position.Target.Latitude.ToString();
                    ASRequestManager.Instance().mCondition.longitude = e.Position.Target.Longitude.ToString();
                    MainApplication mainApp = (MainApplication)Application;
                    mainApp.DoGetHbStoreRequest(e.Position.Target.Latitude, e.Position.Target.Longitude);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void OnMarkerClicked(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            try
            {
                Console.WriteLine("OnMarkerClicked = {0}", e.Marker.Title);
                int index = Convert.ToInt32(e.Marker.Title);
                if (index < 0)
                {
                    return;
                }

                ASHbGroup group = mGroups[index];
                int cnt = group.groups.Count();
                if (cnt == 1)
                {
                    mListView01.Visibility = ViewStates.Visible;
                    mListView02.Visibility = ViewStates.Gone;
                }
                else if (cnt > 1)
                {
                    mListView01.Visibility = ViewStates.Gone;
                    mListView02.Visibility = ViewStates.Visible;
                    mListView02.SmoothScrollToPosition(0);
                }
                mAdapter01.SetList(group.groups);
                mAdapter01.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            HideAllListViews();
        }

        private void HideAllListViews()
        {
            try
            {
                mListView01.Visibility = ViewStates.Gone;
                mListView02.Visibility = ViewStates.Gone;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void GeocodeMissingStoreLocations()
        {
            int index = 0;
            foreach (ASHb item in mTotalList)
            {
                ASHbStore hbStore = (ASHbStore)item;
                string address = item.address;
                Thread commonThread = new Thread(async () =>
                {
                    if (hbStore.latitude == "" || hbStore.longitude == "")
                    {
                        try
                        {
                            Geocoder geocoder = new Geocoder(this, Java.Util.Locale.TraditionalChinese);
                            IList<Address> list = await geocoder.GetFromLocationNameAsync(address, 1);
                            if (list.Count > 0)
                            {
                                Address addr = list[0];
                                hbStore.latitude = Convert.ToString(addr.Latitude);
                                hbStore.longitude = Convert.ToString(addr.Longitude);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                            ASCondition condition = ASRequestManager.Instance().mCondition;
                            hbStore.latitude = condition.latitude;
                            hbStore.longitude = condition.longitude;
                        }
                    }

                    // Each thread counts itself done atomically, so only the last one to finish refreshes.
                    if (Interlocked.Increment(ref index) == mTotalList.Count)
                    {
                        this.RunOnUiThread(() => RefreshAnnotations());
                    }
                });
                commonThread.Start();
            }
        }
    }
#endif

#if __ANDROID__
    public class ASHbStoreMapAdapter : BaseAdapter
    {
        private LayoutInflater mInflater;
        private List<ASHb> mList = new List<ASHb>();

        public ASHbStoreMapAdapter(Context context, List<ASHb> list = null)
        {
            mInflater = LayoutInflater.From(context);
            if (list != null)
            {
                mList = list;
            }
        }

        public void SetList(List<ASHb> list)
        {
            mList = list;
        }

        public List<ASHb> GetList()
        {
            return mList;
        }

        public override int Count
        {
            get
            {
                return mList.Count();
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return mList[position].uid;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.ListItemHbStore, null);
                convertView.Tag = holder;
                holder.Title = (TextView)convertView.FindViewById(Resource.Id.textView1);
                holder.Address = (TextView)convertView.FindViewById(Resource.Id.textView2);
                holder.Phone = (TextView)convertView.FindViewById(Resource.Id.textView3);
            
                holder.Title.SetTextColor(Color.Rgb(55, 126, 8));
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            ASHbStore hbStore = mList[position] as ASHbStore;
            holder.Title.Text = hbStore.name;
            holder.Address.Text = hbStore.address;
            holder.Phone.Text = hbStore.phone;
            return convertView;
        }

        public class ViewHolder : Java.Lang.Object
        {
            public ImageView ImageView;
            public TextView Title;
            public TextView Address;
            public TextView Phone;
        }
    }
#endif
}

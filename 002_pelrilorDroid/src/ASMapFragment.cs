/*
 * Shows houses on a Google map, groups nearby ones into single markers, and lists a tapped
 * marker's houses in one of two list views. On resume it subscribes to two request manager
 * messages, gets the map (asynchronously after each new view) and sends a tagged house request.
 * The list message stores results in mTotalList, and the tag message redraws markers only when the
 * tag matches the newest request. Grouping works in screen pixels, so a zoom change regroups the
 * stored list, while a pan sends a new request for the new center. The query kind picks which
 * saved condition becomes the shared condition.
 */
namespace pelrilor.Droid
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Android.Graphics;
	using Android.Util;
	using Android.Gms.Maps;
	using Android.Gms.Maps.Model;
	using Android.Locations;


	public class ASMapFragment : Fragment, IOnMapReadyCallback
	{
		const float MAP_DEFAULT_ZOOM = 15;
		GoogleMap 					mMap 			= null;
		ListView 					mListView01		= null;
		ListView 					mListView02		= null;
		ASMapHouseAdapter 			mAdapter01		= null;

		/// <summary>
		/// Zoom last used for grouping and for the first camera move; OnCameraChanged compares each
		/// new zoom with it to choose between regrouping and requesting.
		/// </summary>
		float 						mZoomLevel 		= MAP_DEFAULT_ZOOM;
		public List<ASHb> 			mList			= new List<ASHb>();
		/// <summary>
		/// Latest house list from the request manager; Group copies it before working, so it is not
		/// changed here.
		/// </summary>
		public List<ASHb> 			mTotalList		= new List<ASHb>();
		/// <summary>
		/// Marker groups in the order their markers were added; each marker's title is its index in
		/// this list, which OnMarkerClicked uses to find the group.
		/// </summary>
		public List<ASHbGroup> 		mGroups			= new List<ASHbGroup>();
		List<Marker> 				mMarkers		= new List<Marker>();

		/// <summary>
		/// Set by the first same-zoom camera change and cleared by a marker click; while it is set,
		/// each same-zoom camera change sends a new request.
		/// </summary>
		bool 						mIsMapDragging	= false;
		/// <summary>
		/// Counter for requests sent by DoRequst. It starts at 0 and each request gets the next
		/// value, so only the answer to the newest request redraws the markers.
		/// </summary>
		int							mRequestTag		= 0;
		string 						mQueryName		= Consts.COND_BY_LOCATION;

		public ASMapFragment() {}

		public ASMapFragment(string name)
		{
			mQueryName = name;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			LoadDefaultCondition("sale");
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View rootView = inflater.Inflate (Resource.Layout.layout_map, container, false);
			mListView01 	= rootView.FindViewById<ListView> (Resource.Id.listview01);
			mListView02 	= rootView.FindViewById<ListView> (Resource.Id.listview02);
			mMap 			= null;	// a new view holds a new map

			// Both list views share this one adapter; which view is visible depends on the size of
			// the tapped group.
			mAdapter01 		= new ASMapHouseAdapter (this.Activity, null);

			mListView01.Adapter			= mAdapter01;
			mListView01.ItemClick		+= OnListItemClick;
			mListView01.ScrollStateChanged	+= ListViewScrollStateChanged;

			mListView02.Adapter			= mAdapter01;
			mListView02.ItemClick		+= OnListItemClick;
			mListView02.ScrollStateChanged	+= ListViewScrollStateChanged;
			return rootView;
		}

		public override void OnResume()
		{
			base.OnResume ();
			// The list and the tag arrive as separate messages; a redraw on a matching tag uses
			// whatever list was stored last.
			Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK, (arg1, list) =>
			{
                mTotalList = list;
			});

			Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, int>(this, Consts.N_GET_HOUSES_REQUEST_TAG, (arg1, tag) =>
			{
                if (tag != mRequestTag)
					return;
                
				RefreshAnnotations();
			});
			SetUpMap ();
		}

		public override void OnStop()
		{
			base.OnStop ();

			// Pairs with the subscriptions made in OnResume, so a stopped fragment neither stores
			// lists nor redraws.
			Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASHb>>(this, Consts.N_GET_HOUSES_OK);
			Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, int>(this, Consts.N_GET_HOUSES_REQUEST_TAG);

			HideAllListViews();
		}

		public void SetQueryName(string name)
		{
			// Reloads the default sale condition for the new name, replacing the shared condition
			// before the next request.
			mQueryName = name;
			LoadDefaultCondition("sale");
		}

		// Region for Map POINT
		private void SetUpMap()
		{
			try 
			{
				// With no map, which is the case after OnCreateView, the map is fetched
				// asynchronously and OnMapReady sends the request; with a map already held, the
				// request goes out at once.
				if (mMap == null) {
					FragmentManager.FindFragmentById<MapFragment> (Resource.Id.map).GetMapAsync (this);
				} else {
					DoRequst ();
				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		/// <summary>
		/// Raises the map ready event.
		/// call DoRequst
		/// </summary>
		/// <param name="map">Map.</param>
		public void OnMapReady(GoogleMap map)
		{
			try {
				Console.WriteLine ("OnMapReady");
				mMap = map;
				mMap.MapType = GoogleMap.MapTypeNormal;
				mMap.InfoWindowClick += OnInfoWindowClick;
				mMap.CameraChange += OnCameraChanged;
				mMap.MarkerClick += OnMarkerClicked;
				mMap.MapClick += OnMapClick;

				// For a location query the camera jumps to the last known position and a marker
				// titled -1 marks it; OnMarkerClicked ignores negative titles. The position is
				// also written as strings into the shared condition, so the request searches
				// around it. With no known position the earlier center stays.
				if (mQueryName == Consts.COND_BY_LOCATION) {
					Location loc 	= GetCurrentLocation ();
					if (loc != null) {
						LatLng latLng 	= new LatLng (loc.Latitude, loc.Longitude);
						mMap.MoveCamera (CameraUpdateFactory.NewLatLngZoom (latLng, mZoomLevel));

						MarkerOptions markerOption = new MarkerOptions ()
															.Anchor (0.5f, 1.0f)
															.SetPosition (latLng)
															.SetTitle ("-1");
						mMap.AddMarker(markerOption);

						ASRequestManager.Instance().mCondition.latitude = loc.Latitude.ToString ();
						ASRequestManager.Instance().mCondition.longitude = loc.Longitude.ToString ();
					}
				}

				DoRequst ();

			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		public List<ASHbGroup> GetGroups()
		{
			return mGroups;
		}

		/// <summary>
		/// DoHbHouseRequest
		/// </summary>
		public void DoRequst ()
		{
			try {
				// Example: the first request carries tag 1. If the user pans twice quickly, tags 2
				// and 3 go out, and a late answer tagged 2 is ignored by the tag subscriber.
				mRequestTag++;
                ASRequestManager.Instance ().DoHbHouseRequest (mRequestTag, false, false);
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void LoadDefaultCondition(string type)
		{
			try 
			{
				// The condition for the current query name and the given type replaces the shared
				// condition object; the activity's filter button and later requests read that same
				// object.
				ASCondition c = (this.Activity.Application as MainApplication).LoadCondition (mQueryName, type, false);
				ASRequestManager.Instance().mCondition = c;
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private Location GetCurrentLocation()
		{
			try 
			{
				var manager 	= (LocationManager) this.Activity.GetSystemService (Context.LocationService);
				// Tries GPS first, then the best fine provider, then the best coarse provider,
				// then the network provider; the first non-null fix wins. Any exception returns
				// null.
				Location loc 	= manager.GetLastKnownLocation (LocationManager.GpsProvider);
				if (loc != null) {
					return loc;
				}

				Criteria criteria = new Criteria();
				criteria.Accuracy = Accuracy.Fine;
				string bestProvider = manager.GetBestProvider(criteria, false);
				loc 	= manager.GetLastKnownLocation(bestProvider);
				if (loc != null) {
					return loc;
				}

				criteria.Accuracy = Accuracy.Coarse;
				bestProvider = manager.GetBestProvider(criteria, false);
				loc 	= manager.GetLastKnownLocation(bestProvider);
				if (loc != null) {
					return loc;
				}

				loc 	= manager.GetLastKnownLocation (LocationManager.NetworkProvider);
				return loc;

			} catch (Exception ex) {
				Console.WriteLine (ex);
				return null;
			}
		}

		private void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
		{
			try {
				Marker marker = e.Marker;
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}
		//  Map POINT Region END

		// Region for Map ANNOTATION

		private void Clear()
		{
			try {
				// Removes every marker from the map, including the -1 position marker, and drops
				// the stored marker objects.
				mMap.Clear();
				mMarkers.Clear ();
			} catch(Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void RefreshAnnotations ()
		{
			try {
				// Groups are recomputed from mTotalList at the current projection before the old
				// markers go; then one marker per group is added, titled with its index in the
				// list.
				mGroups.Clear ();
				mGroups = Group ();
				Clear ();

				int tag = 0;
				foreach (ASHbGroup group in mGroups) {
					Bitmap bm = CreateBitmap (group);
					LatLng pos = new LatLng (group.position.Latitude, group.position.Longitude);
					MarkerOptions markerOption =	new MarkerOptions ()
													.Anchor (0.5f, 1.0f)
													.SetPosition (pos)
													.SetTitle (tag.ToString())
													.SetIcon (BitmapDescriptorFactory.FromBitmap (bm));
					Marker marker = mMap.AddMarker (markerOption);
					mMarkers.Add (marker);

					// The icon descriptor is made and the marker added by now, so the bitmap is
					// released; a null bitmap (empty group or failed draw) is skipped.
					if (bm != null) {
						bm.Recycle ();
					}
					tag++;
				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}

		}

		private Bitmap CreateBitmap(ASHbGroup group)
		{
			try {

				LayoutInflater inflater 	= (LayoutInflater)this.Activity.GetSystemService (Context.LayoutInflaterService);
				var customView 				= inflater.Inflate (Resource.Layout.layout_map_markerout, null);
				var singleView 				= customView.FindViewById (Resource.Id.layout_single);
				var multipleView 			= customView.FindViewById (Resource.Id.layout_multiple);

				// An empty group yields no bitmap. One item shows its price and floor space joined
				// by a bar, so a price of 1200 and a floor space of 35 read 1200|35. More items
				// show only the count.
				int count = group.groups.Count;
				if (count == 0) {
					return null;
				}
				else if (count == 1) {
					singleView.Visibility 	= ViewStates.Visible;
					multipleView.Visibility = ViewStates.Gone;
					TextView tv				=(TextView)customView.FindViewById (Resource.Id.textview_price);
					ASHbHouse hbHouse 		= group.groups.First () as ASHbHouse;
					// A store (shown with 顯示加盟店) has no price: its name is shown.
					tv.Text 				= hbHouse != null ? hbHouse.totalPrice + "|" + hbHouse.floorSpace : group.groups.First ().name;
				} else {
					singleView.Visibility 	= ViewStates.Gone;
					multipleView.Visibility = ViewStates.Visible;
					TextView tv				=(TextView)customView.FindViewById (Resource.Id.textview_count);
					tv.Text 				= count.ToString ();
				}
					
				// Re-measure it.
				customView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
				// Zero as a measure spec means unspecified mode, so Measure lets the view take its
				// natural wrap-content size, which then sets the bitmap size.
				int measureSpecWidth  		= 0;
				int measureSpecHeight 		= 0;

				customView.Measure(measureSpecWidth, measureSpecHeight);
				// Layout the view, give the actual available size to the view. 
				customView.Layout(0, 0, customView.MeasuredWidth, customView.MeasuredHeight);

				// Argb4444 uses two bytes per pixel, half the memory of Argb8888.
				Bitmap bitmap = Bitmap.CreateBitmap (customView.MeasuredWidth, customView.MeasuredHeight, Bitmap.Config.Argb4444);

				Canvas 	canvas 				= new Canvas (bitmap);
				customView.Draw(canvas);
				return bitmap;
			} catch (Exception ex) {
				Console.WriteLine (ex);
				return null;
			}

		}

		public List<ASHbGroup> Group ()
		{
			List<ASHbGroup> list 			= new List<ASHbGroup> ();
			// Returns an empty result when no houses are stored, even if stores would be shown.
			if (mTotalList.Count == 0) {
				return list;
			}

			//shops
			bool vShowStore 				= ASRequestManager.Instance ().mCondition.showStore;
			// With showStore set, each store from the request manager becomes its own one-item
			// group ahead of all house groups, so store markers take the lowest titles.
			if (vShowStore) {
				List<ASHb> vShopList 		= ASRequestManager.Instance ().GetShopList ();
				foreach (ASHbStore pelrilor in vShopList) {
					ASHbGroup group 		= new ASHbGroup ();
					group.type 				= Consts.GROUP_BY_HBSHOP;
					group.groups.Add 		(pelrilor);
					group.calculateCenter 	();
					list.Add 				(group);
				}
			}

			//houses
			List<ASHb> tList				= new List<ASHb> (mTotalList);
			// Greedy clustering in screen pixels. The first remaining item seeds a group, every
			// remaining item within 200 pixels of the seed joins it, and the members are removed
			// before the next round. The seed is 0 pixels from itself, so each round removes at
			// least one item. Example: with the seed at (100,100), B at (250,100) is 150 px away
			// and joins; C at (400,100) is 300 px away and seeds a later group.
			while (tList.Count > 0) {
				ASHb one 					= tList [0];
				double lat 					= Convert.ToDouble(one.latitude);
				double lon 					= Convert.ToDouble(one.longitude);
				LatLng centerPoiont 		= new LatLng (lat, lon);
				Android.Graphics.Point center 			= mMap.Projection.ToScreenLocation (centerPoiont);

				ASHbGroup group 			= new ASHbGroup ();
				// The group type comes from the seed's runtime class name; other classes leave the
				// type at its default, and items of any class can still join by distance.
				string cls 					= one.GetType ().Name;
				if (cls == "ASHbHouse") {
					group.type 				= Consts.GROUP_BY_SALE;
				} else if (cls == "ASTransaction") {
					group.type 				= Consts.GROUP_BY_TRANSACTION;
				}

				foreach (var pelrilor in tList) {
					double lati 			= Convert.ToDouble(pelrilor.latitude);
					double lon2 			= Convert.ToDouble(pelrilor.longitude);
					LatLng poiont 			= new LatLng (lati, lon2);
					Android.Graphics.Point po 				= mMap.Projection.ToScreenLocation (poiont);
					int dx 					= Math.Abs (center.X - po.X);
					int dy 					= Math.Abs (center.Y - po.Y);
					double distance 		= Math.Sqrt (dx * dx + dy * dy);
					double minPixel = 200;
					if (distance <= minPixel) {
						group.groups.Add (pelrilor);
					}				
				}
				if (group.groups.Count > 0) {
					group.calculateCenter ();
					list.Add (group);
				} 

				tList = tList.Except (group.groups).ToList ();
			}
			return list;
		}
		// Map ANNOTATION Region END

		//Region for ListView
		private void OnListItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			try {
				int vIndex = e.Position;
				var list = mAdapter01.GetList ();
				// The tapped index is both the position in the adapter's list and the start index
				// passed to the detail screen. The whole list is stored on the application so that
				// screen can page through it.
				var house = list [vIndex];

				(Activity.Application as MainApplication).mHouseDetailSimilarArray = list;

				Intent intent = new Intent (this.Activity, typeof (ASHouseDetailActivity));
				intent.PutExtra	("HouseID", house.uid);
				intent.PutExtra	("CurrentIndex", vIndex);

				StartActivity(intent);
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void ListViewScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
		{
			// A full garbage collection runs each time a list stops scrolling.
			if (e.ScrollState == ScrollState.Idle) {
				GC.Collect ();
			}
		}
		//Region for ListView END

		//  Map Event Manage Region
		private void OnCameraChanged(object sender, GoogleMap.CameraChangeEventArgs e)
		{
			try {
	            Console.WriteLine("OnCameraChanged = {0}", e.Position.Zoom);
	            HideAllListViews ();

				float zoomLevel = e.Position.Zoom;
				// Zoom is compared through its string form. A different zoom only regroups the
				// stored houses, since pixel distances change with it. At the same zoom, the first
				// change only sets mIsMapDragging; later ones store the new center in the shared
				// condition and request houses there.
				if (zoomLevel.ToString() != mZoomLevel.ToString()) {
					mZoomLevel = zoomLevel;
					RefreshAnnotations();
				} else if (mIsMapDragging) {
					ASRequestManager.Instance().mCondition.latitude = e.Position.Target.Latitude.ToString ();
					ASRequestManager.Instance().mCondition.longitude = e.Position.Target.Longitude.ToString ();
					DoRequst ();
				}else {
					mIsMapDragging = true;
				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void OnMarkerClicked(object sender, GoogleMap.MarkerClickEventArgs e)
		{
			try {
				// Clearing the flag means the next same-zoom camera change only sets it again
				// instead of sending a request.
				mIsMapDragging = false;
                Console.WriteLine("OnMarkerClicked = {0}", e.Marker.Title);
				// Titles are group indexes set by RefreshAnnotations; the -1 position marker stops
				// here.
				int markID							= Convert.ToInt32(e.Marker.Title);
				if (markID < 0) {
					return;
				}

				ASHbGroup group 				= mGroups[markID];
				int count							= group.groups.Count();

				// One house goes to the first list and several to the second; both use the same
				// adapter, which receives the group's items.
				if (count == 1) {
					mListView01.Visibility			= ViewStates.Visible;
					mListView02.Visibility			= ViewStates.Gone;
				}
				else if (count > 1) {
					mListView01.Visibility			= ViewStates.Gone;
					mListView02.Visibility			= ViewStates.Visible;
				}
				mAdapter01.SetList(group.groups);
				mAdapter01.NotifyDataSetChanged();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		private void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
		{
			HideAllListViews ();
		}

		private void HideAllListViews()
		{
			try {
				mListView01.Visibility = ViewStates.Gone;
				mListView02.Visibility = ViewStates.Gone;
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}
		//  Map Event Manage Region END

	}

}

/*
 * Feeds an expandable list that shows one house's details, where each group index picks a fixed
 * section: a text block, a seven-row info table, a photo, a static map or Street View panorama, a
 * three-row store table, a reservation form and a pager of other houses. The house arrives later
 * through SetChildData and the VR link through SetVrLink, and both invalidate the list so every
 * row is rebound. Row views are reused through holder objects kept in each view's Tag, while
 * adapter fields keep form input and the map toggle across rebinds. A static flag, cleared on each
 * child bind and 100 ms after most button actions, makes a tap that lands while an action runs do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;

namespace pelrilor.Droid
{
    /// <summary>
    /// Also acts as the Street View callback, so the panorama created in a map row reports back to
    /// this adapter, which then positions it at the house.
    /// </summary>
    public class HouseDetailListAdapter : BaseExpandableListAdapter, IOnStreetViewPanoramaReadyCallback
    {
        /// <summary>
        /// Used both to inflate rows and as the hosting activity: the send, similar-houses and VR
        /// paths cast it to Activity, ASHouseDetailActivity or use its Application.
        /// </summary>
        private readonly Context mContext;
        /// <summary>
        /// Saved state handed to each StreetViewPanoramaView's OnCreate when a map row is first
        /// built.
        /// </summary>
        private readonly Bundle mParentBundle;
        /// <summary>
        /// Null until OnStreetViewPanoramaReady runs; setStreetPanorama relies on its try block
        /// when called before that.
        /// </summary>
        private StreetViewPanorama mStreetPanorama;
        /// <summary>
        /// One title per group; its length sets GroupCount, so group indexes 0 to 6 only get their
        /// own layouts if the array is at least that long.
        /// </summary>
        private string[] mTitleGroupArray = new string[0];
        /// <summary>
        /// Starts as an empty house so binds before SetChildData read default fields rather than a
        /// null object.
        /// </summary>
        private ASHbHouse mHouse = new ASHbHouse();
        /// <summary>
        /// False shows the static map image; true shows the Street View panorama. Flipped by the
        /// group 3 header button.
        /// </summary>
        private bool isHiddenMap;
        /// <summary>
        /// Static, so the tap guard is shared by every instance of this adapter, not just this
        /// list.
        /// </summary>
        private static bool isClickButton;

        private Handler mHandler = new Handler();
        /// <summary>
        /// Posted 100 ms after an action to release the tap guard.
        /// </summary>
        Action delayEnableClickButton = () => { isClickButton = false; };

        /// <summary>
        /// Empty means no link yet; the VR button is then shown disabled and half transparent.
        /// </summary>
        private string mVRLink = "";

        /// <summary>
        /// Form state lives on the adapter, not the views, so a rebuilt reservation row gets back
        /// the sex choice, agreement, typed text and which field had focus.
        /// </summary>
        private bool isMale = true;
        private bool isAgree = true;

        private bool isEditTextNameFocus = true;
        private string mReservationName = "";
        private string mReservationPhone = "";
        public string prev_page = "";
        public string now_page = "";

        bool isFromMessage;
        bool isFromCompare;
        int mCurrentIndex;

        /// <summary>
        /// The two flags and the index only affect the similar-houses pager: they pick its data
        /// source and which entry is removed.
        /// </summary>
        public HouseDetailListAdapter(Context context, Bundle bundle, string[] titleGroupArray,
            bool isFromMessage, bool isFromCompare, int currentIndex)
        {
            mContext = context;
            mParentBundle = bundle;
            mTitleGroupArray = titleGroupArray;
            this.isFromMessage = isFromMessage;
            mCurrentIndex = currentIndex;
            this.isFromCompare = isFromCompare;
        }

        #region Override Methods

        /// <summary>
        /// No child objects are exposed; rows are built straight from mHouse in GetChildView.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        /// <summary>
        /// Ids are plain positions and HasStableIds is false, so the list does not rely on ids to
        /// track rows.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }
        /// <summary>
        /// Group 1 holds seven rows (address to facing) and group 4 three store rows, matching the
        /// childPosition branches in GetChildView; every other group is a single row.
        /// </summary>
        public override int GetChildrenCount(int groupPosition)
        {
            if (groupPosition == 1)
            {
                return 7;
            }

            if (groupPosition == 4)
            {
                return 3;
            }

            return 1;
        }
        /// <summary>
        /// Each group branch reuses convertView only if its Tag holds the holder type that branch
        /// needs, since the list may hand back a row built for another group; otherwise a fresh
        /// layout is inflated and tagged.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var v = convertView;
            // Clears the shared tap guard on every child bind, so a rebind (for example after the
            // map toggle's NotifyDataSetChanged) releases a button left locked.
            isClickButton = false;

            LayoutInflater inflater = mContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

            if (groupPosition == 0)
            {
                ChildDescViewHolder holder = null;

                if (v != null)
                {
                    holder = v.Tag as ChildDescViewHolder;
                }

                if (v == null || holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_child_desc, null);

                    holder = new ChildDescViewHolder();
                    holder.textViewDesc = v.FindViewById<TextView>(Resource.Id.textViewDesc);
                    v.Tag = holder;
                }

                // Text block row: the house's characteristics string, reset on each bind.
                holder.textViewDesc.Text = mHouse.housingCharacteristics;

                return v;
            }
            else if (groupPosition == 2)
            {
                ChildImageViewHolder holder = null;

                if (v != null)
                {
                    holder = v.Tag as ChildImageViewHolder;
                }

                if (v == null || holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_child_image, null);

                    holder = new ChildImageViewHolder();
                    holder.imageView = v.FindViewById<MyImageView>(Resource.Id.photoImageView);
                    v.Tag = holder;
                }

                // Prefers the second picture: with 3 pictures images[1] is shown, with 1 picture
                // images[0], and with none the image is left as the reused view had it.
                var images = mHouse.pictures;

                if (images.Count > 1)
                {
                    holder.imageView.SetImage(images[1]);
                }
                else if (images.Count > 0)
                {
                    holder.imageView.SetImage(images[0]);
                }

                return v;
            }
            else if (groupPosition == 3)
            {
                ChildMapViewHolder holder = null;

                if (v != null)
                {
                    holder = v.Tag as ChildMapViewHolder;
                }

                // The panorama view is created and asked for its panorama only when the row is
                // first built; later binds reuse it and only toggle visibility.
                if (v == null || holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_child_map, null);

                    holder = new ChildMapViewHolder();
                    holder.imageView = v.FindViewById<MyImageView>(Resource.Id.photoImageView);
                    holder.panoramaView = v.FindViewById<StreetViewPanoramaView>(Resource.Id.streetPanorama);
                    holder.panoramaView.OnCreate(mParentBundle);
                    holder.panoramaView.GetStreetViewPanoramaAsync(this);

                    v.Tag = holder;
                }


                // Exactly one of the two views is visible, chosen by isHiddenMap, so the header
                // button switches between them on the next bind.
                if (isHiddenMap)
                {
                    holder.imageView.Visibility = ViewStates.Gone;
                    holder.panoramaView.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.imageView.Visibility = ViewStates.Visible;
                    holder.panoramaView.Visibility = ViewStates.Gone;
                }

                // Latitude and longitude are joined as the stored strings into the markers
                // parameter, so the image follows whatever text the house holds.
                string strURL = "http://maps.google.com/maps/api/staticmap?hl=zh-TW&language=zh-TW&center=&markers="
                    + mHouse.latitude + "," + mHouse.longitude
                    + "&zoom=16&size=374x374&sensor=false&key=YOUR_GOOGLE_MAPS_API_KEY";
                holder.imageView.SetImage(strURL);

                return v;
            }
            else if (groupPosition == 5)
            {
                ChildReservationViewHolder reservation_holder = null;

                if (v != null)
                {
                    reservation_holder = v.Tag as ChildReservationViewHolder;
                }

                // Listeners and initial values are set only when this row is first built; a reused
                // row keeps its earlier handlers and the values the user typed.
                if (v == null || reservation_holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_child_reservation, null);

                    reservation_holder = new ChildReservationViewHolder();
                    reservation_holder.viewAgree = v.FindViewById(Resource.Id.viewAgree);
                    reservation_holder.textviewAgree = v.FindViewById<TextView>(Resource.Id.textViewAgree);
                    reservation_holder.buttonAgree = v.FindViewById<ImageView>(Resource.Id.buttonAgree);
                    reservation_holder.buttonSend = v.FindViewById<ImageButton>(Resource.Id.buttonSend);

                    reservation_holder.editTextName = v.FindViewById<EditText>(Resource.Id.editTextName);
                    reservation_holder.editTextPhone = v.FindViewById<EditText>(Resource.Id.editTextPhone);
                    reservation_holder.radioGroupSex = v.FindViewById<RadioGroup>(Resource.Id.radioGroupSex);
                    reservation_holder.radioButtonMale = v.FindViewById<RadioButton>(Resource.Id.radioButtonMale);
                    reservation_holder.radioButtonFemale = v.FindViewById<RadioButton>(Resource.Id.radioButtonFemale);

                    reservation_holder.editTextName.Text = mReservationName;
                    // Each keystroke copies the text into mReservationName, so a rebuilt row can
                    // restore it.
                    reservation_holder.editTextName.TextChanged += delegate (object sender, TextChangedEventArgs e)
                    {
                        mReservationName = e.Text.ToString();
                    };
                    reservation_holder.editTextName.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
                    {
                        if (e.HasFocus)
                        {
                            isEditTextNameFocus = true;
                        }
                    };
                    // Focus goes back to whichever field last had it: name if isEditTextNameFocus
                    // is true, phone otherwise.
                    if (isEditTextNameFocus)
                    {
                        reservation_holder.editTextName.RequestFocus();
                    }

                    reservation_holder.editTextPhone.Text = mReservationPhone;
                    reservation_holder.editTextPhone.TextChanged += delegate (object sender, TextChangedEventArgs e)
                    {
                        mReservationPhone = e.Text.ToString();
                    };
                    reservation_holder.editTextPhone.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
                    {
                        if (e.HasFocus)
                        {
                            isEditTextNameFocus = false;
                        }
                    };
                    if (!isEditTextNameFocus)
                    {
                        reservation_holder.editTextPhone.RequestFocus();
                    }

                    // Only the male button is listened to; picking female unchecks male, which
                    // sets isMale to false through this same handler.
                    reservation_holder.radioButtonMale.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                    {
                        isMale = e.IsChecked;
                    };

                    // Restores the last choice; since isMale starts true, male is selected on
                    // first display.
                    if (isMale)
                    {
                        reservation_holder.radioButtonMale.Checked = true;
                    }
                    else
                    {
                        reservation_holder.radioButtonFemale.Checked = true;
                    }

                    // The whole agreement area toggles the check: the new state is the opposite of
                    // the button's Selected, with green text when agreed and dark gray when not.
                    reservation_holder.buttonAgree.Selected = isAgree;
                    reservation_holder.viewAgree.Click += delegate {
                        isAgree = !reservation_holder.buttonAgree.Selected;
                        reservation_holder.buttonAgree.Selected = isAgree;
                        Android.Graphics.Color color = (isAgree ? Android.Graphics.Color.Rgb(55, 126, 8) : Android.Graphics.Color.DarkGray);
                        reservation_holder.textviewAgree.SetTextColor(color);
                    };

                    // Validates in order name, sex, phone, agreement, stopping with an alert at
                    // the first failure; only then does the tap guard apply, so validation alerts
                    // can show again and again.
                    reservation_holder.buttonSend.Click += delegate (object senderSend, System.EventArgs eSend)
                    {
                        ASHouseDetailActivity activity = (ASHouseDetailActivity)mContext;

                        // Trim makes a name of only spaces count as empty.
                        if (reservation_holder.editTextName.Text == null || reservation_holder.editTextName.Text.Trim().Length == 0)
                        {
                            activity.ShowAlertView("姓名欄位不可為空。", false);
                            return;
                        }

                        if (!reservation_holder.radioButtonMale.Checked && !reservation_holder.radioButtonFemale.Checked)
                        {
                            activity.ShowAlertView("請選擇性別。", false);
                            return;
                        }

                        if (reservation_holder.editTextPhone.Text == null || reservation_holder.editTextPhone.Text.Trim().Length == 0)
                        {
                            activity.ShowAlertView("電話欄位不可為空。", false);
                            return;
                        }

                        if (!reservation_holder.buttonAgree.Selected)
                        {
                            activity.ShowAlertView("請確定是否同意條款。", false);
                            return;
                        }

                        if (isClickButton)
                        {
                            return;
                        }
                        isClickButton = true;

                        // Sex is sent as one of two fixed strings, the female one only when the
                        // female button is checked.
                        string strSex = "男";
                        if (reservation_holder.radioButtonFemale.Checked)
                        {
                            strSex = "女";
                        }

                        // The device id is sent as the deviceID argument of the appointment
                        // request.
                        string deviceID = ((MainApplication)((Activity)mContext).Application).GetDeviceId();
                        ((MainApplication)activity.Application).DoAppointmentRequest(
                         reservation_holder.editTextName.Text, strSex, reservation_holder.editTextPhone.Text, deviceID, mHouse.uid);

                        // After the request is issued, an event with page names, house uid, name
                        // and phone is passed to ReportBigData.
                        BigData bigdata = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Bookseeing);
                        bigdata.prev_page = prev_page;
                        bigdata.now_page = now_page;
                        bigdata.objid = mHouse.uid;
                        bigdata.name = reservation_holder.editTextName.Text;
                        bigdata.phone = reservation_holder.editTextPhone.Text;
                        ((MainApplication)((Activity)mContext).Application).ReportBigData(bigdata);

                        // The guard is released 100 ms after the send handler returns.
                        mHandler.PostDelayed(delayEnableClickButton, 100L);
                    };
                }

                return v;
            }
            else if (groupPosition == 6)
            {
                ChildSimilarViewHolder holder = null;

                if (v != null)
                {
                    holder = v.Tag as ChildSimilarViewHolder;
                }

                // The pager and its data are set up only when the row is first built; later binds
                // keep the same adapter even if the source arrays change.
                if (v == null || holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_child_similary, null);

                    holder = new ChildSimilarViewHolder();
                    holder.viewPager = v.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewPager);
                    Activity activity = (Activity)mContext;
                    if (isFromMessage)
                    {
                        // From a message the pager is full width (-1) and 750 pixels tall, and
                        // shows the stored notification list.
                        holder.viewPager.LayoutParameters = new LinearLayout.LayoutParams(-1, 750);
                        var houseDetailNotifyArray = ((MainApplication)(activity.Application)).mHouseDetailNotifyArray;

                        // Copies the shared list so removing the current entry does not change the
                        // application's array.
                        List<ASNotification> listData = new List<ASNotification>(houseDetailNotifyArray);
                        if (listData.Count > 0)
                        {
                            // Drops the entry at mCurrentIndex so the house on screen is not
                            // listed among the others; with 4 entries and index 1, entries 0, 2
                            // and 3 remain.
                            listData.RemoveAt(mCurrentIndex);
                        }

                        var viewpagerAdapter = new HouseDetailSimilarViewPagerAdapter(mContext, listData);
                        viewpagerAdapter.prev_page = prev_page;
                        viewpagerAdapter.now_page = now_page;
                        holder.viewPager.Adapter = viewpagerAdapter;
                    }
                    else
                    {
                        var houseDetailSimilarArray = ((MainApplication)(activity.Application)).mHouseDetailSimilarArray;

                        List<ASHb> listData = new List<ASHb>(houseDetailSimilarArray);
                        if (listData.Count > 0)
                        {
                            listData.RemoveAt(mCurrentIndex);
                        }

                        // Otherwise the similar-houses list is used, with isFromCompare passed on
                        // to the pager adapter.
                        var viewpagerAdapter = new HouseDetailSimilarViewPagerAdapter(mContext, listData, isFromCompare);
                        viewpagerAdapter.prev_page = prev_page;
                        viewpagerAdapter.now_page = now_page;
                        holder.viewPager.Adapter = viewpagerAdapter;
                    }
                }

                return v;
            }

            // Shared two-column layout for groups 1 and 4; a group index with no branch of its own
            // also lands here but gets no text set.
            ChildViewHolder holders = null;

            if (v != null)
            {
                holders = v.Tag as ChildViewHolder;
            }

            if (v == null || holders == null)
            {
                v = inflater.Inflate(Resource.Layout.ashouse_detail_child, null);

                holders = new ChildViewHolder();
                holders.textViewTitle = v.FindViewById<TextView>(Resource.Id.textViewTitle);
                holders.textViewDesc = v.FindViewById<TextView>(Resource.Id.textViewDesc);
                holders.buttonCaluate = v.FindViewById<Button>(Resource.Id.buttonCaluate);
                v.Tag = holders;
            }

            // Hidden on each bind because this row view is reused for every table row; only the
            // price row shows it again.
            holders.buttonCaluate.Visibility = ViewStates.Gone;

            if (groupPosition == 1)
            {
                if (childPosition == 0)
                {
                    holders.textViewTitle.Text = "地址";
                    holders.textViewDesc.Text = mHouse.address;
                }
                else if (childPosition == 1)
                {
                    holders.textViewTitle.Text = "坪數";
                    holders.textViewDesc.Text = mHouse.floorSpace;
                }
                else if (childPosition == 2)
                {
                    holders.textViewTitle.Text = "售價";
                    holders.textViewDesc.Text = mHouse.totalPrice;
                    holders.buttonCaluate.Visibility = ViewStates.Visible;
                    // The handler is added on each bind of the price row, reading the price from
                    // the text view at tap time.
                    holders.buttonCaluate.Click += delegate {

                        if (isClickButton)
                        {
                            return;
                        }
                        isClickButton = true;

                        string priceText = holders.textViewDesc.Text;
                        // Removes the price's unit suffix so only the number goes to the loan
                        // screen as the Price extra.
                        priceText = priceText.Replace("萬元", "");

                        var intent = new Intent(mContext, typeof(ASLoansCalcActivity));
                        intent.PutExtra("Price", priceText);
                        mContext.StartActivity(intent);

                        mHandler.PostDelayed(delayEnableClickButton, 100L);
                    };
                }
                else if (childPosition == 3)
                {
                    holders.textViewTitle.Text = "樓層";
                    // Floor is shown as floor / stories followed by a fixed label, e.g. "3 / 12"
                    // plus that label for floor 3 of 12.
                    holders.textViewDesc.Text = mHouse.floor + " / " + mHouse.stories + "(起-迄/總樓層)";
                }
                else if (childPosition == 4)
                {
                    holders.textViewTitle.Text = "屋齡";
                    holders.textViewDesc.Text = mHouse.houseAge;
                }
                else if (childPosition == 5)
                {
                    holders.textViewTitle.Text = "格局";
                    holders.textViewDesc.Text = mHouse.layout;
                }
                else if (childPosition == 6)
                {
                    holders.textViewTitle.Text = "坐向";
                    holders.textViewDesc.Text = mHouse.direction;
                }
            }
            else if (groupPosition == 4)
            {
                // Store rows read mHouse.store, so a house without a store object would fail here.
                if (childPosition == 0)
                {
                    holders.textViewTitle.Text = "店名";
                    holders.textViewDesc.Text = mHouse.store.name;
                }
                else if (childPosition == 1)
                {
                    holders.textViewTitle.Text = "電話";
                    holders.textViewDesc.Text = mHouse.store.phone;
                }
                else if (childPosition == 2)
                {
                    holders.textViewTitle.Text = "地址";
                    holders.textViewDesc.Text = mHouse.store.address;
                }
            }

            return v;
        }          
        /// <summary>
        /// Groups, like children, expose no objects; only views and position ids are used.
        /// </summary>
        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }
        /// <summary>
        /// Group 3 has its own header with the map toggle; every other group uses the standard
        /// header with an optional VR button.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var v = convertView;
            LayoutInflater inflater = mContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

            if (groupPosition == 3)
            {
                GroupMapViewHolder holder = null;

                if (v != null)
                {
                    holder = v.Tag as GroupMapViewHolder;
                }

                if (v == null || holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_group_map, null);

                    holder = new GroupMapViewHolder();
                    holder.textView = v.FindViewById<TextView>(Resource.Id.textViewTitle);
                    holder.buttonConvertMap = v.FindViewById<Button>(Resource.Id.buttonConvertMap);
                    v.Tag = holder;
                }

                // Titles come straight from the array by group index, so the array must have an
                // entry for each group shown.
                holder.textView.Text = mTitleGroupArray[groupPosition];
                // The label names the view you switch to: the map label while the panorama is
                // shown, the street-view label while the map is shown.
                if (isHiddenMap)
                {
                    holder.buttonConvertMap.Text = "轉換地圖";
                }
                else
                {
                    holder.buttonConvertMap.Text = "轉換街景";
                }
                // Flips isHiddenMap and rebinds the list; the guard is not released here on a
                // timer but by the next GetChildView, which clears it.
                holder.buttonConvertMap.Click += delegate (object sender, System.EventArgs e)
                {
                    if (isClickButton)
                    {
                        return;
                    }
                    isClickButton = true;
                    isHiddenMap = !isHiddenMap;
                    this.NotifyDataSetChanged();
                };

                return v;
            }
            else
            {
                GroupViewHolder holder = null;

                if (v != null)
                {
                    holder = v.Tag as GroupViewHolder;
                }

                if (v == null || holder == null)
                {
                    v = inflater.Inflate(Resource.Layout.ashouse_detail_group, null);

                    holder = new GroupViewHolder();
                    holder.textView = v.FindViewById<TextView>(Resource.Id.textViewTitle);
                    holder.buttonVRLink = v.FindViewById<ImageButton>(Resource.Id.buttonVRLink);
                    v.Tag = holder;
                }

                holder.textView.Text = mTitleGroupArray[groupPosition];
                // Hidden first because reused headers may come from group 1; only group 1 can show
                // it again.
                holder.buttonVRLink.Visibility = ViewStates.Gone;
                if (groupPosition == 1)
                {
                    // The button shows only when the house's vr field equals the fixed marker
                    // string, and it is enabled and fully opaque only once a link is set through
                    // SetVrLink.
                    if (mHouse.vr.Equals("有"))
                    {
                        holder.buttonVRLink.Visibility = ViewStates.Visible;
                        holder.buttonVRLink.Enabled = (mVRLink != String.Empty);
                        holder.buttonVRLink.Alpha = (mVRLink != String.Empty) ? 1.0f : 0.5f;
                        holder.buttonVRLink.Click += delegate (object sender, System.EventArgs e)
                        {
                            if (isClickButton)
                            {
                                return;
                            }
                            isClickButton = true;

                            // Reads mVRLink at tap time, so a link set after the row was bound is
                            // still used; an empty link opens nothing.
                            string vrLink = mVRLink;
                            if (vrLink != String.Empty)
                            {
                                var uri = Android.Net.Uri.Parse(vrLink);
                                var intent = new Intent(Intent.ActionView, uri);
                                mContext.StartActivity(intent);
                            }

                            mHandler.PostDelayed(delayEnableClickButton, 100L);
                        };
                    }
                }

                return v;
            }
        }
        /// <summary>
        /// Rows are never selectable; all interaction goes through the buttons, fields and pager
        /// inside them.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return false;
        }
        /// <summary>
        /// Group count comes only from the title array, independent of the house data.
        /// </summary>
        public override int GroupCount
        {
            get { return mTitleGroupArray.Count(); }
        }
        public override bool HasStableIds
        {
            get { return false; }
        }
        #endregion

        #region IOnStreetViewPanoramaReadyCallback implementation
        /// <summary>
        /// Called once the panorama from a map row is ready; enables user navigation, street names,
        /// panning and zoom, then moves it to the current house.
        /// </summary>
        public void OnStreetViewPanoramaReady(StreetViewPanorama panorama)
        {
            this.mStreetPanorama = panorama;
            this.mStreetPanorama.UserNavigationEnabled = true;
            this.mStreetPanorama.StreetNamesEnabled = true;
            this.mStreetPanorama.PanningGesturesEnabled = true;
            this.mStreetPanorama.ZoomGesturesEnabled = true;
            this.setStreetPanorama();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Parses the stored coordinates and moves the panorama there; a bad number, or a panorama
        /// not yet ready, raises an exception that the catch absorbs, leaving the view as it was.
        /// </summary>
        private void setStreetPanorama()
        {
            try
            {
                double lat = double.Parse(mHouse.latitude);
                double lon = double.Parse(mHouse.longitude);

                LatLng locationLatLng = new LatLng(lat, lon);
                this.mStreetPanorama.SetPosition(locationLatLng);
            }
            catch (Exception ex)
            {
                string strEX = ex.StackTrace;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Replaces the house, moves the panorama if it exists, then invalidates so every group and
        /// row is rebound from the new data.
        /// </summary>
        public void SetChildData(ASHbHouse house)
        {
            this.mHouse = house;
            this.setStreetPanorama();
            this.NotifyDataSetInvalidated();
        }

        /// <summary>
        /// Stores the link and invalidates so the group 1 header updates the VR button's enabled
        /// state and opacity.
        /// </summary>
        public void SetVrLink(string vrLink)
        {
            mVRLink = vrLink;
            NotifyDataSetInvalidated();
        }
        #endregion
        #region ViewHolders
        /// <summary>
        /// Holders extend Java.Lang.Object so they can be stored in a view's Tag and typed back
        /// with "as" when the view is reused.
        /// </summary>
        private class GroupViewHolder : Java.Lang.Object
        {
            public TextView textView;
            public ImageButton buttonVRLink;
        }
        private class GroupMapViewHolder : Java.Lang.Object
        {
            public TextView textView;
            public Button buttonConvertMap;
        }

        private class ChildViewHolder : Java.Lang.Object
        {
            public TextView textViewTitle;
            public TextView textViewDesc;
            public Button buttonCaluate;
        }        

        private class ChildDescViewHolder : Java.Lang.Object
        {
            public TextView textViewDesc;
        }

        private class ChildImageViewHolder : Java.Lang.Object
        {
            public MyImageView imageView;
        }

        /// <summary>
        /// Holds both map views so a bind can switch which one is visible without looking them up
        /// again.
        /// </summary>
        private class ChildMapViewHolder : Java.Lang.Object
        {
            public MyImageView imageView;
            public StreetViewPanoramaView panoramaView;
        }

        /// <summary>
        /// The reservation holder is also captured by the row's click handlers, which read the
        /// current field and button states from it at tap time.
        /// </summary>
        private class ChildReservationViewHolder : Java.Lang.Object
        {
            public View viewAgree;
            public TextView textviewAgree;
            public ImageView buttonAgree;
            public ImageButton buttonSend;

            public EditText editTextName;
            public EditText editTextPhone;
            public RadioGroup radioGroupSex;
            public RadioButton radioButtonMale;
            public RadioButton radioButtonFemale;
        }

        private class ChildSimilarViewHolder : Java.Lang.Object
        {
            public AndroidX.ViewPager.Widget.ViewPager viewPager;
        }

        #endregion ViewHolders
    }
}

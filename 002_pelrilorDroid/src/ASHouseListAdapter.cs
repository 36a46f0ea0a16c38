/*
 * Shows a list of house records as rows, reusing each inflated row through a ViewHolder kept in
 * the view's Tag. GetView casts each ASHbHouse entry and fills the row: text fields, a
 * struck-through old price with a discount, the first picture, and feature labels that land
 * listings hide. The favorite button's selected state comes from MainApplication. The button's Tag
 * carries the row position, which OnFavoriteClick uses to find the house in the same list. Adding
 * a favorite also reports an event using the prev_page and now_page values callers set on the
 * adapter.
 */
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

namespace pelrilor.Droid
{
    public class ASHouseListAdapter : BaseAdapter
    {
        /// <summary>
        /// Extends Java.Lang.Object so an instance can be stored in View.Tag and read back when a
        /// row view is recycled.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public MyImageView ImageView;
            public TextView Title;
            public TextView PrePrice;
            public TextView Discount;
            public TextView Address;
            public TextView SpaceLayout;
            public TextView Price;
            public TextView Direction;
            public TextView Elevator;
            public TextView ParkingSpace;
            public ImageView VrIcon;

            public View EditCover;
            public ImageButton FavoriteButton;
        }

        LayoutInflater mInflater;
        Context mContext;
        /// <summary>
        /// Starts empty so Count is 0 before a list is given; the constructor and SetList keep the
        /// caller's list object itself, not a copy.
        /// </summary>
        List<ASHb> mList = new List<ASHb>();

        /// <summary>
        /// Copied into the BigData event sent when a favorite is added.
        /// </summary>
        public string prev_page = "";
        public string now_page = "";

        public ASHouseListAdapter(Context context, List<ASHb> list=null)
        {
            mInflater = LayoutInflater.From(context);
            mContext = context;
            if (list != null) {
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

        public override int Count {
            get {
                return mList.Count();
            }
        }
        /// <summary>
        /// Returns the record's uid rather than the record itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return mList[position].uid;
        }

        /// <summary>
        /// Every row reports the same id, 0.
        /// </summary>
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
                convertView = mInflater.Inflate(Resource.Layout.list_item, null);

                convertView.Tag = holder;

                holder.ImageView = convertView.FindViewById<MyImageView>(Resource.Id.imageView);
                holder.Title = convertView.FindViewById<TextView>(Resource.Id.tvTitle);
                holder.PrePrice = convertView.FindViewById<TextView>(Resource.Id.tvPrePrice);
                holder.Discount = convertView.FindViewById<TextView>(Resource.Id.tvDiscount);
                holder.Address = convertView.FindViewById<TextView>(Resource.Id.tvAddress);
                holder.SpaceLayout = convertView.FindViewById<TextView>(Resource.Id.tvSpaceLayout);
                holder.Price = convertView.FindViewById<TextView>(Resource.Id.tvPrice);
                holder.Direction = convertView.FindViewById<TextView>(Resource.Id.tvDirection);
                holder.Elevator = convertView.FindViewById<TextView>(Resource.Id.tvElevator);
                holder.ParkingSpace = convertView.FindViewById<TextView>(Resource.Id.tvParkingSpace);
                holder.VrIcon = convertView.FindViewById<ImageView>(Resource.Id.ivVr);
                // The strike-through flag stays on the reused TextView, so it is set only once,
                // when the row is inflated.
                holder.PrePrice.Paint.Flags |= PaintFlags.StrikeThruText;
                holder.EditCover = convertView.FindViewById(Resource.Id.layoutEditCover);
                holder.EditCover.Visibility = ViewStates.Invisible;

                holder.FavoriteButton = convertView.FindViewById<ImageButton>(Resource.Id.btnFavorite);
                holder.FavoriteButton.Visibility = ViewStates.Visible;
                holder.FavoriteButton.Focusable = false;
                // The handler is attached only when a row is first created, so recycled rows never
                // collect duplicate handlers; the row is found from the button's Tag at click
                // time.
                holder.FavoriteButton.Click += OnFavoriteClick;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            var house = mList[position] as ASHbHouse;

            holder.Title.Text = house.name;
            holder.Address.Text = house.address;
            holder.Price.Text = house.totalPrice;

            string function = house.function;
            // A land listing changes the size text and hides the direction, elevator and parking
            // labels below.
            bool isLand = function.Contains("土地");
            if (isLand) {
                // For example, a floorSpace of "30坪" is shown as "30地坪".
                holder.SpaceLayout.Text = house.floorSpace.Replace("坪", "地坪");
            } else {
                // For example, floorSpace "30坪" and layout "3房 2廳" give "30坪 | 3房2廳".
                string layoutStr = house.floorSpace + " | " + house.layout.Replace(" ", "");
                holder.SpaceLayout.Text = layoutStr;
            }

            // Looked up on every bind instead of being cached in the holder.
            View layoutPrePrice = convertView.FindViewById(Resource.Id.layoutPrePrice);
            layoutPrePrice.Visibility = ((house.prePrice == "") ? ViewStates.Invisible : ViewStates.Visible);
            holder.PrePrice.Visibility = ((house.prePrice == "") ? ViewStates.Invisible : ViewStates.Visible);
            // When there is no old price, the previous row's text is left in place but stays
            // invisible.
            if (house.prePrice != "")
            {
                holder.PrePrice.Text = house.prePrice;
                holder.Discount.Text = CalDiscount(house);
            }

            try
            {
                // Any exception while loading the picture is logged and the image is cleared, so
                // one bad record does not stop the row from binding.
                if (house.pictures.Count > 0) {

                    var picUrl = house.pictures[0];
                    holder.ImageView.SetImage(picUrl);
                } else {
                    holder.ImageView.SetImageResource(Resource.Drawable.no_image);
                }
            }
            catch (IndexOutOfRangeException ie)
            {
                Console.WriteLine(ie);
                holder.ImageView.SetImageBitmap(null);
            }
            catch (ArgumentOutOfRangeException ae)
            {
                Console.WriteLine(ae);
                holder.ImageView.SetImageBitmap(null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                holder.ImageView.SetImageBitmap(null);
            }

            var direction = house.direction.Replace(" ", "");
            // Gone rather than Invisible, so hidden labels take up no space in the row.
            holder.Direction.Visibility = ((direction == "" || isLand) ? ViewStates.Gone : ViewStates.Visible);
            holder.Direction.Text = direction;

            var elevator = house.elevator;
            holder.Elevator.Visibility = ((elevator == "" || isLand) ? ViewStates.Gone : ViewStates.Visible);
            // The text is set even when the label is hidden; any value containing "有" counts as
            // having an elevator.
            if (elevator.Contains("有")) {
                holder.Elevator.Text = "有電梯";
            } else {
                holder.Elevator.Text = "無電梯";
            }

            var parkingSpace = house.parkingSpace;
            holder.ParkingSpace.Visibility = ((parkingSpace == "" || isLand) ? ViewStates.Gone : ViewStates.Visible);
            if (parkingSpace.Contains("有")) {
                holder.ParkingSpace.Text = "有車位";
            } else {
                holder.ParkingSpace.Text = "無車位";
            }

            if (house.vr.Contains("有")) {
                holder.VrIcon.Visibility = ViewStates.Visible;
            } else {
                holder.VrIcon.Visibility = ViewStates.Gone;
            }


            holder.FavoriteButton.Selected = MainApplication.ExistFavorite(mContext, house, false);
            // Updated on every bind because a recycled row may now show a different position.
            holder.FavoriteButton.Tag = position;

    		return convertView;
        }

        /// <summary>
        /// The text returned is built from house.discount only, e.g. a discount of 12 becomes
        /// "-12%".
        /// </summary>
        private string CalDiscount(ASHbHouse house)
        {
            return "-" + house.discount + "%";
        }

        void OnFavoriteClick(object sender, EventArgs e)
        {
            ImageButton button = sender as ImageButton;
            // The new state is the opposite of the current one, and the button shows it before the
            // favorite is saved or removed.
            bool isSelected = !button.Selected;
            button.Selected = isSelected;

            // The Tag holds the boxed int set in GetView, so it is parsed back from its string
            // form.
            int position = int.Parse(button.Tag.ToString());
            var house = mList[position] as ASHbHouse;

            if (isSelected) {
                MainApplication.AddFavorite(mContext, house);

                // An event is reported only when a favorite is added, not when one is removed.
                var bd = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_AddFavorite);
                bd.prev_page = prev_page;
                bd.now_page = now_page;
                bd.objid = house.uid;
                ((MainApplication)((Activity)mContext).Application).ReportBigData(bd);
            } else {
                MainApplication.RemoveFavorite(mContext, house);
            }
        }
    }
}

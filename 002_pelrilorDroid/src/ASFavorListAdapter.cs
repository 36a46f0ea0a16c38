/*
 * Binds favorite houses to list rows and keeps the set of houses the user has marked for deletion.
 * GetView fills a reused row through a ViewHolder, formatting price, discount, picture and feature
 * labels from each ASHbHouse. In edit mode it also shows a tappable cover with on/off check icons.
 * Tapping a cover flips the icons, adds or removes the house in the delete list by uid, and passes
 * the list back to the owning ASFavorListActivity. Callers set data with SetList and SetDeleteList
 * and switch modes with SetEditMode, which also redraws the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;
using Object = Java.Lang.Object;
using String = Java.Lang.String;

namespace pelrilor.Droid
{
    public class ASFavorListAdapter : BaseAdapter
    {
        private LayoutInflater mInflater;
        private Context mContext;
        private bool mIsEditMode;
        /// <summary>
        /// Items are typed as ASHb, but GetView and OnCoverClick cast each one to ASHbHouse.
        /// </summary>
        private List<ASHb> mList = new List<ASHb>();
        private List<ASHbHouse> mDeleteList = new List<ASHbHouse>();
        
        /// <summary>
        /// A null or omitted list keeps the empty list created by the field initializer.
        /// </summary>
        public ASFavorListAdapter(Context context, List<ASHb> list = null)
        {
            mInflater = LayoutInflater.From(context);
            mContext = context;
            if (list != null)
            {
                mList = list;
            }
        }

        /// <summary>
        /// Stores the reference as given. SetEditMode is the only member here that calls
        /// NotifyDataSetChanged, so after SetList the caller must redraw.
        /// </summary>
        public void SetList(List<ASHb> list)
        {
            mList = list;
        }

        public List<ASHb> GetList()
        {
            return mList;
        }

        public void SetDeleteList(List<ASHbHouse> list)
        {
            mDeleteList = list;
        }
        
        public List<ASHbHouse> GetDeleteList()
        {
            return mDeleteList;
        }

        /// <summary>
        /// Turning edit mode off replaces the delete list with a new empty one instead of clearing
        /// it, so a list handed in earlier by the activity is not touched.
        /// </summary>
        public void SetEditMode(bool mode)
        {
            if (!mode)
            {
                mDeleteList = new List<ASHbHouse>();
            }
            mIsEditMode = mode;
            NotifyDataSetChanged();
        }

        public override int Count => 
            mList.Count();
        
        /// <summary>
        /// Returns the house uid wrapped as a Java string. GetItemId reports 0 for every row.
        /// </summary>
        public override Object GetItem(int position)
        {
            return new String(mList[position].uid);
        }
        
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder = null;
            
            // A new row is inflated and its child views are looked up once. The holder is stored
            // in the row's Tag so recycled rows skip the lookups.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.listitem_favor_search, null);
                convertView.Tag = viewHolder;
                viewHolder.ImageView = convertView.FindViewById<MyImageView>(Resource.Id.item_image);
                viewHolder.Title = convertView.FindViewById<TextView>(Resource.Id.item_title);
                viewHolder.PrePrice = convertView.FindViewById<TextView>(Resource.Id.favor_item_pre_price);
                viewHolder.Discount = convertView.FindViewById<TextView>(Resource.Id.favor_item_discount);
                viewHolder.Address = convertView.FindViewById<TextView>(Resource.Id.address);
                viewHolder.SpaceLayout = convertView.FindViewById<TextView>(Resource.Id.favor_item_space_layout);
                viewHolder.Price = convertView.FindViewById<TextView>(Resource.Id.favor_item_price);
                viewHolder.Direction = convertView.FindViewById<TextView>(Resource.Id.favor_item_direction);
                viewHolder.Elevator = convertView.FindViewById<TextView>(Resource.Id.favor_item_elevator);
                viewHolder.ParkingSpace = convertView.FindViewById<TextView>(Resource.Id.favor_item_parkingspace);
                viewHolder.VrIcon = convertView.FindViewById<ImageView>(Resource.Id.item_vr_icon);
                // The strike-through is set once per inflated row, because the old-price text view
                // keeps it when the row is recycled.
                viewHolder.PrePrice.Paint.Flags = PaintFlags.StrikeThruText;

                viewHolder.EditCover = convertView.FindViewById(Resource.Id.item_edit_cover);
                viewHolder.EditCover.Click += OnCoverClick;
                viewHolder.EditIconOn = convertView.FindViewById<ImageView>(Resource.Id.item_edit_on);
                viewHolder.EditIconOff = convertView.FindViewById<ImageView>(Resource.Id.item_edit_off);

                viewHolder.FavoriteButton = convertView.FindViewById<ImageButton>(Resource.Id.item_favor_button);
                // Rows on this list never show the favorite button.
                viewHolder.FavoriteButton.Visibility = ViewStates.Gone;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // Each row's house needs non-null layout, direction, elevator, parkingSpace and vr
            // strings, because string methods are called on them below.
            var item = mList[position] as ASHbHouse;
            viewHolder.Title.Text = item.name;
            viewHolder.Address.Text = item.address;
            viewHolder.Price.Text = item.totalPrice;
            viewHolder.SpaceLayout.Text = item.floorSpace + " | " + item.layout.Replace(" ", "");

            View prePriceLayout = convertView.FindViewById(Resource.Id.prePrice_layout);
            // An empty old price hides both its container and its text. Invisible is used rather
            // than Gone, so the row keeps the space they take.
            prePriceLayout.Visibility = item.prePrice == "" ? ViewStates.Invisible : ViewStates.Visible;
            if (item.prePrice == "")
            {
                viewHolder.PrePrice.Visibility = ViewStates.Invisible;
            }
            else
            {
                viewHolder.PrePrice.Visibility = ViewStates.Visible;
                viewHolder.PrePrice.Text = item.prePrice;
                // The discount text is only rewritten when an old price exists.
                viewHolder.Discount.Text = CalDiscount(item);
            }
            
            try
            {
                // The first picture becomes the thumbnail. An empty picture list shows a
                // placeholder drawable, and any exception leaves the image cleared.
                if (item.pictures.Count > 0)
                {
                    string mainPicture = item.pictures[0];
                    viewHolder.ImageView.SetImage(mainPicture);
                }
                else
                {
                    viewHolder.ImageView.SetImageResource(Resource.Drawable.list_empty);
                }
            }
            catch (System.IndexOutOfRangeException ex)
            {
                Console.WriteLine(ex);
                viewHolder.ImageView.SetImageBitmap(null);
            }
            catch (System.ArgumentOutOfRangeException ex)
            {
                Console.WriteLine(ex);
                viewHolder.ImageView.SetImageBitmap(null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                viewHolder.ImageView.SetImageBitmap(null);
            }

            // Spaces are stripped before the emptiness check, so a direction made only of spaces
            // hides the label.
            string direction = item.direction.Replace(" ", "");
            viewHolder.Direction.Visibility = direction == "" ? ViewStates.Gone : ViewStates.Visible;
            viewHolder.Direction.Text = direction;
            
            string elevator = item.elevator;
            viewHolder.Elevator.Visibility = elevator == "" ? ViewStates.Gone : ViewStates.Visible;
            // A value containing 有 shows 有電梯, any other non-empty value shows 無電梯, and an empty
            // value hides the label. Parking below follows the same rule.
            if (elevator.Contains("有"))
            {
                viewHolder.Elevator.Text = "有電梯";
            }
            else
            {
                viewHolder.Elevator.Text = "無電梯";
            }

            string parkingSpace = item.parkingSpace;
            viewHolder.ParkingSpace.Visibility = parkingSpace == "" ? ViewStates.Gone : ViewStates.Visible;
            if (parkingSpace.Contains("有"))
            {
                viewHolder.ParkingSpace.Text = "有車位";
            }
            else
            {
                viewHolder.ParkingSpace.Text = "無車位";
            }
            
            // 有 VR 實境圖的處理
            if (item.vr.Contains("有"))
            {
                viewHolder.VrIcon.Visibility = ViewStates.Visible;
            }
            else
            {
                viewHolder.VrIcon.Visibility = ViewStates.Gone;
            }


            viewHolder.EditCover.Visibility = mIsEditMode ? ViewStates.Visible : ViewStates.Gone;
            // Holder and position are tagged onto the cover on every bind. OnCoverClick is
            // attached only once, at inflation, so it reads the current row through these tags
            // even after recycling.
            viewHolder.EditCover.SetTag(Resource.String.favor_view_holder, viewHolder);
            viewHolder.EditCover.SetTag(Resource.String.favor_view_position, position);

            // The check icons are only updated in edit mode, because the cover that holds them is
            // hidden otherwise.
            if (mIsEditMode)
            {
                bool isInList = ExistInDeleteList(item.uid);
                viewHolder.EditIconOn.Visibility = isInList ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.EditIconOff.Visibility = isInList ? ViewStates.Gone : ViewStates.Visible;
            }

            return convertView;
        }

        /// <summary>
        /// Returns the price drop as "-N%". When discount is empty and the old price is positive,
        /// the drop is computed: an old price of 800 and a total of 600 give (800 − 600) / 800 =
        /// 0.25, which is rounded to four places and multiplied by 100, giving "-25%". Otherwise
        /// the discount text is wrapped as it is, so an empty discount with an unparsable old price
        /// gives "-%".
        /// </summary>
        private string CalDiscount(ASHbHouse house)
        {
            // Prices are parsed after the "萬元" suffix is stripped; text that is not numeric
            // (e.g. "面議") parses as 0.
            float prePrice, totalPrice;
            float.TryParse(house.prePrice.Replace("萬元", ""), out prePrice);
            float.TryParse(house.totalPrice.Replace("萬元", ""), out totalPrice);

            if (house.discount == "" && prePrice > 0)
            {
                float res = (prePrice - totalPrice) / prePrice;
                return "-" + (System.Math.Round(res, 4, MidpointRounding.AwayFromZero) * 100).ToString() + "%";
            }

            return "-" + house.discount + "%";
        }
        
        /// <summary>
        /// The current visibility of the on icon decides whether the house is removed from or added
        /// to the delete list.
        /// </summary>
        private void OnCoverClick(object sender, EventArgs e)
        {
            var view = sender as View;
            var holder = view.GetTag(Resource.String.favor_view_holder) as ASFavorListAdapter.ViewHolder;
            var position = int.Parse(view.GetTag(Resource.String.favor_view_position).ToString());
            
            var itemHouse = mList[position] as ASHbHouse;

            if (holder.EditIconOn.Visibility == ViewStates.Visible)
            {
                holder.EditIconOn.Visibility = ViewStates.Gone;
                holder.EditIconOff.Visibility = ViewStates.Visible;
                RemoveFromDeleteList(itemHouse);
            }
            else
            {
                holder.EditIconOn.Visibility = ViewStates.Visible;
                holder.EditIconOff.Visibility = ViewStates.Gone;
                AddToDeleteList(itemHouse);
            }

            (mContext as ASFavorListActivity)?.SetDeleteList(mDeleteList);
        }

        /// <summary>
        /// Scans the marked houses linearly, comparing by uid.
        /// </summary>
        private bool ExistInDeleteList(string uid)
        {
            bool isInList = false;
            foreach (var item in mDeleteList)
            {
                if (uid == item.uid)
                {
                    isInList = true;
                    break;
                }
            }

            return isInList;
        }

        /// <summary>
        /// Houses whose uid is already marked are skipped. New houses are inserted at the front.
        /// </summary>
        private void AddToDeleteList(ASHbHouse house)
        {
            bool isInList = ExistInDeleteList(house.uid);

            if (!isInList)
            {
                mDeleteList.Insert(0, house);
            }
        }

        /// <summary>
        /// Removes only the first house with a matching uid and returns at once, so the loop does
        /// not continue after the list has changed.
        /// </summary>
        private void RemoveFromDeleteList(ASHbHouse house)
        {
            int index = 0;
            foreach (var item in mDeleteList)
            {
                if (house.uid == item.uid)
                {
                    mDeleteList.RemoveAt(index);
                    return;
                }

                index++;
            }
        }

        /// <summary>
        /// Holds one row's child views. It derives from Java.Lang.Object so that it can be stored
        /// in a view's Tag.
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
            public ImageView EditIconOn;
            public ImageView EditIconOff;
            public ImageButton FavoriteButton;
        }
    }
}

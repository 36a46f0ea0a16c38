/*
 * Feeds the side drawer menu with six rows. Each row has an icon and a title taken by position
 * from two parallel arrays, plus a badge count read from the request manager. Rows are recycled
 * through a ViewHolder kept in each row's tag. The adapter subscribes to a request manager message
 * when built and redraws all rows when it arrives, so badges follow the manager's counts.
 */
namespace pelrilor.Droid
{
	using System;
	using Android.Content;
	using Android.Views;
	using Android.Widget;
	using Java.Lang;
	using System.Linq;


	public class ASMenuAdapter : BaseAdapter
	{
		public class ViewHolder : Java.Lang.Object
		{
			public ImageView imageView;
			public TextView textView;
			public RelativeLayout badgeView;
			public ImageView badgeSmall;
			public ImageView badgeMid;
			public ImageView badgeLarge;
			public TextView bagdeTextView;
		}
		LayoutInflater mInflater 	= null;
		/// <summary>
		/// Icons by row position; this array must be as long as titles, since Count comes from
		/// titles and GetView indexes both.
		/// </summary>
		int[] images			 		= new int[]{Resource.Drawable.icon_1
			, Resource.Drawable.icon_12
			, Resource.Drawable.icon_13
			, Resource.Drawable.icon_14
			, Resource.Drawable.icon_15
			, Resource.Drawable.icon_16
		};

		string[] titles			 		= new string[]{	"首頁"
                                            , "關鍵字搜尋"
                                            , "最新訊息"
                                            , "房貸試算"
                                            , "智能推薦"
                                            , "看屋小工具"
		};
		int[] badges 					= new int[6];

		public ASMenuAdapter(Context context)
		{
			mInflater 					= LayoutInflater.From (context);
			SubsrcibeMessagingCenter ();
		}

		#region implemented abstract members of BaseAdapter

		/// <summary>
		/// Returns the row title; every id is 0, so rows are told apart by position only.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return titles[position];
		}

		public override long GetItemId (int position)
		{
			return 0;
		}

		public override int Count {
			get { return titles.Count();}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder holder 			= null;
			// A new row inflates the cell and caches its child views in the holder; a recycled row
			// reuses the holder stored in its tag.
			if (convertView == null) {
				holder 					= new ViewHolder ();
				convertView 			= mInflater.Inflate (Resource.Layout.menu_cell, null);
				convertView.Tag 		= holder;
				holder.imageView		=(ImageView)convertView.FindViewById (Resource.Id.imageview_icon);
				holder.textView			=(TextView)convertView.FindViewById (Resource.Id.textview_name);
				holder.badgeView		=(RelativeLayout)convertView.FindViewById(Resource.Id.layout_badge);
				holder.badgeSmall 		=(ImageView)convertView.FindViewById (Resource.Id.imageview_badge_small);
				holder.badgeMid 		=(ImageView)convertView.FindViewById (Resource.Id.imageview_badge_mid);
				holder.badgeLarge 		=(ImageView)convertView.FindViewById (Resource.Id.imageview_badge_large);
				holder.bagdeTextView	=(TextView)convertView.FindViewById (Resource.Id.textview_badge);
			}
			else {
				holder 					= convertView.Tag as ViewHolder;
			}

			holder.imageView.SetImageResource(images[position]);
			holder.textView.Text = titles[position];
			int badge = ASRequestManager.Instance ().GetMenuBadge (position);
			// The badge layout shows only for a positive count, and exactly one size shows: 1–9
			// small, 10–99 mid, 100 and up large. The text is capped, so 42 reads 42 and 1500
			// reads 999+; 0 hides the whole badge.
			holder.badgeView.Visibility		= (badge > 0) ? ViewStates.Visible : ViewStates.Gone;
			holder.badgeSmall.Visibility 	= (badge > 0 && badge < 10) ? ViewStates.Visible : ViewStates.Gone;
			holder.badgeMid.Visibility		= (badge > 9 && badge < 100) ? ViewStates.Visible : ViewStates.Gone;
			holder.badgeLarge.Visibility 	= (badge > 99) ? ViewStates.Visible : ViewStates.Gone;
			holder.bagdeTextView.Text		= (badge > 999) ? "999+" : Convert.ToString(badge);
			return convertView;
		}
		#endregion


		private void SubsrcibeMessagingCenter ()
		{
			Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager>(this, Consts.N_MENU_NOTIFY_DATA_SET_CHANGED, (sender) =>
			{
				NotifyDataSetChanged ();
			});

		}
	}

}

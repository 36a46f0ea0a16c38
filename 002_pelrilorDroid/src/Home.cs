/*
 * Shows a list of location records in a ListView and lets the user reorder it, search, open a
 * record's details, and open a navigation drawer. The "Position" value passed in the launching
 * Intent picks which of two region managers supplies the records. The loaded records are copied
 * once into a local list, and every sort option in the order-by dialog sorts that copy afresh and
 * hands the result to the shared adapter. Tapping a row sends the adapter's item at that row to
 * the detail activity, and the toolbar's home button opens the drawer.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pelrilor.Droid
{
	
	/// <summary>
	/// Orientation and screen-size changes are declared as handled by the activity, so rotating
	/// does not recreate it and rebuild the list; the screen is also locked to portrait.
	/// </summary>
	[Activity(Label = "Tasky", Icon = "@drawable/icon",ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.ScreenSize,ScreenOrientation=ScreenOrientation.Portrait)]
	public class Home : AppCompatActivity
	{
		LoactioListAdapter listAdapter;
		/// <summary>
		/// Records as loaded in OnCreate; the "default" sort option restores the adapter from this
		/// list.
		/// </summary>
		List<LoactionData> loactiondatalist;
		ListView listView;

		//drawerLayout
		private DrawerLayout drawerLayout;
		private NavigationView navigationView;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.HomeLayout);
			//接第一頁的值
			int position = Intent.GetIntExtra("Position",0);

			// GetIntExtra returns 0 when the extra is absent, so a launch without "Position" also
			// uses the first data source.
			if(position == 0){
				  Console.WriteLine("起始頁:");
				  loactiondatalist = GetRegionManager.getLoactionDataList();
			}else{//接第二頁
				  Console.WriteLine("第二頁:");
				  loactiondatalist = GetRegionManager2.getLoactionDataList();
			}

			AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			//一些toolbar的新增
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);// 讓返回鍵出來
			SupportActionBar.SetDisplayShowTitleEnabled(true);// 標題顯示
			SupportActionBar.Title = "艾佳特搜";// 標題內容，這兩條相加，標題就出現了
			SupportActionBar.SetDisplayShowHomeEnabled(true);// 返回鍵
			SupportActionBar.SetHomeButtonEnabled(true);// 使返回鍵啟用
			// The home-as-up slot shows a menu icon, and OnOptionsItemSelected turns its press
			// into opening the drawer rather than navigating back.
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu_black_36dp);// 重新設置Toolbar返回鍵的icon

			drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
			navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);

			listView = FindViewById<ListView>(Resource.Id.listView);//所lisview

			Button oderbyBtn = FindViewById<Button>(Resource.Id.orderby);//按鈕產生菜單
			Button searchBtn = FindViewById<Button>(Resource.Id.searchButton);

			// Sort handlers read from this copy, never from the adapter's current rows, so each
			// sort starts from the loaded order. LINQ OrderBy is stable, so ties keep that order:
			// prices 300, 100, 100 sort ascending to 100, 100, 300 with the two 100s in their
			// loaded order.
			var mLists1 = new List<LoactionData>(); //新的listviw集合
			for (var i = 0; i < loactiondatalist.Count; i++)
			{
				mLists1.Add(loactiondatalist[i]);
			}

		

		    listAdapter = new LoactioListAdapter(this, mLists1);//丟資料進去
		    oderbyBtn.Click += delegate
			{
				//自然地，需要从Java的View.OnClickListener派生类生成MyOnClickListener的类
				//这里是简化过的写法，使用匿名内部类          
				AndroidX.AppCompat.App.AlertDialog dialog = null;
				// A new builder, view and set of handlers are created on every press, so each
				// dialog's handlers close only that dialog.
				var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
				View orderbyDialog = this.LayoutInflater.Inflate(Resource.Layout.oderbycontent_view, null);
				TextView tvSortDefault = orderbyDialog.FindViewById<TextView>(Resource.Id.one);
				TextView tvSortPriceDesc = orderbyDialog.FindViewById<TextView>(Resource.Id.two_three);
				TextView tvSortPriceAsc = orderbyDialog.FindViewById<TextView>(Resource.Id.four_five);
				TextView tvSortSpaceDesc = orderbyDialog.FindViewById<TextView>(Resource.Id.six_seven);
				TextView tvSortSpaceAsc = orderbyDialog.FindViewById<TextView>(Resource.Id.eight_nine);
				TextView tvSortAgeDesc = orderbyDialog.FindViewById<TextView>(Resource.Id.ten_eeleven);
				TextView tvSortAgeAsc = orderbyDialog.FindViewById<TextView>(Resource.Id.twelve_thirteen);
				TextView tvSortDiscountDesc = orderbyDialog.FindViewById<TextView>(Resource.Id.fourteen_fifteen);
				TextView tvSortTimeAsc = orderbyDialog.FindViewById<TextView>(Resource.Id.sixteen_one);
		

				// Each handler closes over the dialog variable, which is assigned by Create before
				// Show, so it is set by the time a tap can reach any of these handlers.
				tvSortDefault.Click += (sender, e) =>
				{
					// Unlike the other options, this passes the loaded list to the adapter's
					// defaultvalue method instead of a sorted copy through Update.
					listAdapter.defaultvalue(loactiondatalist);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};
				tvSortPriceDesc.Click+= (sender, e) =>
				{
					// ToList materialises the sorted sequence, so the adapter receives a finished
					// list rather than a deferred query over mLists1.
					var totalList = mLists1.OrderByDescending(o => o.totalPrice).ToList();
					listAdapter.Update(totalList);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};

				tvSortPriceAsc.Click += (sender, e) =>
				{
					var totalupList = mLists1.OrderBy(o => o.totalPrice).ToList();
					listAdapter.Update(totalupList);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};

				tvSortSpaceDesc.Click += (sender, e) =>
				{
					var mainSpaceDown = mLists1.OrderByDescending(o => o.floorSpace).ToList();
					listAdapter.Update(mainSpaceDown);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};

				tvSortSpaceAsc.Click += (sender, e) =>
				{
					var mainSpaceUp = mLists1.OrderBy(o => o.floorSpace).ToList();
					listAdapter.Update(mainSpaceUp);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};

				tvSortAgeDesc.Click += (sender, e) =>
				{
					var DonwAge = mLists1.OrderByDescending(o => o.houseAge).ToList();
					listAdapter.Update(DonwAge);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};
				tvSortAgeAsc.Click += (sender, e) =>
				{
					var upAge = mLists1.OrderBy(o => o.houseAge).ToList();
					listAdapter.Update(upAge);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};

				tvSortDiscountDesc.Click += (sender, e) =>
				{
					var disDown = mLists1.OrderByDescending(o => o.discount).ToList();
					listAdapter.Update(disDown);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};

				tvSortTimeAsc.Click += (sender, e) =>
				{
					var timeAsc = mLists1.OrderBy(o => o.updateTime).ToList();
					listAdapter.Update(timeAsc);
					RunOnUiThread(() => listAdapter.NotifyDataSetChanged());
					dialog.Dismiss();
				};
				//点击的时候将其释放
				builder.SetView(orderbyDialog);
				dialog = builder.Create();
				// The builder is only needed to produce the dialog, so it is disposed once Create
				// has returned it.
				builder.Dispose();
				dialog.Show();
			};
			searchBtn.Click += delegate
			{
				// The search screen is started without extras.
				Intent intent = new Intent(this,typeof(SearchActivity));
                StartActivity(intent);
			};
			//自然地，需要从Java的ListView派生类生成MyListView的类
			//这里是简化过的写法，使用匿名匿名回调函数
			listView.Adapter = listAdapter;
			//加事件
			if(listView != null){
				// The tapped row index is resolved through the adapter, so after a sort it picks
				// the record shown at that row, not the one at that index in the loaded list.
				listView.ItemClick += (sender, e) =>
				{
					//挑出的positon
					int index = e.Position;

					// The adapter's rows are in the order shown (sorted or not).
					string Id = listAdapter.GetItem(index).ToString();
					Console.WriteLine("name:" + e.Position.ToString());
                    Intent intent = new Intent(this, typeof(ASHouseDetailActivity));
					// The detail activity receives the item's ToString text under the "HouseID"
					// key.
					intent.PutExtra("HouseID", Id);
					StartActivity(intent);
				};
			}

		}

        /// <summary>
        /// Only the toolbar home item is handled here; any other item id falls through to the base
        /// implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
			switch(item.ItemId){
				case Android.Resource.Id.Home://判斷點下去是否触发返回
					// Start gravity opens the drawer from the layout's leading edge, which is the
					// left in left-to-right layouts.
					drawerLayout.OpenDrawer(GravityCompat.Start);//打开菜单抽屉
					return true;
			}
			return base.OnOptionsItemSelected(item);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Newtonsoft.Json;
using pelrilor.Droid;
using Xunit;
using static pelrilor.Tests.HostDriver;

namespace pelrilor.Tests
{
	/// <summary>Listing detail, compare, favourites and history in the stand-in host, against the listing server.</summary>
	[Collection("host")]
	public class DetailTests
	{
		static string Text(string id) => View<TextView>(id).Text;
		/// <summary>
		/// The intent most recently handed outside the app (view, dial, share or store page); each
		/// assertion reads it right after the tap that should have produced it.
		/// </summary>
		static Intent Other => ActivityStack.Others.Last();
		static string Top => ActivityStack.Top.GetType().Name;
		static ISharedPreferences ComparePrefs => PreferenceManager.GetDefaultSharedPreferences(MainApp);
		static string Uids(IEnumerable<ASHb> list) => string.Join(" ", list.Select(h => h.uid));
		/// <summary>
		/// An empty store reads as "[]", so Saved is then the empty string; otherwise it gives the
		/// stored compare uids in saved order, space-separated.
		/// </summary>
		static string Saved => Uids(JsonConvert.DeserializeObject<List<ASHbHouse>>(ComparePrefs.GetString(Consts.CompareJsonDataKey, "[]")));
		/// <summary>
		/// Matches only a dialog that is showing now and whose message is exactly this text.
		/// </summary>
		static bool Alert(string message) => Dialog.Showing.Any(d => d.Message == message);

		static bool Shows(string id, string text)
		{
			// Any exception while finding or reading the view counts as not shown, so Until can
			// poll this before the detail has loaded.
			try { return Text(id) == text; } catch (Exception) { return false; }
		}

		// The region search of home (台北市: H006, H007, H008), then the detail of one result row.
		static void OpenDetail(int row, Action seed = null)
		{
			Home();
			// Runs after the fresh start and before the search, so seeded preferences are in place
			// when the app first reads them.
			seed?.Invoke();
			Run("pick home_list 1");
			Run("tap AS_QueryConditionView_SearchButton");
			// The region search returns three listings; waiting for all three rows keeps the pick
			// below from landing on an empty list.
			Until(() => View<ListView>("as_house_list_view").Rows.Count == 3);
			Run("pick as_house_list_view " + row);
			// Row 0 is H006, row 1 H007 and row 2 H008, so this wait also proves the detail of the
			// picked row has loaded.
			Until(() => Shows("textViewUid@h0", "H00" + (6 + row)));
		}

		static void AddToCompare(string button)
		{
			Run("tap imageButtonFunctionTop");
			Run("pick ListViewFunction 0");
			// The dialog button decides what follows: "看比較列表" opens the compare screen, while "取消"
			// stays on the detail.
			Run("dialog " + button);
		}

		// The listings of the compare table, left to right.
		static string Columns()
		{
			var table = View<ViewGroup>("LayoutMenuCompareScroll");
			// Child 0 of the table is skipped. Each later child holds in its second child a
			// CompareEditLayout whose House uid names that column.
			return string.Join(" ", Enumerable.Range(1, table.ChildCount - 1).Select(i => ((CompareEditLayout)((ViewGroup)table.GetChildAt(i)).GetChildAt(1)).House.uid));
		}

		static void OpenTool(int entry)
		{
			Run("tap menu");
			// Menu entry 5 opens the tool list; tool entry 2 is the compare table and entry 3 the
			// favourites list, as the tests below use them.
			Run("pick menu_list 5");
			Run("pick tool_list " + entry);
		}

		[Fact]
		public void DetailShowsTheListingItsMapAndHandsCallsSharesAndTheVrTourToOtherApps()
		{
			OpenDetail(0);
			Assert.Equal(("忠孝東路捷運兩房", "台北市大安區忠孝東路四段200號", "2980萬元"), (Text("textViewTitle@h0"), Text("textViewAddress@h0"), Text("textViewTotalPrice@h0")));
			var photos = View<ViewPager>("viewpager@h0");
			Assert.Equal(2, photos.Adapter.Count);
			Until(() => ((ImageView)photos.GetChildAt(0)).Drawable != null);
			Assert.Equal(("32.6坪", "7 / 12(起-迄/總樓層)", "02-2771-1003"), (Text("textViewDesc@1.1"), Text("textViewDesc@1.3"), Text("textViewDesc@4.1")));

			// The VR button is disabled until the detail has loaded the tour, so tapping earlier
			// would do nothing.
			Until(() => View<ImageButton>("buttonVRLink@1").Enabled);
			Run("tap buttonVRLink@1");
			Assert.Equal((Intent.ActionView, "http://vr.realty.example/tour/H006"), (Other.Action, Other.Data.ToString()));

			// The static map (the server's placeholder image), then the street view at the listing.
			Until(() => View<ImageView>("photoImageView@3.0").Drawable != null);
			Run("tap buttonConvertMap@3");
			Assert.Equal("轉換地圖", Text("buttonConvertMap@3"));
			var street = View<StreetViewPanoramaView>("streetPanorama@3.0").Panorama.Position;
			Assert.Equal((25.0415, 121.55), (street.Latitude, street.Longitude));

			Run("tap imageButtonCall");
			Assert.Equal((Intent.ActionDial, "tel:02-2771-1003"), (Other.Action, Other.Data.ToString()));
			Run("tap imageButtonFunctionTop");
			Run("pick ListViewFunction 1");
			var shared = Other.Extras.Get<Intent>(Intent.ExtraIntent, null);
			Assert.Equal((Intent.ActionChooser, Intent.ActionSend), (Other.Action, shared.Action));
			Assert.EndsWith("忠孝東路捷運兩房, http://www.house-listings.example/detail/?sn=H006", shared.GetStringExtra(Intent.ExtraText));
			// LINE is not installed: its store page opens.
			Run("tap imageButtonLine");
			Assert.Contains("id=jp.naver.line.android", Other.Data.ToString());

			Run("tap buttonCaluate@1.2");
			// The calculator gets the total price as the number alone: "2980萬元" is passed as
			// "2980".
			Assert.Equal(("ASLoansCalcActivity", "2980"), (Top, ActivityStack.Top.Intent.GetStringExtra("Price")));
			// Back on the detail, the button opens it again.
			Run("back");
			Run("tap buttonCaluate@1.2");
			// Only one calculator is on the stack: back popped the first one before the second
			// tap.
			Assert.Equal("ASHomeActivity > ASHouseListActivity > ASHouseDetailActivity > ASLoansCalcActivity", Stack);
		}

		[Fact]
		public void NextListingAndSimilarListingsReplaceTheDetailAndWrapAround()
		{
			// Row 2 (H008) is the last result, so the next-listing entry below has to wrap around
			// to H006.
			OpenDetail(2);
			Run("tap imageButtonFunctionTop");
			Run("pick ListViewFunction 2");
			Until(() => Shows("textViewUid@h0", "H006"));
			// The stack is unchanged, so the next listing replaced the detail instead of being
			// pushed on top of it.
			Assert.Equal("ASHomeActivity > ASHouseListActivity > ASHouseDetailActivity", Stack);

			// The other results, current one left out; a tap opens the one shown.
			Run("scroll expandableListView 12");
			// Three results minus the one shown leaves two similar listings.
			Assert.Equal(2, View<ViewPager>("viewPager@6.0").Adapter.Count);
			Assert.Equal("復興南路降價公寓", Text("textViewTitle@6.0"));
			Run("tap viewPager@6.0");
			Until(() => Shows("textViewUid@h0", "H007"));
			// CurrentIndex is the listing's position among the search results: H007 is at 1.
			Assert.Equal(1, ActivityStack.Top.Intent.GetIntExtra("CurrentIndex", -1));
			Assert.Equal("ASHomeActivity > ASHouseListActivity > ASHouseDetailActivity", Stack);
		}

		[Fact]
		public void BookingAViewingSendsTheAppointmentAndShowsTheAnswerOnceAfterAVisitToCompare()
		{
			OpenDetail(1);
			Run("tap imageButtonReservation");
			// Submitting with an empty name is refused in a dialog before anything is sent.
			Assert.Contains("'姓名欄位不可為空。'", Run("tap buttonSubmit"));
			Run("dialog 確定");
			Run("type editTextName 王小明");
			Run("tap radioButtonFemale");
			Run("type editTextPhone 0912-345-678");
			// The count is taken before the submit, so the appointment at index sent is the one
			// this form produced.
			int sent = Listing.Server.Appointments.Count;
			Run("tap buttonSubmit");
			Until(() => Alert("預約看屋成功。"));
			var form = Listing.Server.Appointments[sent];
			// objno is the uid of the listing shown (row 1, H007); the female radio button is sent
			// as "女".
			Assert.Equal(("王小明", "女", "0912-345-678", "H007"), (form["Name"], form["Sex"], form["reply_mobile"], form["objno"]));
			Run("dialog 確定");

			// Stopped and started again, the screen still answers each reply once (the form of the
			// list; the server refuses the phone).
			AddToCompare("看比較列表");
			Run("back");
			Run("scroll expandableListView 12");
			Run("type editTextName@5.0 王小明");
			Run("type editTextPhone@5.0 abc");
			Run("tap buttonSend@5.0");
			Until(() => Alert("發生錯誤，請稍後再重試。"));
			Run("wait 500");
			Assert.Single(Dialog.Showing);
			// The refused reply adds no appointment, so only the first booking is counted.
			Assert.Equal(sent + 1, Listing.Server.Appointments.Count);
		}

		[Fact]
		public void CompareTableSortsEditsAndOpensAListingWhoseSimilarListingsFollowIt()
		{
			OpenDetail(1);
			// H007 is added first and H006 second, so the saved order, and therefore the columns,
			// reads "H007 H006".
			AddToCompare("取消");
			Run("back");
			Run("pick as_house_list_view 0");
			Until(() => Shows("textViewUid@h0", "H006"));
			AddToCompare("看比較列表");
			Assert.Equal(("ASCompareActivity", "H007 H006"), (Top, Columns()));
			Assert.Contains("TextView '10.48%'", Run("show"));
			Run("tap imageBtnSort");
			Run("pick ListViewSort 1");
			// Sort option 1 reorders the columns, and option 0 then restores the saved order.
			Assert.Equal("H006 H007", Columns());
			Run("tap imageBtnSort");
			Run("pick ListViewSort 0");
			Assert.Equal("H007 H006", Columns());

			// H006 is second in the compare list: the detail leaves it out of its similar listings.
			Run("touch 忠孝東路捷運兩房");
			Until(() => Top == "ASHouseDetailActivity" && Shows("textViewUid@h0", "H006"));
			Assert.Equal("ASHomeActivity > ASHouseListActivity > ASHouseDetailActivity", Stack);
			Run("scroll expandableListView 12");
			Assert.Equal((1, "復興南路降價公寓"), (View<ViewPager>("viewPager@6.0").Adapter.Count, Text("textViewTitle@6.0")));

			Run("scroll expandableListView 0");
			AddToCompare("看比較列表");
			// Deleting with no column checked gives a toast and deletes nothing.
			Assert.Contains("toast: '請勾選物件進行刪除'", Run("tap Button_edit"));
			Run("touch #100");
			Run("tap Button_delete");
			// The checked column (H007) is gone from both the table and the stored list, and the
			// edit button shows its first label again.
			Assert.Equal(("H006", "H006", "編輯"), (Columns(), Saved, Text("Button_edit")));
		}

		[Fact]
		public void FavouritesListOpensEditsAndDeletesAndItsBottomBarLeadsToHistoryAndHome()
		{
			OpenDetail(0);
			// Adding a favourite swaps the add button for the remove button.
			Assert.Contains("imageButtonFavorRemove", Run("tap imageButtonFavorAdd"));
			Run("back");
			Run("pick as_house_list_view 1");
			Until(() => Shows("textViewUid@h0", "H007"));
			Run("tap imageButtonFavorAdd");
			Run("back");
			Run("back");
			OpenTool(3);
			// The newest favourite (H007) comes first in the list.
			Assert.Equal(("2", "復興南路降價公寓", "-10.48%"), (Text("favor_num"), Text("item_title@0"), Text("favor_item_discount@0")));
			Until(() => View<ImageView>("item_image@1").Drawable != null);

			Run("pick list_view 1");
			Until(() => Shows("textViewUid@h0", "H006"));
			Run("tap imageButtonFavorRemove");
			Run("back");
			// Removing H006 on its detail also removes it from the stored favourites.
			Assert.Equal(("1", "H007"), (Text("favor_num"), Uids(MainApplication.LoadFavorites(MainApp))));
			Run("tap toolbar_edit");
			Run("pick list_view 0");
			// In edit mode, picking a row opens no detail: the stack stays as it was.
			Assert.Equal("ASToolActivity > ASFavorListActivity", Stack);
			Run("tap item_edit_cover@0");
			Run("tap change_collection_delete");
			Assert.Equal(("0", "", "編輯"), (Text("favor_num"), Uids(MainApplication.LoadFavorites(MainApp)), Text("toolbar_edit")));

			Run("tap bottom_nav_button3");
			// The bottom bar replaces the whole stack with the history screen; history still holds
			// both browsed listings.
			Assert.Equal(("ASHistoryActivity", "2"), (Stack, Text("history_num")));
			Run("tap bottom_nav_button2");
			Run("tap bottom_nav_button1");
			Assert.Equal(("ASHomeActivity", Consts.kBdScreenHome), (Stack, ActivityStack.Top.Intent.GetStringExtra("now_page")));
		}

		[Fact]
		public void ADelistedFavouriteIsReportedAndItsDetailClosed()
		{
			Home();
			MainApplication.AddFavorite(MainApp, new ASHbHouse { uid = "H099", name = "已售公寓", totalPrice = "900萬元" });
			OpenTool(3);
			Run("pick list_view 0");
			// H099 is not on the listing server, so opening it reports the uid instead of showing
			// a detail.
			Until(() => Alert("此物件(H099)已下架!"));
			Run("dialog 確定");
			// Once the dialog is dismissed, the detail is gone and the favourites list is on top
			// again.
			Assert.Equal("ASToolActivity > ASFavorListActivity", Stack);
		}

		[Fact]
		public void HistoryListsBrowsedListingsNewestFirstOnceEachAndKeepsTheLast100()
		{
			OpenDetail(0);
			Run("back");
			Run("pick as_house_list_view 1");
			Until(() => Shows("textViewUid@h0", "H007"));
			Run("back");
			Run("pick as_house_list_view 0");
			Until(() => Shows("textViewUid@h0", "H006"));
			Run("back");
			Run("back");
			OpenTool(3);
			Run("tap bottom_nav_button3");
			// H006 was opened twice but is listed once, at the top, because it was opened last.
			Assert.Equal(("2", "忠孝東路捷運兩房", "復興南路降價公寓"), (Text("history_num"), Text("item_title@0"), Text("item_title@1")));
			Run("pick history_list 1");
			Until(() => Shows("textViewUid@h0", "H007"));
			Assert.Equal(1, ActivityStack.Top.Intent.GetIntExtra("CurrentIndex", -1));
			Run("back");
			// Opening H007 from the history moved it back to the top.
			Assert.Equal("復興南路降價公寓", Text("item_title@0"));

			for (int i = 0; i < 100; i++)
				MainApp.AddHistory(MainApp, new ASHbHouse { uid = "X" + i });
			var history = MainApp.LoadHistories(MainApp);
			// With H006 and H007 already stored, 100 more adds make 102 entries; only the newest
			// 100 are kept, X99 first and X0 last.
			Assert.Equal((100, "X99", "X0"), (history.Count, history[0].uid, history[99].uid));
		}

		[Fact]
		public void CompareKeepsTenListingsOnceEachDroppingTheOldest()
		{
			var seed = new[] { "X0", "X1", "X2", "H006", "X3", "X4", "X5", "X6", "X7", "X8" }.Select(uid => new ASHbHouse { uid = uid }).ToList();
			OpenDetail(0, () => ComparePrefs.Edit().PutString(Consts.CompareJsonDataKey, JsonConvert.SerializeObject(seed)).Commit());
			AddToCompare("取消");
			// Re-adding H006 moves it to the end without dropping anything, so the list still
			// holds ten.
			Assert.Equal("X0 X1 X2 X3 X4 X5 X6 X7 X8 H006", Saved);
			Run("tap imageButtonFunctionTop");
			Run("pick ListViewFunction 2");
			Until(() => Shows("textViewUid@h0", "H007"));
			AddToCompare("取消");
			// An eleventh listing drops the oldest (X0), keeping ten.
			Assert.Equal("X1 X2 X3 X4 X5 X6 X7 X8 H006 H007", Saved);
		}

		[Fact]
		public void FavouriteIsStoredOnceAndUpdatedOnlyWhenStored()
		{
			Home();
			var house = new ASHbHouse { uid = "H006", name = "舊名" };
			MainApplication.AddFavorite(MainApp, house);
			MainApplication.AddFavorite(MainApp, house);
			var renamed = new ASHbHouse { uid = "H006", name = "新名" };
			// Without the third argument, ExistFavorite only finds the stored entry by uid; the
			// name below stays the old one.
			Assert.True(MainApplication.ExistFavorite(MainApp, renamed));
			Assert.Equal("舊名", ((ASHbHouse)MainApplication.LoadFavorites(MainApp).Single()).name);
			// With true, the stored entry is replaced by the one passed, but only when that uid is
			// already stored; H007 is not added.
			Assert.True(MainApplication.ExistFavorite(MainApp, renamed, true));
			Assert.False(MainApplication.ExistFavorite(MainApp, new ASHbHouse { uid = "H007" }, true));
			Assert.Equal("新名", ((ASHbHouse)MainApplication.LoadFavorites(MainApp).Single()).name);
		}

		[Fact]
		public void CompareSortOrdersKeepTiesInTheSavedOrder()
		{
			var seed = new List<ASHbHouse> {
				new ASHbHouse { uid = "A", totalPrice = "1000萬元", floorSpace = "30坪", houseAge = "10年", prePrice = "1100萬元", updateTime = "2026/12/01 10:00:00" },
				new ASHbHouse { uid = "B", totalPrice = "1000萬元", floorSpace = "40坪", houseAge = "10年", prePrice = "", updateTime = "2026/12/05 09:00:00" },
				new ASHbHouse { uid = "C", totalPrice = "800萬元", floorSpace = "30坪", houseAge = "5年", prePrice = "1000萬元", updateTime = "2026/12/01 10:00:00" },
				new ASHbHouse { uid = "D", totalPrice = "面議", floorSpace = "40坪", houseAge = "8年", prePrice = "1500萬元", updateTime = "2026/11/30 10:00:00" } };
			Home();
			ComparePrefs.Edit().PutString(Consts.CompareJsonDataKey, JsonConvert.SerializeObject(seed)).Commit();
			OpenTool(2);
			// D, priced on request, shows no price cut (as B with no previous price) and sorts so.
			Assert.Equal(2, Run("show").Split(new[] { "TextView '0%'" }, StringSplitOptions.None).Length - 1);
			// Each order from the saved one (option 0): price, floor space and age high-low and
			// low-high, price cut, listing time.
			string[] orders = { "A B C D", "D C A B", "B D A C", "A C B D", "A B D C", "C D A B", "C A B D", "B A C D" };
			for (int i = 0; i < orders.Length; i++)
			{
				// Option 0 is picked first each time, so every order is made from the saved order
				// and not from the previous sort.
				foreach (int option in new[] { 0, i + 1 })
				{
					Run("tap imageBtnSort");
					Run("pick ListViewSort " + option);
				}
				// For example, option 7 (price cut) gives A 1100 to 1000 (9.09%), C 1000 to 800
				// (20%), and B and D 0%. That makes C A B D, with the tie B before D kept from the
				// saved order.
				Assert.Equal(orders[i], Columns());
			}
		}
	}
}

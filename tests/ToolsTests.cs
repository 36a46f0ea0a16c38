/*
 * Exercises the tool screens end to end through the same text commands. It covers keyword search
 * with its history, the loan calculator and its charts, the leveler's sensor handling, the
 * favourites and history lists, and the store map with its markers. Helpers read a view's text,
 * the shapes a chart view recorded and the markers of the one map fragment on top. Most tests
 * start from Home, open a page by menu row, act, then check the screen text, the stack, stored
 * preferences or app state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Gms.Maps;
using Android.Widget;
using pelrilor.Droid;
using Xunit;
using static pelrilor.Tests.HostDriver;
using MessagingCenter = Xamarin.Forms.MessagingCenter;

namespace pelrilor.Tests
{
	/// <summary>Keyword search, loan calculator, leveler and nearby stores, in the stand-in host.</summary>
	[Collection("host")]
	public class ToolsTests
	{
		static string Text(string id) => View<TextView>(id).Text;

		/// <summary>
		/// Lists the chart view's recorded draw calls in order, as rect and text entries with
		/// coordinates and colours.
		/// </summary>
		static string Drawn(string id) => string.Join(" ", View<LoansCalcChartView>(id).Drawing.Drawn);

		/// <summary>
		/// Single() fails unless the top activity holds exactly one MapFragment.
		/// </summary>
		static List<Android.Gms.Maps.Model.Marker> Markers => ActivityStack.Top.FragmentManager.Fragments.OfType<MapFragment>().Single().Map.Markers;

		/// <summary>
		/// Waits until text_num is filled, because the result count arrives after the list page
		/// opens, then returns the whole screen.
		/// </summary>
		static string Search(string keyword)
		{
			Run("type edittext_keyword " + keyword);
			Run("tap imagebutton_query");
			Until(() => Text("text_num") != "");
			return Run("show");
		}

		/// <summary>
		/// Reads the titles of the keyword history rows in the order shown.
		/// </summary>
		static IEnumerable<string> Keywords() => View<ListView>("list_keyword").Rows.Select(r => ((TextView)r.FindViewById(Resource.Id.text_title)).Text);

		/// <summary>
		/// Row 1 of the side menu is the keyword page.
		/// </summary>
		static string KeywordPage()
		{
			Home();
			Run("tap menu");
			return Run("pick menu_list 1");
		}

		[Fact]
		public void KeywordSearchShowsCountSortsAndOpensTheDetail()
		{
			KeywordPage();
			string list = Search("大安");
			Assert.Equal("ASKeyWordActivity > ASKwListActivity", Stack);
			// Two listings match 大安. Picking sort row 2 reorders them by total price, low to high.
			Assert.Contains("text_num: TextView '2'", list);
			Assert.Contains("[0] tvTitle '忠孝東路捷運兩房'", list);
			Run("tap actbtnOrder");
			list = Run("pick sort_list 2");
			Assert.Contains("actbtnOrder: Button '總價低 > 高'", list);
			Assert.Contains("[0] tvTitle '復興南路降價公寓'", list);
			Run("pick listview 0");
			Assert.Equal("ASKeyWordActivity > ASKwListActivity > ASHouseDetailActivity", Stack);
			// The detail page gets the listing id and its own screen name as extras.
			Assert.Equal(("H007", Consts.kBdScreenHouseDetail), (ActivityStack.Top.Intent.GetStringExtra("HouseID"), ActivityStack.Top.Intent.GetStringExtra("now_page")));
		}

		[Fact]
		public void KeywordRulesEmptyInputHistoryOfThreeNewestFirstAndRemove()
		{
			KeywordPage();
			// An empty box shows a toast and opens no list.
			Assert.Contains("toast: '請輸入關鍵字!'", Run("tap imagebutton_query"));
			Assert.Equal("ASKeyWordActivity", Stack);

			// 忠孝 is searched twice. The history keeps three distinct keywords, newest first, so
			// the repeat moves 忠孝 to the front and 大安 drops out.
			foreach (var keyword in new[] { "大安", "忠孝", "復興", "信義", "忠孝" })
			{
				Search(keyword);
				Run("back");
			}
			// The box keeps the last keyword and filters the history by it; emptied, it shows all 3.
			Assert.Equal(new[] { "忠孝" }, Keywords());
			Run("type edittext_keyword");
			Assert.Equal(new[] { "忠孝", "信義", "復興" }, Keywords());

			// Removing row 1 takes out 信義; the list is read after a 600 wait.
			Run("tap button_remove@1");
			Run("wait 600");
			Assert.Equal(new[] { "忠孝", "復興" }, Keywords());
			// The history is stored as one preference string joined by &sep;.
			Assert.Equal("忠孝&sep;復興", ActivityStack.Top.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0).GetString(Consts.K_KEYWORD, ""));
			// Tapping a history row puts its keyword back in the box.
			Run("tap layout_item@1");
			Assert.Equal("復興", Text("edittext_keyword"));
		}

		[Fact]
		public void LoanCalculatorTakesTheListingPriceAndDrawsBothCharts()
		{
			KeywordPage();
			Search("忠孝");
			Run("pick listview 0");
			Run("tap buttonCaluate@1.2");
			Assert.Equal("ASKeyWordActivity > ASKwListActivity > ASHouseDetailActivity > ASLoansCalcActivity", Stack);
			// 2980萬元 -> 70% loan, 20 years, 2 years grace, 2.5%.
			Assert.Equal(new[] { "20", "2", "2086", "2.5" }, Enumerable.Range(0, 4).Select(i => Text("edittext_value@" + i)));
			// The grace payment is interest only: 20,860,000 × 0.025 / 12 ≈ 43,458. The later
			// figure repays the loan over the remaining 18 years.
			Assert.Equal(("NT$ 43,458", "NT$ 120,026"), (Text("calcPriceInDate"), Text("calcPriceOutDate")));

			Run("type edittext_value@2 700");
			Run("tap ButtonCalculate");
			// Only the amount changed: 7,000,000 × 0.025 / 12 ≈ 14,583 during grace.
			Assert.Equal(("NT$ 14,583", "NT$ 40,277"), (Text("calcPriceInDate"), Text("calcPriceOutDate")));
			// Grey track, then the fill to the payment share and its label: none in grace, 1% red after.
			Assert.Equal("rect(25,25,1055,425 #FFC4C4C4) rect(25,425,1055,425 #FF00FF00) text('0%' 510,395 #FF00FF00)", Drawn("calcChartInDate"));
			Assert.Equal("rect(25,25,1055,425 #FFC4C4C4) rect(25,421.8,1055,425 #FFFF0000) text('1%' 510,391.8 #FFFF0000)", Drawn("calcChartOutDate"));

			// Confirm returns to the detail page.
			Run("tap button_confirm");
			Assert.Equal("ASKeyWordActivity > ASKwListActivity > ASHouseDetailActivity", Stack);

			// A price on request (面議) opens it with no price, as from the menu.
			Home();
			Run("pick home_list 1");
			Run("pick spinner1@0 5");   // 新竹市
			Run("tap AS_QueryConditionView_SearchButton");
			Until(() => View<ListView>("as_house_list_view").Rows.Count == 1);
			Run("pick as_house_list_view 0");
			// With no numeric price the calculator opens with no values filled, as it does from
			// the menu.
			Assert.DoesNotContain("edittext_value", Run("tap buttonCaluate@1.2"));
			Assert.Equal(("ASLoansCalcActivity", "NT$ 000"), (ActivityStack.Top.GetType().Name, Text("calcPriceInDate")));
		}

		[Fact]
		public void LoanCalculatorFromTheMenuStartsEmptyTakesYearsWithAFractionAndClears()
		{
			Home();
			Run("tap menu");
			string page = Run("pick menu_list 3");
			// From the menu the page starts blank and has no confirm button.
			Assert.Contains("[0] textview_title '貸款年限' textview_unit '年'", page);
			Assert.Equal(("NT$ 000", "NT$ 000"), (Text("calcPriceInDate"), Text("calcPriceOutDate")));
			Assert.DoesNotContain("button_confirm", page);

			string[] values = { "20", "0", "700", "2.5" };
			for (int i = 0; i < 4; i++)
				Run("type edittext_value@" + i + " " + values[i]);
			Run("tap ButtonCalculate");
			// With no grace, the later payment spreads the loan over all 240 months. That gives
			// 37,093, below the 40,277 paid over 216 months.
			Assert.Equal(("NT$ 14,583", "NT$ 37,093"), (Text("calcPriceInDate"), Text("calcPriceOutDate")));
			Assert.Contains("text('1%'", Drawn("calcChartInDate"));

			// 2.5 years are 30 months.
			Run("type edittext_value@0 2.5");
			Run("tap ButtonCalculate");
			// 7,000,000 at 2.5 percent over 30 months gives 240,944 a month.
			Assert.Equal("NT$ 240,944", Text("calcPriceOutDate"));

			string cleared = Run("tap btn_clear");
			// Clearing resets both results to NT$ 000 and the later chart to 0%.
			Assert.DoesNotContain("edittext_value", cleared);
			Assert.Equal(("NT$ 000", "NT$ 000"), (Text("calcPriceInDate"), Text("calcPriceOutDate")));
			Assert.Contains("text('0%'", Drawn("calcChartOutDate"));
		}

		[Fact]
		public void LevelerMovesTheBallWithTheAccelerometerWhileShown()
		{
			Home();
			Run("tap menu");
			Run("pick menu_list 5");
			Run("pick tool_list 0");
			Assert.Equal("ASToolActivity > ASLevelerActivity", Stack);
			Run("sensor 2 -2 9.8");
			// Half of each reading is taken: the rest point (498, 804) moves by 1 * 120 / density 3.
			Assert.Contains("leveler_ball: ImageView at 538,844", Run("show"));
			// The same reading again raises the halved value from 1 to 1.5. The offset becomes 1.5
			// × 120 / 3 = 60, which puts the ball at 558,864.
			Assert.Contains("leveler_ball: ImageView at 558,864", Run("sensor 2 -2 9.8"));
			Run("back");
			// Leaving the page removes its accelerometer listener.
			Assert.Empty(((Android.Hardware.SensorManager)MainApp.GetSystemService("sensor")).Listeners);
		}

		/// <summary>
		/// Opens the favourites tool, row 3 of the tool page.
		/// </summary>
		static void Favourites()
		{
			Home();
			Run("tap menu");
			Run("pick menu_list 5");
			Run("pick tool_list 3");
		}

		[Fact]
		public void HistoryEditDeletesThePickedListings()
		{
			Favourites();
			foreach (var name in new[] { "甲", "乙" })
				MainApp.AddHistory(MainApp, new ASHbHouse { uid = name, name = name, totalPrice = "900萬元" });
			Run("tap bottom_nav_button3");
			Run("tap toolbar_edit");
			Run("tap item_edit_cover@1");
			Run("tap change_collection_delete");
			// Deleting leaves one history, 乙, and the edit button's label returns to 編輯.
			Assert.Equal(("1", "乙", "編輯"), (Text("history_num"), Text("item_title@0"), Text("toolbar_edit")));
			Assert.Equal("乙", MainApp.LoadHistories(MainApp).Single().uid);
		}

		[Fact]
		public void HomeFromABottomBarIsTheCurrentMenuPage()
		{
			Favourites();
			Run("tap bottom_nav_button1");
			// The bottom bar's first button sets the page index to home, 0.
			Assert.Equal(0, MainApp.CurPageIndex);
			Run("tap menu");
			Run("pick menu_list 5");
			// After that, the menu's tool row leaves the tool page as the only activity.
			Assert.Equal("ASToolActivity", Stack);
		}

		static string StoreMap(double latitude, double longitude)
		{
			Home();
			// Sets the device position before the map opens; the permission dialog is then
			// answered with 允許.
			Run("location " + latitude + " " + longitude);
			Run("tap menu");
			Run("pick menu_list 5");
			Run("pick tool_list 1");
			Run("dialog 允許");
			return Run("show");
		}

		[Fact]
		public void StoreMapShowsTheNearbyStoresAndCallsOne()
		{
			StoreMap(24.165, 120.646);
			// The stores load after the map opens, and the two markers are labelled with their
			// index.
			Until(() => Markers.Count == 2);
			string map = Run("show");
			Assert.Contains("textView01: TextView '附近加盟店'", map);
			Assert.Contains("[marker 0] '0' 24.1780,120.6450", map);
			Assert.Contains("[marker 1] '1' 24.1515,120.6480", map);

			Assert.Contains("[0] textView1 '逢甲加盟店' textView2 '台中市西屯區福星路300號' textView3 '04-2452-1001'", Run("marker 0"));
			// Picking a store row starts a dial intent with its phone number.
			Assert.Contains("intent: android.intent.action.DIAL tel:04-2452-1001", Run("pick listView1 0"));

			// Zoomed out, both stores are one marker whose list shows them both.
			Run("camera 24.165 120.646 11");
			Assert.Single(Markers);
			string list = Run("marker 0");
			Assert.Contains("listView2", list);
			Assert.Contains("textView1 '公益加盟店'", list);
		}

		[Fact]
		public void StoreMapWithoutAPositionGoesToItsFallbackAddress()
		{
			Home();
			((Android.Locations.LocationManager)MainApp.GetSystemService(Android.Content.Context.LocationService)).LastKnown.Clear();
			Run("tap menu");
			Run("pick menu_list 5");
			Run("pick tool_list 1");
			// No store near 新竹市東區示範路一段1號.
			Until(() => Dialog.Showing.Any(d => d.Message == "搜尋到0物件"));
			string map = Run("show");
			Assert.Contains("textView01: TextView '附近加盟店'", map);
			// The map centres on a fixed point at zoom 15 and reports zero stores.
			Assert.Contains("camera 24.8016,120.9716 zoom 15", map);
		}

		[Fact]
		public void StoreWithoutCoordinatesOrKnownAddressStopsNoOtherStore()
		{
			StoreMap(24.165, 120.646);
			Until(() => Markers.Count == 2);
			// Waits 1000 after the first two markers appear, then sends a new store list.
			Run("wait 1000");
			// Stores the back end sends without coordinates are geocoded by address; one it can't
			// place stays off the map, and the grouping goes on past it.
			var stores = new List<ASHb> {
				new ASHbStore { uid = "X", name = "未定位店", latitude = "", longitude = "", address = "無此地址" },
				new ASHbStore { uid = "S01", name = "逢甲加盟店", latitude = "24.1780", longitude = "120.6450", address = "台中市西屯區福星路300號" },
				new ASHbStore { uid = "S02", name = "公益加盟店", latitude = "", longitude = "", address = "台中市南屯區公益路二段600號" } };
			// Sends the list on the same message the manager uses for its store results.
			Do(() => MessagingCenter.Send(ASRequestManager.Instance(), Consts.N_GET_HB_STORE, stores));
			var map = (ASHbStoreMapActivity)ActivityStack.Top;
			// Waits until a group holds this new S01 object, not the copy from the first load.
			Until(() => map.GetGroups().Any(g => g.groups.Contains(stores[1])));
			// Each group holds one store: S01 as sent, and S02 after its address is geocoded. X is
			// in no group.
			Assert.Equal(new[] { stores[1], stores[2] }, map.GetGroups().Select(g => g.groups.Single()));
			// X keeps its empty latitude, while S02 gets 24.1515 from its address.
			Assert.Equal(("", "24.1515"), (stores[0].latitude, stores[2].latitude));
			// There are still two markers, since X adds none.
			Assert.Equal(2, Markers.Count);
		}
	}
}

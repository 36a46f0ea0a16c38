using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using pelrilor.Droid;
using Xunit;
using static pelrilor.Tests.HostDriver;
using MessagingCenter = Xamarin.Forms.MessagingCenter;

namespace pelrilor.Tests
{
	/// <summary>Map search, search conditions, result list and living-area search, from the home page, in the stand-in host.</summary>
	[Collection("host")]
	public class SearchTests
	{
		const string Search = "tap AS_QueryConditionView_SearchButton";

		static Activity Top => ActivityStack.Top;

		// The uids a list shows, in order.
		static string Uids(string list) => string.Join(",", ((ASHouseListAdapter)View<ListView>(list).Adapter).GetList().Select(h => h.uid));

		// The map's groups: the uids of each marker.
		static string Groups() => string.Join(" ", ((ASMapActivity)Top).mGroups.Select(g => string.Join(",", g.groups.Select(h => h.uid))));

		// Shows the list once the server's answer has been shown (the title leaves 讀取中...).
		static string Answer(string title)
		{
			Until(() => (Top as ASHouseListActivity)?.FindViewById<TextView>(Resource.Id.txt_name).Text == title);
			return Run("show");
		}

		// Opens a home entry; the map asks for the location permission first.
		static string Open(int entry)
		{
			string screen = Run("pick home_list " + entry);
			return Dialog.Showing.Count > 0 ? Run("dialog 允許") : screen;
		}

		[Fact]
		public void RegionSearchWithAPriceRangeListsTheMatchingListingsInEverySortOrderAndOpensOne()
		{
			Home();
			Open(1);
			Run("pick spinner1@0 8");   // 台中市
			Run("pick spinner2@2 6");   // 1000 萬 ~
			Run("pick spinner1@2 8");   // ~ 3000 萬
			Run(Search);
			string list = Answer("買屋搜尋");
			Assert.Contains("txt_count: TextView '3'", list);
			Assert.Equal("H001,H003,H004", Uids("as_house_list_view"));

			// Sort rows of the sale list: 預設, 總價 ↓↑, 坪數 ↓↑, 屋齡 ↓↑, 降幅 ↓, 上架時間 ↓.
			string[] orders = { "H001,H003,H004", "H004,H003,H001", "H001,H003,H004", "H004,H003,H001", "H001,H003,H004",
				"H004,H001,H003", "H003,H001,H004", "H001,H003,H004", "H003,H001,H004" };
			for (int i = 0; i < orders.Length; i++)
			{
				Run("tap btn_sort_in_top");
				string title = ((ASSortAdapter)View<ListView>("as_sort_list").Adapter).GetTitle(i);
				string sorted = Run("pick as_sort_list " + i);
				Assert.Equal(orders[i], Uids("as_house_list_view"));
				Assert.Contains("btn_sort_in_top: Button '" + title + "'", sorted);
				Assert.Contains("txt_count: TextView '3'", sorted);
			}

			Assert.Contains("'七期景觀三房車位'", Run("pick as_house_list_view 1"));
			Assert.Equal("H001", Top.Intent.GetStringExtra("HouseID"));
			Run("back");

			// The list's map groups the same listings; its list button returns to the list, its back
			// goes home, as the list's caller asked.
			Run("tap btn_map");
			Run("dialog 允許");
			Until(() => (Top as ASMapActivity)?.mGroups.Count == 2);
			Assert.Equal("H001,H003 H004", Groups());
			Assert.Contains("tv_county: TextView '台中市'", Run("show"));
			Run("tap btn_list");
			Assert.Equal("ASHomeActivity > ASHouseListActivity", Stack);
			Run("tap btn_map");
			Until(() => (Top as ASMapActivity)?.mGroups.Count == 2);
			Run("tap btn_back2");
			Assert.Equal("ASHomeActivity", Stack);
		}

		[Fact]
		public void SearchKeepsItsCountyOnTheServerUnderThePushPlayerId()
		{
			Home();
			Open(1);
			Run("pick spinner1@0 8");   // 台中市
			Run(Search);
			Until(() => { lock (Listing.Server) return Listing.Server.UserQueryAreas.ContainsKey(Com.OneSignal.OneSignal.Current.PlayerId); });
			Assert.Equal("台中市", (string)Listing.Server.UserQueryAreas[Com.OneSignal.OneSignal.Current.PlayerId]["county"]);
		}

		[Fact]
		public void MapSearchGroupsListingsWithin250PixelsAndAZoomRegroupsWithoutSearching()
		{
			Home();
			Run("location 24.1625 120.6415");
			Open(0);
			Until(() => (Top as ASMapActivity)?.mGroups.Count == 3);
			// At zoom 15 H001 and H003 are 160 px apart, H004 and H002 over 250 px from the rest; H005 is beyond 2.5 km.
			Assert.Equal("H001,H003 H004 H002", Groups());
			string rows = Run("marker 0");
			Assert.Contains("listView02: ListView", rows);
			Assert.Contains("[1] textViewName '市政北二路豪邸四房'", rows);

			// A new fix moves the map and searches there; then a zoom (around another point) only regroups.
			Run("location 25.0400 121.5470");
			Until(() => Groups() == "H006 H007 H008");
			Run("wait 1000");
			int searches = 0;
			var counter = new object();
			MessagingCenter.Subscribe<ASRequestManager, int>(counter, Consts.N_GET_HOUSES_REQUEST_TAG, (s, tag) => searches++);
			try
			{
				Run("camera 25.0400 121.5570 13");
				Assert.Equal("H006,H007 H008", Groups());
				Assert.Equal(0, searches);
			}
			finally
			{
				MessagingCenter.Unsubscribe<ASRequestManager, int>(counter, Consts.N_GET_HOUSES_REQUEST_TAG);
			}

			Run("marker 0");
			Run("pick listView02 1");
			Assert.Equal("ASHomeActivity > ASHouseListActivity > ASMapActivity > ASHouseDetailActivity", Stack);
			Assert.Equal("H007", Top.Intent.GetStringExtra("HouseID"));
		}

		[Fact]
		public void TheMapsListButtonListsTheListingsOrTransactionsWithinTheMapsDistance()
		{
			Home();
			Run("location 24.1500 120.6350");
			Open(0);
			Until(() => (Top as ASMapActivity)?.mGroups.Count == 3);
			Run("tap btn_list");
			// Within 2.5 km of the map's centre: H002 is 3.4 km away.
			Assert.Contains("txt_count: TextView '4'", Answer("地圖搜尋"));
			Assert.Equal("H004,H003,H001,H005", Uids("as_house_list_view"));
			Run("pick as_house_list_view 1");
			Assert.Equal("H003", Top.Intent.GetStringExtra("HouseID"));
			Run("back");
			Run("tap btn_map");
			Assert.Equal("ASHomeActivity > ASHouseListActivity > ASMapActivity", Stack);
			Run("tap btn_back2");

			Open(2);
			Until(() => (Top as ASMapActivity)?.mGroups.Count > 0);
			Run("tap btn_list");
			string list = Answer("所在地行情");
			Assert.Contains("txt_count: TextView '3'", list);
			Assert.Contains("textViewAddress '台中市南屯區公益路二段480號'", list);
			Assert.DoesNotContain("福星路", list);
		}

		[Fact]
		public void PriceSearchesShowTransactionsByDateRangeOnTheMapAndByStreetInTheList()
		{
			Home();
			Run("location 25.0400 121.5470");
			Open(2);
			Until(() => (Top as ASMapActivity)?.mGroups.Count == 2);
			Assert.Contains("[0] textViewName '" + System.DateTime.Now.AddMonths(-7).ToString("yyyy/MM") + "' textViewAddress '台北市大安區復興南路一段120號' textViewMainInfo '1950萬元'", Run("marker 1"));

			// Transacted 1 to 3 months ago: only T005 (1 month ago; T006 is 7).
			Run("tap btn_query_side");
			Assert.Contains("[0] title '成交年月' TextView '1-3個月'", Run("pick spinner1@0 1"));
			Run(Search);
			Until(() => Groups() == "T005");
			Run("back");

			// The price tab shows as the chosen one.
			string query = Open(3);
			Assert.Contains("AS_QueryConditionView_Tab_TransactionOn", query);
			Assert.DoesNotContain("AS_QueryConditionView_Tab_SaleOn", query);
			Run("pick spinner1@0 8");   // 台中市: its regions' streets come from the server
			Until(() => ASRequestManager.Instance().GetStreetsBy("西屯區")[0] == "台灣大道三段");
			Assert.Contains("[2] title '路/街' TextView '台灣大道三段'", Run("pick spinner1@1 5"));
			Run(Search);
			string list = Answer("區域行情");
			Assert.Contains("txt_count: TextView '1'", list);
			Assert.Contains("textViewAddress '台中市西屯區台灣大道三段280號' textViewMainInfo '1150萬元'", list);
		}

		[Fact]
		public void AListingPricedOnRequestIsListedAndItsDetailShowsThePhotosThatLoad()
		{
			// A cached photo that is no image, as a broken download leaves it.
			string cached = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "H009_2.png");
			System.IO.File.WriteAllText(cached, "broken");
			Home();
			Open(1);
			Run("pick spinner1@0 5");   // 新竹市
			Run(Search);
			Assert.Contains("[0] tvTitle '竹科議價三房' tvAddress '新竹市東區光復路一段100號' tvSpaceLayout '40.1坪 | 3房2廳2衛' tvPrePrice '1500萬元' tvDiscount '-0%' tvPrice '面議'", Answer("買屋搜尋"));
			Run("pick as_house_list_view 0");
			Until(() => { try { return View<TextView>("textViewUid@h0").Text == "H009"; } catch (System.Exception) { return false; } });
			Assert.Contains("textViewPrePrice '1500萬元' textViewDiscount '-0%' textViewTotalPrice '面議'", Run("show"));

			// The broken file is dropped (a later page downloads it again); the first photo is
			// missing on the server, and moving on removes its page all the same.
			var photos = View<AndroidX.ViewPager.Widget.ViewPager>("viewpager@h0");
			Assert.Equal(2, photos.ChildCount);
			Assert.NotEqual("broken", System.IO.File.Exists(cached) ? System.IO.File.ReadAllText(cached) : "");
			Run("pick viewpager@h0 2");
			Assert.Equal(2, photos.ChildCount);
		}

		[Fact]
		public void LivingAreaSearchListsTheListingsOfTheAreaInTheRanges()
		{
			Home();
			Open(4);
			Until(() => View<Spinner>("sp_usage@2").Adapter.Count == 2);
			Run("pick sp_usage@0 8");   // 台中市 (中區: no living area)
			Until(() => View<Spinner>("sp_usage@2").Adapter.Count == 0);
			Run("pick sp_usage@1 5");   // 西屯區
			Until(() => View<Spinner>("sp_usage@2").Adapter.Count == 2);
			Run("pick sp_usage@2 1");   // 七期重劃區 (H001, H003)
			Run("pick sp_state@3 7");   // 1500 萬 ~
			Run("tap btnOK");
			string list = Answer("生活圈搜尋");
			Assert.Equal("H003", Uids("as_house_list_view"));
			Assert.Contains("txt_count: TextView '1'", list);

			// The list's query button goes back to the search form, which kept the choice.
			Assert.Contains("[2] tv_row_title '生活圈' TextView '七期重劃區'", Run("tap btn_query"));
			Assert.Equal("七期重劃區", MainApp.LoadCondition(Consts.COND_BY_REGION, "sale", true).livingArea.name);
		}

		[Fact]
		public void ConditionsAreSavedPerModeBySearchOnlyAndClearedToTheDefaults()
		{
			Home();
			Open(1);
			Run("pick spinner1@0 8");
			Run("pick spinner2@2 6");
			Run(Search);
			Answer("買屋搜尋");
			Assert.Equal("台中市", MainApp.LoadCondition(Consts.COND_BY_REGION, "sale").county);
			Assert.Equal("台北市", MainApp.LoadCondition(Consts.COND_BY_REGION, "price").county);

			// Back leaves the saved condition as it was; the page shows it again.
			Run("tap btn_query");
			Run("pick spinner1@0 2");
			Run("tap AS_NavigationBar_LeftButton");
			string page = Run("tap btn_query");
			Assert.Contains("[0] title '縣市' TextView '台中市'", page);
			Assert.Contains("[2] title '總價' TextView '不拘' mark '~' TextView '1000'", page);

			// Clear gives the defaults; only a search saves them.
			page = Run("tap AS_NavigationBar_RightButton");
			Assert.Contains("[0] title '縣市' TextView '台北市'", page);
			Assert.Contains("[2] title '總價' TextView '不拘' mark '~' TextView '0'", page);
			Assert.Equal("台中市", MainApp.LoadCondition(Consts.COND_BY_REGION, "sale").county);
			Run(Search);
			Answer("買屋搜尋");
			Assert.Equal("0", MainApp.LoadCondition(Consts.COND_BY_REGION, "sale").priceStart);
			Run("back");

			// The region price page has its own condition.
			Open(3);
			Assert.Contains("[0] title '縣市' TextView '台北市'", Run("show"));
		}

		[Fact]
		public void EmptyResultsAreAnnouncedAndAFailedSearchEndsTheLoading()
		{
			Home();
			Run("location 22.6000 120.3000");
			Open(0);
			Until(() => Dialog.Showing.Any(d => d.Message == "搜尋到0物件"));
			Assert.DoesNotContain("[marker", Run("dialog 確認"));
			Run("back");

			Open(1);
			Run("pick spinner1@2 0");   // ~ 100 萬
			Run(Search);
			Until(() => Dialog.Showing.Any(d => d.Message == "搜尋到0物件"));
			Assert.Contains("txt_count: TextView '0'", Run("dialog 確認"));

			string host = Consts.HOST_01;
			Consts.HOST_01 = "http://127.0.0.1:1";
			try
			{
				Run("tap btn_query");
				Run("pick spinner1@2 9");
				Run(Search);
				string list = Answer("買屋搜尋");
				Assert.DoesNotContain("(disabled)", list);
				Assert.Contains("txt_count: TextView '0'", list);
			}
			finally
			{
				Consts.HOST_01 = host;
			}
		}
	}
}

using System.Linq;
using Android.App;
using Android.Widget;
using pelrilor.Droid;
using Xunit;
using static pelrilor.Tests.HostDriver;

namespace pelrilor.Tests
{
	/// <summary>Screens of the older version (ASMainActivity, Home, SearchActivity) started directly, and GetRegionManager2.</summary>
	[Collection("host")]
	public class OlderTests
	{
		static Activity Top => ActivityStack.Top;

		// The ids Home's list shows, in order.
		static string Rows() { var a = View<ListView>("listView").Adapter; return string.Join(",", Enumerable.Range(0, a.Count).Select(i => a.GetItem(i).ToString())); }

		// The listings of each marker of the older map.
		static string Groups() => string.Join(" ", ((ASMapFragment)Top.FragmentManager.FindFragmentByTag(Consts.CF_MAP_PROTOCOL)).mGroups.Select(g => string.Join(",", g.groups.Select(h => h.uid))));

		static string Search(params string[] a)
		{
			GetRegionManager2.clearlist();
			GetRegionManager2.GetByLoaction(a[0], a[1], "0", "不拘", "0", "不拘", "不拘", "不拘", a[2], a[3], a[4], a[5]);
			return string.Join(",", GetRegionManager2.getLoactionDataList().Select(l => l.id).OrderBy(id => id));
		}

		[Fact]
		public void HomeListsSortsInTheNineOrdersAndOpensTheRowShown()
		{
			Start("Home");
			Assert.Equal("H001,H002,H003", Rows());
			// 預設, 總價 ↓↑, 坪數 ↓↑, 屋齡 ↓↑, 降幅 ↓, 上架時間 舊 > 新.
			string[] ids = { "one", "two_three", "four_five", "six_seven", "eight_nine", "ten_eeleven", "twelve_thirteen", "fourteen_fifteen", "sixteen_one" };
			string[] orders = { "H001,H002,H003", "H003,H001,H002", "H002,H001,H003", "H003,H001,H002", "H002,H001,H003",
				"H002,H001,H003", "H003,H001,H002", "H002,H001,H003", "H001,H002,H003" };
			// Backwards: 預設 last, after the sorts.
			for (int i = ids.Length - 1; i >= 0; i--)
			{
				Run("tap orderby");
				Assert.DoesNotContain("dialog", Run("tap " + ids[i]));
				Assert.Equal(orders[i], Rows());
			}
			Run("tap orderby");
			Run("tap two_three");
			Run("pick listView 0");
			Assert.Equal("Home > ASHouseDetailActivity", Stack);
			Assert.Equal("H003", Top.Intent.GetStringExtra("HouseID"));
		}

		[Fact]
		public void SearchFormSendsTheChosenBoundsAndHomeShowsTheResults()
		{
			Start("Home");
			Run("tap searchButton");
			Assert.Contains("[0] '不限'", Run("pick spinner1 9"));   // 台中市: its districts
			Assert.Contains("[7] '西屯區'", Run("pick spinner2 7"));
			Run("pick spinner12 2");   // 屋齡 0 ~ 10
			Run("tap submit");
			Assert.Equal("Home > SearchActivity > Home", Stack);
			Assert.Equal("H003", Rows());

			// 新竹市's one listing is priced on request (面議): it is left out of the list.
			Run("back");
			Run("pick spinner1 5");
			Run("tap submit");
			Assert.Equal(("Home > SearchActivity > Home", ""), (Stack, Rows()));
		}

		[Fact]
		public void MainMapByLocationFiltersOpensAListingAndTheMenuShowsRegionAndNews()
		{
			Start("ASMainActivity");
			Run("location 24.1630 120.6420");
			Run("back");
			Run("launch ASMainActivity");
			Until(() => Groups() == "H001,H003 H004 H002");
			Assert.Contains("[1] textViewName '市政北二路豪邸四房'", Run("marker 0"));
			Run("pick listview02 1");
			Assert.Equal("H003", Top.Intent.GetStringExtra("HouseID"));
			Run("back");

			// Filter: only listings with a parking space, still around the location.
			Run("tap imagebutton_right");
			Assert.Equal(Consts.COND_BY_LOCATION, Top.Intent.GetStringExtra("query_name"));
			Run("pick AS_QueryConditionView_ListView 7");
			Run("tap AS_QueryConditionView_SearchButton");
			Until(() => Top is ASMainActivity && Groups() == "H001,H003 H004");
			// With 顯示加盟店 each store has a marker of its own, drawn like the listings'.
			Run("tap imagebutton_right");
			Run("pick AS_QueryConditionView_ListView 9");
			Run("tap AS_QueryConditionView_SearchButton");
			Until(() => Top is ASMainActivity && Groups() == "S01 S02 H001,H003 H004");
			Assert.All(Top.FragmentManager.Fragments.OfType<Android.Gms.Maps.MapFragment>().Single().Map.Markers, m => Assert.NotNull(m.Icon.Bitmap));

			Run("tap imagebutton_left");
			Run("pick listview_menu 1");
			Until(() => Groups() == "H006,H007,H008");
			Run("tap imagebutton_left");
			string news = Run("pick listview_menu 4");
			Assert.Contains("textview_title: TextView '即時新聞'", news);
			Assert.Contains("[3] '", news.Substring(news.IndexOf("message_list")));
		}

		[Fact]
		public void RegionManager2SendsAgeAndRoomBoundsUnlessBothAreTheFormDefaults()
		{
			_ = Listing.Server;
			Assert.Equal("H003", Search("台中市", "西屯區", "0", "10", "1", "不拘"));
			Assert.Equal("H006", Search("台北市", "大安區", "0", "不拘", "1", "2"));
			// Defaults: no bounds, so the office without rooms stays.
			Assert.Equal("H006,H007,H008", Search("台北市", "不限", "0", "不拘", "1", "不拘"));
			var urgent = GetRegionManager2.getLoactionDataList().First(l => l.id == "H007");
			Assert.Equal((2100, 1880), (urgent.prePrice, urgent.totalPrice));
			Assert.Equal(10, urgent.discount, 6);   // 1 - 1880/2100 rounded to 0.90
			Assert.Equal(0, GetRegionManager2.getLoactionDataList().First(l => l.id == "H006").discount);
		}
	}
}

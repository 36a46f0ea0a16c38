/*
 * Drives the app through text commands and checks the screen text and activity stack each command
 * returns; it also calls the application's stored-data methods directly. Start and launch cover
 * the first and later launches, and Home puts a test on the home page. tap and pick act on views
 * and list rows, and Until waits for background loads such as the menu badges. These tests and the
 * tools tests share one collection, so they never run at once on the same MainApp and activity
 * stack.
 */
using System.Collections.Generic;
using Android.App;
using pelrilor.Droid;
using Xunit;
using static pelrilor.Tests.HostDriver;

namespace pelrilor.Tests
{
	/// <summary>Launch, side menu, home and tool entries and the stored data, in the stand-in host.</summary>
	[Collection("host")]
	public class StartTests
	{
		/// <summary>
		/// Index 0 is the bottom of the stack. In these tests that is the home page, and Screen(1)
		/// is the page opened from it.
		/// </summary>
		static Activity Screen(int i) => ActivityStack.Activities[i];

		[Fact]
		public void FirstLaunchShowsTheTutorialThenHomeAndALaterLaunchTheLastPage()
		{
			// The tutorial has four pages, and only the last one shows imgbtnNext.
			Assert.Contains("viewpager: ViewPager page 0 of 4", Start());
			Assert.DoesNotContain("imgbtnNext", Run("pick viewpager 2"));
			Assert.Contains("imgbtnNext", Run("pick viewpager 3"));
			Assert.Contains("barTitleText: TextView '首頁'", Run("tap imgbtnNext"));
			Assert.Equal("ASHomeActivity", Stack);
			// A home page opened from the tutorial carries the launcher as its previous page.
			Assert.Equal(Consts.kBdScreenLauncher, Screen(0).Intent.GetStringExtra("prev_page"));

			Run("tap menu");
			Run("pick menu_list 2");
			// Back from the news page closes the last activity. A later launch reopens the page
			// last picked in the menu, not the tutorial.
			Assert.Contains("(no activity", Run("back"));
			Assert.Contains("barTitleText: TextView '最新訊息'", Run("launch"));
			Assert.Equal("ASNewsListActivity", Stack);
		}

		[Fact]
		public void SideMenuOpensEachPageAndShowsTheUnreadCounts()
		{
			Home();
			// Row 4 counts the server's unread search and suggest messages (2 + 2).
			Until(() => ASRequestManager.Instance().GetMenuBadge(4) == 4);
			Assert.Contains("[4] textview_name '智能推薦' textview_badge '4'", Run("tap menu"));
			// Picking the row of the page already shown only closes the menu; no new activity
			// opens.
			Assert.DoesNotContain("menu_list", Run("pick menu_list 0"));
			Assert.Equal("ASHomeActivity", Stack);

			// Each page has its own menu button and list ids; the tool page's list is
			// menu_lisview.
			string[] pages = { "ASHomeActivity", "ASKeyWordActivity", "ASNewsListActivity", "ASLoansCalcActivity", "ASPushActivity", "ASToolActivity" };
			string[] buttons = { "menu", "menu", "menu", "button_menu", "menu", "toolbar_menu" };
			string[] lists = { "menu_list", "menu_list", "menu_list", "menu_list", "menu_list", "menu_lisview" };
			for (int i = 0; i < 6; i++)
			{
				// (i + 1) % 6 steps from each page to the next row, so at i = 5 the tool page goes
				// back to home.
				int page = (i + 1) % 6;
				// The page at row 4, opened when i = 3, clears the badge, so from i = 4 on the
				// count is 0.
				Until(() => ASRequestManager.Instance().GetMenuBadge(4) == (i >= 4 ? 0 : 4));
				string menu = Run("tap " + buttons[i]);
				// The recommendations page cleared the search and suggest counts.
				Assert.Contains(i >= 4 ? "textview_name '智能推薦'\n" : "textview_badge '4'", menu);
				Run("pick " + lists[i] + " " + page);
				Assert.Equal(pages[page], Stack);
				// CurPageIndex follows the picked menu row.
				Assert.Equal(page, MainApp.CurPageIndex);
			}
		}

		[Fact]
		public void HomeEntriesOpenTheSearchScreensAndToolEntriesTheToolScreens()
		{
			Home();
			// Rows 0 to 3 open the house list with a query name, a type and a screen name. Row 4
			// opens the living-area query with no query extras.
			var entries = new[] {
				("ASHouseListActivity", Consts.COND_BY_LOCATION, "sale", Consts.kBdScreenMapNormal),
				("ASHouseListActivity", Consts.COND_BY_REGION, "sale", Consts.kBdScreenMapArea),
				("ASHouseListActivity", Consts.COND_BY_LOCATION, "price", Consts.kBdScreenMapNormalPrice),
				("ASHouseListActivity", Consts.COND_BY_REGION, "price", Consts.kBdScreenMapAreaPrice),
				("ASLivingAreaQueryActivity", null, null, Consts.kBdScreenLivingQuery) };
			for (int i = 0; i < entries.Length; i++)
			{
				Run("pick home_list " + i);
				var intent = Screen(1).Intent;
				Assert.Equal(entries[i], (Screen(1).GetType().Name, intent.GetStringExtra("query_name"), intent.GetStringExtra("query_type"), intent.GetStringExtra("now_page")));
				Assert.Equal(Consts.kBdScreenHome, intent.GetStringExtra("prev_page"));
				// Presses back at most four times and stops once only home is left, so a page that
				// opened a dialog or a second screen still unwinds.
				for (int back = 0; back < 4 && ActivityStack.Activities.Count > 1; back++)
					Run("back");
			}
			Assert.Equal("ASHomeActivity", Stack);

			Run("tap menu");
			// Row 5 is the tool page, whose tool_list rows open the four tools in order.
			Run("pick menu_list 5");
			string[] tools = { "ASLevelerActivity", "ASHbStoreMapActivity", "ASCompareActivity", "ASFavorListActivity" };
			string[] names = { Consts.kBdScreenToolLeveler, Consts.kBdScreenToolStore, Consts.kBdScreenToolCompare, Consts.kBdScreenFavorite };
			for (int i = 0; i < tools.Length; i++)
			{
				Run("pick tool_list " + i);
				Assert.Equal("ASToolActivity > " + tools[i], Stack);
				Assert.Equal(names[i], Screen(1).Intent.GetStringExtra("now_page"));
				// Because the default passed is true, this check fails unless the tool page sets
				// isShowMenu to false.
				Assert.False(Screen(1).Intent.GetBooleanExtra("isShowMenu", true));
				// With no position the store map shows 搜尋到0物件: back closes its dialogs first.
				while (ActivityStack.Activities.Count > 1)
					Run("back");
			}
		}

		[Fact]
		public void StoredDataPermissionsAskedOnceAndDeviceId()
		{
			Home();
			// Region conditions are stored under separate keys for sale and price and loaded back
			// by name and type.
			MainApp.SaveCondition(new ASCondition(Consts.COND_BY_REGION, "sale") { county = "台中市" }, Consts.COND_FOR_REGION_SALE);
			MainApp.SaveCondition(new ASCondition(Consts.COND_BY_REGION, "price") { county = "台北市" }, Consts.COND_FOR_REGION_PRICE);
			Assert.Equal("台中市", MainApp.LoadCondition(Consts.COND_BY_REGION, "sale").county);
			Assert.Equal("台北市", MainApp.LoadCondition(Consts.COND_BY_REGION, "price").county);
			// Only a sale condition becomes the recommendations' condition.
			Assert.Equal("台中市", MainApp.LoadSuggestCondition().county);

			var house = new ASHbHouse { uid = "H001", name = "七期景觀三房" };
			MainApplication.AddFavorite(MainApp, house);
			// The same house added twice counts once. The favourites count later reads 1 after
			// H002 is added and removed.
			MainApplication.AddFavorite(MainApp, house);
			MainApplication.AddFavorite(MainApp, new ASHbHouse { uid = "H002", name = "逢甲急售公寓" });
			MainApplication.RemoveFavorite(MainApp, new ASHbHouse { uid = "H002" });
			MainApp.AddHistory(MainApp, house);

			MainApp.AddContact(new ASContact { name = "王小明", phone = "0912345678" });
			MainApp.AddContact(new ASContact());
			MainApp.RemoveContact(3);
			// After an empty contact is added and index 3 is removed, only the named contact
			// loads. Removing index 0 then empties the list.
			Assert.Equal("王小明", Assert.Single(MainApp.LoadContacts()).name);
			MainApp.RemoveContact(0);
			Assert.Empty(MainApp.LoadContacts());

			Assert.False(MainApp.LoadIsUpdateVersionNoRemind());
			MainApp.SaveIsUpdateVersionNoRemind(true);
			Assert.True(MainApp.LoadIsUpdateVersionNoRemind());

			// The first search entry asks for permission. Once it is allowed, checkSelfPermissions
			// holds and the price map entry opens with no dialog.
			Assert.Contains("dialog: '權限要求'", Run("pick home_list 0"));
			Run("dialog 允許");
			Assert.True(MainApp.checkSelfPermissions());
			Run("back");
			Assert.DoesNotContain("dialog:", Run("pick home_list 2"));
			Run("back");

			Run("tap menu");
			Run("pick menu_list 5");
			Assert.Contains("favor_num: TextView '1'", Run("pick tool_list 3"));
			Assert.Contains("history_num: TextView '1'", Run("tap bottom_nav_button3"));
			// The device id is the system's Secure AndroidId value.
			Assert.Equal(Android.Provider.Settings.Secure.Values[Android.Provider.Settings.Secure.AndroidId], MainApp.GetDeviceId());
		}

		[Fact]
		public void OpenPageOnTheCurrentPageAndPageIndexOutOfRange()
		{
			Home();
			var home = ActivityStack.Top;
			// Clicking the row of the page already shown keeps the same activity on top.
			Do(() => MainApp.OnMenuItemClick(home, 0));
			Assert.Same(home, ActivityStack.Top);

			// A push always reopens its page, the current one too.
			Run("tap menu");
			Run("pick menu_list 2");
			var news = ActivityStack.Top;
			Do(() => MainApp.OpenSpecifyVC(new Dictionary<string, object> { { "type", "article" } }));
			Assert.NotSame(news, ActivityStack.Top);
			Assert.Equal("ASNewsListActivity", Stack);

			// Past the last row nothing opens, but the index is kept: a later launch shows no page.
			Do(() => MainApp.OnMenuItemClick(ActivityStack.Top, 6));
			Assert.Equal((6, "ASNewsListActivity"), (MainApp.CurPageIndex, Stack));
			Run("back");
			Assert.Contains("(no activity", Run("launch"));
			// A negative index falls back to the home page.
			MainApp.CurPageIndex = -1;
			Run("launch");
			Assert.Equal("ASHomeActivity", Stack);
		}

		[Fact]
		public void HistoryKeepsTheNewest100()
		{
			Home();
			// Adds 101 houses, U0 first, so the cap of 100 drops U0.
			for (int i = 0; i <= 100; i++)
				MainApp.AddHistory(MainApp, new ASHbHouse { uid = "U" + i, name = "物件" + i });
			// Re-adding U50 moves it to the front without a second copy. The list then reads U50,
			// U100, U99 and so on down to U1 at index 99.
			MainApp.AddHistory(MainApp, new ASHbHouse { uid = "U50", name = "物件50" });
			var list = MainApp.LoadHistories(MainApp);
			Assert.Equal((100, "U50", "U100", "U1"), (list.Count, list[0].uid, list[1].uid, list[99].uid));

			Run("tap menu");
			Run("pick menu_list 5");
			Run("pick tool_list 3");
			// The history tab shows the stored count.
			Assert.Contains("history_num: TextView '100'", Run("tap bottom_nav_button3"));
		}
	}
}

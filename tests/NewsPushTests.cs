/*
 * Drives the app through HostDriver commands from the home page and checks the activity stack,
 * intent extras, MainApp state, Firebase events and what the listing server recorded. Results that
 * arrive after a server reply are polled with Until instead of asserted at once. Reads of the
 * server's Users and ReceivedLogs take a lock on the same object the server is read under, since
 * app requests can add to them at the same time. Mark and Events work as a pair: Mark counts the
 * Firebase events logged so far, and Events skips that many, so an assertion sees only what the
 * following actions logged.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Firebase.Analytics;
using pelrilor.Droid;
using Xunit;
using static pelrilor.Tests.HostDriver;

namespace pelrilor.Tests
{
	/// <summary>News, recommendations, push notifications and analytics, in the stand-in host.</summary>
	[Collection("host")]
	public class NewsPushTests
	{
		/// <summary>
		/// The intent of the topmost activity, whose extras are the ones its caller set when
		/// navigating.
		/// </summary>
		static Android.Content.Intent Shown => ActivityStack.Top.Intent;

		/// <summary>
		/// A list with no adapter yet counts as 0 rows, so Until can poll before the server's
		/// answer fills it.
		/// </summary>
		static int Rows(string list) => View<ListView>(list).Adapter?.Count ?? 0;

		// The Firebase events logged since mark: (name, the value of key).
		static List<(string, string)> Events(int mark, string key) =>
			FirebaseAnalytics.GetInstance(null).Events.Skip(mark).Select(e => (e.Key, e.Value.GetString(key))).ToList();

		/// <summary>
		/// For example, if 12 events were logged before a tap, Events(12, key) returns only the
		/// 13th event onward.
		/// </summary>
		static int Mark => FirebaseAnalytics.GetInstance(null).Events.Count;

		[Fact]
		public void NewsListsTheMessagesAndAMessageOpensItsListing()
		{
			Home();
			Run("tap menu");
			Run("pick menu_list 2");
			Until(() => Rows("message_list") == 5);
			// Messages of the last 365 days, newest first.
			Assert.Contains("  推薦：逢甲急售公寓'\n", Run("show"));
			Run("pick message_list 1");
			// The tuple puts stack, house id, the from-message flag and the index in one
			// assertion, so a failure shows all four values; row 1 gives CurrentIndex 1.
			Assert.Equal(("ASNewsListActivity > ASHouseDetailActivity", "H002", true, 1), (Stack, Shown.GetStringExtra("HouseID"), Shown.GetBooleanExtra("isFromMessage", false), Shown.GetIntExtra("CurrentIndex", -1)));
			// Five rows give only four ids, because the message without a listing (row 3, see the
			// next test) is left out; index 1 here is H002, the HouseID above.
			Assert.Equal("H003,H002,H006,H007", string.Join(",", MainApp.mHouseDetailNotifyArray.Select(n => n.objectID)));
			// Opening the news list has the server clear the new_message unread count, which it
			// records as a cleaned_new_message key on the user.
			Until(() => { lock (Listing.Server) return Listing.Server.Users.Values.Any(u => u.ContainsKey("cleaned_new_message")); });
		}

		[Fact]
		public void AMessageWithoutAListingShowsItsText()
		{
			Home();
			Run("tap menu");
			Run("pick menu_list 2");
			Until(() => Rows("message_list") == 5);
			Run("pick message_list 3");
			// The text comes from a detail request, so the dialog only shows after the reply.
			Until(() => Dialog.Showing.Any());
			Assert.Contains("dialog: '公告：客服時間調整' '即日起客服專線服務時間為週一至週五上午9點至下午6點。' [確認]", Run("show"));
			// No listing means no detail page is pushed on top of the list.
			Assert.Equal("ASNewsListActivity", Stack);
		}

		[Fact]
		public void RecommendationsListTheSuggestConditionsListingsAndARowOpensIt()
		{
			Home();
			var cond = new ASCondition(Consts.COND_BY_REGION) { county = "台中市", region = "西屯區", priceEnd = "1500" };
			cond.regionDataArray.Add(new ASCheckboxData { title = "西屯區", isOn = true });
			// The recommendations page queries with the saved suggest condition, so it must be
			// saved before the page opens.
			MainApp.SaveSuggestCondition(cond);
			Run("tap menu");
			Run("pick menu_list 4");
			Until(() => Rows("push_list") == 2);
			string screen = Run("show");
			Assert.Contains("push_num: TextView '2'", screen);
			Assert.Contains("tvTitle '逢甲急售公寓'", screen);
			Run("pick push_list 1");
			Assert.Equal(("ASPushActivity > ASHouseDetailActivity", 1), (Stack, Shown.GetIntExtra("CurrentIndex", -1)));
			// HouseID is the uid at CurrentIndex in mHouseDetailSimilarArray, which ties the
			// detail page to its place in the recommendations.
			Assert.Equal(MainApp.mHouseDetailSimilarArray[1].uid, Shown.GetStringExtra("HouseID"));
		}

		[Fact]
		public void PushInTheForegroundShowsADialogAndAnOpenedOneItsPage()
		{
			Home();
			// A push received while in the foreground shows a dialog instead of navigating: public
			// gets only 關閉, search also gets 轉入畫面.
			Assert.Contains("dialog: '公告' '系統維護' [關閉]\n", Run("push received type=public title=公告 body=系統維護"));
			Run("dialog 關閉");
			Assert.Contains("dialog: '新物件' '有新物件' [轉入畫面][關閉]", Run("push received type=search title=新物件 body=有新物件"));
			Run("dialog 轉入畫面");
			// Accepting the dialog opens the page and consumes GoToPushNext.
			Assert.Equal(("ASPushActivity", false), (Stack, MainApp.GoToPushNext));

			// Ready (the home page has been shown): an opened activity push shows that activity.
			int mark = Mark;
			// The activityid arrives at the news page as AutoPushUid, which opens that activity's
			// dialog once act_list loads.
			Run("push opened type=activity activityid=2");
			Assert.Equal(("ASNewsListActivity", "activity", "2"), (Stack, Shown.GetStringExtra("PushType"), Shown.GetStringExtra("AutoPushUid")));
			Until(() => Rows("act_list") == 2);
			Assert.Contains("dialog: '台北看屋日' '2027/01/09 10:00-17:00\n台北市大安區忠孝東路四段150號\n\n大安區精選物件帶看。' [確認]", Run("show"));
			Assert.Contains(("td_app_push", Consts.kGaEventLabelActivity), Events(mark, "open_notification"));
			Assert.Equal("活動訊息", View<TextView>("barTitleText").Text);
		}

		[Fact]
		public void PagesReportTheirScreenAndTheirEncryptedPageViewReachesTheServer()
		{
			Home();
			int mark = Mark;
			Run("tap menu");
			Run("pick menu_list 2");
			Assert.Contains(("td_app_navbar_sidebar", "最新訊息"), Events(mark, "menu"));
			Assert.Contains(("screen_view", Consts.kGaScreenNewMessage), Events(mark, "screen_name"));
			// The app's own key reads the log back: page, previous page, time, device.
			Until(() => PageViews().Any(p => p.StartsWith("url=" + Consts.kBdScreenNewMessage + "&")));
			string log = PageViews().Last(p => p.StartsWith("url=" + Consts.kBdScreenNewMessage + "&"));
			// The first page shown has no previous page, hence referrer=None; the host reports no
			// device id.
			Assert.Matches("^url=最新訊息&referrer=None&t=[0-9]+&deviceid=unknown$", log);
			// The time is in UTC seconds, whatever the device's zone, and each log has an IV of its own.
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Split('&')[2] is "t=…" and Substring(2) drops "t=", leaving the seconds, which must
			// fall from 60 s ago to 1 s ahead.
			Assert.InRange(long.Parse(log.Split('&')[2].Substring(2)), now - 60, now + 1);
			lock (Listing.Server.ReceivedLogs) {
				var ivs = Listing.Server.ReceivedLogs.Where(l => l["LogType"] == "pageview").Select(l => l["iv"]).ToList();
				// Equal counts after Distinct mean no two pageview logs share an IV.
				Assert.Equal(ivs.Count, ivs.Distinct().Count());
			}
		}

		/// <summary>
		/// Decrypts each pageview log with the IV sent alongside it, using the app's own
		/// DecryptAES, under the same lock the server's log uses.
		/// </summary>
		static List<string> PageViews()
		{
			lock (Listing.Server.ReceivedLogs)
				return Listing.Server.ReceivedLogs.Where(l => l["LogType"] == "pageview").Select(l => MainApplication.DecryptAES(l["Pvdata"], l["iv"])).ToList();
		}

		[Fact]
		public void OpenedPushRoutesByType()
		{
			Home();
			// Each route is the push data, the stack expected afterwards and the expected event
			// label. The loop starts each push from the stack the previous one left, so order
			// matters: user_query_area stacks a detail page on ASPushActivity, and new_message and
			// public then leave it in place.
			var routes = new[] {
				("type=article", "ASNewsListActivity", Consts.kGaEventLabelArticle),
				("type=favorite", "ASHomeActivity > ASFavorListActivity", Consts.kGaEventLabelFavorite),
				("type=search", "ASPushActivity", Consts.kGaEventLabelSearch),
				("type=user_query_area objectId=H003", "ASPushActivity > ASHouseDetailActivity", Consts.kGaEventLabelUserQueryArea),
				("type=new_message", "ASPushActivity > ASHouseDetailActivity", Consts.kGaEventLabelNewMessage),
				("type=public", "ASPushActivity > ASHouseDetailActivity", Consts.kGaEventLabelPublic) };
			foreach (var (data, page, label) in routes)
			{
				var shown = ActivityStack.Top;
				int mark = Mark;
				Run("push opened " + data);
				Assert.Equal(page, Stack);
				// public and new_message open nothing; the others reopen their page.
				Assert.Equal(label == Consts.kGaEventLabelNewMessage || label == Consts.kGaEventLabelPublic, shown == ActivityStack.Top);
				Assert.Equal(label, Events(mark, "open_notification").Single(e => e.Item1 == "td_app_push").Item2);
				// A ready app handles the push at once, so nothing is kept for later.
				Assert.Null(MainApp.mAdditionalData);
			}
			// The objectId of user_query_area stays in mHbObjectId until a push without one
			// empties it.
			Assert.Equal("H003", MainApp.mHbObjectId);
			Run("push opened type=search");
			Assert.Equal("", MainApp.mHbObjectId);
		}

		[Fact]
		public void OpenedBeforeTheAppIsReadyWaitsAndInTheBackgroundNothingShows()
		{
			// Started directly, without the home page, the app is not ready, so the opened push is
			// kept in mAdditionalData instead of routed.
			Start("ASNewsListActivity");
			Run("push opened type=search");
			Assert.Equal(("ASNewsListActivity", "search"), (Stack, MainApp.mAdditionalData["type"]));
			// The home page, once shown, handles what was kept.
			Run("back");
			Run("launch");
			Run("pick viewpager 3");
			// Passing the launch pager reaches the home page, which routes the kept push and
			// clears it.
			Run("tap imgbtnNext");
			Assert.Equal("ASPushActivity", Stack);
			Assert.Null(MainApp.mAdditionalData);

			Run("back");
			// After back the app is in the background, and a received push shows no dialog.
			Assert.DoesNotContain("dialog:", Run("push received type=search title=新物件 body=有新物件"));
		}

		[Fact]
		public void AFavouritePushAcceptedGoesOnFromHomeToTheFavouritesAsTheToolsPageOpensThem()
		{
			Home();
			Run("push received type=favorite title=收藏 body=降價");
			Run("dialog 轉入畫面");
			Assert.Equal(("ASHomeActivity > ASFavorListActivity", false, Consts.kBdScreenFavorite, false), (Stack, Shown.GetBooleanExtra("isShowMenu", true), Shown.GetStringExtra("now_page"), MainApp.GoToFavoriteNext));
		}

		[Fact]
		public void AListingPushOpensThatListingOverTheRecommendationsWhichLoadOnBack()
		{
			Home();
			Run("push opened type=user_query_area objectId=H003");
			Assert.Equal(("ASPushActivity > ASHouseDetailActivity", "H003", false), (Stack, Shown.GetStringExtra("HouseID"), MainApp.GoToPushNext));
			Run("back");
			// Back lands on ASPushActivity, which only then loads its two recommendations.
			Until(() => Rows("push_list") == 2);
		}

		/// <summary>
		/// True once any user on the server has had the unread count of target cleared.
		/// </summary>
		static bool Cleaned(string target)
		{
			lock (Listing.Server)
				return Listing.Server.Users.Values.Any(u => u.ContainsKey("cleaned_" + target));
		}

		[Fact]
		public void NewsTabsSwitchListsEachClearingItsOwnCounts()
		{
			Home();
			Run("tap menu");
			Run("pick menu_list 2");
			Until(() => Rows("message_list") == 5 && Cleaned("article") && Cleaned("new_message"));
			// The message tab clears the article and new_message counts; activity stays until its
			// own tab is opened.
			Assert.False(Cleaned("activity"));
			int mark = Mark;
			Run("tap news_tab_activity");
			Until(() => Rows("act_list") == 2 && Cleaned("activity"));
			Assert.Contains(("screen_view", Consts.kGaScreenActivity), Events(mark, "screen_name"));
			Run("tap news_tab_message");
			Until(() => Rows("message_list") == 5);
		}

		[Fact]
		public void IdsAvailableKeepsThePlayerIdThenSendsTheTags()
		{
			Home();
			// Cleared so that Until below only sees tags sent after the new player id.
			OneSignal.Current.Tags.Clear();
			// The first callback has no push token; the player id is kept all the same.
			Do(() => OneSignal.Current.IdsAvailableCallback("p-1", null));
			Assert.Equal(OneSignal.Current.PlayerId, MainApp.LoadOneSignalPlayerId());
			Do(() => OneSignal.Current.IdsAvailableCallback("p-2", "token-2"));
			Assert.Equal("p-2", MainApp.LoadOneSignalPlayerId());
			// The tags are sent after the call returns, so they are polled for.
			Until(() => OneSignal.Current.Tags.ContainsKey("os"));
			Assert.Equal("android", OneSignal.Current.Tags["os"]);
			// With None the SDK shows nothing in the foreground, leaving foreground pushes to the
			// app's own dialog.
			Assert.Equal(OSInFocusDisplayOption.None, OneSignal.Current.InFocusDisplayType);
		}
	}
}

/*
 * Calls ASRequestManager's request methods directly and waits, through Listing.Wait, for the
 * MessagingCenter message each one sends, then checks the payload against the listing server's
 * fixed data. The manager is one shared instance, and the house searches read its mCondition, so
 * each test sets mCondition before making its request. Some tests also read what the server
 * recorded, such as Appointments, UserQueryAreas and ReceivedLogs. ServerDownSendsFailed points
 * Consts.HOST_01 at a closed port and sets it back in finally, so later tests reach the server
 * again.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;
using System.Threading;
using Xunit;

namespace pelrilor.Tests
{
	public class ServerTests
	{
		/// <summary>
		/// The same instance in every test, so mCondition and the badge counts carry over between
		/// tests.
		/// </summary>
		static ASRequestManager Manager => ASRequestManager.Instance();

		/// <summary>
		/// The uids are sorted, so these assertions do not depend on the order the server returns.
		/// </summary>
		static string Ids(IEnumerable<ASHb> list) => string.Join(",", list.Select(h => h.uid).OrderBy(id => id));

		/// <summary>
		/// A location condition around a fixed point; pass "price" to search transactions instead
		/// of sales.
		/// </summary>
		static ASCondition Near(string transactionType = "sale") =>
			new ASCondition(Consts.COND_BY_LOCATION, transactionType) { latitude = "24.1630", longitude = "120.6420" };

		[Fact]
		public void HousesByLocationForSaleWithStoresAndTag()
		{
			Manager.mCondition = Near();
			Manager.mCondition.showStore = true;
			// The int payload of the request-tag message is the tag passed in, 7; showStore also
			// fills GetShopList with the nearby stores.
			Assert.Equal(7, Listing.Wait<int>(Consts.N_GET_HOUSES_REQUEST_TAG, () => Manager.DoHbHouseRequest(7)));
			Assert.Equal("H001,H002,H003,H004", Ids(Manager.GetHouseList()));
			Assert.Equal("S01,S02", Ids(Manager.GetShopList()));

			Manager.mCondition.roomNumberEnd = "3";
			// Setting a room upper bound of 3 narrows the same location search from four listings
			// to two.
			Assert.Equal("H001,H002", Ids(Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoHbHouseRequest())));
		}

		[Fact]
		public void HousesByRegionForSaleWithPriceRange()
		{
			Manager.mCondition = new ASCondition(Consts.COND_BY_REGION) { county = "台中市", region = "西屯區", priceStart = "1000" };
			Manager.mCondition.regionDataArray.Add(new ASCheckboxData { title = "西屯區", isOn = true });
			Manager.mCondition.regionDataArray.Add(new ASCheckboxData { title = "南屯區", isOn = true });
			Assert.Equal("H001,H003,H004,H005", Ids(Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoHbHouseRequest())));
			// Two regions are ticked and priceStart is 1000, giving four listings; with true as
			// the second argument the same condition gives only two of them.
			Assert.Equal("H001,H003", Ids(Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoHbHouseRequest(-1, true))));
		}

		[Fact]
		public void PricesByRegionAndStreetAndNearAPoint()
		{
			Manager.mCondition = new ASCondition(Consts.COND_BY_REGION, "price") { county = "台中市", region = "西屯區", street = "福星路" };
			// The region, street and price mode select one transaction, and its price is kept as
			// display text.
			var list = Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoHbHouseRequest(1, true));
			Assert.Equal("T002", Ids(list));
			Assert.Equal("780萬元", ((ASTransaction)list[0]).price);

			Manager.mCondition = Near("price");
			Manager.mCondition.typeDataArray.Add(new ASCheckboxData { title = "電梯大樓", isOn = true });
			Manager.mCondition.transactionDateEnd = "6";
			// The elevator-building type and a transaction date bound of 6 leave one transaction
			// near the point.
			Assert.Equal("T001", Ids(Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoTransactedRequest(2))));
		}

		[Fact]
		public void HousesByIdsGroupedByDay()
		{
			Manager.mCondition = new ASCondition();
			// Listings are grouped by update_date, newest day first, and only the first day is
			// expanded.
			var days = Listing.Wait<List<ASHbDate>>(Consts.N_GET_HOUSES_BY_DATE_OK, () => Manager.DoHbHouseRequest(new[] { "H001", "H002", "H003" }, true));
			Assert.Equal(new[] { "2026/12/08", "2026/12/01" }, days.Select(d => d.update_date));
			Assert.Equal(new[] { "H003", "H002" }, days[0].groups.Select(h => h.uid));
			Assert.Equal(new[] { true, false }, days.Select(d => d.isExpand));
			// The unknown id X1 is skipped, not reported as failed.
			Assert.Equal("H004", Ids(Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoHbHouseRequest(new[] { "H004", "X1" }))));
		}

		[Fact]
		public void DetailByIdAndDelisted()
		{
			var house = Listing.Wait<ASHbHouse>(Consts.N_GET_OBJECTS_BY_ID, () => Manager.DoGetHouseDetailRequest("H002"));
			Assert.Equal("逢甲急售公寓", house.name);
			Assert.Equal("10.20", house.discount);
			Assert.Equal("逢甲加盟店", house.store.name);
			// An unknown id still sends the message, with a house whose uid is empty.
			Assert.Equal("", Listing.Wait<ASHbHouse>(Consts.N_GET_OBJECTS_BY_ID, () => Manager.DoGetHouseDetailRequest("X999")).uid);
		}

		[Fact]
		public void StoresNearAPointOrOfAnActivity()
		{
			var stores = Listing.Wait<List<ASHb>>(Consts.N_GET_HB_STORE, () => Manager.DoGetHbStoreRequest(24.1630, 120.6420, ""));
			// The order is the server's, which is why Select is used here instead of the sorting
			// Ids.
			Assert.Equal(new[] { "S02", "S01" }, stores.Select(s => s.uid));
			Assert.Equal("04-2328-1002", ((ASHbStore)stores[0]).phone);
			// Passing activity id "2" returns that activity's stores instead of the ones near the
			// point.
			Assert.Equal(new[] { "S03" }, Listing.Wait<List<ASHb>>(Consts.N_GET_HB_STORE, () => Manager.DoGetHbStoreRequest(24.1630, 120.6420, "2")).Select(s => s.uid));
		}

		[Fact]
		public void LivingAreasRegionsAndStreets()
		{
			var areas = Listing.Wait<List<ASLivingArea>>(Consts.N_GET_LIVING_AREA, () => Manager.DoGetLivingAreaRequest("台中市", "西屯區"));
			Assert.Equal(new[] { "101:逢甲商圈", "102:七期重劃區" }, areas.Select(a => a.num + ":" + a.name));
			Assert.True(Listing.Wait(Consts.N_GET_REGIONS, () => Manager.DoGetRegionsRequest("台北市")));
			Assert.Contains("忠孝東路四段", Manager.GetStreetsBy("大安區"));
			// A region with no streets gives a list holding a single empty string.
			Assert.Equal(new[] { "" }, Manager.GetStreetsBy("西屯區"));
		}

		[Fact]
		public void VrLink()
		{
			var link = Listing.Wait<Dictionary<string, string>>(Consts.N_GET_VR_LINK_OK, () => Manager.DoGetVrLinkRequest("H001"));
			Assert.Equal("H001", link["uid"]);
			Assert.Equal("http://vr.realty.example/tour/H001", link["url"]);
			// A listing without a VR tour gets a reply with no url key.
			Assert.False(Listing.Wait<Dictionary<string, string>>(Consts.N_GET_VR_LINK_OK, () => Manager.DoGetVrLinkRequest("H002")).ContainsKey("url"));
		}

		[Fact]
		public void MessageListAndDetail()
		{
			var list = Listing.Wait<List<ASNotification>>(Consts.N_GET_NOTIFY_OBJECT, () => Manager.DoMsgListRequest("GetNotifyObjects", "dev1"));
			// The order is the server's and not by id: M006 comes before M004.
			Assert.Equal(new[] { "M001", "M002", "M003", "M006", "M004" }, list.Select(n => n.notifyID));
			Assert.Equal("H003", list[0].objectID);
			var detail = Listing.Wait<ASNotification>(Consts.N_GET_NOTIFY_DETAIL, () => Manager.DoMsgDetailRequest("GetNotifyObjectDetail", "M004"));
			Assert.Equal("H007", detail.objectID);
			Assert.Contains("1880萬元", detail.content);
		}

		[Fact]
		public void AppointmentIsBookedOrRefused()
		{
			Assert.Equal("success", Listing.Wait<string>(Consts.N_APPOINTMENT, () => Manager.DoAppointmentRequest("王小明", "先生", "0912345678", "dev1", "H001")));
			// Last() is used because appointments from other tests stay in the same server list.
			var booked = Listing.Server.Appointments.Last();
			Assert.Equal("H001", booked["objno"]);
			Assert.Equal("0912345678", booked["reply_mobile"]);
			// An empty mobile number is refused with a reply that starts with "fail".
			Assert.StartsWith("fail", Listing.Wait<string>(Consts.N_APPOINTMENT, () => Manager.DoAppointmentRequest("王小明", "先生", "", "dev1", "H001")));
		}

		[Fact]
		public void Activities()
		{
			var list = Listing.Wait<List<ASActivity>>(Consts.N_GET_ACTIVIES_OK, () => Manager.DoGetActivitiesRequest());
			Assert.Equal(new[] { "1", "2" }, list.Select(a => a.activityId));
			Assert.Equal("台中購屋講座", list[0].name);
			Assert.Equal(Consts.BASE_URL_STRING_2 + "activity/1.png", list[0].pic_url);
		}

		[Fact]
		public void SearchSettingsAndUserQueryArea()
		{
			var settings = new ASSettings { county = "台中市", region = "西屯區", priceStart = "500", priceEnd = "1500", areaStart = "20", areaEnd = "60", dateInterval = "7" };
			// The id "u-set" has no settings yet, so the output is empty until the set request.
			Assert.Equal(0, Listing.Wait<JsonValue>(Consts.N_GET_SEARCH_SETTINGS_OK, () => Manager.DoGetSettingsRequest("u-set", "android"))["output"].Count);
			Assert.True(Listing.Wait(Consts.N_SET_SEARCH_SETTINGS_OK, () => Manager.DoSetSettingsRequest("u-set", "android", settings)));
			var output = Listing.Wait<JsonValue>(Consts.N_GET_SEARCH_SETTINGS_OK, () => Manager.DoGetSettingsRequest("u-set", "android"))["output"];
			Assert.Contains("1500", output.ToString());

			Assert.True(Listing.Wait(Consts.N_SET_USER_QUERY_OK, () => Manager.DoSetUserQueryRequest("u-set", "android", "台北市", "大安區")));
			Assert.Equal("大安區", (string)Listing.Server.UserQueryAreas["u-set"]["region"]);
		}

		[Fact]
		public void SubscriptionsBadgesAndCleanUnread()
		{
			Assert.True(Listing.Wait(Consts.N_SET_NOTIFICATION_SUBSCRIBED_OK, () => Manager.DoSetNotificationSubscribedRequest("u-sub", "android", true, true)));
			Assert.True(Listing.Wait(Consts.N_SET_NOTIFICATION_SUBSCRIBED_OK, () => Manager.DoSetNotificationSubscribedRequestByNews("u-sub", "android", true, false, true)));
			var status = Listing.Wait<JsonValue>(Consts.N_GET_NOTIFICATION_SUBSCRIBED_OK, () => Manager.DoGetNotificationSubscribedRequest("u-sub", "android"));
			// After the status is read, menu entry 4's badge is the sum of the search and suggest
			// badges.
			Assert.Equal(4, Manager.GetMenuBadge(4));
			Assert.Equal(Manager.GetMenuSearchBadge() + Manager.GetMenuSuggestBadge(), Manager.GetMenuBadge(4));
			Assert.Contains("subscribed_activity", Listing.Wait<JsonValue>(Consts.N_GET_NOTIFICATION_SUBSCRIBED_OK, () => Manager.DoGetNotificationSubscribedRequestByNews("u-sub", "android")).ToString());

			Assert.True(Listing.Wait(Consts.N_CLEAN_SUBSCRIBE_UNREAD_OK, () => Manager.DoCleanSubscribeUnreadRequest("u-sub", "android", "search")));
			Assert.Equal(0, Manager.GetMenuSearchBadge());
			// Clearing "search" sets its badge to 0, so entry 4 now shows only the suggest count.
			Assert.Equal(Manager.GetMenuSuggestBadge(), Manager.GetMenuBadge(4));
			// An unknown type sends the ERR message, which Wait also reports as true.
			Assert.True(Listing.Wait(Consts.N_CLEAN_SUBSCRIBE_UNREAD_ERR, () => Manager.DoCleanSubscribeUnreadRequest("u-sub", "android", "nothing")));
		}

		[Fact]
		public void BigDataEventReachesTheLog()
		{
			// No Wait is used here, so the server has to be started explicitly.
			_ = Listing.Server;
			var cond = new ASCondition { county = "台中市", region = "西屯區", priceEnd = "1500" };
			var data = new BigData(Consts.kBdLogType_Event, Consts.kBdAction_Search);
			data.SetCondition(cond);
			int before = Listing.Server.ReceivedLogs.Count;
			Manager.ReportBigData(data, "pv-data", "iv-1");
			// ReportBigData sends nothing back, so the test polls for a new log: up to 100 tries
			// of 100 ms, about 10 s.
			for (int i = 0; i < 100 && Listing.Server.ReceivedLogs.Count == before; i++)
				Thread.Sleep(100);
			var log = Listing.Server.ReceivedLogs.Last();
			Assert.Equal("event", log["LogType"].ToLower());
			// Param is built from the condition: with only priceEnd set, the price becomes 0_1500.
			Assert.Equal("&City=台中市&Zip=西屯區&Price=0_1500&Room=1_0&objUse=O", log["Param"]);
			Assert.Equal("pv-data", log["Pvdata"]);
		}

		[Fact]
		public void RecommendationsThenTheirListings()
		{
			Manager.mCondition = new ASCondition();
			var cond = new ASCondition { county = "台中市", region = "西屯區", priceEnd = "1500" };
			cond.regionDataArray.Add(new ASCheckboxData { title = "西屯區", isOn = true });
			// The suggest request answers with the same N_GET_HOUSES_OK message as a search.
			var list = Listing.Wait<List<ASHb>>(Consts.N_GET_HOUSES_OK, () => Manager.DoGetSuggestObjsRequest(cond));
			Assert.Equal("H001,H002", Ids(list));
		}

		[Fact]
		public void WebListAndStoreVersion()
		{
			Manager.mCondition = new ASCondition { county = "台中市" };
			// The HTML holds only the listings asked for, so H002's name must be absent.
			string html = Listing.Wait<string>(Consts.N_GET_HTML_STRING, () => Manager.DoHTMLStringRequest(new List<string> { "H001", "H003" }));
			Assert.Contains("七期景觀三房車位", html);
			Assert.DoesNotContain("逢甲急售公寓", html);
			Assert.Equal("2.5.0", Listing.Wait<string>(Consts.N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_OK, () => Manager.DoGetHbVersionFromGooglePlayStore("com.jalmevia.hb")));
		}

		[Fact]
		public void OlderRegionManagersSearch()
		{
			_ = Listing.Server;
			// The older manager returns its list without a request; item 1 is H002, priced 880.
			Assert.Equal("H001,H002,H003", string.Join(",", GetRegionManager.getLoactionDataList().Select(l => l.id)));
			Assert.Equal(880, GetRegionManager.getLoactionDataItem(1).totalPrice);
			GetRegionManager2.clearlist();
			GetRegionManager2.GetByLoaction("台北市", "不限", "1000", "3000", "0", "不拘", "住宅", "", "0", "不拘", "1", "不拘");
			// The price range 1000–3000 with 住宅 leaves two of the three Taipei listings.
			Assert.Equal("H006,H007", string.Join(",", GetRegionManager2.getLoactionDataList().Select(l => l.id).OrderBy(id => id)));
		}

		[Fact]
		public void ServerDownSendsFailed()
		{
			string host = Consts.HOST_01;
			_ = Listing.Server;
			try {
				// Nothing listens on port 1, so every request fails and sends N_GET_HOUSES_FAILED.
				Consts.HOST_01 = "http://127.0.0.1:1";
				Manager.mCondition = Near();
				Assert.True(Listing.Wait(Consts.N_GET_HOUSES_FAILED, () => Manager.DoHbHouseRequest()));
				Assert.True(Listing.Wait(Consts.N_GET_HOUSES_FAILED, () => Manager.DoGetHouseDetailRequest("H001")));
				Assert.True(Listing.Wait(Consts.N_GET_HOUSES_FAILED, () => Manager.DoGetHbStoreRequest(24.1630, 120.6420, "")));
			} finally {
				// Points HOST_01 at the running server's port if there is one, or back to the
				// saved value otherwise.
				Consts.HOST_01 = Listing.Server == null ? host : "http://127.0.0.1:" + Listing.Server.Port;
			}
		}
	}
}

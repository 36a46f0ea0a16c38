/*
 * Checks the shared request manager, search condition and listing types without any screens. It
 * covers favourite lists kept as XML text, sorting of listings and transactions, the condition XML
 * sent to the back end, the web parameter codes, and the XML round trip of houses and stores.
 * Every test reaches the manager through Instance(), and the XML tests set its mCondition before
 * calling BuildXmlString, so state carries from one test to the next. The assembly attribute turns
 * off parallel runs, so a test cannot see the manager or thread culture while another test is
 * changing them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using pelrilor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pelrilor.Tests
{
	public class SharedTests
	{
		/// <summary>
		/// This is a property, so each use calls Instance() again. The BuildXmlString tests set
		/// mCondition through one call and read it back through another, so they need the same
		/// object each time.
		/// </summary>
		static ASRequestManager Manager => ASRequestManager.Instance();

		/// <summary>
		/// Fields not passed default to empty strings. The sort tests read these as zero or as no
		/// discount.
		/// </summary>
		static ASHbHouse House(string id, string price = "", string pre = "", string space = "", string age = "", string time = "")
		{
			var house = new ASHbHouse { uid = id, name = "屋" + id, totalPrice = price, prePrice = pre, floorSpace = space, houseAge = age, updateTime = time };
			return house;
		}

		/// <summary>
		/// Joins uids in list order, so an assertion such as "2,1" checks both which houses are
		/// present and their order.
		/// </summary>
		static string Ids(IEnumerable<ASHb> list) => string.Join(",", list.Select(h => h.uid));

		/// <summary>
		/// Reads each condition element under the root's conditions element, in document order, as
		/// name=value. A condition with no text, such as a set flag, comes out as "vr=". Repeated
		/// names stay as separate entries.
		/// </summary>
		static List<string> Conditions(string xml) =>
			XDocument.Parse(xml).Root.Element("conditions").Elements("condition")
				.Select(c => c.Attribute("name").Value + "=" + c.Value).ToList();

		[Fact]
		public void FavouriteXmlHelpersAddReplaceRemoveAndLimit()
		{
			// Starts from an empty objects root. AddToXmlString puts each new house first, so
			// adding 1 then 2 reads back as "2,1".
			string xml = "<objects></objects>";
			xml = Manager.AddToXmlString(xml, House("1", "500萬元"));
			xml = Manager.AddToXmlString(xml, House("2", "600萬元"));
			Assert.Equal("2,1", Ids(Manager.ParseHouse(xml)));

			// Replacing house 1 changes its price but keeps its place after house 2.
			xml = Manager.ReplaceFromXmlString(xml, House("1", "450萬元"));
			var list = Manager.ParseHouse(xml);
			Assert.Equal("2,1", Ids(list));
			Assert.Equal("450萬元", ((ASHbHouse)list[1]).totalPrice);

			xml = Manager.AddToXmlString(xml, House("3"));
			// CheckAndLimitFromXmlString keeps the first n entries, which are the newest. Three
			// entries limited to 2 drop house 1, and a limit of 5, above the count, keeps all
			// three.
			Assert.Equal("3,2", Ids(Manager.ParseHouse(Manager.CheckAndLimitFromXmlString(xml, 2))));
			Assert.Equal("3,2,1", Ids(Manager.ParseHouse(Manager.CheckAndLimitFromXmlString(xml, 5))));

			xml = Manager.RemoveFromXmlString(xml, House("2"));
			Assert.Equal("3,1", Ids(Manager.ParseHouse(xml)));
			// Removing an id that is not in the list, such as 9, leaves the entries unchanged.
			Assert.Equal("3,1", Ids(Manager.ParseHouse(Manager.RemoveFromXmlString(xml, House("9")))));
		}

		[Fact]
		public void XmlHelpersRejectBrokenXml()
		{
			// An unclosed element and an empty string both fail in the XML parser. ThrowsAny also
			// accepts subclasses of XmlException.
			Assert.ThrowsAny<System.Xml.XmlException>(() => Manager.ParseHouse("<objects><object>"));
			Assert.ThrowsAny<System.Xml.XmlException>(() => Manager.AddToXmlString("", House("1")));
		}

		[Fact]
		public void OrderBySortsHousesByEveryKey()
		{
			// a and c share a pre-price of 1000, so parsing gives them discounts of 20 and 5. b
			// has no pre-price.
			var a = House("a", "800萬元", "1000萬元", "30坪", "12年", "2026/11/02 09:00:00");
			var b = House("b", "1200萬元", "", "45.5坪", "3年", "2026/12/01 08:00:00");
			var c = House("c", "950萬元", "1000萬元", "28坪", "30年", "2026/12/01 10:30:00");
			// Only a and c go through parse(ToElement()), which fills in their discount from the
			// two prices. b keeps its initial discount and sorts as the smallest.
			foreach (var h in new[] { a, c }) h.parse(h.ToElement());
			var list = new List<ASHb> { a, b, c };

			// The default key returns the very list it was given. An unknown key returns the items
			// in their original order; only that order is checked.
			Assert.Same(list, Manager.OrderBy(Consts.SORT_BY_DEFAULT, list));
			// Numbers come from the text before the unit: prices 800 < 950 < 1200, spaces 28 < 30
			// < 45.5, ages 3 < 12 < 30.
			Assert.Equal("a,c,b", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_PRICE_ASC, list)));
			Assert.Equal("b,c,a", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_PRICE_DESC, list)));
			Assert.Equal("c,a,b", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_SPACE_ASC, list)));
			Assert.Equal("b,a,c", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_SPACE_DESC, list)));
			Assert.Equal("b,a,c", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_AGE_ASC, list)));
			Assert.Equal("c,a,b", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_AGE_DESC, list)));
			// Discount ascending puts b first, then c at 5, then a at 20.
			Assert.Equal("b,c,a", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_DISCOUNT_ASC, list)));
			Assert.Equal("a,c,b", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_DISCOUNT_DESC, list)));
			// Update times sort as full timestamps. b and c fall on the same day and are ordered
			// by the hour.
			Assert.Equal("a,b,c", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_TIME_ASC, list)));
			Assert.Equal("c,b,a", Ids(Manager.OrderBy(Consts.SORT_BY_HOUSE_TIME_DESC, list)));
			Assert.Equal("a,b,c", Ids(Manager.OrderBy("unknown", list)));
		}

		[Fact]
		public void OrderBySortsTransactionsAndTakesBadNumbersAsZero()
		{
			var x = new ASTransaction { uid = "x", price = "1500萬元", floorSpace = "40坪", age = "20年", transactionDate = "2026/03" };
			// Each transaction has one field that is empty or not a number, and that field reads
			// as 0. So y is cheapest, y has the least space, and z has the lowest age.
			var y = new ASTransaction { uid = "y", price = "", floorSpace = "abc", age = "5年", transactionDate = "2025/11" };
			var z = new ASTransaction { uid = "z", price = "700萬元", floorSpace = "25坪", age = "", transactionDate = "" };
			var list = new List<ASHb> { x, y, z };
			Assert.Equal("y,z,x", Ids(Manager.OrderBy(Consts.SORT_BY_TRANS_PRICE_ASC, list)));
			Assert.Equal("x,z,y", Ids(Manager.OrderBy(Consts.SORT_BY_TRANS_SPACE_DESC, list)));
			Assert.Equal("z,y,x", Ids(Manager.OrderBy(Consts.SORT_BY_TRANS_AGE_ASC, list)));
			// Date descending puts z, whose date is empty, last.
			Assert.Equal("x,y,z", Ids(Manager.OrderBy(Consts.SORT_BY_TRANS_TIME_DESC, list)));
			// The house keys treat every item as an ASHbHouse, so a transaction list makes them
			// throw InvalidCastException.
			Assert.Throws<System.InvalidCastException>(() => Manager.OrderBy(Consts.SORT_BY_HOUSE_PRICE_ASC, list));
		}

		[Fact]
		public void BuildXmlStringByLocationForSale()
		{
			// For a location search for sale, the request carries the point, a fixed distance of
			// 2500 and a limit of 150.
			var cond = new ASCondition(Consts.COND_BY_LOCATION) { latitude = "24.16", longitude = "120.64", keyword = "捷運", vr = true, roomNumberEnd = "3" };
			cond.typeDataArray.Add(new ASCheckboxData { title = "電梯大樓", isOn = true });
			// Unchecked boxes are left out, so only 電梯大樓 goes out as a type.
			cond.typeDataArray.Add(new ASCheckboxData { title = "透天", isOn = false });
			cond.functionDataArray.Add(new ASCheckboxData { title = "住宅", isOn = true });
			Manager.mCondition = cond;
			// Fields never set still go out with their defaults, such as priceStart 0 and the 不拘
			// ends. The vr flag goes out as an empty condition.
			Assert.Equal(new[] { "latitude=24.16", "longitude=120.64", "distance=2500", "transactionType=sale", "type=電梯大樓", "limit=150",
				"priceStart=0", "priceEnd=不拘", "areaCountType=坪", "areaStart=0", "areaEnd=不拘", "function=住宅",
				"roomNumberStart=1", "roomNumberEnd=3", "keyword=捷運", "vr=" }, Conditions(Manager.BuildXmlString(false)));
			Assert.Equal(Consts.COND_BY_LOCATION, XDocument.Parse(Manager.BuildXmlString(false)).Root.Element("name").Value);
		}

		[Fact]
		public void BuildXmlStringByRegionForSaleSendsPickedRegionsUnlessSingle()
		{
			// The single region 西屯區 is not sent when checked regions exist. Each checked region
			// becomes its own region condition, and a region search has a limit of 1000 instead of
			// 150.
			var cond = new ASCondition(Consts.COND_BY_REGION) { county = "台中市", region = "西屯區", houseAgeStart = "10", livingArea = new ASLivingArea { num = "L7" }, parkingSpace = true };
			cond.regionDataArray.Add(new ASCheckboxData { title = "南屯區", isOn = true });
			cond.regionDataArray.Add(new ASCheckboxData { title = "北屯區", isOn = true });
			Manager.mCondition = cond;
			var conds = Conditions(Manager.BuildXmlString(false));
			Assert.Equal(new[] { "county=台中市", "region=南屯區", "region=北屯區", "transactionType=sale", "limit=1000" }, conds.Take(5));
			// Skip(10) jumps past the price and area conditions to the house-age, living-area and
			// parking tail. The living area goes out by its num.
			Assert.Equal(new[] { "houseAgeStart=10", "houseAgeEnd=不拘", "livingArea=L7", "parkingSpace=" }, conds.Skip(10));
			// Passing true sends the single region field instead of the checked list.
			Assert.Equal(new[] { "county=台中市", "region=西屯區", "transactionType=sale" }, Conditions(Manager.BuildXmlString(true)).Take(3));
		}

		[Fact]
		public void BuildXmlStringForPrice()
		{
			// In a price search by region, the type box is checked but no type condition is sent.
			// street goes out right after region and again before the address parts.
			var cond = new ASCondition(Consts.COND_BY_REGION, "price") { county = "台北市", region = "大安區", street = "忠孝東路", addr_x = "四段", addr_b = "12", transactionDateEnd = "6" };
			cond.typeDataArray.Add(new ASCheckboxData { title = "電梯大樓", isOn = true });
			Manager.mCondition = cond;
			Assert.Equal(new[] { "county=台北市", "region=大安區", "street=忠孝東路", "transactionType=price", "limit=1000", "street=忠孝東路",
				"addr_x=四段", "addr_b=12", "transactionDateStart=0", "transactionDateEnd=6" }, Conditions(Manager.BuildXmlString(false)));

			// A location price search sends only the point, distance, type and limit, with none of
			// the sale filters.
			Manager.mCondition = new ASCondition(Consts.COND_BY_LOCATION, "price") { latitude = "25.03", longitude = "121.54" };
			Assert.Equal(new[] { "latitude=25.03", "longitude=121.54", "distance=2500", "transactionType=price", "limit=150" },
				Conditions(Manager.BuildXmlString(false)));
		}

		[Fact]
		public void ConditionWebCodes()
		{
			// A fresh condition gives empty codes for unset ranges, "1_0" for rooms and "3" as the
			// county code.
			var cond = new ASCondition();
			Assert.Equal("", cond.GetWebParamWithPrice());
			Assert.Equal("", cond.GetWebParamWithArea());
			Assert.Equal("", cond.GetWebParamWithHouseAge());
			Assert.Equal("1_0", cond.GetWebParamWithRoomNumber());
			Assert.Equal("", cond.GetWebParamWithParkingSpace());
			Assert.Equal("3", cond.GetWebParamWithCounty());
			Assert.Equal("", cond.GetWebParamWithFunction());
			Assert.Equal("", cond.GetWebParamWithType());

			// Ranges join start and end with an underscore and write 0 for a missing side.
			// priceStart 500 alone gives "500_0", and areaEnd 40 alone gives "0_40".
			cond = new ASCondition { county = "連江縣", priceStart = "500", areaEnd = "40", houseAgeStart = "5", houseAgeEnd = "20", roomNumberStart = "3", parkingSpace = true, function = "農舍", type = "別墅" };
			Assert.Equal("500_0", cond.GetWebParamWithPrice());
			Assert.Equal("0_40", cond.GetWebParamWithArea());
			Assert.Equal("5_20", cond.GetWebParamWithHouseAge());
			Assert.Equal("3_0", cond.GetWebParamWithRoomNumber());
			Assert.Equal("1", cond.GetWebParamWithParkingSpace());
			Assert.Equal("25", cond.GetWebParamWithCounty());
			Assert.Equal("C", cond.GetWebParamWithFunction());
			Assert.Equal("5", cond.GetWebParamWithType());
			// A county that is not in the table falls back to the same "3" as an unset county.
			Assert.Equal("3", new ASCondition { county = "東京都" }.GetWebParamWithCounty());
		}

		[Fact]
		public void HouseAndStoreRoundTripThroughXml()
		{
			// Prices of 850 and 1000 give a parsed discount of "15.00": (1000 - 850) / 1000 as a
			// percentage with two decimals.
			var house = House("h1", "850萬元", "1000萬元", "35.2坪", "12年", "2026/12/01 10:20:00");
			house.vr = "有";
			house.pictures.Add("http://x/1.png");
			house.pictures.Add("http://x/2.png");
			house.store = new ASHbStore { uid = "s1", name = "西屯店", phone = "04-1234", address = "台中市西屯區", latitude = "24.1", longitude = "120.6" };
			var copy = new ASHbHouse();
			// Parsing the house's own element and writing it again must give identical XML,
			// including the picture order and the nested store.
			copy.parse(house.ToElement());
			Assert.Equal(house.ToElement().ToString(), copy.ToElement().ToString());
			Assert.Equal("15.00", copy.discount);
			Assert.Equal(new[] { "http://x/1.png", "http://x/2.png" }, copy.pictures);
			Assert.Equal("西屯店", copy.store.name);

			var store = new ASHbStore();
			// The store also round-trips on its own through its element.
			store.parse(house.store.ToElement());
			Assert.Equal(house.store.ToElement().ToString(), store.ToElement().ToString());
		}

		[Fact]
		public void HouseParseKeepsDefaultsForMissingElementsAndTakesNoDiscountFromBadPrices()
		{
			var house = new ASHbHouse();
			// Only id and totalPrice are present. Every other field keeps its initial value, and
			// with no prePrice the discount is "0".
			house.parse(XElement.Parse("<object><id>7</id><totalPrice>900萬元</totalPrice></object>"));
			Assert.Equal("7", house.uid);
			Assert.Equal("", house.vr);
			Assert.Equal("0", house.discount);
			Assert.Equal("", house.store.uid);
			// A null element changes nothing that was parsed before.
			house.parse(null);
			Assert.Equal("7", house.uid);

			// A total price with no number, such as 面議, is kept as text and gives a discount of
			// "0".
			house.parse(XElement.Parse("<object><prePrice>1000萬元</prePrice><totalPrice>面議</totalPrice></object>"));
			Assert.Equal(("面議", "0"), (house.totalPrice, house.discount));
			// A pre-price of 0 also gives "0".
			house.parse(XElement.Parse("<object><prePrice>0萬元</prePrice><totalPrice>850萬元</totalPrice></object>"));
			Assert.Equal("0", house.discount);

			// A device whose culture writes "1000,5" still reads the prices as the XML writes them.
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// The culture is restored in finally, so a failing assertion does not leave de-DE set
			// for later tests.
			try {
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				house.parse(XElement.Parse("<object><prePrice>1000.5萬元</prePrice><totalPrice>850萬元</totalPrice></object>"));
				// (1000.5 - 850) / 1000.5 is 15.04 percent. The input is read with a decimal
				// point, but the result is written with the culture's decimal comma.
				Assert.Equal("15,04", house.discount);
			} finally {
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}

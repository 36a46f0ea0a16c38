/*
 * Runs a search built from form values against the listings service and collects the matching
 * objects in a static list. Unlike GetRegionManager, the static constructor does nothing, so no
 * request goes out until GetByLoaction is called. Each call appends to the list, so clearlist must
 * run before a new search or the old results stay in front of the new ones. Every user value is
 * XML-escaped by XmlText before it is joined into the query. The reply is fetched by blocking
 * calls, has its ampersands removed, and is parsed object by object. Each object that passes the
 * HBShop check and has a whole-number price becomes a LoactionData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Xml.Linq;

namespace pelrilor
{
	public static class GetRegionManager2
	{
		private static List<LoactionData> regiondatalist= new List<LoactionData>();
		static GetRegionManager2()
		{
			
		}

		private static				Controls.CustomMap map { get; set; }

		/// <summary>
		/// All bounds arrive as strings and are sent unchanged, so their meaning is left to the
		/// service.
		/// </summary>
		public static void GetByLoaction(string county,string city,string price1,string price2,string ping1,string ping2,string use,string type,string roomage1, string roomage2,string room1, string room2)
		{
			//連線取得物件資料
			HttpClient client = new HttpClient();

			// The choice 不限 is sent as an empty region condition.
			if (city.Equals ("不限")) {
				city = "";
			}
			// Distance, transaction type and the limit of 30 are fixed, and only the values around
			// them come from the parameters.
			string postString = @"<query tag=""23434567"">" +
										@"<name>GetObjectsByRegion</name>" +
										@"<conditions>" +
											@"<condition name=""county"">"+XmlText(county)+"</condition>"+
											
											@"<condition name=""region"">"+XmlText(city)+"</condition>"+
											
											@"<condition name=""distance"">500</condition>" +
											@"<condition name=""transactionType"">sale</condition>" +
											@"<condition name=""limit"">30</condition>" +
											@"<condition name=""priceStart"">" + XmlText(price1) +"</condition>"+
											
											@"<condition name=""priceEnd"">" + XmlText(price2) +"</condition>"+
											
											@"<condition name=""areaStart"">" + XmlText(ping1) +"</condition>"+
											
											@"<condition name=""areaEnd"">" + XmlText(ping2) + "</condition>" +
												@"<condition name=""function"">" + XmlText(use) +"</condition>"+
												@"<condition name=""type"">" + XmlText(type) + "</condition>";
			// Age bounds are left out only when both ends are the form's defaults ("0", "不拘").
			if (!roomage1.Equals ("0") || !roomage2.Equals ("不拘")) {
				// Both ends are sent together whenever either one differs from its default; for
				// example, "5" and "不拘" send both bounds.
				postString +=@"<condition name=""houseAgeStart"">" + XmlText(roomage1) +"</condition>"+
												@"<condition name=""houseAgeEnd"">" + XmlText(roomage2) +"</condition>";
			}
				// Room bounds are left out only when both ends are the defaults ("1", "不拘").
				if (!room1.Equals ("1") || !room2.Equals ("不拘")) {
					// For example, "1" and "3" send both room bounds.
					postString +=@"<condition name=""roomNumberStart"">" + XmlText(room1) +"</condition>"+
						@"<condition name=""roomNumberEnd"">" + XmlText(room2) +"</condition>";
			           }
			// The closing tags are added only after the optional bounds, so they always land
			// inside conditions.
			postString +=@"</conditions></query>";
				var formContent = new FormUrlEncodedContent(new[]
					{
						new KeyValuePair<string, string>("param1", postString)
					});
				// Both calls block on .Result, so the caller's thread waits for the whole
				// response.
				var response = client.PostAsync("http://api.realty-listings.example", formContent).Result;
				String content = response.Content.ReadAsStringAsync().Result.Replace("&","");
				XDocument doc=XDocument.Parse(content);

				// A reply without objects simply adds nothing.
				foreach (var r in doc.Root.Elements("objects").Elements("object"))
				{
					LoactionData locationdata=new LoactionData ();


				locationdata.id = r.Element("id").Value;
				// When the HBShop element is missing, .Value throws on null, the exception is
				// swallowed, and HBShop keeps the value the new LoactionData started with.
				try{
					locationdata.HBShop = r.Element ("HBShop").Value;
				}catch(Exception){}
				if (locationdata.HBShop != null) {
					if (!locationdata.HBShop.Equals ("true")) {
						continue;
					}
				} else {
						locationdata.name = r.Element ("name").Value;
						locationdata.type = r.Element ("type").Value;	//類型:流程優惠/急售特賣/產權轉讓/一般出售
						string ss_totalPrice = r.Element ("totalPrice").Value;
						string[] arr2 = ss_totalPrice.Split ('萬');
						// An object whose price is no whole number (e.g. "面議") is skipped.
						if (!Int32.TryParse (arr2 [0], out locationdata.totalPrice)) continue;//現價
						// The ratio is rounded to two places before it is turned into percent: 680
						// against 800 gives 0.85 and about 15.
						if (locationdata.type.Equals ("urgentDiscount")) {
							string ss_prePrice = r.Element ("prePrice").Value;
							string[] arr1 = ss_prePrice.Split ('萬');
							//計算折扣比
							locationdata.prePrice = Int32.Parse (arr1 [0]);//原價
							//计算折扣
							double totalPriceValue = double.Parse (arr2 [0]);
							double prePriceValue = double.Parse (arr1 [0]);
							//计算
							locationdata.discount = (1 - Math.Round (totalPriceValue / prePriceValue, 2)) * 100;
						} else if (locationdata.type.Equals ("sale")) {
							// A plain sale copies the current price as the original price and gets
							// no discount.
							locationdata.prePrice = Int32.Parse (arr2 [0]);//原價
							locationdata.discount = 0;
						}
						string floorSpace = r.Element ("floorSpace").Value;
						// "25坪" becomes 25; the text must parse as a number once the unit is
						// removed.
						locationdata.floorSpace = double.Parse (floorSpace.Replace ("坪", ""), CultureInfo.InvariantCulture);//坪
						locationdata.layout = r.Element ("layout").Value;	//格局
						locationdata.address = r.Element ("address").Value;	//*店面地址
						locationdata.longitude = r.Element ("longitude").Value;	//*店面座標
						locationdata.latitude = r.Element ("latitude").Value;	//*店面座標
						locationdata.thumbnail = r.Element ("thumbnail").Value;		//縮圖
						string houseAge = r.Element ("houseAge").Value;	//屋齡
						// An empty age is skipped rather than parsed, so houseAge keeps its
						// default for such objects.
						if (!houseAge.Equals ("")) {
							locationdata.houseAge = double.Parse (houseAge.Replace ("年", ""), CultureInfo.InvariantCulture);
						}
						locationdata.direction = r.Element ("direction").Value;	//方向
						locationdata.floor = r.Element ("floor").Value;	//樓層

						locationdata.updateTime = r.Element ("updateTime").Value;		//更新時間
						foreach (var rs in r.Elements ("pictures").Elements ("picture")) {
							locationdata.pic_array.Add (rs.Value);
						}
						// The store element and its name, phone and address must exist, since a
						// missing one throws and ends the loop.
						locationdata.store_name = r.Element ("store").Element ("name").Value;
						locationdata.store_phone = r.Element ("store").Element ("phone").Value;
						locationdata.store_address = r.Element ("store").Element ("address").Value;

						// Entries are appended in reply order, which is the order
						// getLoactionDataItem indexes.
						regiondatalist.Add (locationdata);
				}
			}
		}
			



		public static List <LoactionData> getLoactionDataList()
		{
			// Returns the shared list itself, so it changes on the next search or clearlist.
			return regiondatalist;
		}

		public static LoactionData getLoactionDataItem(int i)
		{
			// An index outside the list throws ArgumentOutOfRangeException.
			return regiondatalist[i];
		}

		public static void clearlist()
		{
			// Empties the shared list so the next GetByLoaction starts from nothing.
			regiondatalist.Clear ();
		}

		private static string XmlText(string value)
		{
			// XText.ToString escapes the text for use as XML content, so "A&B<" becomes
			// "A&amp;B&lt;". A null value is sent as empty text.
			return new XText(value ?? "").ToString();
		}

	}
}

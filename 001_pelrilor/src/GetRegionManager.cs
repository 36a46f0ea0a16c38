/*
 * Runs one fixed search against a listings service and keeps the results in a static list. The
 * static constructor starts the search, so the first use of any member blocks until the request
 * and parsing finish. Any exception thrown then surfaces as a TypeInitializationException. The
 * query is sent as the form field param1, the reply is parsed as XML, each object becomes a
 * LoactionData, and the readers return the shared list or one entry from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Xml.Linq;

using Xamarin.Forms;

namespace pelrilor
{
	public static class GetRegionManager
	{
		/// <summary>
		/// Shared by every caller. Each call of GetLoactionByLoaction appends to it without
		/// clearing, so a second call adds a second copy of the results.
		/// </summary>
		private static List<LoactionData> loactiondatalist= new List<LoactionData>();
		static GetRegionManager()
		{
			GetLoactionByLoaction ();
		}

		private static				Controls.CustomMap map { get; set; }

		public static void GetLoactionByLoaction()
			{
			//連線取得物件資料
				HttpClient client = new HttpClient();

			// Every condition is fixed: one county and region, sale listings only, a distance of
			// 500 and at most 5 objects.
			string postString = @"<query tag=""23434567"">" +
										@"<name>GetObjectsByRegion</name>" +
										@"<conditions>" +
											@"<condition name=""county"">台中市</condition>" +
											@"<condition name=""region"">西屯區</condition>" +
											@"<condition name=""distance"">500</condition>" +
											@"<condition name=""transactionType"">sale</condition>" +
											@"<condition name=""limit"">5</condition>" +
											@"<condition name=""priceStart"">0</condition>" +
											@"<condition name=""priceEnd"">不拘</condition>" +
										@"</conditions>" +
									@"</query>";
			var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("param1", postString)
				});
				// The call blocks on .Result, so the calling thread waits for the whole response.
				var response = client.PostAsync("http://api.realty-listings.example", formContent).Result;
				// Every '&' is removed from the reply before it is parsed, so the parser receives
				// no ampersand at all.
				String content = response.Content.ReadAsStringAsync().Result.Replace("&","");
				XDocument doc=XDocument.Parse(content);

				// A reply with no objects element or no object children yields no entries and does
				// not throw.
				foreach (var r in doc.Root.Elements("objects").Elements("object"))
				{
					LoactionData locationdata=new LoactionData ();

				// Each object must carry these elements, since a missing one makes .Value throw a
				// NullReferenceException and ends the loop.
				locationdata.id = r.Element("id").Value;
				locationdata.name = r.Element("name").Value;
				locationdata.type = r.Element ("type").Value;	//類型:流程優惠/急售特賣/產權轉讓/一般出售
				string ss_totalPrice = r.Element ("totalPrice").Value;
				// Only the number in front of '萬' is kept, e.g. "850萬元" gives 850; an object whose
				// price is no whole number (e.g. "面議") is skipped.
				string[] arr2 = ss_totalPrice.Split('萬');
				if (!Int32.TryParse (arr2 [0], out locationdata.totalPrice)) continue;//現價
				// For urgentDiscount, the ratio is rounded to two places before it is turned into
				// percent: 850 against 1000 gives 0.85 and about 15. Types other than the two
				// handled here leave prePrice and discount unset.
				if (locationdata.type.Equals ("urgentDiscount")) {
					string ss_prePrice = r.Element ("prePrice").Value;
					string[] arr1 = ss_prePrice.Split('萬');
					//計算折扣比
					locationdata.prePrice = Int32.Parse (arr1 [0]);//原價
					//计算折扣
					double totalPriceValue = double.Parse(arr2[0]);
					double prePriceValue = double.Parse(arr1[0]);
					//计算
					locationdata.discount = (1 - Math.Round (totalPriceValue/prePriceValue, 2)) * 100;
				} else if (locationdata.type.Equals ("sale")) {
					// A plain sale has no separate original price, so the current price is copied
					// and the discount is 0.
					locationdata.prePrice = Int32.Parse (arr2 [0]);//原價
					locationdata.discount = 0;
				}
				string floorSpace = r.Element("floorSpace").Value;
				// "30.5坪" becomes 30.5; the text must be a number once the unit is removed.
				locationdata.floorSpace =double.Parse(floorSpace.Replace ("坪", ""), CultureInfo.InvariantCulture);//坪
				locationdata.layout = r.Element ("layout").Value;	//格局
				locationdata.address = r.Element("address").Value;	//*店面地址
				locationdata.longitude = r.Element ("longitude").Value;	//*店面座標
				locationdata.latitude = r.Element ("latitude").Value;	//*店面座標
				locationdata.thumbnail = r.Element("thumbnail").Value;		//縮圖
				string houseAge = r.Element("houseAge").Value;	//屋齡
				// "12年" becomes 12; an empty value would make double.Parse throw.
				locationdata.houseAge = double.Parse(houseAge.Replace("年",""), CultureInfo.InvariantCulture);
				locationdata.direction = r.Element("direction").Value;	//方向
				locationdata.floor = r.Element("floor").Value;	//樓層

				locationdata.updateTime = r.Element ("updateTime").Value;		//更新時間
				foreach (var rs in r.Elements("pictures").Elements ("picture"))
				{
					locationdata.pic_array.Add (rs.Value);
				}
				locationdata.store_name =r.Element ("store").Element ("name").Value;
				locationdata.store_phone=r.Element ("store").Element ("phone").Value;
				locationdata.store_address=r.Element ("store").Element ("address").Value;

				showlist (locationdata);
					// Skipped objects leave no gap, so index i in the list is the i-th accepted
					// object in reply order.
					loactiondatalist.Add (locationdata);
				}
			}

		private static void showlist(LoactionData loactionData)
			{
			}

		/// <summary>
		/// Returns the shared list itself, not a copy.
		/// </summary>
		public static List <LoactionData> getLoactionDataList()
		{
			return loactiondatalist;
		}

		/// <summary>
		/// An index outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		public static LoactionData getLoactionDataItem(int i)
		{
			return loactiondatalist[i];
		}



		public static void downloadImage(string urlstr)
		{
		}



	}
}

/*
 * Holds one house-for-sale record as strings and moves it between three forms: an "object" XML
 * element (ToElement and parse), the object itself, and a flat string dictionary for sqlite
 * (ToDictionary and FromDictionary). The uid, name, address, coordinates, vr and updateTime
 * members come from the base ASHb, and the agency is a nested ASHbStore. In XML the store is
 * written as its own store element, which parse hands to store.parse. In the dictionary the store
 * is flattened into store_ keys. The discount is not carried in XML: parse works it out from the
 * two prices once everything is read, while the dictionary stores and restores it as is.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace pelrilor 
{
	/// <summary>
	/// A plain data holder. Every member is a string except the picture list and the store, so
	/// numeric meaning is applied only in CalDuscount.
	/// </summary>
	public class ASHbHouse : ASHb
	{
		public string distance { get; set; }
		public string type { get; set; }//類型:流程優惠/急售特賣/產權轉讓/一般出售
		public string prePrice {get;set;}//原價
		public string totalPrice {get;set;}//現價
		public string floorSpace {get;set;}//坪數
		public string layout {get;set;}//格局
		public string houseAge {get;set;}//屋齡
		public string direction {get;set;}//方向
		public string stories {get;set;}//層數
		public string floor {get;set;}//樓層
		public string function {get;set;}//使用分區
		public string parkingSpace {get;set;}//車位數
		public string wallMaterials {get;set;}//牆壁
		public string monthlyManagementFee {get;set;}//費用
		public string elevator {get;set;}//電梯
		public string shoppingArea {get;set;}//商圈
		public string schoolDistrict {get;set;}//學區
		public string parksAndGreen {get;set;}//公園綠地
		public string hits {get;set;}//看過數
		public string housingCharacteristics {get;set;}//特色
		public string thumbnail {get;set;}//縮圖url
		/// <summary>
		/// A percentage as text, "0" when unknown. It is set by parse through CalDuscount or copied
		/// from the dictionary, and ToElement never writes it.
		/// </summary>
		public string discount {get;set;}//折扣
		/// <summary>
		/// Picture entries in the order they were read. In sqlite they travel as one space-joined
		/// string.
		/// </summary>
		public List<string> pictures {get;set;}//圖片庫
		/// <summary>
		/// Created by the constructor because ToElement, ToDictionary and FromDictionary use it
		/// without a null check.
		/// </summary>
		public ASHbStore store{get;set;}//代銷店

		/// <summary>
		/// Every string starts as "" rather than null, because CalDuscount compares prePrice with
		/// "" and calls Replace on both prices.
		/// </summary>
		public ASHbHouse()
		{
			distance = "";
			type = "";
			prePrice = "";//原價
			totalPrice = "";//現價
			floorSpace = "";//坪數
			layout = "";//格局
			houseAge = "";//屋齡
			direction = "";//方向
			stories = "";//層數/
			floor = "";//樓層
			function = "";//使用分區
			parkingSpace = "";//車位數
			wallMaterials = "";//牆壁
			monthlyManagementFee = "";//費用
			elevator = "";//電梯
			shoppingArea = "";//商圈
			schoolDistrict = "";//學區
			parksAndGreen = "";//公園綠地
			hits = "";//看過數
			housingCharacteristics = "";//特色
			thumbnail = "";
			discount = "0";//折扣
			 pictures = new List<string>();//圖片庫
			// updateTime belongs to the base class, but it is reset here so a fresh record
			// serializes an empty value.
			updateTime = "";
			 store = new ASHbStore();
		}

		// convert object to xml element
		public XElement ToElement()
		{
			// The element names match the ones parse looks for, so parse(ToElement()) restores
			// every field shown here except discount, which parse recomputes.
			XElement node = new XElement ("object");

			node.Add (new XElement ("id", uid));
			node.Add (new XElement ("name", name));
			node.Add (new XElement ("address", address));
			node.Add (new XElement ("longitude", longitude));
			node.Add (new XElement ("latitude", latitude));
			node.Add (new XElement ("prePrice", prePrice));
			node.Add (new XElement ("totalPrice", totalPrice));
			node.Add (new XElement ("type", type));
			node.Add (new XElement ("floorSpace", floorSpace));
			node.Add (new XElement ("layout", layout));
			node.Add (new XElement ("houseAge", houseAge));
			node.Add (new XElement ("direction", direction));
			node.Add (new XElement ("stories", stories));
			node.Add (new XElement ("floor", floor));
			node.Add (new XElement ("function", function));
			node.Add (new XElement ("parkingSpace", parkingSpace));
			node.Add (new XElement ("wallMaterials", wallMaterials));
			node.Add (new XElement ("monthlyManagementFee", monthlyManagementFee));
			node.Add (new XElement ("elevator", elevator));
			node.Add (new XElement ("shoppingArea", shoppingArea));
			node.Add (new XElement ("schoolDistrict", schoolDistrict));
			node.Add (new XElement ("parksAndGreen", parksAndGreen));
			node.Add (new XElement ("hits", hits));
			node.Add (new XElement ("housingCharacteristics", housingCharacteristics));
			node.Add (new XElement ("thumbnail", thumbnail));
			node.Add (new XElement ("vr", vr));
			node.Add(new XElement("updateTime",updateTime));

			// An empty list still produces an empty pictures element, and parse reads that back as
			// an empty list.
			XElement pic = new XElement ("pictures");
			foreach (string item in this.pictures) {
				pic.Add (new XElement ("picture", item));
			}
			node.Add (pic);

			// ASHbStore.ToElement names its element "store", the name parse passes to store.parse.
			node.Add(store.ToElement());

			return node;
		}

		/// <summary>
		/// Fields are overwritten only when their element is present, so a partial element updates
		/// just those fields and keeps the rest. A null node leaves the object unchanged.
		/// </summary>
		public void parse(XElement node)
		{
			if (node == null) {
				return;
			}

			XElement item;
			item = node.Element ("id");
			if (item != null) {
				this.uid = item.Value;
			}

			item = node.Element ("name");
			if (item != null) {
				this.name = item.Value;
			}

			item = node.Element ("address");
			if (item != null) {
				this.address = item.Value;
			}

			item = node.Element ("longitude");
			if (item != null) {
				this.longitude = item.Value;
			}

			item = node.Element ("latitude");
			if (item != null) {
				this.latitude = item.Value;
			}

			item = node.Element ("prePrice");
			if (item != null) {
				prePrice = item.Value;
			}

			item = node.Element ("totalPrice");
			if (item != null) {
				totalPrice = item.Value;
			}

			item = node.Element ("type");
			if (item != null) {
				type = item.Value;
			}

			item = node.Element ("floorSpace");
			if (item != null) {
				floorSpace = item.Value;
			}
			item = node.Element ("layout");
			if (item != null) {
				layout = item.Value;
			}
			item = node.Element ("houseAge");
			if (item != null) {
				houseAge = item.Value;
			}
			item = node.Element ("direction");
			if (item != null) {
				direction = item.Value;
			}
			item = node.Element ("stories");
			if (item != null) {
				stories = item.Value;
			}
			item = node.Element ("floor");
			if (item != null) {
				floor = item.Value;
			}
			item = node.Element ("function");
			if (item != null) {
				function = item.Value;
			}
			item = node.Element ("parkingSpace");
			if (item != null) {
				parkingSpace = item.Value;
			}
			item = node.Element ("wallMaterials");
			if (item != null) {
				wallMaterials = item.Value;
			}
			item = node.Element ("monthlyManagementFee");
			if (item != null) {
				monthlyManagementFee = item.Value;
			}
			item = node.Element ("elevator");
			if (item != null) {
				elevator = item.Value;
			}
			item = node.Element ("shoppingArea");
			if (item != null) {
				shoppingArea = item.Value;
			}
			item = node.Element ("schoolDistrict");
			if (item != null) {
				schoolDistrict = item.Value;
			}
			item = node.Element ("parksAndGreen");
			if (item != null) {
				parksAndGreen = item.Value;
			}
			item = node.Element ("hits");
			if (item != null) {
				hits = item.Value;
			}
			item = node.Element ("housingCharacteristics");
			if (item != null) {
				housingCharacteristics = item.Value;
			}
			item = node.Element ("thumbnail");
			if (item != null) {
				thumbnail = item.Value;
			}
			item = node.Element ("vr");
			if (item != null) {
				vr = item.Value;
			}
			item = node.Element ("updateTime");
			if (item != null) {
				updateTime = item.Value;
			}

			XElement picNode = node.Element ("pictures");
			// When the pictures element exists, Elements returns a sequence that may be empty but
			// is not null. So an empty pictures element clears the list, while a missing one keeps
			// the current pictures.
			IEnumerable<XElement> arr = picNode != null ? picNode.Elements ("picture") : null;
			if (arr != null) {
				this.pictures.Clear ();
				foreach(XElement im in arr) {
					this.pictures.Add (im.Value);
				}
			}
				
			// The store is filled in place rather than replaced, so its fields absent from the XML
			// keep their values.
			item = node.Element ("store");
			if (item != null) {
				this.store.parse (item);
			}
			// This runs last because it needs both prePrice and totalPrice already read; any
			// discount element in the input is ignored.
			discount = CalDuscount();
		}
			
		/// <summary>
		/// Percentage off the original price, with the "萬元" unit stripped first. Example: prePrice
		/// "1000萬元", totalPrice "850萬元" gives (1000 - 850) / 1000 * 100 = 15, formatted "15.00".
		/// Returns "0" when prePrice is empty, or when a price is no number (e.g. "面議") or the
		/// original price is 0.
		/// </summary>
		string CalDuscount()
		{
			if (prePrice != "") {
				// The prices are numbers as the XML writes them, whatever the device's culture.
				float fPrePrice, fTotalPrice;
				if (!float.TryParse (prePrice.Replace ("萬元", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out fPrePrice) || fPrePrice == 0 ||
					!float.TryParse (totalPrice.Replace("萬元", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out fTotalPrice))
					return "0";
				// A current price above the original gives a negative result; for example, 800 and
				// 1000 give (800 - 1000) / 800 * 100 = -25.
				float dsc = (fPrePrice - fTotalPrice) / fPrePrice*100;
				// With no format provider, String.Format uses the current culture, so the decimal
				// separator may be a comma, as in "15,00".
				return String.Format("{0:0.00}",dsc);
			}
			return "0";
		}

		// convert object to dictionary for sqlite
		public Dictionary<string, string> ToDictionary()
		{
			// The keys match the ones FromDictionary reads, and each store field gets a store_
			// prefix so the record fits one flat row.
			Dictionary<string, string> item = new Dictionary<string, string> ();
			item ["id"] = this.uid;
			item ["name"] = this.name;
			item ["address"] = this.address;
			item ["latitude"] = this.latitude;
			item ["longitude"] = this.longitude;
			item ["prePrice"] = this.prePrice;
			item ["totalPrice"] = this.totalPrice;
			item ["type"] = this.type;
			item ["floorSpace"] = this.floorSpace;
			item ["layout"] = this.layout;
			item ["houseAge"] = this.houseAge;
			item ["direction"] = this.direction;
			item ["stories"] = this.stories;
			item ["floor"] = this.floor;
			item ["function"] = this.function;
			item ["parkingSpace"] = this.parkingSpace;
			item ["wallMaterials"] = this.wallMaterials;
			item ["monthlyManagementFee"] = this.monthlyManagementFee;
			item ["elevator"] = this.elevator;
			item ["shoppingArea"] = this.shoppingArea;
			item ["schoolDistrict"] = this.schoolDistrict;
			item ["parksAndGreen"] = this.parksAndGreen;
			item ["hits"] = this.hits;
			item ["housingCharacteristics"] = this.housingCharacteristics;
			item ["thumbnail"] = this.thumbnail;
			item["vr"] = this.vr;
			item["updateTime"] = this.updateTime;
			item ["discount"] = this.discount;

			// Each picture is followed by a space, so ["a", "b"] becomes "a b " and an empty list
			// becomes "".
			string strArr="";
			foreach (string str in this.pictures) {
				strArr += str;
				strArr += " ";
			}

			item ["pictures"] = strArr;
			item ["store_id"] = this.store.uid;
			item ["store_name"] = this.store.name;
			item ["store_address"] = this.store.address;
			item ["store_latitude"] = this.store.latitude;
			item ["store_longitude"] = this.store.longitude;
			item ["store_phone"] = this.store.phone;
			item ["store_web"] = this.store.web;
			item ["store_mail"] = this.store.mail;
			return item;
		}

		// convert dictionary object to us object
		public void FromDictionary (Dictionary<string, string> dict)
		{
			// Every key must be present, since a missing one makes the indexer throw
			// KeyNotFoundException. The discount is taken as stored, not recalculated.
			this.uid = dict ["id"];
			this.name = dict ["name"];
			this.address = dict ["address"];
			this.latitude = dict ["latitude"];
			this.longitude = dict ["longitude"];
			this.prePrice = dict ["prePrice"];
			this.totalPrice = dict ["totalPrice"];
			this.type = dict ["type"];
			this.floorSpace = dict ["floorSpace"];
			this.layout = dict ["layout"];
			this.houseAge = dict ["houseAge"];
			this.direction = dict ["direction"];
			this.stories = dict ["stories"];
			this.floor = dict ["floor"];
			this.function = dict ["function"];
			this.parkingSpace = dict ["parkingSpace"];
			this.wallMaterials = dict ["wallMaterials"];
			this.monthlyManagementFee = dict ["monthlyManagementFee"];
			this.elevator = dict ["elevator"];
			this.shoppingArea = dict ["shoppingArea"];
			this.schoolDistrict = dict ["schoolDistrict"];
			this.parksAndGreen = dict ["parksAndGreen"];
			this.hits = dict ["hits"];
			this.housingCharacteristics = dict ["housingCharacteristics"];
			this.thumbnail = dict ["thumbnail"];
			this.vr = dict ["vr"];
			this.updateTime = dict ["updateTime"];
			this.discount = dict ["discount"];
			this.store.uid = dict ["store_id"];
			this.store.name = dict ["store_name"];
			this.store.address = dict ["store_address"];
			this.store.latitude = dict ["store_latitude"];
			this.store.longitude = dict ["store_longitude"];
			this.store.phone = dict ["store_phone"];
			this.store.web = dict ["store_web"];
			this.store.mail = dict ["store_mail"];
			// Splitting "a b " gives "a", "b" and "", and the empty pieces are dropped. Matches
			// are added to whatever the list already holds, which is empty on a freshly built
			// object.
			foreach(string str in dict ["pictures"].Split(new string[] { " " }, StringSplitOptions.None)) {
				if (str !="") {
					this.pictures.Add(str);
				}
			}
		}

	}
}

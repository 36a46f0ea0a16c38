// Stand-in for the listing back end: the XML query API (form field param1 or parameter1) and the
// recommendation call, computed from data.xml by the query's conditions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Json;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ListingServer
{
	public partial class Server
	{
		class Query
		{
			public List<XElement> Conds;
			public string C(string name) => Conds.Where(e => (string)e.Attribute("name") == name).Select(e => e.Value.Trim()).FirstOrDefault();
			public bool Has(string name) => C(name) != null;
			// Values of a repeated condition; "", 不拘 and 不限 set no bound.
			public List<string> All(string name) => Conds.Where(e => (string)e.Attribute("name") == name).Select(e => e.Value.Trim())
				.Where(v => v != "" && v != "不拘" && v != "不限").ToList();
		}

		static string V(XElement e, string name) => (string)e.Element(name) ?? "";

		// First number in the text ("1280萬元" -> 1280); null when there is none ("不拘").
		static double? Num(string s)
		{
			var m = Regex.Match((s ?? "").Replace(',', '.'), @"-?\d+(\.\d+)?");
			return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture) : (double?)null;
		}

		static bool InRange(double? v, string lo, string hi)
		{
			double? a = Num(lo), b = Num(hi);
			return (a == null || v >= a) && (b == null || v <= b);
		}

		// Metres between the query's latitude/longitude and the item's (haversine).
		static double Dist(Query q, XElement e)
		{
			double? a = Num(q.C("latitude")), b = Num(q.C("longitude")), c = Num(V(e, "latitude")), d = Num(V(e, "longitude"));
			if (a == null || b == null || c == null || d == null) return double.PositiveInfinity;
			double r = Math.PI / 180, h = Math.Pow(Math.Sin((c.Value - a.Value) * r / 2), 2) +
				Math.Cos(a.Value * r) * Math.Cos(c.Value * r) * Math.Pow(Math.Sin((d.Value - b.Value) * r / 2), 2);
			return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
		}

		XElement Listing(string id) => data.Element("listings").Elements().FirstOrDefault(l => V(l, "id") == id);

		IEnumerable<XElement> Stores => data.Element("stores").Elements();

		// Within distance of the point, or in the county / one of the regions / the street.
		static Func<XElement, bool> Place(Query q, bool byLocation)
		{
			if (byLocation) return e => Dist(q, e) <= (Num(q.C("distance")) ?? double.PositiveInfinity);
			string county = q.C("county") ?? "", street = q.C("street") ?? "";
			var regions = q.All("region");
			return e => V(e, "address").StartsWith(county) && V(e, "address").Contains(street) && (regions.Count == 0 || regions.Any(r => V(e, "address").Contains(county + r)));
		}

		static IEnumerable<XElement> Limit(Query q, IEnumerable<XElement> items, bool byLocation)
		{
			if (byLocation) items = items.OrderBy(e => Dist(q, e));
			double? n = Num(q.C("limit"));
			return n == null ? items : items.Take((int)n);
		}

		IEnumerable<XElement> Houses(Query q, bool byLocation)
		{
			var place = Place(q, byLocation);
			string unit = q.C("areaCountType") ?? "";
			double perPing = unit.Contains("平方公尺") ? 3.305785 : unit.Contains("公畝") ? 0.03305785 : unit.Contains("公頃") ? 0.0003305785 : 1;
			List<string> types = q.All("type"), functions = q.All("function");
			string keyword = q.C("keyword") ?? "", living = q.C("livingArea") ?? "";
			// A price on request ("面議") is in every price range.
			return data.Element("listings").Elements().Where(l => place(l)
				&& (Num(V(l, "totalPrice")) == null || InRange(Num(V(l, "totalPrice")), q.C("priceStart"), q.C("priceEnd")))
				&& InRange(Num(V(l, "floorSpace")) * perPing, q.C("areaStart"), q.C("areaEnd"))
				&& InRange(Num(Regex.Match(V(l, "layout"), @"(\d+)房").Groups[1].Value), q.C("roomNumberStart"), q.C("roomNumberEnd"))
				&& InRange(Num(V(l, "houseAge")), q.C("houseAgeStart"), q.C("houseAgeEnd"))
				&& (types.Count == 0 || types.Contains((string)l.Attribute("buildingType")))
				&& (functions.Count == 0 || functions.Contains(V(l, "function")))
				&& (living == "" || (string)l.Attribute("livingArea") == living)
				&& (V(l, "name").Contains(keyword) || V(l, "address").Contains(keyword))
				&& (!q.Has("parkingSpace") || V(l, "parkingSpace").Contains("有"))
				&& (!q.Has("vr") || V(l, "vr") == "有"));
		}

		IEnumerable<XElement> Transactions(Query q, bool byLocation)
		{
			var place = Place(q, byLocation);
			var types = q.All("type");
			var parts = new[] { Tuple.Create("addr_x", ""), Tuple.Create("addr_a", "巷"), Tuple.Create("addr_b", "弄"), Tuple.Create("addr_c", "號") };
			return data.Element("transactions").Elements().Where(t => place(t)
				&& (types.Count == 0 || types.Any(ty => ty == V(t, "buildingType") || ty == "無電梯公寓" && V(t, "buildingType") == "公寓" || ty == "電梯大樓" && V(t, "buildingType") == "大廈"))
				&& InRange((int)t.Attribute("monthsAgo"), q.C("transactionDateStart"), q.C("transactionDateEnd"))
				&& parts.All(p => !q.Has(p.Item1) || V(t, "address").Contains(q.C(p.Item1) + p.Item2)));
		}

		XElement HouseXml(XElement l) => new XElement("object", l.Elements(), new XElement("store", Stores.First(s => V(s, "id") == (string)l.Attribute("store")).Elements()));

		static XElement TransactionXml(string tag, XElement t) => new XElement(tag, t.Elements(),
			new XElement("transactionDate", DateTime.Now.AddMonths(-(int)t.Attribute("monthsAgo")).ToString("yyyy/MM", CultureInfo.InvariantCulture)));

		(int, string, byte[]) XmlQuery(string xml, string host)
		{
			XElement query = XDocument.Parse(xml).Root;
			var q = new Query { Conds = query.Elements("conditions").Elements("condition").ToList() };
			string name = (string)query.Element("name");
			var res = new XElement("response");
			switch (name)
			{
				case "GetObjectsByLoaction":
				case "GetObjectsByRegion":
					bool loc = name == "GetObjectsByLoaction";
					var objects = new XElement("objects");
					if (q.C("transactionType") == "price")
					{
						objects.Add(Limit(q, Transactions(q, loc), loc).Select(t => TransactionXml("object", t)));
					}
					else
					{
						objects.Add(Limit(q, Houses(q, loc), loc).Select(HouseXml));
						// Store markers go only to the app's search form (it sends areaCountType); the fixed queries of the older code can't read them.
						if (q.Has("areaCountType")) objects.Add(Stores.Where(Place(q, loc)).Select(s => new XElement("object", new XElement("HBShop", "true"), s.Elements())));
					}
					res.Add(objects);
					break;
				case "GetObjectsById":
					res.Add(new XElement("objects", q.All("id").Select(Listing).Where(l => l != null).Select(HouseXml)));
					break;
				case "GetTransactedObjects":
					res.Add(new XElement("transactedObjects", Limit(q, Transactions(q, true), true).Select(t => TransactionXml("transactedObject", t))));
					break;
				case "GetStoresByLocation":
					// The activity's stores, else those within 5 km; nearest first.
					string act = q.C("activity");
					var a = data.Element("activities").Elements().FirstOrDefault(e => (string)e.Attribute("activityId") == act || V(e, "activityId2") == act);
					res.Add(new XElement("stores", Stores.Where(s => act == null ? Dist(q, s) <= 5000 : a != null && ((string)a.Attribute("stores")).Split(',').Contains(V(s, "id")))
						.OrderBy(s => Dist(q, s)).Select(s => new XElement("store", s.Elements()))));
					break;
				case "GetLivingArea":
					res.Add(new XElement("living_areas", data.Element("livingAreas").Elements()
						.Where(e => (string)e.Attribute("county") == q.C("county") && (q.All("region").Count == 0 || (string)e.Attribute("region") == q.C("region")))
						.Select(e => new XElement("living_area", e.Elements()))));
					break;
				case "GetRegions":
					var county = data.Element("counties").Elements().FirstOrDefault(e => (string)e.Attribute("name") == q.C("county"));
					res.Add(new XElement("county", new XElement("name", q.C("county")), new XElement("regions", county == null ? null : county.Elements().Select(r =>
						new XElement("region", new XElement("name", (string)r.Attribute("name")), new XElement("streets", r.Elements().Select(s => new XElement("street", new XElement("name", s.Value)))))))));
					break;
				case "GetVRLinkByObject":
					var house = Listing(q.C("id"));
					string url = house == null ? null : (string)house.Attribute("vrUrl");
					res.Add(new XElement("id", q.C("id")), new XElement("vrlinks", url == null ? null : new XElement("vrlink", new XElement("url", url))));
					break;
				case null:
					return Text("query has no name", "text/plain", 400);
				default:
					// The message list (condition day: within that many days) or one message (condition id), whatever the query's name.
					double day = Num(q.C("day")) ?? double.MaxValue;
					res.Add(new XElement("notifyObjects", data.Element("messages").Elements()
						.Where(m => q.Has("id") ? V(m, "notifyID") == q.C("id") : (int)m.Attribute("daysAgo") <= day)
						.Select(m => new XElement("notifyObject", m.Elements().Where(e => q.Has("id") || e.Name != "text"),
							new XElement("date", DateTime.Now.AddDays(-(int)m.Attribute("daysAgo")).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture))))));
					break;
			}
			foreach (var e in res.Descendants().Where(e => (e.Name == "thumbnail" || e.Name == "picture") && e.Value.StartsWith("/")).ToList()) e.Value = "http://" + host + e.Value;
			return Text(res.ToString(SaveOptions.DisableFormatting), "text/xml");
		}

		// getRcmd.ashx?City=&Zip=&Price=a_b&Area=&HouseAge=&Room=&Use=&Type=: ids of the sale listings that fit.
		JsonObject Rcmd(List<KeyValuePair<string, string>> p)
		{
			string city = Get(p, "City");
			if (string.IsNullOrEmpty(city)) return new JsonObject { { "Result", "error" }, { "data", new JsonArray() } };
			string[] uses = { "住宅", "辦公", "店面", "農舍", "廠房", "住商", "車位", "土地", "其他" }, useCodes = { "O", "B", "C", "D", "K", "A", "H", "I", "J" };
			string[] types = { "無電梯公寓", "電梯大樓", "透天", "別墅", "土地", "其他" }, typeCodes = { "C", "B", "G", "E", "I", "O" };
			Func<string, List<string>> all = k => p.Where(kv => kv.Key == k).Select(kv => kv.Value).ToList();
			Func<double?, string, bool> range = (v, k) => Get(p, k) == null || InRange(v, Get(p, k).Split('_')[0], Get(p, k).Split('_').Last());
			var zips = all("Zip");
			var use = all("Use").Select(c => Array.IndexOf(useCodes, c)).Where(i => i >= 0).Select(i => uses[i]).ToList();
			var type = all("Type").Select(c => Array.IndexOf(typeCodes, c)).Where(i => i >= 0).Select(i => types[i]).ToList();
			var ids = data.Element("listings").Elements().Where(l => V(l, "address").StartsWith(city)
				&& (zips.Count == 0 || zips.Any(z => V(l, "address").Contains(city + z)))
				&& range(Num(V(l, "totalPrice")), "Price") && range(Num(V(l, "floorSpace")), "Area") && range(Num(V(l, "houseAge")), "HouseAge")
				&& range(Num(Regex.Match(V(l, "layout"), @"(\d+)房").Groups[1].Value), "Room")
				&& (use.Count == 0 || use.Contains(V(l, "function")))
				&& (type.Count == 0 || type.Contains((string)l.Attribute("buildingType"))));
			return new JsonObject { { "Result", "ok" }, { "data", new JsonArray(ids.Select(l => (JsonValue)new JsonObject { { "objId", V(l, "id") } })) } };
		}
	}
}

using System;
using System.Xml.Linq;

namespace pelrilor
{
	/// <summary>
	/// One transacted price (實價登錄): a &lt;transactedObject&gt;, or an &lt;object&gt; of a price query.
	/// </summary>
	public class ASTransaction : ASHb
	{
		public string buildingType { get; set; } = "";//公寓/大廈/透天...
		public string price { get; set; } = "";//萬元
		public string floorSpace { get; set; } = "";//坪
		public string age { get; set; } = "";//年
		public string transactionDate { get; set; } = "";//yyyy/MM

		/// <summary>
		/// Only fields whose element is present are overwritten.
		/// </summary>
		public void parse(XElement node)
		{
			if (node == null) {
				return;
			}

			uid = Read (node, "id", uid);
			name = Read (node, "name", name);
			address = Read (node, "address", address);
			latitude = Read (node, "latitude", latitude);
			longitude = Read (node, "longitude", longitude);
			buildingType = Read (node, "buildingType", buildingType);
			price = Read (node, "price", price);
			floorSpace = Read (node, "floorSpace", floorSpace);
			age = Read (node, "age", age);
			transactionDate = Read (node, "transactionDate", transactionDate);
		}

		static string Read(XElement node, string name, string value)
		{
			XElement item = node.Element (name);
			return item != null ? item.Value : value;
		}

		/// <summary>
		/// transactionDate yyyy/MM as yyyyMM, for sorting; 0 when it is not a year and month.
		/// </summary>
		public int YearMonth2Int()
		{
			string[] arr = transactionDate.Split ('/', '-');
			int year, month;
			if (arr.Length < 2 || !int.TryParse (arr [0], out year) || !int.TryParse (arr [1], out month)) {
				return 0;
			}
			return year * 100 + month;
		}
	}
}

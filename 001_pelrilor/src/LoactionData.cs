using System.Collections.Generic;

namespace pelrilor
{
	/// <summary>
	/// A listing flattened for the older list screens (GetRegionManager, GetRegionManager2, Home):
	/// prices in 萬, floor space in 坪 and age in years as numbers.
	/// </summary>
	public class LoactionData
	{
		public string id = "";
		public string name = "";
		public string type = "";
		public int totalPrice;
		public int prePrice;
		public double discount;
		public double floorSpace;
		public string layout = "";
		public string address = "";
		public string longitude = "";
		public string latitude = "";
		public string thumbnail = "";
		public double houseAge;
		public string direction = "";
		public string floor = "";
		public string updateTime = "";
		public string HBShop;
		public List<string> pic_array = new List<string>();
		public string store_name = "";
		public string store_phone = "";
		public string store_address = "";
	}
}

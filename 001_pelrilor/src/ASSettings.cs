namespace pelrilor
{
	/// <summary>
	/// The new-listing push settings (新售物件推播): where, price and area ranges, how often.
	/// </summary>
	public class ASSettings
	{
		public string county = "";
		public string region = "";
		public string priceStart = "";
		public string priceEnd = "";
		public string areaStart = "";
		public string areaEnd = "";
		public string dateInterval = "";
	}
}

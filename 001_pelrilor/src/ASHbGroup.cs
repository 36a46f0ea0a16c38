using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace pelrilor
{
	/// <summary>
	/// One map marker: the items that lie close together, of one kind (Consts.GROUP_BY_*).
	/// </summary>
	public class ASHbGroup
	{
		public string type = "";
		public List<ASHb> groups = new List<ASHb>();
		public Position position;

		/// <summary>
		/// Puts position at the mean of the members' coordinates; members without them are left out.
		/// </summary>
		public void calculateCenter()
		{
			double lat = 0, lon = 0;
			int count = 0;
			foreach (ASHb item in groups) {
				double itemLat, itemLon;
				if (double.TryParse (item.latitude, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out itemLat) &&
				    double.TryParse (item.longitude, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out itemLon)) {
					lat += itemLat;
					lon += itemLon;
					count++;
				}
			}
			if (count > 0) {
				position = new Position (lat / count, lon / count);
			}
		}
	}
}

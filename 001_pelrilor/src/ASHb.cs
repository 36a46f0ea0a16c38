using System;
using System.Globalization;

namespace pelrilor
{
	/// <summary>
	/// What every item on a list or a map has: id, name, address, coordinates, VR flag and update
	/// time. Every field starts as "" so callers can compare without null checks.
	/// </summary>
	public class ASHb
	{
		public string uid { get; set; } = "";
		public string name { get; set; } = "";
		public string address { get; set; } = "";
		public string latitude { get; set; } = "";
		public string longitude { get; set; } = "";
		public string vr { get; set; } = "";//"有" = 有 VR
		public string updateTime { get; set; } = "";//yyyy/MM/dd HH:mm:ss

		/// <summary>
		/// The day of updateTime (yyyy/MM/dd), the label listings are grouped by.
		/// </summary>
		public string UpdateTimeFormat()
		{
			DateTime time;
			if (DateTime.TryParse (updateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)) {
				return time.ToString ("yyyy/MM/dd", CultureInfo.InvariantCulture);
			}
			return updateTime;
		}

		/// <summary>
		/// updateTime as a sortable number (yyyyMMddHHmmss); 0 when it is not a time.
		/// </summary>
		public long UpdateTime2Int()
		{
			DateTime time;
			if (DateTime.TryParse (updateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)) {
				return long.Parse (time.ToString ("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
			}
			return 0;
		}
	}
}

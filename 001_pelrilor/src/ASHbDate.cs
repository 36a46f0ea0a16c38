using System.Collections.Generic;

namespace pelrilor
{
	/// <summary>
	/// The listings updated on one day (update_date, as ASHb.UpdateTimeFormat gives it).
	/// </summary>
	public class ASHbDate
	{
		public string update_date = "";
		public bool isExpand = false;
		public List<ASHb> groups = new List<ASHb>();
	}
}

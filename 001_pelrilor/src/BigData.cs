using System.Linq;

namespace pelrilor
{
	/// <summary>
	/// One page view or event for the big-data log (ASRequestManager.ReportBigData); every field
	/// starts as "" because the request builder reads their lengths.
	/// </summary>
	public class BigData
	{
		public string logType = "";
		public string action = "";
		public string type = "";
		public string city = "";
		public string zip = "";
		public string kw = "";
		public string price = "";
		public string pin = "";
		public string sprice = "";
		public string age = "";
		public string room = "";
		public string rs = "";
		public string face = "";
		public string layer = "";
		public string life = "";
		public string objuse = "";
		public string objtype = "";
		public string objid = "";
		public string managerid = "";
		public string name = "";
		public string email = "";
		public string phone = "";
		public string memberid = "";
		public string now_page = "";
		public string prev_page = "";

		public BigData(string logType, string action = "")
		{
			this.logType = logType;
			this.action = action;
		}

		/// <summary>
		/// Copies a search condition: county, the picked regions (else the region), keyword,
		/// the ranges as the web codes give them, living area and the first picked function and type.
		/// </summary>
		public void SetCondition(ASCondition condition)
		{
			city = condition.county;
			string regions = string.Join (",", condition.regionDataArray.Where (d => d.isOn).Select (d => d.title));
			zip = regions != "" ? regions : condition.region;
			kw = condition.keyword;
			price = condition.GetWebParamWithPrice ();
			pin = condition.GetWebParamWithArea ();
			age = condition.GetWebParamWithHouseAge ();
			room = condition.GetWebParamWithRoomNumber ();
			life = condition.livingArea.num;
			ASCheckboxData function = condition.functionDataArray.FirstOrDefault (d => d.isOn);
			objuse = function != null ? function.title : condition.function;
			ASCheckboxData houseType = condition.typeDataArray.FirstOrDefault (d => d.isOn);
			objtype = houseType != null ? houseType.title : condition.type;
		}
	}
}

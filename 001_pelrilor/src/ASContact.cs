namespace pelrilor
{
	/// <summary>
	/// An emergency contact (緊急聯絡).
	/// </summary>
	public class ASContact
	{
		public string name = "";
		public string phone = "";
		public string nickname = "";
	}
}

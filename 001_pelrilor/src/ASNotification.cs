namespace pelrilor
{
	/// <summary>
	/// One message of the message centre; objectID is the listing it points at.
	/// </summary>
	public class ASNotification
	{
		public string notifyID = "";
		public string objectID = "";
		public string type = "";
		public string date = "";
		public string title = "";
		public string thumbnail = "";
		public string content = "";
	}
}

namespace pelrilor
{
	/// <summary>
	/// One event of the activity list (活動訊息).
	/// </summary>
	public class ASActivity
	{
		public string activityId = "";
		public string activityId2 = "";
		public string name = "";
		public string date = "";
		public string time = "";
		public string address = "";
		public string introduction = "";
		public string registration_website = "";
		public string youtube_url = "";
		public string thumb_url = "";
		public string pic_url = "";
	}
}

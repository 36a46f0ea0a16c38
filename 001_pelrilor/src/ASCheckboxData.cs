namespace pelrilor
{
	/// <summary>
	/// One row of a multi-select condition (region, function or type) and whether it is picked.
	/// </summary>
	public class ASCheckboxData
	{
		public string title = "";
		public bool isOn = false;
	}
}

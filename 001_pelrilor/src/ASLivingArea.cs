namespace pelrilor
{
	/// <summary>
	/// A living area (生活圈): the code sent as the livingArea condition and its name.
	/// </summary>
	public class ASLivingArea
	{
		public string num = "";
		public string name = "";
	}
}

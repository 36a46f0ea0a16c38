using Xamarin.Forms.Maps;

namespace pelrilor.Controls
{
	/// <summary>
	/// The map of MapPage; Worker adds its listing pins to it.
	/// </summary>
	public class CustomMap : Map
	{
	}
}

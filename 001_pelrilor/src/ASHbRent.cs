/*
 * Declares an empty class that has only a parameterless constructor.
 */
namespace pelrilor
{
	public class ASHbRent
	{
		public ASHbRent()
		{
		}
	}
}

using System.Reflection;

namespace JaldaTra
{
	public class Win32
	{
		// The value for an optional parameter of the mail store that is left out.
		public static readonly object MV = Missing.Value;
	}
}

// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): IndexOf on an
// untyped sequence.
using System.Collections;

namespace Kendo.Mvc.Extensions
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// The 0-based position of the first element equal to item, or -1.
		/// </summary>
		public static int IndexOf(this IEnumerable source, object item)
		{
			var index = 0;
			foreach (var element in source)
			{
				if (Equals(element, item))
				{
					return index;
				}

				index++;
			}

			return -1;
		}
	}
}

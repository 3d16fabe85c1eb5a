// Plain stand-in for Telerik Reporting (the report engine is not available here): marks a static method as
// a user function for report expressions.
using System;

namespace Telerik.Reporting.Expressions
{
	[AttributeUsage(AttributeTargets.Method)]
	public class FunctionAttribute : Attribute
	{
		public string Category { get; set; }

		public string Namespace { get; set; }

		public bool IsVisible { get; set; }
	}
}

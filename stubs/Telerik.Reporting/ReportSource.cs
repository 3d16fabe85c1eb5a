// Plain stand-in for Telerik Reporting (the report engine is not available here): the report source types
// the project names. A resolver returns a UriReportSource naming the report definition.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Telerik.Reporting
{
	public abstract class ReportSource
	{
		/// <summary>
		/// Values handed to the report's parameters when it is rendered.
		/// </summary>
		public ParameterCollection Parameters { get; } = new ParameterCollection();
	}

	/// <summary>
	/// A report definition found by its path or URI.
	/// </summary>
	public class UriReportSource : ReportSource
	{
		public string Uri { get; set; }
	}

	public class Parameter
	{
		public Parameter(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }

		public object Value { get; set; }
	}

	public class ParameterCollection : Collection<Parameter>
	{
		public void AddRange(IEnumerable<Parameter> parameters)
		{
			foreach (var parameter in parameters)
			{
				Add(parameter);
			}
		}
	}
}

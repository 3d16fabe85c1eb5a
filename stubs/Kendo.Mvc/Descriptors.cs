// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): the sort and filter
// descriptors that DataSourceRequest carries.
using System.Collections.Generic;
using System.ComponentModel;

namespace Kendo.Mvc
{
	public class SortDescriptor
	{
		public SortDescriptor(string member, ListSortDirection sortDirection)
		{
			Member = member;
			SortDirection = sortDirection;
		}

		public string Member { get; }

		public ListSortDirection SortDirection { get; }
	}

	public enum FilterOperator
	{
		IsEqualTo,
		IsNotEqualTo,
		IsLessThan,
		IsLessThanOrEqualTo,
		IsGreaterThan,
		IsGreaterThanOrEqualTo,
		Contains,
		StartsWith,
		EndsWith,
		DoesNotContain,
		IsNull,
		IsNotNull,
		IsEmpty,
		IsNotEmpty
	}

	public enum FilterCompositionLogicalOperator
	{
		And,
		Or
	}

	public interface IFilterDescriptor
	{
	}

	/// <summary>
	/// Member~operator~value. Value holds the parsed query token: a string (quoted text or a bare number),
	/// a bool, a DateTime or null; it is converted to the member's type when filtering.
	/// </summary>
	public class FilterDescriptor : IFilterDescriptor
	{
		public string Member { get; set; }

		public FilterOperator Operator { get; set; }

		public object Value { get; set; }
	}

	public class CompositeFilterDescriptor : IFilterDescriptor
	{
		public FilterCompositionLogicalOperator LogicalOperator { get; set; }

		public IList<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
	}
}

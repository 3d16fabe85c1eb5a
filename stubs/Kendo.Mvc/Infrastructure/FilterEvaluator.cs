// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): tests an item against
// filter descriptors. The filter value is converted to the member's type; text comparisons ignore case.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Kendo.Mvc.Infrastructure
{
	public static class FilterEvaluator
	{
		public static bool Matches(object item, IFilterDescriptor filter)
		{
			if (filter is CompositeFilterDescriptor composite)
			{
				return composite.LogicalOperator == FilterCompositionLogicalOperator.And
					? composite.FilterDescriptors.All(x => Matches(item, x))
					: composite.FilterDescriptors.Any(x => Matches(item, x));
			}

			var descriptor = (FilterDescriptor)filter;
			var value = MemberAccessor.GetValue(item, descriptor.Member, out var memberType);
			var text = value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
			var filterText = Convert.ToString(descriptor.Value, CultureInfo.InvariantCulture) ?? string.Empty;

			switch (descriptor.Operator)
			{
				case FilterOperator.IsNull:
					return value == null;
				case FilterOperator.IsNotNull:
					return value != null;
				case FilterOperator.IsEmpty:
					return text == string.Empty;
				case FilterOperator.IsNotEmpty:
					return text != string.Empty;
				case FilterOperator.Contains:
					return value != null && text.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
				case FilterOperator.DoesNotContain:
					return value == null || text.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) < 0;
				case FilterOperator.StartsWith:
					return value != null && text.StartsWith(filterText, StringComparison.CurrentCultureIgnoreCase);
				case FilterOperator.EndsWith:
					return value != null && text.EndsWith(filterText, StringComparison.CurrentCultureIgnoreCase);
			}

			var operand = ConvertValue(descriptor.Value, memberType);
			switch (descriptor.Operator)
			{
				case FilterOperator.IsEqualTo:
					return AreEqual(value, operand);
				case FilterOperator.IsNotEqualTo:
					return !AreEqual(value, operand);
			}

			if (value == null || operand == null)
			{
				return false;
			}

			var comparison = value is string left
				? string.Compare(left, (string)operand, StringComparison.CurrentCultureIgnoreCase)
				: Comparer.Default.Compare(value, operand);
			switch (descriptor.Operator)
			{
				case FilterOperator.IsLessThan:
					return comparison < 0;
				case FilterOperator.IsLessThanOrEqualTo:
					return comparison <= 0;
				case FilterOperator.IsGreaterThan:
					return comparison > 0;
				default:
					return comparison >= 0;
			}
		}

		private static bool AreEqual(object value, object operand)
		{
			if (value is string left && operand is string right)
			{
				return string.Equals(left, right, StringComparison.CurrentCultureIgnoreCase);
			}

			return Equals(value, operand);
		}

		/// <summary>
		/// Converts a parsed filter value (string, bool, DateTime or null) to the member's type.
		/// </summary>
		private static object ConvertValue(object value, Type type)
		{
			if (value == null)
			{
				return null;
			}

			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(object) || type.IsInstanceOfType(value))
			{
				return value;
			}

			if (type == typeof(string))
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}

			var text = value as string;
			if (type.IsEnum)
			{
				return text != null ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
			}

			if (text != null)
			{
				if (type == typeof(Guid))
				{
					return Guid.Parse(text);
				}

				if (type == typeof(DateTimeOffset))
				{
					return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);
				}

				if (type == typeof(TimeSpan))
				{
					return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
				}
			}

			if (type == typeof(DateTimeOffset) && value is DateTime dateTime)
			{
				return new DateTimeOffset(dateTime);
			}

			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}

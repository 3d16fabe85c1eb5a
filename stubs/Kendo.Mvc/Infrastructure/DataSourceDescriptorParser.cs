// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): parses the grid's
// query formats: sort "Member-asc~Other-desc" and
// filter "Member~op~value~and~(Other~op~value~or~...)".
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Kendo.Mvc.Infrastructure
{
	public static class DataSourceDescriptorParser
	{
		private static readonly Dictionary<string, FilterOperator> Operators = new Dictionary<string, FilterOperator>(StringComparer.OrdinalIgnoreCase)
		{
			["eq"] = FilterOperator.IsEqualTo,
			["neq"] = FilterOperator.IsNotEqualTo,
			["lt"] = FilterOperator.IsLessThan,
			["lte"] = FilterOperator.IsLessThanOrEqualTo,
			["gt"] = FilterOperator.IsGreaterThan,
			["gte"] = FilterOperator.IsGreaterThanOrEqualTo,
			["contains"] = FilterOperator.Contains,
			["startswith"] = FilterOperator.StartsWith,
			["endswith"] = FilterOperator.EndsWith,
			["doesnotcontain"] = FilterOperator.DoesNotContain,
			["isnull"] = FilterOperator.IsNull,
			["isnotnull"] = FilterOperator.IsNotNull,
			["isempty"] = FilterOperator.IsEmpty,
			["isnotempty"] = FilterOperator.IsNotEmpty
		};

		public static IList<SortDescriptor> ParseSorts(string text)
		{
			return ParseMemberDirections(text).Select(x => new SortDescriptor(x.Member, x.Direction)).ToList();
		}

		public static IList<IFilterDescriptor> ParseFilters(string text)
		{
			var filters = new List<IFilterDescriptor>();
			if (!string.IsNullOrWhiteSpace(text))
			{
				filters.Add(new FilterParser(text).Parse());
			}

			return filters;
		}

		private static IEnumerable<string> Split(string text)
		{
			return string.IsNullOrWhiteSpace(text)
				? Enumerable.Empty<string>()
				: text.Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static IEnumerable<(string Member, ListSortDirection Direction)> ParseMemberDirections(string text)
		{
			foreach (var part in Split(text))
			{
				var pieces = part.Split('-');
				var direction = pieces.Length > 1 && string.Equals(pieces[1], "desc", StringComparison.OrdinalIgnoreCase)
					? ListSortDirection.Descending
					: ListSortDirection.Ascending;
				yield return (pieces[0], direction);
			}
		}

		/// <summary>
		/// Recursive descent over expression := term (~and~|~or~ term)*, term := '(' expression ')' | member~op[~value].
		/// </summary>
		private class FilterParser
		{
			private readonly string _text;
			private int _position;

			public FilterParser(string text)
			{
				_text = text.Trim();
			}

			public IFilterDescriptor Parse()
			{
				var result = ParseExpression();
				if (_position < _text.Length)
				{
					throw Error("unexpected text");
				}

				return result;
			}

			private IFilterDescriptor ParseExpression()
			{
				var result = ParseTerm();
				// Terms joined by the same operator share one composite; a change of operator wraps what came
				// before. A parenthesised composite comes back from ParseTerm whole and is never extended here.
				CompositeFilterDescriptor current = null;
				// "a~and~b~or~c~and~d" becomes And(Or(And(a, b), c), d) in this stub, because
				// "and" and "or" are read strictly left to right with no precedence. Kendo's own
				// parser binds "and" tighter than "or" and gives Or(And(a, b), And(c, d)).
				while (TryReadLogicalOperator(out var logicalOperator))
				{
					var right = ParseTerm();
					if (current != null && current.LogicalOperator == logicalOperator)
					{
						current.FilterDescriptors.Add(right);
					}
					else
					{
						current = new CompositeFilterDescriptor
						{
							LogicalOperator = logicalOperator,
							FilterDescriptors = new List<IFilterDescriptor> { result, right }
						};
						result = current;
					}
				}

				return result;
			}

			private IFilterDescriptor ParseTerm()
			{
				if (Peek() == '(')
				{
					_position++;
					var inner = ParseExpression();
					Expect(')');
					return inner;
				}

				var member = ReadWord();
				Expect('~');
				var operatorName = ReadWord();
				if (!Operators.TryGetValue(operatorName, out var filterOperator))
				{
					throw Error($"unknown operator '{operatorName}'");
				}

				var descriptor = new FilterDescriptor { Member = member, Operator = filterOperator };
				var unary = filterOperator >= FilterOperator.IsNull;
				if (Peek() == '~' && !(unary && NextWordIsLogicalOperator()))
				{
					_position++;
					descriptor.Value = ReadValue();
				}
				else if (!unary)
				{
					throw Error($"missing value for '{member}'");
				}

				return descriptor;
			}

			private bool NextWordIsLogicalOperator()
			{
				var start = _position + 1;
				var end = start;
				while (end < _text.Length && _text[end] != '~' && _text[end] != ')')
				{
					end++;
				}

				var word = _text.Substring(start, end - start);
				return (word == "and" || word == "or") && end < _text.Length && _text[end] == '~';
			}

			private bool TryReadLogicalOperator(out FilterCompositionLogicalOperator logicalOperator)
			{
				logicalOperator = FilterCompositionLogicalOperator.And;
				foreach (var (token, value) in new[] { ("~and~", FilterCompositionLogicalOperator.And), ("~or~", FilterCompositionLogicalOperator.Or) })
				{
					if (string.CompareOrdinal(_text, _position, token, 0, token.Length) == 0)
					{
						_position += token.Length;
						logicalOperator = value;
						return true;
					}
				}

				return false;
			}

			private object ReadValue()
			{
				if (Peek() == '\'')
				{
					return ReadQuoted();
				}

				if (string.CompareOrdinal(_text, _position, "datetime'", 0, 9) == 0)
				{
					_position += 8;
					return ParseDateTime(ReadQuoted());
				}

				var word = ReadWord();
				switch (word)
				{
					case "null":
						return null;
					case "true":
						return true;
					case "false":
						return false;
					default:
						return word;
				}
			}

			private static DateTime ParseDateTime(string text)
			{
				// The grid writes datetime'yyyy-MM-ddTHH-mm-ss' (dashes in the time part).
				return DateTime.TryParseExact(text, "yyyy-MM-ddTHH-mm-ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var value)
					? value
					: DateTime.Parse(text, CultureInfo.InvariantCulture);
			}

			private string ReadQuoted()
			{
				Expect('\'');
				var builder = new StringBuilder();
				while (true)
				{
					if (_position >= _text.Length)
					{
						throw Error("unterminated string");
					}

					var c = _text[_position++];
					if (c == '\'')
					{
						// '' inside a quoted value stands for one quote.
						if (Peek() == '\'')
						{
							_position++;
						}
						else
						{
							return builder.ToString();
						}
					}

					builder.Append(c);
				}
			}

			private string ReadWord()
			{
				var start = _position;
				while (_position < _text.Length && _text[_position] != '~' && _text[_position] != ')' && _text[_position] != '(')
				{
					_position++;
				}

				if (_position == start)
				{
					throw Error("missing member, operator or value");
				}

				return _text.Substring(start, _position - start);
			}

			private char Peek()
			{
				return _position < _text.Length ? _text[_position] : '\0';
			}

			private void Expect(char c)
			{
				if (Peek() != c)
				{
					throw Error($"'{c}' expected");
				}

				_position++;
			}

			private FormatException Error(string message)
			{
				return new FormatException($"Invalid filter '{_text}' at {_position}: {message}.");
			}
		}
	}
}

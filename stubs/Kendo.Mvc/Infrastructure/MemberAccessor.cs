// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): reads a member path
// ("Name", "Discipline.Name") from an item by reflection, names matched case-insensitively.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Kendo.Mvc.Infrastructure
{
	public static class MemberAccessor
	{
		private static readonly ConcurrentDictionary<(Type, string), MemberInfo> Members = new ConcurrentDictionary<(Type, string), MemberInfo>();

		/// <summary>
		/// The value of the member path on the item, or null when a step of the path is null.
		/// </summary>
		public static object GetValue(object item, string memberPath)
		{
			return GetValue(item, memberPath, out _);
		}

		/// <summary>
		/// The value of the member path, and the declared type of its last member.
		/// </summary>
		public static object GetValue(object item, string memberPath, out Type memberType)
		{
			memberType = typeof(object);
			var value = item;
			foreach (var name in memberPath.Split('.'))
			{
				if (value == null)
				{
					return null;
				}

				var member = FindMember(value.GetType(), name);
				if (member is PropertyInfo property)
				{
					memberType = property.PropertyType;
					value = property.GetValue(value);
				}
				else
				{
					var field = (FieldInfo)member;
					memberType = field.FieldType;
					value = field.GetValue(value);
				}
			}

			return value;
		}

		private static MemberInfo FindMember(Type type, string name)
		{
			return Members.GetOrAdd((type, name), key =>
			{
				var members = key.Item1.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(x => x.GetIndexParameters().Length == 0)
					.Cast<MemberInfo>()
					.Concat(key.Item1.GetFields(BindingFlags.Public | BindingFlags.Instance))
					.Where(x => string.Equals(x.Name, key.Item2, StringComparison.OrdinalIgnoreCase))
					.ToList();
				return members.FirstOrDefault(x => x.Name == key.Item2)
					?? members.FirstOrDefault()
					?? throw new ArgumentException($"No property or field '{key.Item2}' exists in type '{key.Item1.Name}'.");
			});
		}
	}
}

using System.Linq;

namespace PritaRel.Shared.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Trims every public readable and writable string property of the object in place; null
        /// values stay null.
        /// </summary>
        public static void TrimAllMembers<T>(this T obj)
        {
            var properties = obj.GetType().GetProperties()
                .Where(x => x.PropertyType == typeof(string) && x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0);

            foreach (var property in properties)
            {
                var value = (string)property.GetValue(obj);
                if (value != null)
                {
                    property.SetValue(obj, value.Trim());
                }
            }
        }
    }
}

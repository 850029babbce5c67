/*
 * Adds an extension method on object that uses reflection to map public property names to the
 * string form of their values.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelsaNex.Converters
{
    public static class ConvertObjectTo
    {
        public static Dictionary<string,string> ObjectToDictionary(
            this object arg)
        {
            if (arg == null)
            {
                // Null input gives null, not an empty dictionary.
                return null;
            }

            var type = arg.GetType();
            var properties = type.GetProperties().ToList();
            var values = new Dictionary<string, string>();
            foreach (var property in properties)
            {
                // Properties whose value is null are left out, so a missing key means null; the
                // getter runs twice for kept properties.
                if (property.GetValue(arg, null) != null)
                {
                    var value = property.GetValue(arg, null).ToString();
                    values.Add(property.Name, value);
                }
            }

            return values;
        }
    }
}

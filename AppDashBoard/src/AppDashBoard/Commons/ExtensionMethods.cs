using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AppDashBoard.Commons
{
    public static class ExtensionMethods
    {
        public static T ParseEnum<T>(this string value) where T : struct => (T)Enum.Parse(typeof(T), value, true);

        /// <summary>
        /// The public properties of a request parameter object, by name, as the form fields of a
        /// service call. A null object throws.
        /// </summary>
        public static Dictionary<string, object> ToDictionaryStringObject(this object source) =>
            source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(source));
    }
}

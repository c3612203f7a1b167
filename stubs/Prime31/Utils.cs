// Stand-in for the Prime31 plugin's Utils: logObject writes an object (each item of a list) with its public fields and
// properties to the log.
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            var items = obj is IEnumerable && !(obj is string) ? ((IEnumerable)obj).Cast<object>() : new[] { obj };
            foreach (var item in items)
            {
                Debug.Log(Describe(item));
            }
        }

        private static string Describe(object obj)
        {
            if (obj == null || obj is string || obj.GetType().IsPrimitive)
            {
                return obj == null ? "null" : obj.ToString();
            }
            var type = obj.GetType();
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => f.Name + ": " + f.GetValue(obj));
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + ": " + p.GetValue(obj, null));
            return type.Name + " { " + string.Join(", ", fields.Concat(properties).ToArray()) + " }";
        }
    }
}

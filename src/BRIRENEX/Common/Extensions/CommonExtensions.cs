#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace BRIRENEX.Common.Extensions
{
    public static class CommonExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            return collection == null || !collection.Any();
        }

        /// <summary>
        /// The index of the first element equal to value, or -1.
        /// </summary>
        public static int GetIndexOf(this float[] array, float value)
        {
            return Array.IndexOf(array, value);
        }

        /// <summary>
        /// Returns field, first filling it from factory under a lock on locker when it is null.
        /// </summary>
        public static T InitWithLock<T>(this object locker, ref T field, Func<T> factory) where T : class
        {
            if (field == null)
            {
                lock (locker)
                {
                    if (field == null)
                    {
                        field = factory();
                    }
                }
            }
            return field;
        }
    }
}

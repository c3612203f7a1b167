// Stand-in for UniLinq (the LINQ that Unity bundles): the extension methods the game calls, handed on to System.Linq.
using System;
using System.Collections.Generic;

namespace UniLinq
{
    public static class Enumerable
    {
        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            return System.Linq.Enumerable.ToList(source);
        }

        public static T First<T>(this IEnumerable<T> source)
        {
            return System.Linq.Enumerable.First(source);
        }

        public static T Last<T>(this IEnumerable<T> source)
        {
            return System.Linq.Enumerable.Last(source);
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return System.Linq.Enumerable.FirstOrDefault(source, predicate);
        }
    }
}

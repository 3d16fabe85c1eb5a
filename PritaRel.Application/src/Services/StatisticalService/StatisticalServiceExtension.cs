/*
 * Turns a dictionary of 1-based positions and values into a list of length max, with zero wherever
 * a position has no entry.
 */
using System.Collections.Generic;

namespace PritaRel.Application.Services.StatisticalService
{
    internal static class StatisticalServiceExtension
    {
        public static IEnumerable<int> ToOrderArray(this IDictionary<int, int> source, int max)
        {
            var data = new List<int>(new int[max]);

            // Each key must lie in 1..max, or the List indexer throws; for example, key 3 with
            // value 7 sets index 2.
            foreach (var item in source) data[item.Key - 1] = item.Value;

            return data;
        }
    }
}

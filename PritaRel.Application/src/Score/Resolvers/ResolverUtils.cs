/*
 * Counts how many entries hold each place from 1 up to the highest one, so {1, 3, 1} gives [2, 0,
 * 1]. An empty array makes Max throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PritaRel.Application.Score.Resolvers
{
    internal static class ResolverUtils
    {
        public static int[] MakeOrdersVector(int[] orders)
        {
            var vector = new List<int>();

            for (var order = 1; order <= orders.Max(x => x); order++)
            {
                vector.Add(orders.Count(x => x == order));
            }

            return vector.ToArray();
        }
    }
}

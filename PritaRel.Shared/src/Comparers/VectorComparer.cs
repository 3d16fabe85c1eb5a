using System.Collections.Generic;

namespace PritaRel.Shared.Comparers
{
    /// <summary>
    /// Compares vectors item by item from the first; the first differing item decides. A shorter
    /// vector counts as padded with zeros, so [2] equals [2, 0] and is less than [2, 1].
    /// </summary>
    public class VectorComparer : IComparer<int[]>
    {
        public int Compare(int[] x, int[] y)
        {
            var length = System.Math.Max(x.Length, y.Length);
            for (var i = 0; i < length; i++)
            {
                var result = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (result != 0)
                {
                    return result;
                }
            }

            return 0;
        }
    }
}

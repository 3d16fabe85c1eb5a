namespace PritaRel.Shared
{
    public static class MathUtils
    {
        /// <summary>
        /// Whole percent of value in total, rounded down.
        /// </summary>
        public static int Percent(int value, int total)
        {
            return value * 100 / total;
        }

        /// <summary>
        /// The value limited to the range from min to max, both included.
        /// </summary>
        public static int Clamp(this int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}

namespace PritaRel.Shared
{
    public static class MathUtils
    {
        /// <summary>
        /// Whole percent of value in total, rounded down; 0 of an empty total (a progress with nothing to do).
        /// </summary>
        public static int Percent(int value, int total)
        {
            return total == 0 ? 0 : value * 100 / total;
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

using System.Diagnostics;

namespace PritaRel.Shared.Diagnostics
{
    /// <summary>
    /// Measures the time between Begin and End, in milliseconds.
    /// </summary>
    public class Measure
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public void Begin()
        {
            _stopwatch.Restart();
        }

        /// <summary>
        /// Stops the measure and returns it, so the result can be read or written out.
        /// </summary>
        public Measure End()
        {
            _stopwatch.Stop();
            return this;
        }

        /// <summary>
        /// Elapsed milliseconds.
        /// </summary>
        public long GetValue()
        {
            return _stopwatch.ElapsedMilliseconds;
        }

        public override string ToString()
        {
            return $"{GetValue()} ms";
        }
    }
}

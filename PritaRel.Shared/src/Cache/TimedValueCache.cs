/*
 * The getter and the timer callback share _hasValue and _value under one lock. The getter fills
 * them and arms a one-shot timer, whose callback clears them a minute later.
 */
using System;
using System.Threading;

namespace PritaRel.Shared.Cache
{
    /// <summary>
    /// Holds the factory's value for a while: the first read after the value expired calls the
    /// factory again.
    /// </summary>
    public class TimedValueCache<T> : IDisposable
    {
        private static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(1);

        private readonly Func<T> _factory;
        private readonly Timer _timer;
        private readonly object _lock = new object();
        private bool _hasValue;
        private T _value;

        public TimedValueCache(Func<T> factory)
        {
            _factory = factory;
            // The timer starts disarmed and runs only after the first read.
            _timer = new Timer(_ => Invalidate(), null, Timeout.Infinite, Timeout.Infinite);
        }

        public T Value
        {
            get
            {
                lock (_lock)
                {
                    if (!_hasValue)
                    {
                        _value = _factory();
                        _hasValue = true;
                        // The minute counts from the factory call, not from the latest read. If
                        // the factory throws, _hasValue stays false, so the next read retries.
                        _timer.Change(Lifetime, Timeout.InfiniteTimeSpan);
                    }

                    return _value;
                }
            }
        }

        private void Invalidate()
        {
            lock (_lock)
            {
                _hasValue = false;
                _value = default(T);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}

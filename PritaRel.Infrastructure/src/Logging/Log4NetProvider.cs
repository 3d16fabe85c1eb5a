/*
 * Caches one Log4NetLogger per category name, and every logger shares the filter given to the
 * provider.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace PritaRel.Infrastructure.Logging
{
    /// <summary>
    /// Hands out one log4net backed logger per category name.
    /// </summary>
    internal class Log4NetProvider : ILoggerProvider
    {
        private readonly Func<LogLevel, bool> _filter;
        private readonly ConcurrentDictionary<string, Log4NetLogger> _loggers = new ConcurrentDictionary<string, Log4NetLogger>();

        public Log4NetProvider(Func<LogLevel, bool> filter)
        {
            _filter = filter;
        }

        public ILogger CreateLogger(string categoryName)
        {
            // Under a race, GetOrAdd may run the factory twice, but only one logger is stored and
            // returned for each name.
            return _loggers.GetOrAdd(categoryName, name => new Log4NetLogger(name, _filter));
        }

        public void Dispose()
        {
            _loggers.Clear();
        }
    }
}

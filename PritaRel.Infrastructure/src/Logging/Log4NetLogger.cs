/*
 * Adapts ILogger calls to a log4net ILog. IsEnabled first applies the optional level filter, then
 * asks log4net whether the mapped level is on. Log calls IsEnabled before formatting, so entries
 * that are filtered out are never formatted. Scopes are accepted but dropped.
 */
using System;
using log4net;
using Microsoft.Extensions.Logging;

namespace PritaRel.Infrastructure.Logging
{
    /// <summary>
    /// Writes Microsoft.Extensions.Logging entries into the log4net logger of the same name.
    /// Trace and Debug go to log4net Debug, Critical goes to Fatal.
    /// </summary>
    internal class Log4NetLogger : ILogger
    {
        private readonly ILog _log;
        private readonly Func<LogLevel, bool> _filter;

        public Log4NetLogger(string name, Func<LogLevel, bool> filter)
        {
            // Loggers come from the log4net repository of this assembly, the same repository
            // ConfigureLog4Net loads its XML into, so the configured appenders apply.
            _log = LogManager.GetLogger(typeof(Log4NetLogger).Assembly, name);
            _filter = filter;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return NullScope.Instance;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // A null filter passes every level on to log4net's own check, and None never logs. For
            // example, with the filter x => x >= LogLevel.Warning, Information returns false even
            // when log4net has Info enabled.
            if (logLevel == LogLevel.None || (_filter != null && !_filter(logLevel)))
            {
                return false;
            }

            switch (logLevel)
            {
                case LogLevel.Trace:
                case LogLevel.Debug:
                    return _log.IsDebugEnabled;
                case LogLevel.Information:
                    return _log.IsInfoEnabled;
                case LogLevel.Warning:
                    return _log.IsWarnEnabled;
                case LogLevel.Error:
                    return _log.IsErrorEnabled;
                // Critical, and any level value outside the named cases, maps to Fatal.
                default:
                    return _log.IsFatalEnabled;
            }
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            // Without a formatter, the message is the state's ToString, and a null state gives a
            // null message. The exception is passed separately so that log4net renders it.
            var message = formatter != null ? formatter(state, exception) : state?.ToString();
            switch (logLevel)
            {
                case LogLevel.Trace:
                case LogLevel.Debug:
                    _log.Debug(message, exception);
                    break;
                case LogLevel.Information:
                    _log.Info(message, exception);
                    break;
                case LogLevel.Warning:
                    _log.Warn(message, exception);
                    break;
                case LogLevel.Error:
                    _log.Error(message, exception);
                    break;
                default:
                    _log.Fatal(message, exception);
                    break;
            }
        }

        private class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new NullScope();

            public void Dispose()
            {
            }
        }
    }
}

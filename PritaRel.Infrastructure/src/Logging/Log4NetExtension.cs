using System;
using System.IO;
using log4net;
using log4net.Config;
using PritaRel.Shared;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace PritaRel.Infrastructure.Logging
{
    public static class Log4NetExtension
    {
        /// <summary>
        /// Configures log4net from the given file in the content root. The global property
        /// LogsDirectory is set first, so the file can name it as %property{LogsDirectory}.
        /// </summary>
        public static void ConfigureLog4Net(this IHostingEnvironment env, string configFile)
        {
            GlobalContext.Properties["LogsDirectory"] = Paths.LogsDirectory;

            var repository = LogManager.GetRepository(typeof(Log4NetExtension).Assembly);
            XmlConfigurator.Configure(repository, new FileInfo(Path.Combine(env.ContentRootPath, configFile)));
        }

        /// <summary>
        /// Forwards the entries whose level passes the filter to log4net.
        /// </summary>
        public static ILoggingBuilder AddLog4Net(this ILoggingBuilder builder, Func<LogLevel, bool> filter)
        {
            builder.AddProvider(new Log4NetProvider(filter));
            return builder;
        }
    }
}

/*
 * Starts the web host in one of two modes. With the --windows-service argument it runs as a
 * Windows service; otherwise it runs in the console, with IIS integration. Both host builders load
 * a required hosting.json from the executing assembly's folder. They share one
 * application-configuration routine and one logging routine, and both register the Kestrel options
 * setup. Any exception escaping startup or the run loop is written to the Windows Event Log
 * through advapi32 calls and then rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using PritaRel.Backend.Common.ActionFilters;
using PritaRel.Backend.Common.JsonConverters;
using PritaRel.Backend.Common.Middleware;
using PritaRel.Backend.Mapping;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Infrastructure.BackgroundProcessing;
using PritaRel.Infrastructure.Logging;
using PritaRel.Shared;
using PritaRel.Shared.Extensions;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Internal;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Server.Kestrel.Core.Internal;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Console;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.PlatformAbstractions;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace PritaRel.Backend
{
    public class Program
    {
        /// <summary>
        /// Opens an event log handle for a named source, and a null server name targets the local
        /// machine.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegisterEventSource")]
        static extern IntPtr RegisterEventSource(
            string lpUNCServerName,
            string lpSourceName);

        // ReSharper disable once InconsistentNaming
        public const ushort EVENTLOG_INFORMATION_TYPE = 0x0004;
        // ReSharper disable once InconsistentNaming
        public const ushort EVENTLOG_WARNING_TYPE = 0x0002;
        // ReSharper disable once InconsistentNaming
        public const ushort EVENTLOG_ERROR_TYPE = 0x0001;


        /// <summary>
        /// Releases a handle obtained from RegisterEventSource.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "DeregisterEventSource")]
        static extern bool DeregisterEventSource(IntPtr hEventLog);

        /// <summary>
        /// Binds the Unicode entry point, so CharSet.Unicode makes the string array marshal as
        /// UTF-16 to match it.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ReportEventW", CharSet = CharSet.Unicode)]
        static extern bool ReportEvent(
            IntPtr hEventLog,
            ushort wType,
            ushort wCategory,
            int dwEventID,
            IntPtr lpUserSid,
            ushort wNumStrings,
            uint dwDataSize,
            string[] lpStrings,
            byte[] lpRawData);


        public static void WriteEventLogTextEntryApi(string text, ushort logType, int logEventId,  byte[] rawData = null)
        {
            // A source named "PritaRel" is registered per call and released right after, so
            // no handle is kept between entries.
            var eventSource = RegisterEventSource(null, "PritaRel");
            // A null rawData yields a size of 0, while a 16-byte array yields 16, so the declared
            // size always matches what is passed.
            uint dataSize = (uint) (rawData?.Length ?? 0);

            // wNumStrings is 1 because exactly one string is passed. Category is 0 and no user SID
            // is attached.
            ReportEvent(eventSource, logType, 0, logEventId, IntPtr.Zero, 1, dataSize, new[] {text}, rawData);
            DeregisterEventSource(eventSource);
        }
        
        
        public static void Main(string[] args)
        {
            try
            {
                // The argument must match the flag exactly, and any other arguments are ignored
                // here.
                if (args.Contains("--windows-service"))
                {
                    var host = CreateServiceWebHostBuilder().UseStartup<Startup>().Build();
                    // Blocks until the service is stopped, just as Run blocks in console mode.
                    host.RunAsService();
                }
                else
                {
                    var host = CreateConsoleWebHostBuilder().UseStartup<Startup>().Build();
                    host.Run();
                }
            }
            catch (Exception ex)
            {
                // Logs the message followed by the full exception text, as an error with event id
                // 1.
                WriteEventLogTextEntryApi(ex.Message + "\n" + ex, EVENTLOG_ERROR_TYPE, 1, null);
                // The bare throw keeps the original stack trace, and the process still fails after
                // the entry is written.
                throw;
            }

        }

        /// <summary>
        /// Unlike the console builder, this sets the content root to the entry assembly's folder
        /// instead of the current directory, and it has no IIS integration.
        /// </summary>
        public static IWebHostBuilder CreateServiceWebHostBuilder()
        {
            // hosting.json is not optional, so if it is missing, Build throws; Main then catches
            // the exception and logs it.
            var config = new ConfigurationBuilder()
                .SetBasePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))
                .AddJsonFile("hosting.json", optional: false)
                .Build(); 

            var host = new WebHostBuilder()
                .UseConfiguration(config)
                .UseKestrel()
                .UseContentRoot(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location))
                .ConfigureAppConfiguration(ConfigureAppConfiguration)
                .ConfigureLogging(ConfigureLogging)
                .UseDefaultServiceProvider((context, options) =>
                {
                })
                .ConfigureServices((services) =>
                {
                    services.AddTransient<IConfigureOptions<KestrelServerOptions>, KestrelServerOptionsSetup>();
                });

            return host;

        }

        /// <summary>
        /// Sets the content root to the process's working directory and adds IIS integration.
        /// Otherwise the configuration matches the service builder.
        /// </summary>
        public static IWebHostBuilder CreateConsoleWebHostBuilder()
        {
            var config = new ConfigurationBuilder()
                .SetBasePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))
                .AddJsonFile("hosting.json", optional: false)
                .Build();

            var host = new WebHostBuilder()
                .UseConfiguration(config)
                .UseKestrel()
                .UseContentRoot(Directory.GetCurrentDirectory())
                .ConfigureAppConfiguration(ConfigureAppConfiguration)
                .ConfigureLogging(ConfigureLogging)
                .UseIISIntegration()
                .UseDefaultServiceProvider((context, options) =>
                {
                })
                .ConfigureServices((services) =>
                {
                    services.AddTransient<IConfigureOptions<KestrelServerOptions>, KestrelServerOptionsSetup>();
                });

            return host;
        }

        private static void ConfigureAppConfiguration(WebHostBuilderContext hostingContext, IConfigurationBuilder config)
        {
            var env = hostingContext.HostingEnvironment;
            // appsettings.json is required. The environment file is added after it, so its keys
            // override the base values. For example, in the Development environment
            // appsettings.Development.json is layered on top. Both files reload when changed.
            config
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .AddJsonFile($"appsettings.{env.EnvironmentName}.json", optional: true, reloadOnChange: true);

            // Receives the content root, so in service mode it is the executable's folder and in
            // console mode the working directory.
            Paths.SetApplicationDirectory(env.ContentRootPath);

            env.ConfigureLog4Net("log4net.xml");
        }

        private static void ConfigureLogging(WebHostBuilderContext hostingContext, ILoggingBuilder logging) {
            // Filters from the Logging configuration section apply to the console provider added
            // on the next line.
            logging.AddConfiguration(hostingContext.Configuration.GetSection("Logging"));
            logging.AddConsole();
            if (hostingContext.HostingEnvironment.IsDevelopment())
            {
                // Passes Debug and higher to log4net in Development.
                logging.AddLog4Net(level => level > LogLevel.Trace);
            }
            else
            {
                // Outside Development, log4net receives only Information and higher.
                logging.AddLog4Net(level => level > LogLevel.Debug);
            }
        }
    }
}

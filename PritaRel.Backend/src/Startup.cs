using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using PritaRel.Backend.Common;
using PritaRel.Backend.Common.ActionFilters;
using PritaRel.Backend.Common.JsonConverters;
using PritaRel.Backend.Common.Middleware;
using PritaRel.Backend.Mapping;
using PritaRel.DI;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Infrastructure.BackgroundProcessing;
using PritaRel.Infrastructure.Logging;
using PritaRel.Shared;
using PritaRel.Shared.Extensions;
using Autofac;
using AutoMapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Internal;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.PlatformAbstractions;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Swagger;

namespace PritaRel.Backend
{
    public class Startup
    {

        private readonly IHostingEnvironment      _env;
        private readonly IConfiguration           _configuration;
        private readonly ILogger<Startup>         _logger;

        public Startup(IHostingEnvironment env, IConfiguration configuration, ILogger<Startup> logger)
        {
            _env           = env;
            _configuration = configuration;
            _logger        = logger;
        }

        public IServiceProvider ConfigureServices(IServiceCollection services)
        {
            LogSystemInformations();

            services.Configure<ApplicationOptions>(_configuration.GetSection("Application"));

            services.AddLocalization(options => { options.ResourcesPath = "Localization"; });

            services.AddBackgroundProcessing();

            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();

            services.AddMvc(options =>
            {
                options.Filters.Add<ActiveRaceConsistencyCheckFilter>();
            }).AddJsonOptions(options =>
            {
                options.SerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
                options.SerializerSettings.Converters.Add(new EmptyStringToNullJsonConverter());
            });

            services.AddSignalR();

#if (DEBUG)
            if (_env.EnvironmentName != "Test")
                services.AddSwaggerGen(c =>
                {
                    var basePath = PlatformServices.Default.Application.ApplicationBasePath;
                    var xmlDocPath = Path.Combine(basePath, "api.xml");
                    c.IncludeXmlComments(xmlDocPath);
                    c.SwaggerDoc("v1", new OpenApiInfo { Version = "v1", Title = "PritaRel API" });
                    c.DescribeAllEnumsAsStrings();
                });
#endif

            services.AddTransient<Profile, ViewModelMappingProfile>();
            var provider = Manager.Configure(services, _configuration);

            Manager.Container.ResolveNamed<IEntityContext>("System").Migrate();
            Manager.Container.ResolveNamed<IEntityContext>("User").Migrate();

            var userRepositoryInitializer = Manager.Container.Resolve<IUserRepositoryInitializer>();
            userRepositoryInitializer.Initialize();

            return provider;
        }

        private RequestLocalizationOptions MakeLocalizationOptions()
        {
            var supportedCultures = new List<CultureInfo>
            {
                new CultureInfo("en-US"),
                new CultureInfo("cs-CZ"),
                new CultureInfo("sk-SK"),
            };
            var result = new RequestLocalizationOptions
            {
                DefaultRequestCulture = new RequestCulture("en-US"),
                SupportedCultures = supportedCultures,
                SupportedUICultures = supportedCultures
            };
            result.RequestCultureProviders.Insert(0, new UserCultureProvider());
            return result;
        }

        public void Configure(IApplicationBuilder app, IHostingEnvironment env, ILoggerFactory loggerFactory, IApplicationLifetime applicationLifetime)
        {
            applicationLifetime.ApplicationStarted.Register(async () =>
            {
                var applicationStartStopService = app.ApplicationServices.GetService<IDomainStartup>();
                await applicationStartStopService.ApplicationStartedAsync();
            });

            app.UseRequestLocalization(MakeLocalizationOptions());

            app.UseMiddleware<NoCacheMiddleware>();

            app.UseMiddleware<ExceptionHandlerMiddleware>();

            app.UseMiddleware<AngularMiddleware>();

            app.UseBackgroundProcessing();

            app.UseSignalR(RegisterHubs);

            app.UseMvc();

            var localizationService = app.ApplicationServices.GetService<ILocalizationService>();
            var cultureName = localizationService.GetBuildCultureName();

            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(Path.Combine(_env.WebRootPath, cultureName.Substring(0, 2)))
            });
            
            
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(Path.Combine(_env.ContentRootPath, "Content//Images")),
                RequestPath = new PathString("/Images")
            });


#if (DEBUG)
            if (env.EnvironmentName != "Test")
            {
                app.UseSwagger();
                app.UseSwaggerUI((c) =>
                {
                    c.SwaggerEndpoint("/swagger/v1/swagger.json", "PritaRel API");
                    c.DocumentTitle = "PritaRel API";
                });
            }
#endif
            var telemetryService = app.ApplicationServices.GetService<ITelemetryService>();
            telemetryService.ApplicationStartEvent();
        }

        private void RegisterHubs(HubRouteBuilder builder)
        {
            var hubMapper = typeof(HubRouteBuilder).GetMethod("MapHub", new[] { typeof(PathString) });

            var assembly = Assembly.Load("PritaRel.Application");
            var hubs = assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(Hub)) && !t.IsAbstract);

            foreach (var hub in hubs)
            {
                var path = $"/hubs/{Regex.Replace(hub.Name, "Hub$", String.Empty).KebabCase()}";
                _logger.LogInformation($"Mapping Hub {path}");
                hubMapper.MakeGenericMethod(hub).Invoke(builder, new object[] { new PathString(path) });
            }
        }

        private void LogSystemInformations()
        {
            var systemInfo = new StringBuilder();
            systemInfo.AppendLine("Version: " + ApplicationBuildInfo.Get().Version);
            systemInfo.AppendLine($"Internal: {ApplicationBuildInfo.Get().Test}");
            systemInfo.AppendLine($"x64 OS: {Environment.Is64BitOperatingSystem}");
            systemInfo.Append($"x64: {Environment.Is64BitProcess}");

            _logger.LogInformation(systemInfo.ToString());
        }
    }
}

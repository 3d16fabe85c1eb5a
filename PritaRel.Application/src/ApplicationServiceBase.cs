/*
 * Base for application services that supplies a typed logger and a mediator. Both start as null
 * objects, so a service works until property injection replaces them.
 */
#nullable enable
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Shared.NullObjects;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PritaRel.Application
{
    internal class ApplicationServiceBase<T> : LocalizableService, IApplicationService
    {
        /// <summary>
        /// The setter is public so the container can inject the logger, but only subclasses can
        /// read it.
        /// </summary>
        public ILogger<T> Logger { protected get; set; }

        public IMediator Mediator { protected get; set; }

        protected ApplicationServiceBase()
        {
            Logger = new NullLogger<T>();
            Mediator = new NullMediator();
        }
    }
}

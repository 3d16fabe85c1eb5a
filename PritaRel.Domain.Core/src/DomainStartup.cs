/*
 * Builds the athlete search index once when the application starts. Every athlete is loaded with
 * its club through the athlete domain service, then passed to the index builder, which commits on
 * success and rolls back on failure. A static flag allows only one start per process, and a second
 * call throws a DomainException. Every failure is logged and then rethrown to the caller.
 */
using System;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PritaRel.Domain.Core
{
    internal class DomainStartup : IDomainStartup
    {
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly ISearchIndexBuilder<Athlete> _athleteSearchIndexBuilder;
        private readonly ILogger _logger;
        /// <summary>
        /// Static, so the flag is shared by every DomainStartup instance, including those from
        /// different lifetime scopes.
        /// </summary>
        private static bool isInitialized = false;

        /// <summary>
        /// ctor
        /// </summary>
        public DomainStartup(IAthleteDomainService athleteDomainService, ISearchIndexBuilder<Athlete> athleteSearchIndexBuilder, ILogger<DomainStartup> logger)
        {
            _athleteDomainService = athleteDomainService;
            _athleteSearchIndexBuilder = athleteSearchIndexBuilder;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task ApplicationStartedAsync()
        {
            try
            {
                if (isInitialized)
                    throw new DomainException("Domain is already initialized!");
                // The flag is set before the index is built, so a call made after a failed start
                // also throws.
                isInitialized = true;
                await InitializeAthleteIndexAsync();
            }
            catch(Exception exception)
            {
                _logger.LogError(exception, "Domain startup failed!");
                throw;
            }
        }

        private async Task InitializeAthleteIndexAsync()
        {
            // The club of each athlete is loaded together with the athletes, so club data is
            // present when the index is built.
            var allAthletes = await _athleteDomainService.GetAthletesAsync(x => x.Include(i => i.Club));
            try
            {
                _athleteSearchIndexBuilder.CreateIndex(allAthletes);
                _athleteSearchIndexBuilder.Commit();
            }
            catch(Exception)
            {
                // Only errors from building or committing the index lead to a rollback; errors
                // from loading athletes pass through without one.
                _athleteSearchIndexBuilder.Rollback();
                throw;
            }
        }
    }
}

/*
 * Turns the results of a set of disciplines into a CSV stream. The domain service loads result
 * entities using an include chain passed in as a delegate, then each result is mapped in memory to
 * a ResultCsvExport row. The rows go to the injected CSV writer, whose stream is returned as is.
 * The only state is the two collaborators, set once in the constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Csv;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Utils;
using PritaRel.Domain.Values;
using MoreLinq;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Application.Services.ExportCsvDataService
{
    /// <summary>
    /// Builds a CSV export of results for the given disciplines, one row per result, using the last
    /// registration participant by order as the athlete.
    /// </summary>
    internal class ExportCsvDataService : IExportCsvDataService, IApplicationService
    {
        /// <summary>
        /// Only this writer turns rows into bytes; the service itself builds row objects and never
        /// touches the stream.
        /// </summary>
        private readonly ICsvWriter<ResultCsvExport> _resultsCsvWriter;
        /// <summary>
        /// Finds the results by discipline id; the caller supplies, as a lambda, which navigations
        /// it loads.
        /// </summary>
        private readonly IResultDomainService _resultDomainService;

        /// <summary>
        /// The dependencies are stored without null checks, so a missing one fails only when an
        /// export runs.
        /// </summary>
        public ExportCsvDataService(
            ICsvWriter<ResultCsvExport> resultsCsvWriter, 
            IResultDomainService resultDomainService)
        {
            _resultsCsvWriter = resultsCsvWriter;
            _resultDomainService = resultDomainService;
        }

        /// <summary>
        /// The ids are copied once into an array for the query. The returned stream is the writer's
        /// own; this method neither seeks nor disposes it.
        /// </summary>
        public async Task<Stream> ExportResultsAsync(IEnumerable<int> disciplineIds)
        {
            // The includes load every navigation the row mapping reads, so the projection below
            // needs no further queries.
            var results = await _resultDomainService.GetResultsFromDisciplinesAsync(
                disciplineIds.ToArray(), 
                x => x
                    .Include(i => i.Registration)
                    .ThenInclude(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant)
                    .Include(i => i.Registration.Discipline.DisciplineClass)
                    .Include(i => i.Registration.Discipline.CategoryClass)
                    .Include(i => i.Registration.Discipline.PhaseClass));

            // Only BestResult and Qualify are null-checked here; every other field is copied
            // straight from the entity and its loaded navigations.
            var resultRecords = results.Select(result =>
            {
                // For a registration with several participants, only the last by order supplies
                // bib, name and club.
                var participant = result.Registration.RegistrationParticipants.GetLastByOrder().Participant;

                // BestResultFormatted converts the raw value using the discipline class and the
                // camera flag, so the same number can format differently across disciplines. A
                // null or empty qualify value object becomes a null cell instead of its value.
                return new ResultCsvExport
                {
                    Id = result.Id,
                    DisciplineId = result.Registration.DisciplineId,
                    DisciplineClass = result.Registration.Discipline.DisciplineClass.Description,
                    DisciplineCategory = result.Registration.Discipline.CategoryClass.Description,
                    DisciplinePhase = result.Registration.Discipline.PhaseClass.Description,
                    Order = result.Order,
                    Bib = participant.Bib,
                    Track = result.Registration.Track,
                    LastName = participant.LastName,
                    FirstName = participant.FirstName,
                    ClubTitle = participant.ClubTitle,
                    ClubAbbreviation = participant.ClubAbbreviation,
                    Team = result.Registration.Team,
                    BestResult = result.BestResult,
                    BestResultFormatted = 
                        result.BestResult == null ? 
                        null : 
                        ResultConverter.ConvertFrom(result.BestResult.Value, result.Registration.Discipline.DisciplineClass, result.WithCamera),
                    Score = result.Score,
                    BestWind = result.BestWind,
                    Record = result.Record,
                    Qualify =
                        QualifyValueObject.IsNullOrEmpty(result.Qualify) ? 
                        null : 
                        result.Qualify.GetValue()
                };
            });

            // The rows are produced lazily and enumerated only when the writer consumes them.
            return await _resultsCsvWriter.WriteAsync(resultRecords);
        }
    }
}

/*
 * Writes imported race results onto the registrations of one discipline and reports, for each
 * registration, whether it was matched. The two public text-import methods load the discipline by
 * id or by camera id. They then hand it to the private ImportDisciplineResultsAsync, which refuses
 * disciplines with official results, turns each row into a CameraResultImport and calls
 * UpdateFromCameraResultsAsync with clearing of unmatched results switched on.
 * UpdateFromCameraResultsAsync matches rows to registrations, sets their result fields, lists the
 * registrations no row reached and saves once. Only after that save does the result service
 * recompute orders and scores for the discipline.
 */
using PritaRel.Application.Camera;
using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Application.Services.ResultService;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Utils;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.ResultsImportService
{
    /// <summary>
    /// Service used for importing discipline's results
    /// </summary>
    internal class ResultImportService : IResultImportService, IApplicationService
    {
        /// <summary>
        /// The result service.
        /// </summary>
        private readonly IResultService _resultService;

        /// <summary>
        /// The discipline domain service.
        /// </summary>
        private readonly IDisciplineDomainService _disciplineDomainService;

        /// <summary>
        /// The user entity repository.
        /// </summary>
        private readonly IUserEntityRepository _userEntityRepository;

        public ResultImportService(IResultService resultService, IDisciplineDomainService disciplineDomainService, IUserEntityRepository userEntityRepository)
        {
            _resultService = resultService;
            _disciplineDomainService = disciplineDomainService;
            _userEntityRepository = userEntityRepository;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<ImportDisciplineResultsOutput>> UpdateFromCameraResultsAsync(int disciplineId, IEnumerable<CameraResultImport> cameraResultImports, decimal? wind, bool clearUnknownResults = false)
        {
            // Materializes the input before the discipline is loaded, so a lazy projection such as
            // the one built by the private import runs its parsing here.
            var resultImportsArray = cameraResultImports.ToList();
            var updateFromCameraResultsInfos = new List<ImportDisciplineResultsOutput>();

            // Result must be included because matched and unknown registrations have their Result
            // fields written below. Participants must be included because matching and reporting
            // read their bib and names. First throws when no discipline has this id.
            var discipline = (await _userEntityRepository.QueryAsync<Discipline>(
                x => x.Id == disciplineId,
                x => x.Include(i => i.Registrations)
                            .ThenInclude(i => i.Result)
                        .Include(i => i.Registrations)
                            .ThenInclude(i => i.RegistrationParticipants)
                            .ThenInclude(i => i.Participant)
                        .Include(i => i.DisciplineClass)))
                .First();

            // A null wind leaves the stored value unchanged, while any value, including zero,
            // overwrites it.
            if (wind.HasValue)
            {
                discipline.Wind = wind;
            }

            // Starts as a copy of every registration, and each matched registration is removed
            // from it. A registration that several rows match is overwritten by each of them,
            // because removing it a second time finds nothing and does nothing.
            var unknownRegistrations = discipline.Registrations.ToList();

            foreach (var resultImport in resultImportsArray)
            {
                Registration currentRegistration = null;

                // A zero track or bib counts as not given, so the combined match is tried only
                // when both are set. For example, a row with Track 3 and Bib 17 matches the
                // registration on track 3 whose last participant by order has bib 17.
                if (resultImport.Track != 0
                    && resultImport.Bib != 0)
                {
                    currentRegistration = discipline.Registrations.FirstOrDefault(x =>
                        x.RegistrationParticipants.GetLastByOrder().Participant.Bib == resultImport.Bib
                            && x.Track == resultImport.Track);
                }

                // Fallback by bib alone: this takes the first registration whose last participant
                // has the bib, whatever its track.
                if (currentRegistration == null && resultImport.Bib != 0
                    && discipline.Registrations.Any(x => x.RegistrationParticipants.GetLastByOrder().Participant.Bib == resultImport.Bib))
                {
                    currentRegistration =
                        discipline.Registrations.FirstOrDefault(x =>
                            x.RegistrationParticipants.GetLastByOrder().Participant.Bib == resultImport.Bib);
                }

                // Last fallback by track alone. For example, a row with Track 3 and Bib 99 where
                // no one wears 99 lands on the first registration on track 3.
                if (currentRegistration == null && resultImport.Track != 0
                    && discipline.Registrations.Any(x => x.Track == resultImport.Track))
                {
                    currentRegistration =
                        discipline.Registrations.FirstOrDefault(x => x.Track == resultImport.Track);
                }

                if (currentRegistration != null)
                {
                    // The reported bib and names come from the first participant in the
                    // collection, while matching used GetLastByOrder, so they can differ for
                    // registrations with several participants.
                    updateFromCameraResultsInfos.Add(new ImportDisciplineResultsOutput
                    {
                        ParticipantId = currentRegistration.Id,
                        Track = currentRegistration.Track,
                        Bib = currentRegistration.RegistrationParticipants.First().Participant.Bib,
                        FirstName = currentRegistration.RegistrationParticipants.First().Participant.FirstName,
                        LastName = currentRegistration.RegistrationParticipants.First().Participant.LastName,
                        ErrorCode = ImportDisciplineResultsErrorCode.Ok
                    });

                    // An Ok row without a time is still counted as matched, but it is flagged
                    // NoResultsDefined and its stored time and OrderHelp are cleared. WithCamera
                    // and ResultType are left as they were.
                    if (!resultImport.BestResult.HasValue 
                        && resultImport.ResultType == ResultType.Ok)
                    {
                        updateFromCameraResultsInfos.Last().ErrorCode =
                            ImportDisciplineResultsErrorCode.NoResultsDefined;

                        currentRegistration.Result.BestResult = null;
                        currentRegistration.Result.OrderHelp = null;
                    }
                    else
                    {
                        // Only Ok rows keep a time. A DidNotFinish, DidNotStart, Disqualified or
                        // BestTime row stores its type with a null BestResult.
                        currentRegistration.Result.BestResult = resultImport.ResultType == ResultType.Ok
                            ? ResultConverter.FromTimeSpan(resultImport.BestResult ?? TimeSpan.Zero)
                            : (decimal?)null;
                        currentRegistration.Result.WithCamera = true;
                        currentRegistration.Result.ResultType = resultImport.ResultType;
                        // The row's place is kept as OrderHelp, not as Order.
                        currentRegistration.Result.OrderHelp = resultImport.Place;
                    }

                    unknownRegistrations.Remove(currentRegistration);
                }
            }

            // Registrations that no row reached are reported as UnknownTrackOrBib whether or not
            // their results are cleared.
            foreach (var unknownReg in unknownRegistrations)
            {
                updateFromCameraResultsInfos.Add(new ImportDisciplineResultsOutput
                {
                    ParticipantId = unknownReg.Id,
                    Track = unknownReg.Track,
                    Bib = unknownReg.RegistrationParticipants.First().Participant.Bib,
                    FirstName = unknownReg.RegistrationParticipants.First().Participant.FirstName,
                    LastName = unknownReg.RegistrationParticipants.First().Participant.LastName,
                    ErrorCode = ImportDisciplineResultsErrorCode.UnknownTrackOrBib
                });

                // Clearing resets order, helper order, time and type to a blank Ok result, but
                // leaves WithCamera untouched.
                if (clearUnknownResults)
                {
                    unknownReg.Result.Order = null;
                    unknownReg.Result.OrderHelp = null;
                    unknownReg.Result.BestResult = null;
                    unknownReg.Result.ResultType = ResultType.Ok;
                }
            }

            // One save persists the wind, the matched results and the cleared results together. An
            // exception earlier in the method leaves all of them unsaved.
            await _userEntityRepository.SaveChangesAsync();

            // The list holds matched rows in input order, one entry per matched row, followed by
            // the unknown registrations.
            return updateFromCameraResultsInfos;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<ImportDisciplineResultsOutput>> ImportDisciplineResultsAsync(int disciplineId, IEnumerable<ImportDisciplineResultsInput> inputs, decimal? wind)
        {
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);

            return await ImportDisciplineResultsAsync(discipline, inputs, wind);
        }

        /// <inheritdoc />
        public async Task<IEnumerable<ImportDisciplineResultsOutput>> ImportDisciplineResultsByCameraIdAsync(int cameraId, IEnumerable<ImportDisciplineResultsInput> inputs, decimal? wind)
        {
            // Only DisciplineClass is included here, because the update reloads the discipline
            // with its registrations by id. SingleOrDefault returns null when no discipline has
            // the camera id, and it throws when several do.
            var discipline = (await _disciplineDomainService.GetDisciplinesAsync(x => x.CameraId == cameraId,
                x => x.Include(i => i.DisciplineClass))).SingleOrDefault();

            if (discipline == null)
            {
                throw new Domain.Exceptions.DomainException("A discipline with the camera ID not found!");
            }

            return await ImportDisciplineResultsAsync(discipline, inputs, wind);
        }

        /// <summary>
        /// Imports the results asynchronous.
        /// </summary>
        /// <param name="discipline">The discipline.</param>
        /// <param name="inputs">The inputs.</param>
        /// <returns>Returns the information about the import</returns>
        /// <exception cref="Domain.Exceptions.DomainException">Cannot import, the discipline has already official results!</exception>
        private async Task<IEnumerable<ImportDisciplineResultsOutput>> ImportDisciplineResultsAsync(Discipline discipline,
            IEnumerable<ImportDisciplineResultsInput> inputs, decimal? wind)
        {
            // This check runs before anything is parsed or written, so a discipline with official
            // results is left unchanged.
            if (discipline.IsOfficialResults)
            {
                throw new Domain.Exceptions.DomainException("Cannot import, the discipline has already official results!");
            }

            // Deferred: this projection runs only when UpdateFromCameraResultsAsync lists the
            // rows.
            var results = inputs.Select(input =>
            {
                // When the text does not parse as a time, it is matched by name,
                // case-insensitively, against the result types. Unrecognized text stays Ok
                // with no time.
                var bestResult = input.Result.ParseBestResult();

                var resultType = ResultType.Ok;

                if (!bestResult.HasValue)
                {
                    // The whole text is compared with each enum name, so "disqualified" becomes
                    // Disqualified but an abbreviation matches nothing. A non-time text that
                    // matches no name goes on as an Ok row without a time, which the update flags
                    // NoResultsDefined.
                    if (string.Compare(input.Result, ResultType.BestTime.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.BestTime;
                    }
                    else if (string.Compare(input.Result, ResultType.DidNotFinish.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.DidNotFinish;
                    }
                    else if (string.Compare(input.Result, ResultType.DidNotStart.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.DidNotStart;
                    }
                    else if (string.Compare(input.Result, ResultType.Disqualified.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.Disqualified;
                    }
                }

                // The input's Order becomes Place, which the update stores as OrderHelp.
                return new CameraResultImport
                {
                    Place = input.Order,
                    Track = input.Track,
                    Bib = input.Bib,
                    BestResult = bestResult,
                    ResultType = resultType
                };
            });

            // Passing true clears the stored results of registrations that the file does not
            // mention.
            var result = await UpdateFromCameraResultsAsync(discipline.Id, results, wind, true);

            // This runs after the update has saved, so the recomputation sees the imported values.
            await _resultService.AssignOrderWithScoreAsync(new[] { discipline.Id }, false);

            return result;
        }
    }
}

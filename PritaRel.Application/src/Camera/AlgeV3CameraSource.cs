using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Camera.Alge;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;

namespace PritaRel.Application.Camera
{
    /// <summary>
    /// Alge cameras with XML files (version 3). Each discipline is one heat named by its CameraId:
    /// {CameraId}.heatxml goes out with the start list, and the meet file {raceId}.meetxml lists
    /// all of them. Results come back in {CameraId}.heatresultxml. Files sit under Camera\{raceId}\.
    /// </summary>
    internal class AlgeV3CameraSource : BaseCameraSource
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IAlgeCameraV3Files _algeCameraV3Files;
        private readonly IAlgeV3FileNameProvider _fileNameProvider;
        private readonly IFileSystemService _fileSystemService;

        public AlgeV3CameraSource(IActiveRaceService activeRaceService, IAlgeCameraV3Files algeCameraV3Files,
            IAlgeV3FileNameProvider fileNameProvider, IFileSystemService fileSystemService)
        {
            _activeRaceService = activeRaceService;
            _algeCameraV3Files = algeCameraV3Files;
            _fileNameProvider = fileNameProvider;
            _fileSystemService = fileSystemService;
        }

        /// <summary>
        /// Writes one heat file per discipline and one meet file with a single session whose
        /// events are the disciplines, ordered by start time and phase order.
        /// </summary>
        public override async Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            Race activeRace = await _activeRaceService.GetActiveRaceAsync();
            List<Event> events = new List<Event>();

            foreach (CameraDisciplineExport cameraDisciplineExport in cameraDisciplineExports.OrderBy(x => x.Discipline.Start).ThenBy(x => x.Discipline.PhaseOrder))
            {
                Discipline discipline = cameraDisciplineExport.Discipline;
                Heat heat = MakeHeat(discipline, cameraDisciplineExport.Registrations);
                await _algeCameraV3Files.HeatExport(heat);

                events.Add(new Event
                {
                    Nr = heat.Nr,
                    Id = heat.Id,
                    Name = MakeDisciplineDescriptionText(discipline),
                    Distance = heat.Distance,
                    ScheduledStarttime = heat.ScheduledStarttime,
                    Heats = new List<Heat> { heat }
                });
            }

            await _algeCameraV3Files.MeetExport(new Meet
            {
                Name = activeRace.Title,
                Id = activeRace.Id.ToString(CultureInfo.InvariantCulture),
                City = activeRace.Venue,
                Sessions = new List<Session>
                {
                    new Session
                    {
                        Name = activeRace.Title,
                        Id = activeRace.Id.ToString(CultureInfo.InvariantCulture),
                        Nr = 1,
                        Date = activeRace.OpenDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        Events = events
                    }
                }
            });
        }

        /// <summary>
        /// The heat name is the CameraId, so the result file the camera writes for it can be found
        /// again on import. Competitors are listed by lane.
        /// </summary>
        private Heat MakeHeat(Discipline discipline, IEnumerable<CameraRegistrationParticipantPair> cameraRegistrationParticipantPairs)
        {
            string cameraId = discipline.CameraId?.ToString(CultureInfo.InvariantCulture);
            return new Heat
            {
                Name = cameraId,
                Id = discipline.Guid.ToString(),
                Nr = cameraId,
                Distance = discipline.DisciplineClass.TrackLength?.ToString(CultureInfo.InvariantCulture),
                ScheduledStarttime = discipline.Start.ToString("s", CultureInfo.InvariantCulture),
                Competitors = cameraRegistrationParticipantPairs
                    .OrderBy(x => x.Registration.Track)
                    .Select(x => new Competitor
                    {
                        Bib = x.Participant.Bib.ToString(CultureInfo.InvariantCulture),
                        Lane = x.Registration.Track.ToString(CultureInfo.InvariantCulture),
                        Lastname = x.Participant.LastName,
                        Firstname = x.Participant.FirstName,
                        Club = x.Participant.ClubAbbreviation,
                        Nation = x.Participant.Country
                    })
                    .ToList()
            };
        }

        /// <summary>
        /// Every discipline must have a CameraId. A discipline whose heat result file is not there
        /// yet is left out of the returned list.
        /// </summary>
        public override async Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines)
        {
            IList<CameraDisciplineImport> cameraDisciplineImports = new List<CameraDisciplineImport>();

            foreach (Discipline discipline in disciplines)
            {
                if (!discipline.CameraId.HasValue)
                {
                    throw new DisciplineHasNoCameraException("Camera ID is not assigned!", discipline);
                }

                string heatName = discipline.CameraId.Value.ToString(CultureInfo.InvariantCulture);
                if (_fileSystemService.IsExists(await _fileNameProvider.GetHeatResultPath(heatName)))
                {
                    HeatResult heatResult = await _algeCameraV3Files.HeatResultImport(heatName);
                    cameraDisciplineImports.Add(new CameraDisciplineImport
                    {
                        DisciplineId = discipline.Id,
                        Wind = ParseWind(heatResult.Wind),
                        CameraImportData = (heatResult.Results?.Competitors ?? new List<Competitor>()).Select(ToCameraResultImport).ToArray()
                    });
                }
            }

            return cameraDisciplineImports;
        }

        /// <summary>
        /// The full-precision run time wins over the rounded one when the camera gives it. A
        /// competitor with a State of DNS, DNF or DQ/DSQ, or with a disqualification, has no time.
        /// </summary>
        private CameraResultImport ToCameraResultImport(Competitor competitor)
        {
            ResultType resultType = DetermineResultType(competitor);
            return new CameraResultImport
            {
                Place = ParseInt(competitor.Rank),
                Track = ParseInt(competitor.Lane),
                Bib = ParseInt(competitor.Bib),
                BestResult = resultType == ResultType.Ok
                    ? ParseBestResult(string.IsNullOrWhiteSpace(competitor.RuntimeFullPrecision) ? competitor.Runtime : competitor.RuntimeFullPrecision)
                    : null,
                ResultType = resultType
            };
        }

        private ResultType DetermineResultType(Competitor competitor)
        {
            string state = competitor.State?.Trim() ?? string.Empty;
            if (string.Compare(state, "DNS", StringComparison.InvariantCultureIgnoreCase) == 0) return ResultType.DidNotStart;
            if (string.Compare(state, "DNF", StringComparison.InvariantCultureIgnoreCase) == 0) return ResultType.DidNotFinish;
            if (string.Compare(state, "DQ", StringComparison.InvariantCultureIgnoreCase) == 0
                || string.Compare(state, "DSQ", StringComparison.InvariantCultureIgnoreCase) == 0
                || !string.IsNullOrWhiteSpace(competitor.Disqualification)) return ResultType.Disqualified;
            return ResultType.Ok;
        }
    }
}

/*
 * Exports a semicolon-separated start list for the active race in windows-1250, and imports wind
 * and results from two fixed-name text files in the same folder. The export skips disciplines
 * marked with official results and orders the rest by start, then by phase order. It writes a
 * header row, then one row per discipline followed by a row per entrant. The import reads both
 * files once and then, for each discipline, picks the wind row and the result rows whose camera Id
 * equals the discipline's. A missing file yields an empty array, so each discipline still gets an
 * entry, just without wind or results.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Camera
{
    /// <summary>
    /// Omega and OrisMeeting cameras.
    /// </summary>
    internal class OmegaCameraSource : BaseCameraSource
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IFileSystemService _fileSystemService;
        /// <summary>
        /// The same code page is used for the exported start list and for both imported files.
        /// </summary>
        private readonly Encoding CurrentEncoding = Encoding.GetEncoding("windows-1250");

        public OmegaCameraSource(IActiveRaceService activeRaceService, IFileSystemService fileSystemService)
        {
            _activeRaceService = activeRaceService;
            _fileSystemService = fileSystemService;
        }

        public override async Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            StringBuilder sb = new StringBuilder();
            // A single header row comes before all the data rows.
            sb.AppendLine("Event Code;Date;Time;Lane/order;Bib No;;;;;;;");

            // Disciplines with official results are left out of the start list entirely.
            foreach (var cameraDisciplineExport in cameraDisciplineExports.Where(x => !x.Discipline.IsOfficialResults).OrderBy(x => x.Discipline.Start).ThenBy(x => x.Discipline.PhaseOrder))
            {
                // A discipline row holds the camera Id, the start date as dd.MM.yyyy, the start
                // time as HH:mm, six empty fields, a length, the description and a fixed trailing
                // text. The ':' in HH:mm follows the current culture's time separator.
                sb.AppendFormat("{0};{1:dd.MM.yyyy};{2:HH:mm};;;;;;{3};{4};;Example Timing s.r.o.",
                    cameraDisciplineExport.Discipline.CameraId,
                    cameraDisciplineExport.Discipline.Start,
                    cameraDisciplineExport.Discipline.Start,
                    (cameraDisciplineExport.Discipline.DisciplineClass.Id == 50 ? 200 : cameraDisciplineExport.Discipline.DisciplineClass.TrackLength),
                    MakeDisciplineDescriptionText(cameraDisciplineExport.Discipline));
                // AppendFormat adds no line break, so AppendLine ends each row.
                sb.AppendLine();

                // Entrants are written in the order given, without sorting.
                foreach (var cameraRegistrationParticipantPair in cameraDisciplineExport.Registrations)
                {
                    // Example: track 4 and bib 12 produce ";;;4;12;Last;First;Club".
                    sb.AppendFormat(";;;{0};{1};{2};{3};{4}", cameraRegistrationParticipantPair.Registration.Track, cameraRegistrationParticipantPair.Participant.Bib, cameraRegistrationParticipantPair.Participant.LastName, cameraRegistrationParticipantPair.Participant.FirstName, cameraRegistrationParticipantPair.Participant.ClubAbbreviation);
                    sb.AppendLine();
                }
            }

            // The race is looked up only after the content is built, and the result goes to
            // Camera\{raceId}\STARTLIST.CSV.
            int activeRaceId = (await _activeRaceService.GetActiveRaceAsync()).Id;
            await _fileSystemService.WriteFileAsync(sb.ToString(), $@"Camera\{activeRaceId}\STARTLIST.CSV", CurrentEncoding);
        }

        public override async Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines)
        {
            IList<CameraDisciplineImport> cameraDisciplineImports = new List<CameraDisciplineImport>();
            // Both files are read once, before the loop. Each read looks up the active race on its
            // own.
            DisciplineWind[] disciplineWinds = await ReadDisciplineWindsAsync();
            DisciplineResult[] disciplineResults = await ReadDisciplineResultsAsync();
            // Example: a raw Time of 105230 becomes Math.Ceiling(10523.0) / 1000 = 10.523 seconds.
            // A raw value of 105231 rounds up to 10.524.
            Func<int, double> timeToSecondsThousandsAccuracy = (int time) => Math.Ceiling(time / 10.0) / 1000;

            foreach (var discipline in disciplines)
            {
                cameraDisciplineImports.Add(new CameraDisciplineImport()
                {
                    DisciplineId = discipline.Id,
                    Wind = disciplineWinds.SingleOrDefault(x => x.CameraId == discipline.CameraId)?.Wind,
                    CameraImportData = disciplineResults
                        .Where(x => x.CameraId == discipline.CameraId)
                        .Select(x => new CameraResultImport()
                        {
                            Place = x.Order,
                            Track = x.Track,
                            BestResult = x.Time == 0 ? (TimeSpan?)null : TimeSpan.FromSeconds(timeToSecondsThousandsAccuracy(x.Time)),
                            Bib = x.Bib,
                            ResultType = ConvertIdStatus(x.IdStatus)
                        })
                });
            }

            return cameraDisciplineImports;
        }

        /// <summary>
        /// Status 2 is DNS, 3 is DNF and 4 is DQ. Every other code, including unknown ones, is
        /// treated as Ok.
        /// </summary>
        private ResultType ConvertIdStatus(int idStatus)
        {
            switch (idStatus)
            {
                case 2: return ResultType.DidNotStart;
                case 3: return ResultType.DidNotFinish;
                case 4: return ResultType.Disqualified;
                default: return ResultType.Ok;
            }
        }

        private async Task<DisciplineWind[]> ReadDisciplineWindsAsync()
        {
            var disciplineWinds = new List<DisciplineWind>();
            int activeRaceId = (await _activeRaceService.GetActiveRaceAsync()).Id;
            string resultFilePath = $@"Camera\{activeRaceId}\LSTRRSLT.TXT";
            // A missing wind file is not an error and yields an empty array.
            if (_fileSystemService.IsExists(resultFilePath))
            {
                var data = await _fileSystemService.ReadFileAsync(resultFilePath, CurrentEncoding);
                foreach (string line in data.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Example: 1; 2; 5;"100";"12:00";"+0.5" gives camera Id 5 and wind "+0.5". The
                    // first two numbers and the two quoted fields are checked for shape but not
                    // kept.
                    var m = Regex.Match(line, @"^\s*\d+;\s*\d+;\s*(?'CameraId'\d+);\""[\s\d\.]*\"";\""[\s\d\.:]*\"";\""\s*(?'Wind'[^"";]*)\""");
                    if (m.Success)
                    {
                        disciplineWinds.Add(new DisciplineWind()
                        {
                            CameraId = ParseInt(m.Groups[nameof(DisciplineWind.CameraId)].Value),
                            Wind = ParseWind(m.Groups[nameof(DisciplineWind.Wind)].Value)
                        });
                    }
                }
            }

            return disciplineWinds.ToArray();
        }

        private async Task<DisciplineResult[]> ReadDisciplineResultsAsync()
        {
            var disciplineResults = new List<DisciplineResult>();
            int activeRaceId = (await _activeRaceService.GetActiveRaceAsync()).Id;
            string resultFilePath = $@"Camera\{activeRaceId}\LSTRSLT.TXT";
            // A missing result file yields an empty array, so every discipline imports with no
            // results.
            if (_fileSystemService.IsExists(resultFilePath))
            {
                var data = await _fileSystemService.ReadFileAsync(resultFilePath, CurrentEncoding);
                foreach (string line in data.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Example: 1;1;5;1;"12";4;0;105230;"10.523";1 gives camera 5, bib 12, track 4,
                    // status 0, time 105230, result text 10.523 and order 1. Lines that do not fit
                    // are skipped.
                    var m = Regex.Match(line, @"^\s*\d+\s*;\s*\d+\s*;\s*(?'CameraId'\d+)\s*;\s*\d+\s*;\""\s*(?'Bib'\d*)\s*\"";\s*(?'Track'\d*)\s*;\s*(?'IdStatus'\d+)\s*;\s*(?'Time'\d*)\s*;\""?\s*(?'BestResult'[0-9\:\.]*)\s*\""?;\s*(?'Order'\d*)");
                    if (m.Success)
                    {
                        disciplineResults.Add(new DisciplineResult()
                        {
                            CameraId = ParseInt(m.Groups[nameof(DisciplineResult.CameraId)].Value),
                            Bib = ParseInt(m.Groups[nameof(DisciplineResult.Bib)].Value),
                            Track = ParseInt(m.Groups[nameof(DisciplineResult.Track)].Value),
                            IdStatus = ParseInt(m.Groups[nameof(DisciplineResult.IdStatus)].Value),
                            Time = ParseInt(m.Groups[nameof(DisciplineResult.Time)].Value),
                            BestResult = m.Groups[nameof(DisciplineResult.BestResult)].Value,
                            Order = ParseInt(m.Groups[nameof(DisciplineResult.Order)].Value)
                        });
                    }
                }
            }
            return disciplineResults.ToArray();
        }

        private class DisciplineWind
        {
            public int CameraId { get; set; }
            public decimal? Wind { get; set; }
        }

        /// <summary>
        /// Holds one parsed result row. Time keeps the raw integer that ImportAsync converts to
        /// seconds, and BestResult keeps the time as written.
        /// </summary>
        private class DisciplineResult
        {
            public int CameraId { get; set; }
            public int Bib { get; set; }
            public int Track { get; set; }
            public int IdStatus { get; set; }
            public int Time { get; set; }
            public string BestResult { get; set; }
            public int Order { get; set; }
        }
    }
}

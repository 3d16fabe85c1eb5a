/*
 * Writes one tab-separated start list file per discipline for the active race, and imports result
 * files named by camera Id. Each export file name is built from the camera Id, the discipline and
 * category short descriptions, the first letter of the phase description, and the phase order when
 * there is one. The import reads Camera\{raceId}\{cameraId}.txt for each discipline and skips
 * disciplines whose file is absent. It takes the wind from the start of the file and the results
 * from the third non-empty line onward. No encoding argument is passed, in either direction.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Camera
{
    /// <summary>
    /// Timetronics cameras.
    /// </summary>
    internal class TimetronicsCameraSource : BaseCameraSource
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IFileSystemService _fileSystemService;

        public TimetronicsCameraSource(IActiveRaceService activeRaceService, IFileSystemService fileSystemService)
        {
            _activeRaceService = activeRaceService;
            _fileSystemService = fileSystemService;
        }

        public override async Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            int activeRaceId = (await _activeRaceService.GetActiveRaceAsync()).Id;
            foreach (var cameraDisciplineExport in cameraDisciplineExports)
            {
                string serializedContent = SerializeRegistrations(cameraDisciplineExport.Registrations);
                // An empty phase description gives an empty code, so the file name then ends in
                // "_" before any phase order.
                string phaseCode = cameraDisciplineExport.Discipline.PhaseClass.Description.Length > 0 ? cameraDisciplineExport.Discipline.PhaseClass.Description[0].ToString() : string.Empty;
                // Example: camera 5, "100m", "M", phase "Final" and order "2" give
                // 5_100m_M_F_2.txt.
                string fileName = $"{cameraDisciplineExport.Discipline.CameraId}_{cameraDisciplineExport.Discipline.DisciplineClass.ShortDescription}_{cameraDisciplineExport.Discipline.CategoryClass.ShortDescription}_{phaseCode}";
                if (!string.IsNullOrEmpty(cameraDisciplineExport.Discipline.PhaseOrder)) fileName += $"_{cameraDisciplineExport.Discipline.PhaseOrder}";
                fileName += ".txt";
                // Every discipline's file is written in turn, and a failed write stops the
                // disciplines after it.
                await _fileSystemService.WriteFileAsync(serializedContent, $@"Camera\{activeRaceId}\{fileName}");
            }
        }

        private string SerializeRegistrations(IEnumerable<CameraRegistrationParticipantPair> cameraRegistrationParticipantPairs)
        {
            StringWriter writer = new StringWriter();
            foreach (var cameraRegistrationParticipantPair in cameraRegistrationParticipantPairs)
            {
                var participant = cameraRegistrationParticipantPair.Participant;
                var registration = cameraRegistrationParticipantPair.Registration;
                // Example: bib 12 on track 4 gives "12\t4\tLast\tClub\t[LN 4]". The first name is
                // not written, and entrants keep the order they were given in.
                writer.WriteLine($"{participant.Bib}\t{registration.Track}\t{participant.LastName}\t{participant.ClubAbbreviation}\t[LN {registration.Track}]");
            }

            return writer.ToString();
        }

        public override async Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines)
        {
            IList<CameraDisciplineImport> cameraDisciplineImports = new List<CameraDisciplineImport>();
            int activeRaceId = (await _activeRaceService.GetActiveRaceAsync()).Id;
            foreach (var discipline in disciplines)
            {
                if (discipline.CameraId == null)
                {
                    // A discipline without a camera Id ends the whole import.
                    throw new DomainException("Camera ID is not assigned!");
                }
                string filePath = $@"Camera\{activeRaceId}\{discipline.CameraId.Value}.txt";
                // An absent file is skipped without error, so the returned list can hold fewer
                // entries than there are disciplines.
                if (_fileSystemService.IsExists(filePath))
                {
                    var data = await _fileSystemService.ReadFileAsync(filePath);
                    cameraDisciplineImports.Add(new CameraDisciplineImport()
                    {
                        DisciplineId = discipline.Id,
                        Wind = DeserializeWind(data),
                        CameraImportData = DeserializeResults(data)
                    });
                }
            }

            return cameraDisciplineImports;
        }

        private IEnumerable<CameraResultImport> DeserializeResults(string content)
        {
            var list = new List<CameraResultImport>();

            int lineNo = 0;
            foreach (var line in content.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first two non-empty lines are skipped. Blank lines are removed before
                // counting, so they do not count toward the two.
                if (lineNo++ < 2) continue;
                // The pattern is not anchored, so it can match anywhere in a line. Example:
                // "1\t4\tM10.52\t12" gives place 1, track 4, result 10.52 and bib 12, with the M
                // prefix left outside the group. The bib is optional, and when it is absent
                // ParseInt gets an empty value.
                var m = Regex.Match(line, @"(?'Place'[0-9]+)\t\s*(?'Track'[0-9]*)\t\s*M?(?'BestResult'(?:[0-9\:\.]+|DNS|DNF|DQ))\t?\s*(?'Bib'[0-9]+)?");
                if (m.Success)
                {
                    list.Add(new CameraResultImport()
                    {
                        Place = ParseInt(m.Groups[nameof(CameraResultImport.Place)].Value),
                        Track = ParseInt(m.Groups[nameof(CameraResultImport.Track)].Value),
                        BestResult = ParseBestResult(m.Groups[nameof(CameraResultImport.BestResult)].Value),
                        ResultType = DetermineResultType(m.Groups[nameof(CameraResultImport.BestResult)].Value),
                        Bib = ParseInt(m.Groups[nameof(CameraResultImport.Bib)].Value)
                    });
                }
            }
            return list;
        }

        private ResultType DetermineResultType(string bestResultText)
        {
            // The status texts are compared ignoring case, and anything else, including a time,
            // counts as Ok.
            if (string.Compare(bestResultText, "DNS", StringComparison.InvariantCultureIgnoreCase) == 0) return ResultType.DidNotStart;
            else if (string.Compare(bestResultText, "DNF", StringComparison.InvariantCultureIgnoreCase) == 0) return ResultType.DidNotFinish;
            else if (string.Compare(bestResultText, "DQ", StringComparison.InvariantCultureIgnoreCase) == 0) return ResultType.Disqualified;
            else return ResultType.Ok;
        }

        internal decimal? DeserializeWind(string content)
        {
            // The pattern is anchored at the start of the content. It skips the first token, then
            // optionally everything up to a colon, and captures a token followed by whitespace and
            // "m/s". Example: "Heat  Wind: +1.2 m/s" captures "+1.2 m/s", and that text, unit
            // included, goes to ParseWind.
            Match m = Regex.Match(content, @"^\S*\s*(.*:\s*)?(?'Wind'\S*(?:\sm\/s))");
            return m.Success ? ParseWind(m.Groups["Wind"].Value) : (decimal?)null;
        }
    }
}

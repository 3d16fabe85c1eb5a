/*
 * Exports start lists as two UTF-16 text files for the active race, and imports one result file
 * per discipline in the same encoding. ExportAsync materializes the exports once. It then builds
 * an event file, which lists each discipline followed by its entrants in track order, and a
 * schedule file, which lists the disciplines only. ImportAsync finds each discipline's .lif file
 * by its zero-padded camera Id. It reads the wind from the start of the file and the results from
 * every line that fits a comma-separated layout, and it uses base-class helpers to parse the
 * numbers, times and wind.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Camera
{
    /// <summary>
    /// Lynx cameras.
    /// </summary>
    internal class LynxCameraSource : BaseCameraSource
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IFileSystemService _fileSystemService;
        /// <summary>
        /// Both writing and reading use this encoding, so the camera files are expected to be
        /// UTF-16 in both directions.
        /// </summary>
        private readonly Encoding CurrentEncoding = Encoding.GetEncoding("utf-16");

        public LynxCameraSource(IActiveRaceService activeRaceService, IFileSystemService fileSystemService)
        {
            _activeRaceService = activeRaceService;
            _fileSystemService = fileSystemService;
        }

        public override async Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            var activeRace = await _activeRaceService.GetActiveRaceAsync();
            // Both file builders enumerate the sequence, so it is materialized once. An input that
            // is already an array is used as it is.
            var cameraDisciplineExportsArray = cameraDisciplineExports as CameraDisciplineExport[] ?? cameraDisciplineExports.ToArray();

            // The event file is written before the schedule file. If the first write throws, the
            // second file is not written.
            await _fileSystemService.WriteFileAsync(await MakeEvtFileAsync(cameraDisciplineExportsArray), $@"Camera\{activeRace.Id}\Lynx.evt", CurrentEncoding);
            await _fileSystemService.WriteFileAsync(await MakeSchFileAsync(cameraDisciplineExportsArray), $@"Camera\{activeRace.Id}\Lynx.sch", CurrentEncoding);
        }

        private async Task<string> MakeEvtFileAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            var writer = new StringWriter();

            // The sort runs by start, then by class sort, then by phase order, so disciplines
            // appear in schedule order. Each header line has the form
            // CameraId,1,PhaseOrder,description, and the entrant lines under it begin with an
            // empty field.
            foreach (var cameraDisciplineExport in cameraDisciplineExports.OrderBy(x => x.Discipline.Start).ThenBy(x => x.Discipline.DisciplineClass.Sort).ThenBy(x => x.Discipline.PhaseOrder))
            {
                var discipline = cameraDisciplineExport.Discipline;
                await writer.WriteLineAsync($"{discipline.CameraId},1,{discipline.PhaseOrder},{MakeDisciplineDescriptionText(discipline)}");

                foreach (var cameraRegistrationParticipantPair in cameraDisciplineExport.Registrations.OrderBy(x => x.Registration.Track))
                {
                    // Example: bib 12 on track 3 produces ",12,3,Last,First,Club".
                    await writer.WriteLineAsync($",{cameraRegistrationParticipantPair.Participant.Bib},{cameraRegistrationParticipantPair.Registration.Track},{cameraRegistrationParticipantPair.Participant.LastName},{cameraRegistrationParticipantPair.Participant.FirstName},{cameraRegistrationParticipantPair.Participant.ClubAbbreviation}");
                }
            }

            return writer.ToString();
        }

        private async Task<string> MakeSchFileAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            var writer = new StringWriter();

            // The schedule file keeps the caller's order and writes no entrant lines.
            foreach (var cameraDisciplineExport in cameraDisciplineExports)
            {
                var discipline = cameraDisciplineExport.Discipline;
                await writer.WriteLineAsync($"{discipline.CameraId},1,{discipline.PhaseOrder},{MakeDisciplineDescriptionText(discipline)}");
            }

            return writer.ToString();
        }

        public override async Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines)
        {
            IList<CameraDisciplineImport> cameraDisciplineImports = new List<CameraDisciplineImport>();
            // The race Id is read once, before the loop, and is used to locate every discipline's
            // file.
            int activeRaceId = (await _activeRaceService.GetActiveRaceAsync()).Id;
            foreach (var discipline in disciplines)
            {
                // One discipline without a camera Id ends the whole import, and results gathered
                // for earlier disciplines are lost.
                if (discipline.CameraId == null)
                {
                    throw new DomainException("Camera ID is not assigned!");
                }
                // Example: camera Id 7 gives the pattern \\007.*\.lif, which matches a path
                // containing a backslash, then 007, then .lif further on. The pattern is not
                // anchored at the end, and Ids with three or more digits are not padded.
                var nameRegex = new Regex(@"\\" + discipline.CameraId.Value.ToString().PadLeft(3, '0') + ".*\\.lif");
                // Only the first match returned by FindByRegex is used.
                string filePath = _fileSystemService.FindByRegex($@"Camera\{activeRaceId}\", nameRegex).FirstOrDefault();
                if (_fileSystemService.IsExists(filePath))
                {
                    var data = await _fileSystemService.ReadFileAsync(filePath, CurrentEncoding);
                    decimal? windNullable = DeserializeWind(data);
                    cameraDisciplineImports.Add(new CameraDisciplineImport()
                    {
                        DisciplineId = discipline.Id,
                        Wind = windNullable,
                        CameraImportData = DeserializeContent(data)
                    });
                }
                else
                {
                    // A missing file stops the import, and the exception carries the path that was
                    // looked for.
                    throw new FileNotFoundException(filePath);
                }
            }

            return cameraDisciplineImports;
        }

        private IEnumerable<CameraResultImport> DeserializeContent(string data)
        {
            var list = new List<CameraResultImport>();

            // Splitting on Environment.NewLine means lines must use the platform's line ending.
            // Blank lines are dropped, and lines that do not fit the pattern are skipped.
            foreach (string line in data.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Example: "1,12,3,Last,First,Club,10.52" gives order 1, bib 12, track 3 and
                // result 10.52. The three middle fields are skipped, and the status alternatives
                // match upper case only.
                var m = Regex.Match(line, @"^(?'Order'\d*),(?'Bib'\d*),(?'Track'\d*),[^,]*,[^,]*,[^,]*,(?'BestResult'(?:[0-9\:\.]+|DNS|DNF|DQ))");
                if (m.Success)
                {
                    ResultType resultType = ResultType.Ok;
                    // The group names come from property names through nameof. If a property is
                    // renamed, the group lookup finds nothing and returns an empty value.
                    string bestResult = m.Groups[nameof(CameraResultImport.BestResult)].Value;
                    // The status texts are compared ignoring case. Any time value leaves the
                    // result Ok.
                    if (string.Compare(bestResult, "DNS", StringComparison.InvariantCultureIgnoreCase) == 0) resultType = ResultType.DidNotStart;
                    else if (string.Compare(bestResult, "DNF", StringComparison.InvariantCultureIgnoreCase) == 0) resultType = ResultType.DidNotFinish;
                    else if (string.Compare(bestResult, "DQ", StringComparison.InvariantCultureIgnoreCase) == 0) resultType = ResultType.Disqualified;

                    // Place is filled from the Order group, which holds the first field of the
                    // line.
                    list.Add(new CameraResultImport()
                    {
                        Place = ParseInt(m.Groups["Order"].Value),
                        Track = ParseInt(m.Groups[nameof(CameraResultImport.Track)].Value),
                        BestResult = ParseBestResult(bestResult),
                        Bib = ParseInt(m.Groups[nameof(CameraResultImport.Bib)].Value),
                        ResultType = resultType
                    });
                }
            }

            return list;
        }

        internal decimal? DeserializeWind(string content)
        {
            // The ^ anchor has no Multiline option, so the wind is read from the fifth comma field
            // at the very start of the content. An empty field yields null.
            Match m = Regex.Match(content, @"^[^,]*,[^,]*,[^,]*,[^,]*,(?'Wind'[^,]*)");
            return m.Success && !String.IsNullOrEmpty(m.Groups["Wind"].Value)
                ? ParseWind(m.Groups["Wind"].Value)
                : (decimal?)null;
        }
    }
}

/*
 * Exchanges start lists and results with a camera through text files in a folder named after the
 * active race's Id. ExportAsync writes two files per discipline: a tab-separated start list built
 * by SerializeAsync and an INI-style race description built by MakeRacFileAsync, both in the
 * windows-1250 code page. ImportAsync reads two files per discipline: an optional .sav file for
 * wind, through DeserializeWind, and a .txt result file, through DeserializeContent. Both
 * directions fetch the active race first and use the same Camera\{raceId}\{CameraId} naming, so a
 * set of files belongs to one race and one discipline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;

namespace PritaRel.Application.Camera
{
    /// <summary>
    /// The helpers ParseInt, ParseWind, ParseBestResult and ParseBestResultMilliseconds are not
    /// declared in this class, so they come from BaseCameraSource.
    /// </summary>
    internal class AlgeCameraSource : BaseCameraSource
    {
        #region Private Members

        private readonly IActiveRaceService _activeRaceService;
        private readonly IFileSystemService _fileSystemService;
        /// <summary>
        /// Code page passed for both files that ExportAsync writes.
        /// </summary>
        private readonly Encoding CurrentEncoding = Encoding.GetEncoding("windows-1250");

        #endregion

        #region Interface Implementations

        public AlgeCameraSource(IActiveRaceService activeRaceService, IFileSystemService fileSystemService)
        {
            _activeRaceService = activeRaceService;
            _fileSystemService = fileSystemService;
        }

        public override async Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports)
        {
            // The race is fetched once, so every discipline exported in one call lands in the same
            // Camera\{raceId}\ folder.
            Race activeRace = await _activeRaceService.GetActiveRaceAsync();
            foreach (CameraDisciplineExport cameraDisciplineExport in cameraDisciplineExports)
            {
                // The start list is named p{CameraId}.txt, which keeps it apart from the
                // {CameraId}.txt result file that ImportAsync reads from the same folder.
                string fileContent = await SerializeAsync(cameraDisciplineExport.Registrations);
                await _fileSystemService.WriteFileAsync(fileContent, $"Camera\\{activeRace.Id}\\p{cameraDisciplineExport.Discipline.CameraId}.txt", CurrentEncoding);
                string algeFileContent = await MakeRacFileAsync(cameraDisciplineExport.Discipline, activeRace);
                await _fileSystemService.WriteFileAsync(algeFileContent, $"Camera\\{activeRace.Id}\\{cameraDisciplineExport.Discipline.CameraId}.rac", CurrentEncoding);
            }
        }

        /// <summary>
        /// Writes one line per participant, sorted by track: an empty first column, then bib,
        /// track, first name, last name, club, two-digit birth year and three empty trailing
        /// columns. Example: bib 12 on track 3, born 1998, gives
        /// "\t12\t3\t&lt;first&gt;\t&lt;last&gt;\t&lt;club&gt;\t98\t\t\t".
        /// </summary>
        private async Task<string> SerializeAsync(IEnumerable<CameraRegistrationParticipantPair> cameraRegistrationParticipantPairs)
        {
            StringWriter writer = new StringWriter();
            foreach (CameraRegistrationParticipantPair cameraRegistrationParticipantPair in cameraRegistrationParticipantPairs.OrderBy(x => x.Registration.Track))
            {
                Participant participant = cameraRegistrationParticipantPair.Participant;
                Registration registration = cameraRegistrationParticipantPair.Registration;

                // A missing birth date leaves year null, which the interpolation writes as an
                // empty column, so the column count stays the same.
                string year = participant.BirthDate?.ToString("yy");
                await writer.WriteLineAsync($"\t{participant.Bib}\t{registration.Track}\t{participant.FirstName}\t{participant.LastName}\t{participant.ClubAbbreviation}\t{year}\t\t\t");
            }
            return writer.ToString();
        }

        /// <summary>
        /// Builds an INI-like text with [RaceInfo], [Files] and [Lane] sections. Only the meeting
        /// title, venue, discipline description, race Id, distance, CameraId and wind mode are
        /// filled; every other key is written with an empty value.
        /// </summary>
        private async Task<string> MakeRacFileAsync(Discipline discipline, Race race)
        {
            StringWriter writer = new StringWriter();
            await writer.WriteLineAsync("[RaceInfo]");
            await writer.WriteLineAsync($"Meeting={race.Title}");
            await writer.WriteLineAsync($"Place={race.Venue}");
            await writer.WriteLineAsync("Date=");
            await writer.WriteLineAsync("StartTime=");
            await writer.WriteLineAsync($"CompType={MakeDisciplineDescriptionText(discipline)}");
            await writer.WriteLineAsync($"CompNo={race.Id}");
            // A null TrackLength leaves only " m" after Distance=, while WindMode below receives 0
            // for it.
            await writer.WriteLineAsync($"Distance={discipline.DisciplineClass.TrackLength} m");
            await writer.WriteLineAsync($"RaceNo={discipline.CameraId}");
            await writer.WriteLineAsync("Wind=");
            await writer.WriteLineAsync("TimeOffset=");
            await writer.WriteLineAsync("Develop=");
            await writer.WriteLineAsync("Precision=");
            await writer.WriteLineAsync("TickTime=");
            await writer.WriteLineAsync("Contrast=");
            await writer.WriteLineAsync("Brightness=");
            await writer.WriteLineAsync("Gamma=");
            await writer.WriteLineAsync("Region1=");
            await writer.WriteLineAsync("Region2=");
            await writer.WriteLineAsync("ShadowRegion=");
            await writer.WriteLineAsync("Color=");
            await writer.WriteLineAsync("Prepared=");
            await writer.WriteLineAsync("CommingFromRight=");
            await writer.WriteLineAsync($"WindMode={WindMode(discipline.DisciplineClass.TrackLength.GetValueOrDefault())}");
            await writer.WriteLineAsync("HorseUnitTime=");
            await writer.WriteLineAsync("[Files]");
            await writer.WriteLineAsync($"Name={discipline.CameraId}");
            await writer.WriteLineAsync("NoPic=");
            await writer.WriteLineAsync("NoTime=");
            await writer.WriteLineAsync("NoRank=");
            await writer.WriteLineAsync("[Lane]");
            await writer.WriteLineAsync("Lane index=");
            await writer.WriteLineAsync("Lane ascending=");
            await writer.WriteLineAsync("Lane1=");
            await writer.WriteLineAsync("Lane2=");
            await writer.WriteLineAsync("Lane3=");
            await writer.WriteLineAsync("Lane4=");
            await writer.WriteLineAsync("Lane5=");
            await writer.WriteLineAsync("Lane6=");
            await writer.WriteLineAsync("Lane7=");
            await writer.WriteLineAsync("Lane8=");
            await writer.WriteLineAsync("Lane9=");
            return writer.ToString();
        }

        /// <summary>
        /// Tests the upper bounds in order: up to 75 returns 6, 76–100 returns 5, 101–110 returns
        /// 4, 111–200 returns 3, and anything longer returns 7. Example: 110 fails the first two
        /// tests and returns 4; zero and negative lengths return 6.
        /// </summary>
        private int WindMode(int trackLength)
        {
            if (trackLength <= 75)
            {
                return 6;
            }
            else if (trackLength <= 100)
            {
                return 5;
            }
            else if (trackLength <= 110)
            {
                return 4;
            }
            else if (trackLength <= 200)
            {
                return 3;
            }
            else
                return 7;
        }

        /// <summary>
        /// Adds one entry for each discipline whose {CameraId}.txt exists, so the result can be
        /// shorter than the input, and wind read for a discipline without results is dropped. A
        /// discipline without a CameraId throws when its turn comes, and the entries already
        /// collected are lost.
        /// </summary>
        public override async Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines)
        {
            IList<CameraDisciplineImport> cameraDisciplineImports = new List<CameraDisciplineImport>();

            Race race = await _activeRaceService.GetActiveRaceAsync();

            foreach (Discipline discipline in disciplines)
            {
                if (!discipline.CameraId.HasValue)
                {
                    throw new DisciplineHasNoCameraException("Camera ID is not assigned!", discipline);
                }

                // Wind stays null when there is no .sav file or when DeserializeWind finds no
                // value.
                decimal? wind = null;

                // Loading the wind
                string windFileName = $"Camera\\{race.Id}\\{discipline.CameraId.Value}.sav";
                if(_fileSystemService.IsExists(windFileName))
                {
                    // Reading file
                    string windFileContent = await _fileSystemService.ReadFileAsync(windFileName);
                    // Parsing file and getting the value
                    wind = DeserializeWind(windFileContent);
                }

                string resultFileName = $"Camera\\{race.Id}\\{discipline.CameraId.Value}.txt";
                if(_fileSystemService.IsExists(resultFileName))
                {
                    // Reading file
                    string resultFileContent = await _fileSystemService.ReadFileAsync(resultFileName);

                    // Parsing file and getting the value
                    cameraDisciplineImports.Add(new CameraDisciplineImport()
                    {
                        DisciplineId = discipline.Id,
                        Wind = wind,
                        CameraImportData = DeserializeContent(resultFileContent)
                    });
                }
            }

            return cameraDisciplineImports;
        }

        /// <summary>
        /// Splits on Environment.NewLine, dropping empty lines, and reads each line as
        /// tab-separated fields: place, bib, required track digits, first name (which may contain
        /// spaces), last name, club, a one- or two-digit year, best result, an unnamed digit column
        /// and a milliseconds column. Lines that do not match are skipped without error.
        /// </summary>
        private IEnumerable<CameraResultImport> DeserializeContent(string data)
        {
            List<CameraResultImport> importedResults = new List<CameraResultImport>();
            foreach (string line in data.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                // BestResult takes either a time made of digits, colons and dots or a run of
                // non-digits; the second branch can also swallow the tabs that follow, which the
                // Trim below removes. Example: "1\t12\t3\t<first>\t<last>\t<club>\t98\t10.52"
                // yields place 1, bib 12, track 3 and BestResult "10.52" with empty milliseconds.
                Match match = Regex.Match(line, @"^(?'Order'\d*)\t*(?'Bib'\d*)\t*(?'Track'\d+)\s*(?'FirstName'[\S ]*)\t*(?'LastName'\S*)\t*(?'Club'\S*)\t*(?'Year'\d{1,2})\t*(?'BestResult'([0-9\:\.]+|\D*))\t*(\d*)\t*(?'BestResultMilliseconds'\d*)");
                if (match.Success)
                {
                    TimeSpan? resultTime = null;
                    ResultType resultType = ResultType.Ok;

                    string trimmedBestResult = match.Groups["BestResult"].Value.Trim();
                    string trimmedBestResultMilliseconds = match.Groups["BestResultMilliseconds"].Value.Trim();
                    // Only these three phrases, compared case-insensitively, become statuses; any
                    // other text falls through to the time branch with ResultType.Ok.
                    if (string.Compare(trimmedBestResult, "did not finish", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.DidNotFinish;
                    }
                    else if (string.Compare(trimmedBestResult, "did not start", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.DidNotStart;
                    }
                    else if (string.Compare(trimmedBestResult, "disqualified", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        resultType = ResultType.Disqualified;
                    }
                    else
                    {
                        // A non-empty milliseconds column takes precedence over the BestResult
                        // text.
                        resultTime = string.IsNullOrEmpty(trimmedBestResultMilliseconds)
                            ? ParseBestResult(trimmedBestResult)
                            : ParseBestResultMilliseconds(trimmedBestResultMilliseconds);
                    }

                    importedResults.Add(new CameraResultImport()
                    {
                        Place = ParseInt(match.Groups["Order"].Value),
                        Track = ParseInt(match.Groups["Track"].Value),
                        BestResult = resultTime,
                        Bib = ParseInt(match.Groups["Bib"].Value),
                        ResultType = resultType
                    });
                }
            }

            return importedResults;
        }

        /// <summary>
        /// Takes the first "Wind=" in the whole file and captures the value together with its unit:
        /// "Wind= +1.2 m/s" captures "+1.2 m/s", which goes to ParseWind unchanged. If no value is
        /// followed by whitespace and "m/s", it returns null.
        /// </summary>
        private decimal? DeserializeWind(string content)
        {
            Match match = Regex.Match(content, @"Wind=\s*(?'Wind'\S*(?>\sm\/s))");
            if(!match.Success)
            {
                return null;
            }

            return ParseWind(match.Groups["Wind"].Value);
        }

        #endregion
    }
}

/*
 * Imports registrations and results from uploaded CSV streams into one discipline. Each import
 * first detects the text encoding from the stream's byte-order mark, then passes the stream to a
 * typed CSV reader. For registrations, CreateAthletesForRegistrationsAsync finds or creates a club
 * for each club name and an athlete for each row, and then one batch of registrations is created.
 * Results are matched to the discipline's existing results by track and written back in one
 * update. The stream must be seekable, because encoding detection reads it to the end and rewinds
 * it before parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PritaRel.Application.Services.ResultService;
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Shared;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace PritaRel.Application.Services
{
    class ImportCsvDataService : ApplicationServiceBase<ImportCsvDataService>, IImportCsvDataService
    {
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IRegistrationService _registrationService;
        private readonly IResultService _resultService;
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly ICsvReader<RegistrationCsvImport> _csvRegistrationReader;
        private readonly ICsvReader<ResultCsvImport> _csvResultReader;
        private readonly IMapper _mapper;


        public ImportCsvDataService(IDisciplineDomainService disciplineDomainService, IRegistrationService registrationService, 
            IResultService resultService, IAthleteDomainService athleteDomainService, ICsvReader<RegistrationCsvImport> csvRegistrationReader,
            ICsvReader<ResultCsvImport> csvResultReader, IMapper mapper)
        {
            _disciplineDomainService = disciplineDomainService;
            _registrationService = registrationService;
            _resultService = resultService;
            _athleteDomainService = athleteDomainService;
            _csvRegistrationReader = csvRegistrationReader;
            _csvResultReader = csvResultReader;
            _mapper = mapper;
        }

        /// <summary>
        /// Bib and Track missing from the CSV become 0 through GetValueOrDefault, while SeasonBest
        /// is passed on as read; every registration targets only the one discipline.
        /// </summary>
        public async Task ImportRegistrationsAsync(Stream stream, int targetDisciplineId)
        {
            // The length passed in only caps how many leading bytes are compared against
            // preambles; the stream comes back rewound, so the reader below starts at position 0.
            var encoding = GetStreamEncoding(stream, (int)stream.Length);
            var registrationImports = _csvRegistrationReader.Read(stream, encoding);

            // ToArray reads the rows once, so grouping and athlete lookup work on one fixed set.
            var athleteRegistrations = await CreateAthletesForRegistrationsAsync(registrationImports.ToArray());

            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(targetDisciplineId);
            await _registrationService.CreateRegistrationsAsync(athleteRegistrations.Select(x => new CreateRegistrationInput
            {
                AthleteId =  x.AthleteId,
                Bib = x.RegistrationCsvImport.Bib.GetValueOrDefault(),
                SeasonBest = x.RegistrationCsvImport.SeasonBest,
                Track = x.RegistrationCsvImport.Track.GetValueOrDefault()
            }), new[] {discipline.Id});
        }

        /// <summary>
        /// Only results that already exist in the target discipline are changed; CSV rows whose
        /// track matches no result are ignored.
        /// </summary>
        public async Task ImportResultsAsync(Stream stream, int targetDisciplineId)
        {
            var encoding = GetStreamEncoding(stream, (int)stream.Length);
            var resultImports = _csvResultReader.Read(stream, encoding).ToArray();

            var results = (await _resultService.GetResultsFromDisciplinesAsync(new[] {targetDisciplineId})).ToArray();

            foreach (var result in results)
            {
                // Matching uses Track alone, so if two rows share a track the first wins: rows (3,
                // "10.52") and (3, "10.60") give track 3 the value "10.52".
                var resultImport = resultImports.FirstOrDefault(x => x.Track == result.Track);
                // A missing row or an empty BestResult keeps the stored value instead of clearing
                // it.
                if (!string.IsNullOrEmpty(resultImport?.BestResult))
                {
                    result.BestResult = resultImport.BestResult;
                }
            }

            // All fetched results are sent back, whether changed or not.
            await _resultService.UpdateResultsAsync(results);
        }

        /// <summary>
        /// Returns one entry per CSV row, pairing it with the id of an existing or newly created
        /// athlete. Clubs and athletes are loaded once, and new ones are appended to these lists,
        /// so later rows in the same import reuse them instead of creating them again.
        /// </summary>
        private async Task<IEnumerable<AthleteRegistrationCsvImport>> CreateAthletesForRegistrationsAsync(RegistrationCsvImport[] registrationsCsvImports)
        {
            var result = new List<AthleteRegistrationCsvImport>();
            var currentClubs = (await _athleteDomainService.GetClubsAsync()).ToList();
            var currentAthletes = (await _athleteDomainService.GetAthletesAsync()).ToList();

            // Groups use the raw Club value but lookup uses the trimmed title, so "Sokol" and
            // "Sokol " form two groups that resolve to one club: the first group creates it and
            // the second finds it in currentClubs.
            var registrationsClubs = registrationsCsvImports.GroupBy(x => x.Club);
            foreach (var registrationsClub in registrationsClubs)
            {
                var clubTitle = registrationsClub.Key.Trim();
                var currentClub = currentClubs.FirstOrDefault(x => string.Equals(x.Title, clubTitle, StringComparison.InvariantCultureIgnoreCase));
                if (currentClub == null)
                {
                    // A new abbreviation follows the last existing one that starts with "AK" and
                    // matches the generator's pattern, ordered as strings; with no such club, null
                    // is passed to the generator.
                    var lastClub = currentClubs.Where(x => x.Abbreviation.StartsWith("AK") && Regex.IsMatch(x.Abbreviation, ClubAbbreviationGenerator.Pattern)).OrderBy(x => x.Abbreviation).LastOrDefault();
                    var abbreviation = ClubAbbreviationGenerator.GenerateOrIncrement(lastClub?.Abbreviation);

                    currentClub = new Club
                        {Title = clubTitle, Abbreviation = abbreviation};
                    Logger.LogDebug("Create new club " + currentClub.Title + " - " + currentClub.Abbreviation);

                    await _athleteDomainService.CreateClubAsync(currentClub);
                    // Appending the club lets later groups find it by title and makes it the base
                    // for the next generated abbreviation.
                    currentClubs.Add(currentClub);
                }

                foreach (var registrationImport in registrationsClub)
                {
                    // An athlete is reused only when club id, season and number equal the current
                    // club's and last name, first name (ignoring case) and birth date equal the
                    // row's; any difference creates a new athlete.
                    var currentAthlete = currentAthletes
                        .FirstOrDefault(x =>
                            x.ClubId == currentClub.Id &&
                            x.ClubSeason == currentClub.Season && 
                            x.ClubNumber == currentClub.Number && 
                            string.Equals(x.LastName, registrationImport.LastName, StringComparison.InvariantCultureIgnoreCase) &&
                            string.Equals(x.FirstName, registrationImport.FirstName, StringComparison.InvariantCultureIgnoreCase) &&
                            x.BirthDate == registrationImport.BirthDate);

                    if (currentAthlete == null)
                    {
                        // The row is mapped to a new Athlete and created under the current club;
                        // appending it lets a repeated row later in the file reuse it.
                        currentAthlete = _mapper.Map<Athlete>(registrationImport);
                        Logger.LogDebug(
                            $"Create new athlete {currentAthlete.LastName} - {currentAthlete.FirstName} - {currentAthlete.BirthDate}");

                        await _athleteDomainService.CreateAthleteAsync(currentAthlete, currentClub.Id);
                        currentAthletes.Add(currentAthlete);
                    }

                    result.Add(new AthleteRegistrationCsvImport {AthleteId = currentAthlete.Id, RegistrationCsvImport = registrationImport});
                }
            }

            return result;
        }

        /// <summary>
        /// Candidates are all encodings known to the runtime that have a non-empty preamble; the
        /// first one whose preamble equals the stream's leading bytes is returned, and
        /// Encoding.Default is used when none matches.
        /// </summary>
        public Encoding GetStreamEncoding(Stream stream, int length)
        {
            var possibleEncodings = Encoding.GetEncodings().Select(e => e.GetEncoding())
                .Select(e => new { Encoding = e, Preamble = e.GetPreamble() })
                .Where(e => e.Preamble.Any()).ToArray();

            // The buffer is as long as the longest preamble; if fewer bytes are read, the rest
            // stay zero.
            var maxPreambleLength = possibleEncodings.Max(e => e.Preamble.Length);
            var buffer = new byte[maxPreambleLength];

            var ms = new MemoryStream();
            // The whole stream is copied into memory and the source rewound, so detection does not
            // consume the data the CSV reader needs.
            stream.CopyTo(ms);
            stream.Seek(0, SeekOrigin.Begin);
            ms.Seek(0, SeekOrigin.Begin);
            using (var sr = new BinaryReader(ms))
            {
                sr.Read(buffer, 0, Math.Min(maxPreambleLength, length));
            }

            // Candidates are tried in the order GetEncodings lists them. For example, a stream
            // starting with EF BB BF matches the UTF-8 preamble.
            var encoding = possibleEncodings
                               .Where(enc => enc.Preamble.SequenceEqual(buffer.Take(enc.Preamble.Length)))
                               .Select(enc => enc.Encoding)
                               .FirstOrDefault() ?? Encoding.Default;
            
            Logger.LogInformation($"Detected encoding {encoding.EncodingName} {encoding.CodePage}");
            return encoding;
        }
    }
}

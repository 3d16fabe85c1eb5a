/*
 * Builds one PDF of diplomas for the chosen results. Each result, loaded with its registration,
 * participants, discipline classes, race and trials, fills a copy of the active HTML template, and
 * the pages plus the template's mapped PDF options go to the PDF service. Local resource
 * references in the template are first made absolute against its location. When all chosen results
 * share one discipline, category and phase, each one also gets its rank across that phase.
 */
using PritaRel.Application.Results;
using PritaRel.Application.Services.DiplomaSettingsService;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Domain.Utils;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.DiplomaService
{
	internal class DiplomaService : IDiplomaService, IApplicationService
	{
		private readonly ILocalizationService localizationService;
		private readonly IDiplomaSettingsService _diplomaSettingsService;
		private readonly IResultDomainService _resultDomainService;
		private readonly IPdfService _pdfService;
		private readonly IMapper _mapper;

		public DiplomaService(ILocalizationService localizationService, IDiplomaSettingsService diplomaSettingsService, IResultDomainService resultDomainService, IPdfService pdfService, IMapper mapper)
		{
			this.localizationService = localizationService;
			_diplomaSettingsService = diplomaSettingsService;
			_resultDomainService = resultDomainService;
			_pdfService = pdfService;
			_mapper = mapper;
		}

		public async Task<byte[]> CreateResultsDiplomaPdfAsync(IEnumerable<int> resultIds)
		{
			var results = (await _resultDomainService.GetResultsAsync(
				x => resultIds.Contains(x.Id),
				x => x.Include(i => i.Registration.RegistrationParticipants)
					.ThenInclude(i => i.Participant)
					.Include(i => i.Registration.Discipline.DisciplineClass)
					.Include(i => i.Registration.Discipline.CategoryClass)
					.Include(i => i.Registration.Discipline.PhaseClass)
					.Include(i => i.Registration.Discipline.Race)
					.Include(i => i.Trials))).ToArray();
			var phaseAbsoluteOrderResults = await FindPhaseAbsoluteOrderAsync(results);

			var diploma = await _diplomaSettingsService.GetActiveDiplomaFileContentAsync();
			var html = PreprocessRelativePaths(diploma.Html, diploma.Path);
			// Pages follow OrderInternal then OrderHelp. A result with no phase rank, because the
			// phases are mixed or it is absent from the ranked list, gets null, which renders as
			// an empty {{PhaseAbsoluteOrder}}.
			var pages = results.OrderBy(x => x.OrderInternal).ThenBy(x => x.OrderHelp)
				.Select(result => PreprocessResultDiplomaHtml(html, result, phaseAbsoluteOrderResults.FirstOrDefault(x => x.Result.Id == result.Id)?.Order));
			var pdfSettings = _mapper.Map<PdfSettings>(diploma.Options);
			return _pdfService.FromHtml(pages, pdfSettings);
		}

		private async Task<OrderedResult[]> FindPhaseAbsoluteOrderAsync(IEnumerable<Result> results)
		{
			var resultArray = results as Result[] ?? results.ToArray();
			// First throws InvalidOperationException when no results were found, so at least one
			// existing id must be passed.
			var firstResult = resultArray.First();
			// A phase rank only makes sense when every chosen result has the same discipline,
			// category and phase class as the first one.
			if (resultArray.All(x =>
				    x.Registration.Discipline.DisciplineClassId == firstResult.Registration.Discipline.DisciplineClassId &&
				    x.Registration.Discipline.CategoryClassId == firstResult.Registration.Discipline.CategoryClassId &&
				    x.Registration.Discipline.PhaseClassId == firstResult.Registration.Discipline.PhaseClassId))
			{
				var phaseResults = await _resultDomainService.GetResultsPhaseAsync(firstResult.Registration.Discipline.DisciplineClassId,
					firstResult.Registration.Discipline.CategoryClassId, firstResult.Registration.Discipline.PhaseClassId,
					x => x.Include(i => i.Registration).Include(i => i.Trials));
				// Out-of-competition entries are dropped before ranking, so they do not push
				// others down, and if chosen themselves they receive no phase rank.
				phaseResults = phaseResults.Where(x => !x.Registration.OutOfCompetition);

				// Run disciplines and other disciplines are ranked by different ResultsProcessing
				// routines over the whole phase. The list is then narrowed to the chosen ids, so
				// each result keeps its rank within the full phase.
				return (firstResult.Registration.Discipline.DisciplineClass.DisciplineType.IsRunType()
						? ResultsProcessing.FindAbsoluteOrderRun(phaseResults.ToArray())
						: ResultsProcessing.SortAllTechnicalResultsByTrials(phaseResults.ToArray()))
					.Where(x => resultArray.Select(r => r.Id).Contains(x.Result.Id))
					.ToArray();
			}

			return Array.Empty<OrderedResult>();
		}

		/// <summary>
		/// Rewrites local url(), href and src values as absolute URIs against the template's folder so
		/// the PDF renderer can find images and styles.
		/// </summary>
		private string PreprocessRelativePaths(string html, Uri path)
		{
			// Leaves fragment and non-file absolute references untouched and swaps only the
			// captured value inside the match, so the attribute or url() wrapper stays intact.
			string MakeAbsolute(Match match)
			{
				if (IsNonLocalReference(match.Groups[1].Value))
					return match.Value;
				// Resolved against the template's URI (on any system); already absolute values
				// stay as they are.
				var absoluteFilePath = new Uri(path, match.Groups[1].Value).AbsoluteUri;

				return match.Value.Replace(match.Groups[1].Value, absoluteFilePath);
			}

			// Three passes cover CSS url('...'), href and src. Each pass captures the text between
			// the quotes lazily, so the first closing quote ends the value.
			html = Regex.Replace(html, @"url\(\s*[\""\'](.*?)[\""\']\s*\)", MakeAbsolute);
			html = Regex.Replace(html, @"href\s*=\s*[\""\'](.*?)[\""\']", MakeAbsolute);
			html = Regex.Replace(html, @"src\s*=\s*[\""\'](.*?)[\""\']", MakeAbsolute);

			return html;
		}

		private static bool IsNonLocalReference(string value)
		{
			// A leading # is an in-page anchor, and an absolute URI with a scheme other than file
			// already points to a loadable resource.
			return value.StartsWith("#") || (Uri.TryCreate(value, UriKind.Absolute, out var uri) && !uri.IsFile);
		}

		/// <summary>
		/// Run and relay results are in seconds. Other disciplines use metres, except cm in SVK
		/// when the class mask differs from "##.##".
		/// </summary>
		private string GetResultUnits(Result result)
		{
			var disciplineClass = result.Registration.Discipline.DisciplineClass;
			var disciplineType = disciplineClass.DisciplineType;

			if (disciplineType.IsRunType() || disciplineType.IsRelayType())
			{
				return "s";
			}
			else
			{
				if (localizationService.GetCurrentCountryCode() == "SVK" && !disciplineClass.Mask.Equals("##.##"))
					return "cm";

				return "m";
			}
		}

		/// <summary>
		/// Fills one page by replacing every occurrence of each {{...}} placeholder, and missing
		/// nullable values become empty strings.
		/// </summary>
		private string PreprocessResultDiplomaHtml(string html, Result result, int? phaseAbsoluteOrder)
		{
			var str = new StringBuilder(html);

			string participantName;
			// Several participants give a joined name such as "LastName F., LastName F." in Order
			// sequence, while a single one gives "LastName FirstName".
			if (result.Registration.RegistrationParticipants.Count > 1)
			{
				var participants = result.Registration.RegistrationParticipants.OrderBy(s => s.Order)
					.Select(x => $"{x.Participant.LastName} {x.Participant.FirstName.First()}.");
				participantName = string.Join(", ", participants);
			}
			else
			{
				var participant = result.Registration.RegistrationParticipants.GetLastByOrder().Participant;
				participantName = participant.LastName + " " + participant.FirstName;
			}

			str.Replace("{{Order}}", result.Order?.ToString() ?? string.Empty);
			str.Replace("{{PhaseAbsoluteOrder}}", phaseAbsoluteOrder?.ToString() ?? string.Empty);
			str.Replace("{{BestResult}}", (result.BestResult == null
				? string.Empty
				: ResultConverter.ConvertFrom((decimal) result.BestResult, result.Registration.Discipline.DisciplineClass, result.WithCamera)));
			str.Replace("{{Score}}", result.Score?.ToString() ?? string.Empty);
			
			// Per-person placeholders use the participant that GetLastByOrder returns, even when
			// the registration has several.
			str.Replace("{{FirstName}}", result.Registration.RegistrationParticipants.GetLastByOrder().Participant.FirstName);
			str.Replace("{{LastName}}", result.Registration.RegistrationParticipants.GetLastByOrder().Participant.LastName);
			str.Replace("{{Name}}", participantName);
			str.Replace("{{BirthDate}}", result.Registration.RegistrationParticipants.GetLastByOrder().Participant.BirthDate?.ToShortDateString() ?? string.Empty);
			str.Replace("{{ClubTitle}}", result.Registration.RegistrationParticipants.GetLastByOrder().Participant.ClubTitle);
			str.Replace("{{ClubAbbreviation}}", result.Registration.RegistrationParticipants.GetLastByOrder().Participant.ClubAbbreviation);
			str.Replace("{{Country}}", result.Registration.RegistrationParticipants.GetLastByOrder().Participant.Country);
			str.Replace("{{Discipline}}", result.Registration.Discipline.DisciplineClass.Description);
			str.Replace("{{Category}}", result.Registration.Discipline.CategoryClass.Description);
			str.Replace("{{Phase}}", result.Registration.Discipline.PhaseClass.Description);
			str.Replace("{{RaceTitle}}", result.Registration.Discipline.Race.Title);
			str.Replace("{{RaceVenue}}", result.Registration.Discipline.Race.Venue);
			// The diploma date is the result's own Date, falling back to the discipline Start when
			// none is set.
			str.Replace("{{OpenDate}}", result.Date != null ? result.Date?.ToShortDateString() : result.Registration.Discipline.Start.ToShortDateString());
			str.Replace("{{Unit}}", GetResultUnits(result));

			return str.ToString();
		}
	}
}

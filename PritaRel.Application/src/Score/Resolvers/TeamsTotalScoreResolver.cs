using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Score;
using PritaRel.Domain.Common;
using PritaRel.Application.ScoreTeams;
using PritaRel.Shared.Comparers;

namespace PritaRel.Application.Score.Resolvers
{
	/// <summary>
	/// Rezolver za racunanje ukupnih rezultata po timovima
	/// </summary>
	internal class TeamsTotalScoreResolver : ITotalScoreResolver
	{
		private readonly ITotalScoreCategoryGroupConfigurationService _totalScoreCategoryGroupConfigurationService;

		public TeamsTotalScoreResolver(ITotalScoreCategoryGroupConfigurationService totalScoreCategoryGroupConfigurationService)
		{
			_totalScoreCategoryGroupConfigurationService = totalScoreCategoryGroupConfigurationService;
		}

		/// <summary>
		/// Izracunava ukupne rezultate po timovima, po kategorijama i po grupama kategorija
		/// </summary>
		/// <param name="input">Input</param>
		/// <returns>Resolved outputs</returns>
		public async Task<IEnumerable<TotalScoreResolverOutput>> ResolveAsync(TotalScoreResolverInput input)
		{
			// racunanje results
			DisciplineResultPair[] results = input.Disciplines
				.Where(x => x.PhaseClassId == GlobalConstants.DefaultPhaseClassId || x.PhaseClassId == GlobalConstants.PhaseClassRunId || x.PhaseClassId == GlobalConstants.PhaseClassFinalId) // samo put, rez i finale
				.Where(x => x.IsOfficial) // samo official
				.SelectMany(d =>
				{
					// Every result of a kept discipline becomes its own pair; a discipline with no
					// results adds nothing and so produces no team row.
					return d.Results.Select(r =>
					{
						return new DisciplineResultPair
						{
							Discipline = d,
							Result = r
						};
					});
				}).ToArray();

			// grupisanje po categoryClassId + Club i view-model
			List<IEnumerable<Tuple<TotalScoreResolverOutput, int[]>>> resultsGroupedByCategoryClass = results
				.GroupBy(x => new { CategoryClassId = x.Discipline.CategoryClassId, x.Result.ClubAbbreviation, x.Result.ClubTitle, x.Result.ClubCountry, x.Result.Team })
				.Select(group => new Tuple<TotalScoreResolverOutput, int[]> // dodajem i orders vektor koji ce se ispostovati prilikom racunanja totalScores kasnije
				(
					new TotalScoreResolverOutput
					{
						CategoryClassIds = new int[] { group.Key.CategoryClassId },
						ClubAbbreviation = group.Key.ClubAbbreviation,
						ClubTitle = group.Key.ClubTitle,
						ClubCountry = group.Key.ClubCountry,
						Team = group.Key.Team,
						Score = group.Sum(x => x.Result.Score),
					},
					ResolverUtils.MakeOrdersVector(group.Select(x => x.Result.Order.GetValueOrDefault()).ToArray())
				))
				.OrderBy(x => x.Item1.CategoryClassIds.First())
				.ThenByDescending(x => x.Item1.Score) // tako da veliki score dolazi prvi
				.ThenByDescending(x => x.Item2, new VectorComparer()) // due to ties rule
				.GroupBy(x => x.Item1.CategoryClassIds.First())
				.Select(x => x.AsEnumerable())
				.ToList();

			// postavljanje order u grupisanom pristupu
			resultsGroupedByCategoryClass.ForEach(items =>
			{
				// Order restarts at 1 for every category class, because each inner sequence is one
				// category and was already sorted by score and then by the placings vector, so
				// equal scores still get distinct positions.
				int order = 0;
				foreach (var item in items)
				{
					// Order is written into the output objects held by the tuples, so the
					// flattened sequence below sees the positions assigned here.
					item.Item1.Order = ++order;
				}
			});

			// izravnavanje i samo iz items da se izbace orders
			IEnumerable<TotalScoreResolverOutput> totalScores = resultsGroupedByCategoryClass
				.SelectMany(x => x).Select(x => x.Item1);

			// computing totalScoreCategoryGroup
			IEnumerable<TotalScoreResolverOutput> allForGroups = await this.GetTotalScoreForCategoryGroupsAsync(results);

			// joining everything
			totalScores = totalScores.Concat(allForGroups).ToArray();

			// Category rows come first, then group rows; the group rows are distinguished only by
			// carrying several category class ids.
			return totalScores;
		}

		/// <summary>
		/// Racunanje totalnih rezultata za custom grupe kategorija
		/// </summary>
		/// <param name="inputs">Inputs</param>
		/// <returns>Total score outputs</returns>
		private async Task<IEnumerable<TotalScoreResolverOutput>> GetTotalScoreForCategoryGroupsAsync(DisciplineResultPair[] inputs)
		{
			// With no configured groups, no group rows are produced and only the per-category
			// standings are returned.
			IEnumerable<TotalScoreCategoryGroupDto> totalScoreCategoryGroups = await _totalScoreCategoryGroupConfigurationService.GetTotalScoreCategoryGroupsAsync();
			TotalScoreCategoryGroupDto[] totalScoreCategoryGroupsArray = totalScoreCategoryGroups.ToArray();

			// This early return also skips the grouping below, which would otherwise look up a
			// group for every result.
			if (totalScoreCategoryGroupsArray.Any() == false)
			{
				return Enumerable.Empty<TotalScoreResolverOutput>();
			}

			// grupisanje po categoryClassGroupId + Club i view-model
			List<IEnumerable<Tuple<CategoryGroupConfigurationOutputPair, int[]>>> resultsGroupedByCategoryClassGroup = inputs
				.Select(input => new
				{
					Input = input,
					CategoryGroupConfiguration = totalScoreCategoryGroupsArray
						.FirstOrDefault(x => x.CategoryClasses.Select(c => c.Id).Contains(input.Discipline.CategoryClassId))
				})
				.Where(x => x.CategoryGroupConfiguration != null)
				.GroupBy(x =>
					new
					{
						x.CategoryGroupConfiguration.Id,
						x.Input.Result.ClubAbbreviation,
						x.Input.Result.ClubTitle,
						x.Input.Result.ClubCountry,
						x.Input.Result.Team
					})
				.Select(group => new Tuple<CategoryGroupConfigurationOutputPair, int[]> // dodajem i orders vektor koji ce se ispostovati prilikom racunanja totalScores kasnije
				(
					new CategoryGroupConfigurationOutputPair
					{
						CategoryGroupConfigurationId = group.Key.Id,
						TotalScoreResolverOutput = new TotalScoreResolverOutput
						{
							CategoryClassIds = totalScoreCategoryGroupsArray.Where(x => x.Id == group.Key.Id).SelectMany(x => x.CategoryClasses).Select(x => x.Id),
							ClubAbbreviation = group.Key.ClubAbbreviation,
							ClubTitle = group.Key.ClubTitle,
							ClubCountry = group.Key.ClubCountry,
							Team = group.Key.Team,
							Score = group.Sum(x => x.Input.Result.Score),
						}
					},
					ResolverUtils.MakeOrdersVector(group.Select(x => x.Input.Result.Order.GetValueOrDefault()).ToArray())
				))
				.OrderByDescending(x => x.Item1.TotalScoreResolverOutput.Score) // tako da veliki score dolazi prvi
				.ThenByDescending(x => x.Item2, new VectorComparer()) // due to ties rule
				.GroupBy(x => x.Item1.CategoryGroupConfigurationId)
				.Select(x => x.AsEnumerable())
				.ToList();

			// postavljanje order u grupisanom pristupu
			resultsGroupedByCategoryClassGroup.ForEach(items =>
			{
				// Positions are counted per configuration group; since the sort ran before
				// grouping, each group keeps the descending score and placings order.
				int order = 0;
				foreach (var item in items)
				{
					// A result whose category class is in no group was dropped earlier, so its
					// club gets no position here.
					item.Item1.TotalScoreResolverOutput.Order = ++order;
				}
			});

			// izravnavanje i samo iz items da se izbace orders
			return resultsGroupedByCategoryClassGroup
				.SelectMany(x => x).Select(x => x.Item1.TotalScoreResolverOutput)
				.ToArray();
		}
	}
}

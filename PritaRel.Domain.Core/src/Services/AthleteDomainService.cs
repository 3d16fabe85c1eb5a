/*
 * Manages clubs and athletes for the season held in application settings. Reads are filtered by
 * that season, and new entities are stamped with it and with a generated number. The season is
 * fetched from the settings service on each call, so season-scoped reads and writes follow the
 * current setting. Creation trims the entity, rejects case-insensitive duplicates against stored
 * rows (and, in batches, against earlier items of the same batch), then saves through the
 * repository. Athlete creation also writes to a search index inside a database transaction: the
 * database commits first, the index second, and any exception rolls the index back.
 */
using System;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Database.Application;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using PritaRel.Shared.Utils;
using System.Text;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using AutoMapper;
using System.Security.Cryptography;
using MoreLinq;

namespace PritaRel.Domain.Core.Services {
	internal class AthleteDomainService : IAthleteDomainService {
		private readonly IUserEntityRepository _userEntityRepository;
		/// <summary>
		/// Source of the current Season, read fresh in every season-scoped method.
		/// </summary>
		private readonly IApplicationSettingsDomainService _applicationSettingsDomainService;
		/// <summary>
		/// Stages athlete documents that take effect only on Commit and are discarded on Rollback.
		/// </summary>
		private readonly ISearchIndexBuilder<Athlete> _athleteSearchIndexBuilder;

		public AthleteDomainService(IUserEntityRepository userEntityRepository, IApplicationSettingsDomainService applicationSettingsDomainService, ISearchIndexBuilder<Athlete> athleteSearchIndexBuilder) {
			this._userEntityRepository = userEntityRepository;
			this._applicationSettingsDomainService = applicationSettingsDomainService;
			this._athleteSearchIndexBuilder = athleteSearchIndexBuilder;
		}

		public Task<IEnumerable<Club>> GetClubsAsync() {
			return GetClubsAsync(null);
		}

		/// <summary>
		/// The caller's filter is ANDed onto the current-season predicate, so it can narrow the
		/// result but never reach other seasons; a null filter returns every club of the season.
		/// </summary>
		public async Task<IEnumerable<Club>> GetClubsAsync(Expression<Func<Club, bool>> filter) {
			var settings = await this._applicationSettingsDomainService.GetApplicationSettingsAsync();

			Expression<Func<Club, bool>> query = x => x.Season == settings.Season;
			if (filter != null)
				query = query.And(filter);

			return await this._userEntityRepository.QueryAsync<Club>(query);
		}

		/// <summary>
		/// Uses the given season rather than the current one; the create methods pass the current
		/// season here for their duplicate checks.
		/// </summary>
		public Task<IEnumerable<Club>> GetClubsBySeasonAsync(int season) {
			Expression<Func<Club, bool>> query = x => x.Season == season;

			return this._userEntityRepository.QueryAsync<Club>(query);
		}

		/// <summary>
		/// Looks up by key alone, with no season restriction.
		/// </summary>
		public Task<Club> GetClubByIdAsync(int clubId) {
			return this._userEntityRepository.GetAsync<Club>(clubId);
		}

		/// <summary>
		/// Club numbers are matched only within the current season.
		/// </summary>
		public async Task<Club> GetClubByNumberAsync(int clubNumber) {
			var settings = await this._applicationSettingsDomainService.GetApplicationSettingsAsync();

			return await this._userEntityRepository.SingleOrDefaultAsync<Club>(t => t.Season == settings.Season && t.Number == clubNumber);
		}

		public Task<IEnumerable<Athlete>> GetAthletesAsync(Func<IQueryable<Athlete>, IQueryable<Athlete>> includes = null) {
			return GetAthletesAsync((Expression<Func<Athlete, bool>>)null, includes);
		}

		/// <summary>
		/// As with clubs, the filter is combined with the season test on ClubSeason, and includes
		/// lets callers add eager loading to the query.
		/// </summary>
		public async Task<IEnumerable<Athlete>> GetAthletesAsync(Expression<Func<Athlete, bool>> filter, Func<IQueryable<Athlete>, IQueryable<Athlete>> includes = null) {
			var settings = await this._applicationSettingsDomainService.GetApplicationSettingsAsync();

			Expression<Func<Athlete, bool>> query = x => x.ClubSeason == settings.Season;
			if (filter != null)
				query = query.And(filter);

			return await this._userEntityRepository.QueryAsync<Athlete>(query, includes);
		}

		public Task<Athlete> GetAthleteByIdAsync(int athleteId) {
			return this._userEntityRepository.GetAsync<Athlete>(athleteId);
		}

		/// <summary>
		/// Not limited to the current season; the athlete's Club is loaded with it.
		/// </summary>
		public Task<Athlete> GetAthleteByExternalIdAsync(int externalId) {
			return this._userEntityRepository.SingleOrDefaultAsync<Athlete>(t => t.ExternalDatabaseId == externalId, i => i.Include(o => o.Club));
		}

		/// <summary>
		/// FirstOrDefault means that if several athletes share an Ean, one of them is returned
		/// rather than an error.
		/// </summary>
		public Task<Athlete> GetAthleteByEanAsync(long ean) {
			return this._userEntityRepository.FirstOrDefaultAsync<Athlete>(x => x.Ean == ean, i => i.Include(o => o.Club));
		}

		public async Task CreateClubAsync(Club club) {
			club.Season = (await this._applicationSettingsDomainService.GetApplicationSettingsAsync()).Season;
			// The number comes from GenerateUniqueKey before the duplicate check, which compares
			// only title and abbreviation.
			club.Number = this.GenerateUniqueKey();

			StringUtils.TrimAllMembers(club);
			// A match on either field is enough: "Ski Club" against an existing "ski club", or a
			// shared abbreviation with a different title, both count as duplicates.
			var duplicateClubExists = (await this.GetClubsBySeasonAsync(club.Season)).Any(x => (string.Compare(x.Title, club.Title, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(x.Abbreviation, club.Abbreviation, StringComparison.CurrentCultureIgnoreCase) == 0));
			if (duplicateClubExists == true)
				throw new DuplicitEntityException("Club with same title (" + club.Title + ") or abbreviation (" + club.Abbreviation + ") already exists in this season!");

			await this._userEntityRepository.CreateAsync<Club>(club);
			await this._userEntityRepository.SaveChangesAsync();
		}

		public async Task CreateClubsAsync(IEnumerable<Club> clubs) {
			int season = (await this._applicationSettingsDomainService.GetApplicationSettingsAsync()).Season;
			Club[] existingClubs = (await this.GetClubsBySeasonAsync(season)).ToArray();

			List<Club> listClubs = new List<Club>();
			foreach(Club club in clubs) {
				club.Season = season;
				club.Number = this.GenerateUniqueKey();

				StringUtils.TrimAllMembers(club);
				// Each club is checked against stored clubs and against clubs already accepted
				// from this batch, so two identical entries in one input also throw.
				if ((existingClubs.Any(x => string.Compare(x.Title, club.Title, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(x.Abbreviation, club.Abbreviation, StringComparison.CurrentCultureIgnoreCase) == 0)) || (listClubs.Any(x => string.Compare(x.Title, club.Title, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(x.Abbreviation, club.Abbreviation, StringComparison.CurrentCultureIgnoreCase) == 0)))
					throw new DuplicitEntityException("Club with same title (" + club.Title + ") or abbreviation (" + club.Abbreviation + ") already exists in this season!");

				listClubs.Add(club);
			}

			// The loop throws before anything is added, so a batch with one duplicate writes none
			// of its clubs.
			await this._userEntityRepository.CreateRangeAsync<Club>(listClubs);
			await this._userEntityRepository.SaveChangesAsync();
		}

		public async Task CreateAthleteAsync(Athlete athlete, int clubId) {
			Club club = await this._userEntityRepository.GetAsync<Club>(clubId);
			athlete.ClubId = clubId;
			athlete.Ean = this.GenerateUniqueKey();
			// Season and number are copied from the club so that athletes can be filtered by
			// season without a join.
			athlete.ClubSeason = club.Season;
			athlete.ClubNumber = club.Number;

			StringUtils.TrimAllMembers(athlete);
			// Athletes count as duplicates only when last name, first name (both case-insensitive)
			// and birth date all match within the same club and season.
			var duplicateAthleteExists = (await this._userEntityRepository.QueryAsync<Athlete>(x => x.ClubId == club.Id && x.ClubSeason == club.Season && x.ClubNumber == club.Number)).Any(x => string.Compare(x.LastName, athlete.LastName, StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(x.FirstName, athlete.FirstName, StringComparison.CurrentCultureIgnoreCase) == 0 && x.BirthDate == athlete.BirthDate);
			if (duplicateAthleteExists == true)
				throw new DuplicitEntityException($"Athlete with same name ({athlete.LastName} {athlete.FirstName}) and birth date ({athlete.BirthDate}) already exists in the same club in this season!");

			using (IDisposable transaction = this._userEntityRepository.GetContext().BeginTransaction()) {
				try {
					await this._userEntityRepository.CreateAsync<Athlete>(athlete);
					await this._userEntityRepository.SaveChangesAsync();
					// The index document is keyed by athlete.Id, which is read only after
					// SaveChangesAsync has run.
					this._athleteSearchIndexBuilder.CreateOrUpdateDocument(athlete.Id, athlete);
					this._userEntityRepository.GetContext().Commit(transaction);
					// The index commits only after the database commit; if the database commit
					// throws, the index changes are rolled back instead.
					this._athleteSearchIndexBuilder.Commit();
				}
				catch(Exception) {
					// The exception is rethrown so callers still see the failure after the staged
					// index documents are discarded.
					this._athleteSearchIndexBuilder.Rollback();
					throw;
				}
			}
		}

		public async Task CreateAthletesAsync(IEnumerable<Athlete> athletes, int clubId) {
			Club club = await this._userEntityRepository.GetAsync<Club>(clubId);
			Athlete[] existingAthletes = (await this._userEntityRepository.QueryAsync<Athlete>(x => x.ClubId == club.Id && x.ClubSeason == club.Season && x.ClubNumber == club.Number)).ToArray();

			List<Athlete> entities = new List<Athlete>();
			foreach(Athlete athlete in athletes) {
				athlete.ClubId = clubId;
				athlete.Ean = this.GenerateUniqueKey();
				athlete.ClubSeason = club.Season;
				athlete.ClubNumber = club.Number;

				StringUtils.TrimAllMembers(athlete);
				// As with clubs, duplicates are checked against both stored athletes and earlier
				// items of the same batch, before any database or index work starts.
				if ((existingAthletes.Any(x => string.Compare(x.LastName, athlete.LastName, StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(x.FirstName, athlete.FirstName, StringComparison.CurrentCultureIgnoreCase) == 0 && x.BirthDate == athlete.BirthDate)) || (entities.Any(x => string.Compare(x.LastName, athlete.LastName, StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(x.FirstName, athlete.FirstName, StringComparison.CurrentCultureIgnoreCase) == 0 && x.BirthDate == athlete.BirthDate)))
					throw new DuplicitEntityException($"Athlete with same name ({athlete.LastName} {athlete.FirstName}) and birth date ({athlete.BirthDate}) already exists in the same club in this season!");

				entities.Add(athlete);
			}

			using (IDisposable transaction = this._userEntityRepository.GetContext().BeginTransaction()) {
				try {
					await this._userEntityRepository.CreateRangeAsync<Athlete>(entities);
					await this._userEntityRepository.SaveChangesAsync();
					// Documents are staged only after the whole range is saved, so every Id read
					// here comes after SaveChangesAsync.
					foreach(Athlete athlete in entities)
						this._athleteSearchIndexBuilder.CreateOrUpdateDocument(athlete.Id, athlete);

					this._userEntityRepository.GetContext().Commit(transaction);
					this._athleteSearchIndexBuilder.Commit();
				}
				catch(Exception) {
					this._athleteSearchIndexBuilder.Rollback();
					throw;
				}
			}
		}

		/// <summary>
		/// Builds a nine-digit number from random non-zero bytes.
		/// </summary>
		private int GenerateUniqueKey() {
			string possibleChars = "1234567890";
			char[] chars = possibleChars.ToCharArray();

			byte[] data = new byte[1];
			RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider();
			crypto.GetNonZeroBytes(data);

			// Only these nine bytes feed the result.
			data = new byte[9];
			crypto.GetNonZeroBytes(data);

			StringBuilder result = new StringBuilder(9);
			foreach(byte b in data)
				result.Append(chars[b % (chars.Length - 1)]);

			// With nine digits each between 1 and 9, the value lies between 111111111 and
			// 999999999, which fits in an int.
			return int.Parse(result.ToString());
		}
	}
}

/*
 * Serves club and athlete use cases by turning domain-service and repository calls into DTOs
 * through AutoMapper. Reads go through the athlete and participant domain services. Searching
 * reads only from the athlete search index, not the database. The two cleanup methods work on the
 * user entity repository directly and keep the search index in step: index deletions are staged,
 * committed only after the database save succeeds, and rolled back if anything throws.
 */
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace PritaRel.Application.Services.AthleteService
{
    internal class AthleteService : IAthleteService, IApplicationService
    {
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly IParticipantDomainService _participantDomainService;
        private readonly IUserEntityRepository _userEntityRepository;
        /// <summary>
        /// Writer side of the athlete search index: deletions are staged on it and become final
        /// only on Commit, or are dropped on Rollback.
        /// </summary>
        private readonly ISearchIndexBuilder<Athlete> _athleteSearchIndexBuilder;
        private readonly ISearchIndex<AthleteSearchResult> _athleteSearchIndex;
        private readonly IMapper _mapper;

        public AthleteService(IAthleteDomainService athleteDomainService, IParticipantDomainService participantDomainService, IUserEntityRepository userEntityRepository, ISearchIndexBuilder<Athlete> athleteSearchIndexBuilder, ISearchIndex<AthleteSearchResult> athleteSearchIndex, IMapper mapper)
        {
            _athleteDomainService = athleteDomainService;
            _participantDomainService = participantDomainService;
            _userEntityRepository = userEntityRepository;
            _athleteSearchIndexBuilder = athleteSearchIndexBuilder;
            _athleteSearchIndex = athleteSearchIndex;
            _mapper = mapper;
        }

        public async Task<IEnumerable<ClubDto>> GetClubsAsync()
        {
            var clubs = await _athleteDomainService.GetClubsAsync();

            return _mapper.Map<IEnumerable<ClubDto>>(clubs);
        }

        public async Task<ClubDto> GetClubByIdAsync(int clubId)
        {
            var club = await _athleteDomainService.GetClubByIdAsync(clubId);

            return _mapper.Map<ClubDto>(club);
        }

        public async Task<IEnumerable<ClubDto>> GetUsedClubsAsync()
        {
            var participants = await _participantDomainService.GetParticipantsAsync();
            // Only abbreviations are compared, so a club counts as used when at least one
            // participant carries its abbreviation.
            var usedClubAbbreviations = participants.Select(x => x.ClubAbbreviation);
            var clubs = await _athleteDomainService.GetClubsAsync(x => usedClubAbbreviations.Contains(x.Abbreviation!));

            return _mapper.Map<IEnumerable<ClubDto>>(clubs);
        }

        public Task<bool> CheckClubAbbreviationAsync(string abbreviation)
        {
            // An empty string is rejected like null with ArgumentNullException; only the argument
            // is trimmed, so " ABC " matches a club stored as "ABC" but not one stored with
            // spaces.
            if (String.IsNullOrEmpty(abbreviation))
                throw new ArgumentNullException(nameof(abbreviation));

            return _userEntityRepository.AnyAsync<Club>(x => x.Abbreviation == abbreviation.Trim());
        }       

        public async Task<IEnumerable<AthleteDto>> GetAthletesFromClubAsync(int clubId)
        {
            var club = await _athleteDomainService.GetClubByIdAsync(clubId);

            // Returns the club's own athletes plus guests whose ClubNumberHost equals the club's
            // Number, with Club loaded for mapping; ToArray materializes the DTOs so the IsGuest
            // flags set next stay on the returned objects instead of being lost on re-enumeration.
            var athletes = (await _athleteDomainService.GetAthletesAsync(x => x.ClubId == clubId || (x.ClubNumberHost != null && x.ClubNumberHost.Value == club.Number), x => x.Include(i => i.Club))).Select(x => _mapper.Map<AthleteDto>(x)).ToArray();
            // Guest status comes only from the host number: an athlete with ClubId 5 and no host
            // number, listed for club 5, gets IsGuest false.
            athletes.ForEach(x => x.IsGuest = x.ClubNumberHost.HasValue && x.ClubNumberHost.Value == club.Number);
            return athletes;
        }

        public async Task<IEnumerable<AthleteDto>> SearchAthletesAsync(string searchText, bool onlyRegistered, int? clubId)
        {
            // Without a clubId the search runs with null parameters; with one, both the club id
            // and the club's Number as host number are passed to the index.
            AthleteIndexSearchParameters? parameters = null;
            if (clubId.HasValue)
            {
                var club = await GetClubByIdAsync(clubId.Value);
                parameters = new AthleteIndexSearchParameters()
                {
                    ClubId = clubId,
                    ClubNumberHost = club.Number
                };
            }
            var athletes = _athleteSearchIndex.Search(searchText, parameters);
            if (onlyRegistered)
                athletes = athletes.Where(x => x.IsRegistered);

            // Sorted by last name, then first name, then birth date descending, so of two athletes
            // with identical names born 1990 and 2000, the one born 2000 comes first.
            athletes = athletes.OrderBy(x => x.LastName).ThenBy(x => x.FirstName).ThenByDescending(x => x.BirthDate);
            // The projection is deferred, so filtering, sorting and mapping run only when the
            // caller enumerates the result.
            return athletes.Select(x => new AthleteDto
            {
                Id = x.Id,
                Ean = x.Ean,
                FirstName = x.FirstName,
                LastName = x.LastName,
                ClubId = x.ClubId,
                ClubAbbreviation = x.ClubAbbreviation,
                ClubTitle = x.ClubTitle,
                BirthDate = x.BirthDate,
                Sex = x.Sex,
                IsRegistered = x.IsRegistered,
                TransferDeleted = x.TransferDeleted
            });
        }

        public async Task<ClubDto> CreateClubAsync(CreateClubInput input)
        {
            var club = _mapper.Map<Club>(input);

            await _athleteDomainService.CreateClubAsync(club);

            // Mapping after the domain call returns the entity as it stands after creation,
            // including anything the domain service set on it.
            return _mapper.Map<ClubDto>(club);
        }

        public async Task<AthleteDto> CreateAthleteAsync(CreateAthleteInput input, int clubId)
        {
            var athlete = _mapper.Map<Athlete>(input);

            await _athleteDomainService.CreateAthleteAsync(athlete, clubId);

            return _mapper.Map<AthleteDto>(athlete);
        }

        public async Task RemoveUnregisteredClubsAsync()
        {
            // Clubs without ExternalDatabaseId count as unregistered; their athletes are loaded
            // only to collect ids for the index.
            var clubs = (await _userEntityRepository.QueryAsync<Club>(x => x.ExternalDatabaseId == null, x => x.Include(i => i.Athletes))).ToArray();
            if (!clubs.Any())
                return;

            var athleteIds = clubs.SelectMany(x => x.Athletes).Select(x => x.Id);

            _userEntityRepository.RemoveRange(clubs);
            // Index deletions are staged before the save and committed after it, so a failed save
            // rolls them back and rethrows, keeping the index matching the database.
            try
            {
                foreach (var athleteId in athleteIds)
                    _athleteSearchIndexBuilder.DeleteDocument(athleteId);

                await _userEntityRepository.SaveChangesAsync();
                _athleteSearchIndexBuilder.Commit();
            }
            catch (Exception)
            {
                _athleteSearchIndexBuilder.Rollback();
                throw;
            }
        }

        public async Task RemoveUnregisteredAthletesAsync()
        {
            // Same flow as RemoveUnregisteredClubsAsync, but over athletes without
            // ExternalDatabaseId, whose own ids are removed from the index.
            var athletes = (await _userEntityRepository.QueryAsync<Athlete>(x => x.ExternalDatabaseId == null)).ToArray();
            if (!athletes.Any())
                return;
            _userEntityRepository.RemoveRange(athletes);
            try
            {
                foreach (var athlete in athletes)
                    _athleteSearchIndexBuilder.DeleteDocument(athlete.Id);

                await _userEntityRepository.SaveChangesAsync();
                _athleteSearchIndexBuilder.Commit();
            }
            catch (Exception)
            {
                _athleteSearchIndexBuilder.Rollback();
                throw;
            }
        }

        public async Task SetAthleteSexByEanAsync(long ean, Sex sex)
        {
            var athlete = await _athleteDomainService.GetAthleteByEanAsync(ean);
            // Saves only when the sex differs, so repeating a call with the same value writes
            // nothing.
            if (athlete.Sex != sex)
            {
                athlete.Sex = sex;
                await _userEntityRepository.SaveChangesAsync();
            }

        }
    }
}

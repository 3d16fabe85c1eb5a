/*
 * Manages competition participants: editing their data, renaming club abbreviations, removing
 * participants with their registrations, switching an athlete's sex and assigning bibs in one of
 * three orders. Domain services load participants, athletes and clubs. Changes made to those
 * loaded entities are persisted through the one repository's SaveChangesAsync, so in-memory edits
 * are stored only when that call runs. Bib generation first picks an ordering, then builds a
 * number pool, then hands numbers out in order until either the list or the pool runs out.
 */
using PritaRel.Application.Services.ParticipantService.Model;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using MoreLinq;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.ParticipantService
{
    internal class ParticipantService : IParticipantService, IApplicationService
    {
        private readonly IParticipantDomainService _participantDomainService;
        private readonly IAthleteService _athleteService;
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IMapper _mapper;

        public ParticipantService(
            IParticipantDomainService participantDomainService,
            IAthleteService athleteService,
            IAthleteDomainService athleteDomainService,
            IUserEntityRepository userEntityRepository,
            IMapper mapper)
        {
            _participantDomainService = participantDomainService;
            _athleteService = athleteService;
            _athleteDomainService = athleteDomainService;
            _userEntityRepository = userEntityRepository;
            _mapper = mapper;
        }

        /// <summary>
        /// Scans the list from GetParticipantsAsync in memory for an equal bib; a bib of zero
        /// matches any participant that has none.
        /// </summary>
        public async Task<bool> IsBibExistsAsync(int bib)
        {
            var participants = await _participantDomainService.GetParticipantsAsync();
            return participants.Any(x => x.Bib == bib);
        }

        /// <summary>
        /// Rejects participants that carry an external database id and maps the plain fields. It
        /// copies name, birth date and country onto the athlete with the same EAN, then handles the
        /// bib and the club abbreviation separately before a single save.
        /// </summary>
        public async Task UpdateParticipantAsync(int participantId, UpdateParticipantInput updateParticipantInput)
        {
            var participant = await _participantDomainService.GetParticipantByIdAsync(participantId);

            if (participant.ExternalDatabaseId.HasValue)
            {
                throw new DomainException("Change data of the registered participant is not allowed!");
            }

            // The profile ignores Bib, so participant.Bib still holds the old value when it is
            // compared below.
            _mapper.Map(updateParticipantInput, participant);

            var athlete = await _athleteDomainService.GetAthleteByEanAsync(participant.Ean);
            // The object cast forces a reference null check, bypassing any overloaded equality
            // operator on the athlete type.
            if ((object)athlete != null)
            {
                athlete.FirstName = updateParticipantInput.FirstName;
                athlete.LastName = updateParticipantInput.LastName;
                athlete.BirthDate = updateParticipantInput.BirthDate;
                athlete.Country = updateParticipantInput.Country;
            }

            // A null input bib compared with a set bib counts as a change and clears the bib to
            // zero; the uniqueness check runs only for a non-null bib. Example: old 12, new 12
            // skips the block; old 12, new 40 checks 40 against the other participants.
            if (updateParticipantInput.Bib != participant.Bib)
            {
                if (updateParticipantInput.Bib.HasValue && await IsBibExistsAsync(updateParticipantInput.Bib.Value))
                {
                    throw new DomainException($"Cannot change the BIB to '{updateParticipantInput.Bib}', since it is already exists in an active race!");
                }

                participant.Bib = updateParticipantInput.Bib.GetValueOrDefault();
            }

            participant.ClubTitle = updateParticipantInput.ClubTitle;

            // Both abbreviations are trimmed and compared lower-cased, so " ABC" and "abc" count
            // as unchanged and trigger no rename.
            var updatedClubAbbreviation = updateParticipantInput.ClubAbbreviation.Trim();
            var currentClubAbbreviation = participant.ClubAbbreviation.Trim();

            if (!string.Equals(updatedClubAbbreviation.ToLower(), currentClubAbbreviation.ToLower(), StringComparison.CurrentCulture))
            {
                // When CheckClubAbbreviationAsync returns false for the new abbreviation, the club
                // matching the old abbreviation is renamed. Every participant carrying the old
                // abbreviation is then moved to the new one.
                if (!await _athleteService.CheckClubAbbreviationAsync(updatedClubAbbreviation))
                {
                    var clubs = await _athleteDomainService.GetClubsAsync();
                    var existingClub = clubs.FirstOrDefault(x => string.Equals(x.Abbreviation.Trim().ToLower(), currentClubAbbreviation.ToLower(), StringComparison.CurrentCulture));

                    if ((object)existingClub != null)
                    {
                        existingClub.Abbreviation = updatedClubAbbreviation;
                    }

                    var participants = await _participantDomainService.GetParticipantsAsync();
                    participants
                        .Where(x => string.Equals(x.ClubAbbreviation.Trim().ToLower(), currentClubAbbreviation.ToLower(), StringComparison.CurrentCulture))
                        .ForEach(p => p.ClubAbbreviation = updatedClubAbbreviation);
                }
            }
            // One save persists the mapped fields, the athlete edits, the club rename and the
            // renamed participants together.
            await _userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// The EAN and the current sex are read first because the participant is deleted before the
        /// athlete is updated to the opposite sex.
        /// </summary>
        public async Task ChangeParticipantAthleteSexAsync(int participantId)
        {
            using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
            {
                var participant = await _participantDomainService.GetParticipantByIdAsync(participantId);

                var ean = participant.Ean;

                await RemoveParticipantAsync(participantId);
                await _athleteService.SetAthleteSexByEanAsync(ean, participant.Sex == Domain.Enums.Sex.Male ? Domain.Enums.Sex.Female : Domain.Enums.Sex.Male);

                // The commit is reached only if both the removal and the sex update finish; an
                // exception skips it.
                _userEntityRepository.GetContext().Commit(transaction);
            }
        }

        public async Task RemoveParticipantAsync(int participantId)
        {
            // The registration links and their registrations are loaded eagerly so they can be
            // removed along with the participant.
            var participant = await _participantDomainService.GetParticipantByIdAsync(participantId, q => q.Include(x => x.RegistrationParticipants).ThenInclude(i => i.Registration));

            _userEntityRepository.Remove(participant);
            // Each registration linked to the participant is deleted, not only the link rows.
            _userEntityRepository.RemoveRange(participant.RegistrationParticipants.Select(x => x.Registration));

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task RemoveParticipantByRegistrationIdAsync(int registrationId)
        {
            var registration = await _userEntityRepository.GetAsync<Registration>(registrationId, x => x.Include(i => i.RegistrationParticipants));

            // Only the participant chosen by GetFirstByOrder is removed, along with all of that
            // participant's registrations.
            await RemoveParticipantAsync(registration.RegistrationParticipants.GetFirstByOrder().ParticipantId);
        }

        public async Task GenerateBibsAsync(GenerateBibsInput input)
        {
            // An ordering value outside the three cases leaves the list empty, so no bib changes.
            var participants = Array.Empty<Participant>();

            switch (input.GenerateBibsOrdering)
            {
                case GenerateBibsOrdering.ByTimeTable: participants = await GetParticipantsOrderedByTimeTableAsync(); break;
                case GenerateBibsOrdering.ByGenderClubName: participants = await GetParticipantsOrderedByGenderClubNameAsync(); break;
                case GenerateBibsOrdering.ByClubGenderName: participants = await GetParticipantsOrderedByClubGenderNameAsync(); break;
            }

            int[] numbers;

            if (input.RangeFrom.HasValue || input.RangeTo.HasValue)
            {
                if (!input.RangeFrom.HasValue)
                {
                    throw new ArgumentNullException(nameof(input.RangeFrom));
                }

                if (!input.RangeTo.HasValue)
                {
                    throw new ArgumentNullException(nameof(input.RangeTo));
                }

                // The range is inclusive: From 101 and To 105 give a count of 5 and the numbers
                // 101 to 105. To equal to From minus one gives an empty pool, and anything lower
                // makes the count negative, so Enumerable.Range throws.
                numbers = Enumerable.Range(input.RangeFrom.Value, (1 + input.RangeTo.Value) - input.RangeFrom.Value).ToArray();
            }
            else
            {
                // Without a range, the numbers run from 1 to the participant count.
                numbers = Enumerable.Range(1, participants.Count()).ToArray();
            }

            // Used bibs are removed from the pool, and only participants without a bib are
            // numbered. Example: pool 1..5 with existing bibs 2 and 4 leaves 1, 3 and 5 for the
            // unnumbered participants in order.
            if (input.KeepExisting)
            {
                var existingNumbers = participants.Where(x => x.Bib > 0).Select(x => x.Bib);
                numbers = numbers.Except(existingNumbers).ToArray();

                participants = participants.Where(x => x.Bib == 0).ToArray();
            }
            else
            {
                // Every bib is cleared first, so participants left over when the pool runs out end
                // with zero.
                participants = participants.Select(x =>
                {
                    x.Bib = 0;
                    return x;
                }).ToArray();
            }

            var counter = 0;
            foreach (var participant in participants)
            {
                // When the pool is smaller than the list, the remaining participants stay
                // unnumbered instead of causing a failure.
                if (counter >= numbers.Length)
                {
                    break;
                }

                participant.Bib = numbers[counter++];
            }

            await _userEntityRepository.SaveChangesAsync();
        }

        private async Task<Participant[]> GetParticipantsOrderedByTimeTableAsync()
        {
            // Registrations are ordered by discipline start, then by discipline class sort.
            // Grouping by participant keeps first-appearance order, so each participant is placed
            // by their earliest registration. A registration with no participant links makes First
            // throw.
            var registrations = await _userEntityRepository.GetRegistrationsAsync(x=> x.Include(i => i.Discipline.DisciplineClass).Include(i => i.RegistrationParticipants));
            var orderedRegistrations = registrations
                .OrderBy(x => x.Discipline.Start)
                .ThenBy(x => x.Discipline.DisciplineClass.Sort)
                .GroupBy(x => x.RegistrationParticipants.First().ParticipantId)
                .Select(g => g.First());

            var participants = await _participantDomainService.GetParticipantsAsync();

            // The join keeps the registration order and drops participants that have no
            // registration.
            return orderedRegistrations
                .Join(participants,
                    registration => registration.RegistrationParticipants.First().ParticipantId,
                    participant => participant.Id,
                    (registration, participant) => participant)
                .ToArray();
        }

        public async Task<Participant[]> GetParticipantsOrderedByGenderClubNameAsync()
        {
            // The sort is by sex, then club abbreviation, last name and first name.
            var ordered = (await _participantDomainService.GetParticipantsAsync()).OrderBy(x => x.Sex).ThenBy(x => x.ClubAbbreviation).ThenBy(x => x.LastName).ThenBy(x => x.FirstName);
            return ordered.ToArray();
        }

        public async Task<Participant[]> GetParticipantsOrderedByClubGenderNameAsync()
        {
            // The sort is by club abbreviation first, then sex, last name and first name.
            var ordered = (await _participantDomainService.GetParticipantsAsync()).OrderBy(x => x.ClubAbbreviation).ThenBy(x => x.Sex).ThenBy(x => x.LastName).ThenBy(x => x.FirstName);
            return ordered.ToArray();
        }
    }
}

/*
 * Reads participants through the user entity repository: by id, by having registrations in the
 * active race, or by having registrations in given disciplines. The two list queries walk from
 * registrations to their RegistrationParticipants links, keep one entry per participant id, and
 * join back to the Participant set, so a person with several registrations appears once.
 * GetParticipantsAsync looks up the active race on every call and fails with
 * ActiveRaceUndefinedException when none is marked active.
 */
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using PritaRel.Domain.Exceptions;
using System.Collections.Generic;
using System;

namespace PritaRel.Domain.Core.Services
{
    internal class ParticipantDomainService : IParticipantDomainService
    {
        private readonly IUserEntityRepository _userEntityRepository;

        public ParticipantDomainService(IUserEntityRepository userEntityRepository)
        {
            _userEntityRepository = userEntityRepository;
        }

        /// <summary>
        /// Without includes the registration links are loaded by default; a caller-supplied
        /// includes replaces that default, so it must add RegistrationParticipants itself if
        /// needed.
        /// </summary>
        public Task<Participant> GetParticipantByIdAsync(int participantId, Func<IQueryable<Participant>, IQueryable<Participant>> includes = null)
        {
            if (includes == null)
            {
                return _userEntityRepository.GetAsync<Participant>(participantId, x => x.Include(i => i.RegistrationParticipants));
            }

            return _userEntityRepository.GetAsync(participantId, includes);
        }

        public async Task<IEnumerable<Participant>> GetParticipantsAsync(Func<IQueryable<Participant>, IQueryable<Participant>> includes = null)
        {
            IQueryable<Participant> participants;

            // Grouping by ParticipantId before the join yields one row per participant; three
            // links for participant 7 collapse into one group and one joined Participant.
            participants = (await GetRegistrationsQueryableAsync())
                .SelectMany(x => x.RegistrationParticipants)
                .GroupBy(x => x.ParticipantId)
                .Select(g => new { ParticipantId = g.Key })
                .Join(
                    _userEntityRepository.GetContext().Set<Participant>(),
                    registration => registration.ParticipantId,
                    participant => participant.Id,
                    (registration, participant) => participant);

            if (includes != null)
            {
                // Applied after the join, so the includes shape what is loaded with each
                // participant rather than with the registrations.
                participants = includes.Invoke(participants);
            }

            return await participants.ToListAsync();
        }

        public async Task<IEnumerable<Participant>> GetParticipantsInDisciplinesAsync(IEnumerable<int> disciplineIds)
        {
            // Not limited to the active race, unlike GetParticipantsAsync; an empty disciplineIds
            // matches no registrations and gives an empty list.
            var registrations = _userEntityRepository.GetQueryable<Registration>(x => disciplineIds.Contains(x.DisciplineId));

            var participants = _userEntityRepository.GetQueryable<Participant>();

            // Taking the first link of each group keeps one per participant before the join; no
            // includes are applied to the returned participants.
            return await registrations
                .SelectMany(x => x.RegistrationParticipants)
                .GroupBy(x => x.ParticipantId)
                .Select(g => g.First())
                .Join(
                    participants,
                    registrationParticipant => registrationParticipant.ParticipantId,
                    participant => participant.Id,
                    (registrationParticipant, participant) => participant)
                .ToListAsync();
        }

        private async Task<Race> GetActiveRaceAsync()
        {
            var activeRace = await _userEntityRepository.FirstOrDefaultAsync<Race>(x => x.IsActive, x => x.Include(i => i.RaceSetting));

            if (activeRace == null)
            {
                // Without an active race there is no registration scope, so the list query fails
                // here instead of returning participants of no race.
                throw new ActiveRaceUndefinedException();
            }

            return activeRace;
        }

        private async Task<IQueryable<Registration>> GetRegistrationsQueryableAsync()
        {
            var activeRace = await GetActiveRaceAsync();
            // Filters through Discipline.RaceId, keeping only registrations whose discipline
            // belongs to the active race; the query is returned unexecuted.
            return _userEntityRepository.GetQueryable<Registration>(x => x.Discipline.RaceId == activeRace.Id);
        }
    }
}

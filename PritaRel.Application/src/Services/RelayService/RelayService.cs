/*
 * Application-level operations on relay registrations: it lists a relay discipline's teams,
 * creates relay teams in bulk, adds, moves and removes relay members, and chooses team labels.
 * Creating relays or adding members also gives each athlete an individual registration in the
 * discipline's master discipline, when one is set. The actual entity changes are delegated to the
 * registration domain service. Persistence goes through the user entity repository's
 * SaveChangesAsync, which is called after each domain step, but not by the move and remove
 * methods. The label methods build on each other: UpdateRelayTeamLabelAsync accepts a label only
 * if GetUnusedRelayTeamLabelsAsync still offers it.
 */
using PritaRel.Application.Services.RelayService.Models;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.DomainServices.Models;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using MoreLinq.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Common;

namespace PritaRel.Application.Services.RelayService
{
    internal class RelayService : IRelayService, IApplicationService
    {
        /// <summary>
        /// Only the user entity repository is used to save changes, so all writes from the other
        /// collaborators are expected to go through the same context.
        /// </summary>
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IRegistrationRepository _registrationRepository;
        private readonly IRegistrationDomainService _registrationDomainService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IMapper _mapper;
        public RelayService(IUserEntityRepository userEntityRepository, IRegistrationRepository registrationRepository, IRegistrationDomainService registrationDomainService, IDisciplineDomainService disciplineDomainService, IMapper mapper)
        {
            _userEntityRepository = userEntityRepository;
            _registrationRepository = registrationRepository;
            _registrationDomainService = registrationDomainService;
            _disciplineDomainService = disciplineDomainService;
            _mapper = mapper;
        }
        public async Task<IEnumerable<RelayDto>> GetRelaysAsync(int disciplineId)
        {
            // Registrations, their participants and each participant's Participant are loaded
            // eagerly because the projection below reads them after the query has run.
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId, x => x.Include(i => i.DisciplineClass).Include(i => i.Registrations).ThenInclude((Registration i) => i.RegistrationParticipants).ThenInclude((RegistrationParticipant i) => i.Participant));
            // Any discipline whose class is not a relay is rejected before anything is projected.
            if (!discipline.DisciplineClass.IsRelay())
            {
                throw new DomainException("Discipline is not a relay!");
            }

            // The projection is deferred: RegistrationParticipants are ordered by Order and mapped
            // to RelayMemberDto only when the caller enumerates the result.
            return discipline.Registrations.Select((Registration registration) => new RelayDto
            {
                RegistrationId = registration.Id,
                TeamLabel = registration.RelayTeamLabel,
                RelayMembers = from member in registration.RegistrationParticipants.OrderBy(x => x.Order)
                               select _mapper.Map<RelayMemberDto>(member)
            });
        }
        /// <summary>
        /// Each inner sequence of IDs becomes one relay team, with members in the given order; for
        /// example [[3,5],[7]] yields a two-member team and a one-member team.
        /// </summary>
        public async Task<CreateRelaysOutput> CreateRelaysAsync(int targetDisciplineId, IEnumerable<IEnumerable<int>> athleteIds)
        {
            var athleteIdsArray = athleteIds.ToArray();
            var ids = athleteIdsArray.SelectMany(x => x);
            // All athletes for all teams are fetched in one query, with their Club included.
            var athletes = await _userEntityRepository.QueryAsync<Athlete>(x => ids.Contains(x.Id), x => x.Include(i => i.Club));
            // First throws if an ID has no matching athlete. An ID repeated across teams resolves
            // to the same Athlete instance.
            var createRegistrationInputs = athleteIdsArray
                .Select(relay => relay.Select(athleteId => new CreateRegistrationFastInput
                {
                    Athlete = athletes.First(x => x.Id == athleteId)
                }));
            // Passing an array lets the overload below reuse it through its cast instead of
            // copying it.
            return await CreateRelaysAsync(targetDisciplineId, createRegistrationInputs.ToArray());
        }
        public async Task<CreateRelaysOutput> CreateRelaysAsync(int targetDisciplineId, IEnumerable<IEnumerable<CreateRegistrationFastInput>> createRegistrationInputs)
        {
            // The master discipline is loaded together with its DisciplineClass, so the domain
            // service can register members there without further loading.
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(targetDisciplineId, (IQueryable<Discipline> x) => x.Include(i => i.DisciplineClass).Include(i => i.CategoryClass).Include(i => i.MasterDiscipline).ThenInclude((Discipline i) => i.DisciplineClass));
            var createdRegistrations = new List<Registration>();
            int createdParticipantsCount = 0;
            // The inputs are materialised once because they are enumerated twice: once for the
            // relays and again, flattened, for the master discipline.
            var createRegistrationInputArray = createRegistrationInputs as IEnumerable<CreateRegistrationFastInput>[] ?? createRegistrationInputs.ToArray();
            // Item1 holds the created registrations and Item2 the number of participants created;
            // both are accumulated across the two steps.
            var result = await _registrationDomainService.CreateRelaysFastAsync(discipline, createRegistrationInputArray);
            createdRegistrations.AddRange(result.Item1);
            createdParticipantsCount += result.Item2;
            try
            {
                // Change auto-detection is switched off around the saves, and the finally block
                // switches it back on even if a save or the master-discipline step throws.
                _userEntityRepository.GetContext().SetAutoDetectChangesEnabled(enabled: false);
                await _userEntityRepository.SaveChangesAsync();
                if (discipline.MasterDiscipline != null)
                {
                    // Every athlete from every team gets an individual registration in the master
                    // discipline; two teams of four give eight registrations here.
                    result = await _registrationDomainService.CreateRegistrationsFastAsync(discipline.MasterDiscipline, createRegistrationInputArray.SelectMany(x => x));
                    createdRegistrations.AddRange(result.Item1);
                    createdParticipantsCount += result.Item2;
                    await _userEntityRepository.SaveChangesAsync();
                }
            }
            finally
            {
                _userEntityRepository.GetContext().SetAutoDetectChangesEnabled(enabled: true);
            }

            return new CreateRelaysOutput
            {
                Registrations = createdRegistrations,
                CreatedParticipantsCount = createdParticipantsCount
            };
        }
        /// <summary>
        /// Splits a member out into a new team: an empty registration is created in the same
        /// discipline as the member's current registration, and then the member is moved into it.
        /// </summary>
        public async Task<CreateRelaysOutput> CreateRelayFromRelayMemberAsync(RelayMemberInput relayMemberInput)
        {
            var origRegistration = await _registrationDomainService.GetRegistrationByIdAsync(relayMemberInput.RegistrationId);
            var registration = await _registrationRepository.CreateRegistrationWithoutParticipantFastAsync(origRegistration.DisciplineId);
            // Saved before the move, which addresses the new registration by its Id.
            await _userEntityRepository.SaveChangesAsync();
            await MoveRelayMembersAsync(registration.Id, new[] { relayMemberInput });
            // CreatedParticipantsCount is 0 because the member is moved, not created.
            return new CreateRelaysOutput
            {
                Registrations = new[] { registration },
                CreatedParticipantsCount = 0
            };
        }
        public async Task AddRelayMembersAsync(int targetRegistrationId, IEnumerable<int> athleteIds)
        {
            // The master discipline's CategoryClass and DisciplineClass are included so that
            // mirroring the members there needs no further loading.
            var registration = await _registrationDomainService.GetRegistrationByIdAsync(targetRegistrationId, x => x.Include(i => i.RegistrationParticipants).Include(i => i.Discipline).ThenInclude((Discipline i) => i.MasterDiscipline).ThenInclude((Discipline i) => i.CategoryClass).Include(i => i.Discipline).ThenInclude((Discipline i) => i.MasterDiscipline).ThenInclude((Discipline i) => i.DisciplineClass));
            // Materialised because the athletes are used twice. IDs with no matching athlete are
            // simply absent, with no error.
            var athletes = (await _userEntityRepository.QueryAsync<Athlete>(x => athleteIds.Contains(x.Id), x => x.Include(i => i.Club))).ToArray();
            await _registrationDomainService.AddRelayMembersFastAsync(registration, athletes);
            await _userEntityRepository.SaveChangesAsync();
            // As in CreateRelaysAsync, each added athlete also gets an individual registration in
            // the master discipline, saved separately.
            if (registration.Discipline.MasterDiscipline != null)
            {
                var relayMembers = athletes.Select(athlete => new CreateRegistrationFastInput
                {
                    Athlete = athlete
                });
                await _registrationDomainService.CreateRegistrationsFastAsync(registration.Discipline.MasterDiscipline, relayMembers);
                await _userEntityRepository.SaveChangesAsync();
            }
        }
        /// <summary>
        /// If order is positive, the members get consecutive orders starting from it, so order 2
        /// with three inputs gives 2, 3, 4. Otherwise Order is left unset. Members are moved one at
        /// a time, in input order, and nothing is saved here.
        /// </summary>
        public async Task MoveRelayMembersAsync(int targetRegistrationId, IEnumerable<RelayMemberInput> relayMemberInputs, int order = 0)
        {
            foreach (var relayMemberInput in relayMemberInputs)
            {
                if (order > 0)
                {
                    await _registrationDomainService.MoveRelayMemberAsync(targetRegistrationId, new MoveRelayMemberInput
                    {
                        RegistrationId = relayMemberInput.RegistrationId,
                        ParticipantId = relayMemberInput.ParticipantId,
                        Order = order++
                    });
                }
                else
                {
                    await _registrationDomainService.MoveRelayMemberAsync(targetRegistrationId, new MoveRelayMemberInput
                    {
                        RegistrationId = relayMemberInput.RegistrationId,
                        ParticipantId = relayMemberInput.ParticipantId
                    });
                }
            }
        }
        /// <summary>
        /// Members are removed one by one in input order. This method does not call
        /// SaveChangesAsync.
        /// </summary>
        public async Task RemoveRelayMembersAsync(IEnumerable<RelayMemberInput> relayMemberInputs)
        {
            foreach (var relayMemberInput in relayMemberInputs)
            {
                await _registrationDomainService.RemoveRelayMemberAsync(relayMemberInput);
            }
        }
        public async Task<IEnumerable<string>> GetUnusedRelayTeamLabelsAsync(int registrationId)
        {
            // Every registration of a Relay or RelayXxl discipline is loaded, with its members'
            // participants, because the club comparison below needs the last member's participant.
            var currentRegistrations = await _userEntityRepository.GetRegistrationsAsync(x => x.Discipline.DisciplineClass.DisciplineType == DisciplineType.Relay || x.Discipline.DisciplineClass.DisciplineType == DisciplineType.RelayXxl, x => x.Include(i => i.Discipline).Include(i => i.RegistrationParticipants!).ThenInclude((RegistrationParticipant i) => i.Participant));
            var registrationArray = currentRegistrations.ToArray();
            var registration = registrationArray.FirstOrDefault((Registration x) => x.Id == registrationId);
            // This covers both an unknown ID and a registration that exists but is not in a relay
            // discipline.
            if (registration == null)
            {
                throw new DomainException($"Registration with ID '{registrationId}' is not relay!");
            }

            // A label counts as used only among relay registrations with the same discipline
            // class, category class and phase class whose last member by order belongs to the same
            // club abbreviation as this registration's last member. Registrations with no members,
            // here or in the compared set, are not matched and so take no label.
            Registration[] usedRegistrations = registrationArray.Where((Registration x) => x.Discipline.DisciplineClassId == registration.Discipline.DisciplineClassId && x.Discipline.CategoryClassId == registration.Discipline.CategoryClassId && x.Discipline.PhaseClassId == registration.Discipline.PhaseClassId && x.RegistrationParticipants!.Any() && registration.RegistrationParticipants!.Any() && x.RegistrationParticipants!.GetLastByOrder().Participant!.ClubAbbreviation == registration.RegistrationParticipants!.GetLastByOrder().Participant!.ClubAbbreviation).ToArray();
            // The labels left over keep the order of GlobalConstants.RelayTeamLabels. A
            // registration with members matches itself, so its own current label is among those
            // excluded.
            return GlobalConstants.RelayTeamLabels.Where((string x) => !usedRegistrations.Select((Registration r) => r.RelayTeamLabel).Contains(x));
        }
        /// <summary>
        /// A null label clears the team label without any validation. Any other label is normalised
        /// and must be both allowed and unused before it is stored.
        /// </summary>
        public async Task UpdateRelayTeamLabelAsync(int registrationId, string? label)
        {
            if (label == null)
            {
                Registration registration = await _registrationDomainService.GetRegistrationByIdAsync(registrationId);
                registration.RelayTeamLabel = null;
            }
            else
            {
                // ToUpper uses the current culture, so for example "b" becomes "B" before the
                // allowed-list check.
                label = label.ToUpper();
                if (!GlobalConstants.RelayTeamLabels.Contains(label))
                {
                    throw new InvalidValueException("Value '" + label + "' is not allowed!");
                }

                // This call also throws a DomainException if the registration is not a relay.
                if (!(await GetUnusedRelayTeamLabelsAsync(registrationId)).Contains(label))
                {
                    throw new InvalidValueException("Value '" + label + "' is already used by other registration!");
                }

                Registration registration = await _registrationDomainService.GetRegistrationByIdAsync(registrationId);
                registration.RelayTeamLabel = label;
            }

            // A single save covers both branches.
            await _userEntityRepository.SaveChangesAsync();
        }
    }
}

/*
 * Creates, reads, reorders and deletes registrations of participants in disciplines, including
 * relay teams. The create methods drop repeated athlete ids, filter by the discipline's sex, and
 * then pass each input through CreateParticipantsFastAsync. That method fills in an existing or
 * new participant, or leaves it null when the participant is already registered in the discipline.
 * Only inputs that end with a participant get registrations. Moving and removing relay members
 * save step by step inside a transaction and renumber the remaining members' Order from 1.
 * Deleting a registration also deletes each participant that has no other registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using MoreLinq;

namespace PritaRel.Domain.Core.Services {
    internal class RegistrationDomainService : IRegistrationDomainService {
        private readonly IParticipantDomainService _participantDomainService;
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly IRegistrationRepository _registrationRepository;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IMapper _mapper;

        public RegistrationDomainService(
            IParticipantDomainService participantDomainService,
            IAthleteDomainService athleteDomainService,
            IRegistrationRepository registrationRepository,
            IUserEntityRepository userEntityRepository,
            IMapper mapper
        ) {
            _participantDomainService = participantDomainService;
            _athleteDomainService = athleteDomainService;
            _registrationRepository = registrationRepository;
            _userEntityRepository = userEntityRepository;
            _mapper = mapper;
        }

        /// <summary>
        /// With no includes, only RegistrationParticipants is loaded, not their Participant. A
        /// supplied includes function replaces this default entirely rather than adding to it, so a
        /// caller that passes one must include the members itself if it needs them.
        /// </summary>
        public Task<Registration> GetRegistrationByIdAsync(
            int registrationId,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null
        ) {
            if (includes == null) {
                return _userEntityRepository.GetAsync<Registration>(registrationId, x => x.Include(i => i.RegistrationParticipants));
            }
            return _userEntityRepository.GetAsync<Registration>(registrationId, includes);
        }

        /// <summary>
        /// Rows are matched by membership in registrationIds, so an empty array matches nothing. As
        /// in the single-id lookup, a supplied includes function replaces the default include of
        /// RegistrationParticipants.
        /// </summary>
        public Task<IEnumerable<Registration>> GetRegistrationsByIdsAsync(
            int[] registrationIds,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null
        ) {
            if (includes == null) {
                return _userEntityRepository.QueryAsync<Registration>(
                    x => registrationIds.Contains(x.Id),
                    x => x.Include(i => i.RegistrationParticipants)
                );
            }
            return _userEntityRepository.QueryAsync(x => registrationIds.Contains(x.Id), includes);
        }

        /// <summary>
        /// The default here goes one level deeper than the by-id lookups and also loads each
        /// member's Participant.
        /// </summary>
        public Task<IEnumerable<Registration>> GetRegistrationsAsync(
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null
        ) {
            if (includes == null) {
                return _userEntityRepository.GetRegistrationsAsync(
                    x => x.Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant)
                );
            }
            return _userEntityRepository.GetRegistrationsAsync(includes);
        }

        /// <summary>
        /// Wraps the single id in a one-element array and always uses the default includes of the
        /// array overload.
        /// </summary>
        public Task<IEnumerable<Registration>> GetRegistrationsByDisciplineIdAsync(int disciplineId) {
            return GetRegistrationsByDisciplineIdAsync(new[] {disciplineId});
        }

        public Task<IEnumerable<Registration>> GetRegistrationsByDisciplineIdAsync(
            int[] disciplineIds,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null
        ) {
            if (includes == null) {
                return _userEntityRepository.GetRegistrationsInDisciplinesAsync(
                    disciplineIds,
                    x => x.Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant)
                );
            }
            return _userEntityRepository.GetRegistrationsInDisciplinesAsync(disciplineIds, includes);
        }


        /// <summary>
        /// Returns the created registrations together with the number of participants that had to
        /// be newly created. In a relay discipline, all surviving inputs form one relay
        /// registration. Otherwise each participant gets its own registration.
        /// </summary>
        public async Task<Tuple<IEnumerable<Registration>, int>> CreateRegistrationsFastAsync(
            Discipline discipline,
			IEnumerable<CreateRegistrationFastInput> createRegistrationInputs
        ) {
            // DistinctBy keeps the first input for each athlete id, and ToArray materializes the
            // result so later filters do not re-run it. For example, inputs for athletes 5, 7, 5
            // leave 5 (first entry) and 7.
            createRegistrationInputs = MoreEnumerable.DistinctBy(createRegistrationInputs.AsEnumerable(), x => x.Athlete.Id).ToArray();
            if (discipline.CategoryClass.Sex != Enums.Sex.Unknown) { // filter athletes by the sex
                // A discipline whose category sex is Unknown keeps every athlete.
                createRegistrationInputs = createRegistrationInputs.Where(x => x.Athlete.Sex == discipline.CategoryClass.Sex).ToArray();
            }

            // Each input gets a holder that CreateParticipantsFastAsync fills with Participant and
            // IsNewParticipant.
            var createParticipantInputOutputs = createRegistrationInputs
                .Select(x => new CreateParticipantInputOutput() {Input = x})
                .ToArray();

            await CreateParticipantsFastAsync(createParticipantInputOutputs, discipline.Id);
            // A null Participant means that athlete's existing participant is already registered
            // in this discipline. Such inputs are dropped without error and are missing from the
            // returned registrations.
            createParticipantInputOutputs = createParticipantInputOutputs.Where(x => x.Participant != null).ToArray();
            var registrations = new List<Registration>();
            if (createParticipantInputOutputs.Any()) {
                // The whole batch becomes a single relay. Track, bests, handicap, team,
                // out-of-competition flag and result are taken from the first surviving input
                // only, and the other inputs' values are ignored.
                if (discipline.DisciplineClass.IsRelay()) {
                    var registration =
                        await _registrationRepository.CreateRelayFastAsync(
                            discipline.Id,
                            createParticipantInputOutputs.Select(x => x.Participant)
                        );
                    var input = createParticipantInputOutputs.First().Input;
                    registration.Track = input.Track;
                    registration.SeasonBest = input.SeasonBest;
                    registration.PersonalBest = input.PersonalBest;
                    registration.Handicap = input.Handicap;
                    registration.Team = input.Team;
                    registration.OutOfCompetition = input.OutOfCompetition;
                    // This Map overload writes the input result into the registration's existing
                    // Result object instead of replacing it.
                    _mapper.Map(input.Result, registration.Result);
                    registrations.Add(registration);
                }
                else {
                    foreach (var createParticipant in createParticipantInputOutputs) {
                        var registration =
                            await _registrationRepository.CreateRegistrationFastAsync(
                                discipline.Id,
                                createParticipant.Participant
                            );
                        registration.Track = createParticipant.Input.Track;
                        registration.SeasonBest = createParticipant.Input.SeasonBest;
                        registration.PersonalBest = createParticipant.Input.PersonalBest;
                        registration.Handicap = createParticipant.Input.Handicap;
                        registration.Team = createParticipant.Input.Team;
                        registration.OutOfCompetition = createParticipant.Input.OutOfCompetition;
                        _mapper.Map(createParticipant.Input.Result, registration.Result);
                        registrations.Add(registration);
                    }
                }
            }
            // Only inputs that survived the filtering are counted. Every new participant has
            // Participant set, so none of them is lost from this count.
            return new Tuple<IEnumerable<Registration>, int>(
                registrations,
                createParticipantInputOutputs.Count(x=> x.IsNewParticipant)
            );
        }

        /// <summary>
        /// Each inner sequence describes one relay team. A non-relay discipline is rejected before
        /// anything is read or created.
        /// </summary>
        public async Task<Tuple<IEnumerable<Registration>, int>> CreateRelaysFastAsync(
            Discipline discipline,
			IEnumerable<IEnumerable<CreateRegistrationFastInput>> relays
        ) {
            if (!discipline.DisciplineClass.IsRelay()) {
                throw new DomainException("Cannot create a relay in the non relay discipline!");
            }
            // Index pairs each relay with its zero-based position, and the result is flattened to
            // (relay index, input) tuples. DistinctBy then works across all relays, so an athlete
            // listed in relay 0 and relay 2 stays only in relay 0.
            var list = MoreEnumerable.DistinctBy(MoreEnumerable.Index(relays)
                .SelectMany(x => x.Value.Select(y => new Tuple<int, CreateRegistrationFastInput>(x.Key, y))),
                x=> x.Item2.Athlete.Id)
                .ToArray();
            if (discipline.CategoryClass.Sex != Enums.Sex.Unknown) { // filter athletes by the sex
                list = list.Where(x => x.Item2.Athlete.Sex == discipline.CategoryClass.Sex).ToArray();
            }
            // Payload carries the relay index through participant creation so the teams can be
            // rebuilt afterwards.
            var createParticipantInputOutputs = list
                .Select(x => new CreateParticipantInputOutput() {Input = x.Item2, Payload = x.Item1})
                .ToArray();
            await CreateParticipantsFastAsync(createParticipantInputOutputs, discipline.Id);

            createParticipantInputOutputs = createParticipantInputOutputs.Where(x => x.Participant != null).ToArray();
            var registrations = new List<Registration>();
            if (createParticipantInputOutputs.Any()) {
                // Grouping by the relay index restores the teams. A relay whose members were all
                // filtered out or dropped yields no registration, so fewer registrations than
                // relays can be returned.
                foreach (var group in createParticipantInputOutputs.GroupBy(x=>(int)x.Payload)) {
                    var registration =
                        await _registrationRepository.CreateRelayFastAsync(
                            discipline.Id,
                            @group.Select(x => x.Participant)
                        );
                    var input = @group.First().Input;
                    registration.Track = input.Track;
                    registration.SeasonBest = input.SeasonBest;
                    registration.PersonalBest = input.PersonalBest;
                    registration.Handicap = input.Handicap;
                    registration.Team = input.Team;
                    registration.OutOfCompetition = input.OutOfCompetition;
                    // RelayTeamLabel is copied only here, from the first member input of each
                    // team.
                    registration.RelayTeamLabel = input.RelayTeamLabel;
                    _mapper.Map(input.Result, registration.Result);
                    registrations.Add(registration);
                }
            }
            return new Tuple<IEnumerable<Registration>, int>(
                registrations,
                createParticipantInputOutputs.Count(x=> x.IsNewParticipant)
            );
        }

        /// <summary>
        /// Adds athletes as members of an existing registration. Unlike the create methods, no sex
        /// filter is applied. Athletes whose participant is already registered in the discipline,
        /// including in this registration, are skipped.
        /// </summary>
        public async Task AddRelayMembersFastAsync(
            Registration registration,
            IEnumerable<Athlete> athletes
        ) {
            athletes = MoreEnumerable.DistinctBy(athletes, x => x.Id);
            var createParticipantInputOutputs = athletes
                .Select(athlete => new CreateParticipantInputOutput {Input = new CreateRegistrationFastInput {Athlete = athlete}})
                .ToArray();

            // Matching and creation work as in the create methods, keyed by the registration's
            // discipline.
            await CreateParticipantsFastAsync(createParticipantInputOutputs, registration.DisciplineId);
            createParticipantInputOutputs = createParticipantInputOutputs.Where(x => x.Participant != null).ToArray();

            if (createParticipantInputOutputs.Any()) {
                foreach (var createParticipant in createParticipantInputOutputs) {
                    await _registrationRepository.CreateRelayMemberFastAsync(registration, createParticipant.Participant);
                }
            }
        }
        
        /// <summary>
        /// When the two registration ids differ, the member moves from input.RegistrationId to
        /// targetRegistrationId. When they are equal, the member is only reordered. An Order above
        /// 0 is a 1-based target position; otherwise a moved member keeps the position the
        /// repository gives it.
        /// </summary>
        public async Task MoveRelayMemberAsync(
            int targetRegistrationId,
            MoveRelayMemberInput input
        ) {
            var targetRegistration = await _userEntityRepository.GetAsync<Registration>(
                targetRegistrationId,
                x =>x.Include(i => i.RegistrationParticipants)
            );
            var sourceRegistration = await _userEntityRepository.GetAsync<Registration>(
                input.RegistrationId,
                x =>x.Include(i => i.RegistrationParticipants)
            );

            // The discipline check runs before any change is made, so a rejected move leaves both
            // registrations untouched.
            if (targetRegistration.DisciplineId != sourceRegistration.DisciplineId) {
                throw new DomainException("Cannot move the relay member into the another discipline!");
            }
            if (targetRegistrationId != input.RegistrationId) {
                var sourceParticipant =
                    await _registrationRepository.FindRegistrationParticipantAsync(input.RegistrationId,
                        input.ParticipantId);
                // The intermediate saves below all happen inside this transaction, which is
                // committed only after renumbering and reordering succeed.
                using (var transaction = _userEntityRepository.GetContext().BeginTransaction()) {
                    _registrationRepository.RemoveRegistrationParticipantFast(sourceParticipant);
                    // Saving the removal before the insert means the participant is not in two
                    // registrations of the same discipline when the new member row is written.
                    await _userEntityRepository.SaveChangesAsync();
                    await _registrationRepository.CreateRelayMemberFastAsync(
                        targetRegistration,
                        sourceParticipant.Participant
                    );
                    await _userEntityRepository.SaveChangesAsync();

                    // This is the member collection tracked when the source was loaded, and it is
                    // expected to no longer contain the moved member. When it is empty, the whole
                    // source registration is deleted.
                    var members = sourceRegistration.RegistrationParticipants;
                    if (members.Count == 0) {
                        await RemoveRegistrationAsync(sourceRegistration);
                    }
                    else {
                        // Closes the gap left by the moved member. For example, remaining orders
                        // 1, 2, 4 become 1, 2, 3.
                        var order = 1;
                        foreach (var member in members.OrderBy(x=>x.Order)) {
                            member.Order = order++;
                        }
                        await _userEntityRepository.SaveChangesAsync();
                    }

                    // The moved member now belongs to the target registration, so a new input
                    // keyed by the target id is built for the reorder.
                    if (input.Order > 0) {
                        var targetMembers = targetRegistration.RegistrationParticipants.ToArray();
                        ChangeRelayMemberOrder(
                            targetMembers, 
                            new MoveRelayMemberInput {
                                RegistrationId = targetRegistrationId,
                                ParticipantId = input.ParticipantId,
                                Order = input.Order,
                            }
                        );
                        await _userEntityRepository.SaveChangesAsync();
                    }
                    _userEntityRepository.GetContext().Commit(transaction);
                }
            }
            else if (input.Order > 0) {
                // The default includes load the members, which are tracked entities, so the Order
                // values set during the reorder are saved.
                var relayRegistration = await GetRegistrationByIdAsync(input.RegistrationId);
                var members = relayRegistration.RegistrationParticipants.ToArray();
                ChangeRelayMemberOrder(members, input);
                await _userEntityRepository.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Sorts a copy of the members by Order and finds the member by registration and
        /// participant id. Move shifts that one element to the 1-based position in input.Order.
        /// Every member then gets Order values from 1 upward, and the caller saves the tracked
        /// entities. A member that is not found causes a DomainException.
        /// </summary>
        internal void ChangeRelayMemberOrder(
            RegistrationParticipant[] members,
            MoveRelayMemberInput input
        ) {
            members =
                members
                    .OrderBy(x => x.Order)
                    .ToArray();

            var memberIndex = Array.FindIndex(members, x => x.RegistrationId == input.RegistrationId && x.ParticipantId == input.ParticipantId);
            if (memberIndex < 0) {
                throw new DomainException("Non existing relay member!");
            }
            // For example, moving the third of four members to Order 1 gives targetIndex = 0, and the
            // member order A,B,C,D becomes C,A,B,D.
            var targetIndex = input.Order - 1;
            members = members.Move(memberIndex, 1, targetIndex).ToArray();
            // The positions after the move define the new orders, so any previous gaps or
            // duplicates are replaced by 1..n.
            members.ForEach((item, index) => item.Order = index + 1);
        }

        /// <summary>
        /// Loads three levels so RemoveRegistrationAsync can count each participant's
        /// registrations.
        /// </summary>
        public async Task RemoveRegistrationByIdAsync(
            int registrationId
        ) {
            var registration = await _userEntityRepository.GetAsync<Registration>(
                registrationId,
                x => x.Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant)
                    .ThenInclude(i => i.RegistrationParticipants)
            );
            await RemoveRegistrationAsync(registration);
        }

        /// <summary>
        /// A participant whose RegistrationParticipants count is at most one is referenced only by
        /// this registration, so it is deleted with it. Participants shared with other
        /// registrations are kept. Everything is written with a single save. The participants'
        /// registration links must be loaded; with no members, as happens after a move empties a
        /// relay, the loop does nothing.
        /// </summary>
        private Task RemoveRegistrationAsync(Registration registration) {
            foreach (var registrationParticipant in registration.RegistrationParticipants) {
                if (registrationParticipant.Participant.RegistrationParticipants.Count <= 1) { // is referenced in the one registration only
                    _userEntityRepository.Remove(registrationParticipant.Participant);
                }
            }
            _userEntityRepository.Remove(registration);
            return _userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// When the member is the last one, the whole registration is deleted through the id-based
        /// path. Otherwise the member is removed and the rest are renumbered in one transaction.
        /// </summary>
        public async Task RemoveRelayMemberAsync(
            RelayMemberInput relayMemberInput
        ) {
            var member =
                await _registrationRepository.FindRegistrationParticipantAsync(relayMemberInput.RegistrationId,
                    relayMemberInput.ParticipantId);

            // Uses the found member's Registration and Participant navigations, along with their
            // RegistrationParticipants collections.
            if (member.Registration.RegistrationParticipants.Count <= 1) {
                await RemoveRegistrationByIdAsync(relayMemberInput.RegistrationId);
            } else {
                using (var transaction = _userEntityRepository.GetContext().BeginTransaction()) {
                    // remove member
                    if (member.Participant.RegistrationParticipants.Count <= 1) { // is referenced in the one registration only
                        _userEntityRepository.Remove(member.Participant);
                    }
                    _registrationRepository.RemoveRegistrationParticipantFast(member);
                    await _userEntityRepository.SaveChangesAsync();
                    // update order
                    var members = member.Registration.RegistrationParticipants;
                    // Renumbers the remaining members. For example, removing order 2 from 1, 2, 3
                    // leaves 1, 2.
                    var order = 1;
                    foreach (var registrationParticipant in members.OrderBy(x=>x.Order)) {
                        registrationParticipant.Order = order++;
                    }
                    await _userEntityRepository.SaveChangesAsync();
                    _userEntityRepository.GetContext().Commit(transaction);
                }
            }
        }

        /// <summary>
        /// Loads every participant with its registrations once, then resolves each input to one of
        /// three outcomes. It creates a new participant, reuses an existing one, or leaves
        /// Participant null when the existing participant already has a registration in
        /// disciplineId.
        /// </summary>
        private async Task CreateParticipantsFastAsync(
            IEnumerable<CreateParticipantInputOutput> createParticipantInputOutputs,
            int disciplineId
        ) {
            var participants = await _participantDomainService.GetParticipantsAsync(
                x=> x.Include(i => i.RegistrationParticipants).ThenInclude(i => i.Registration)
            );
            // Participants created in the loop are not added to this list, so later inputs are
            // matched only against participants that existed before the call.
            var existingParticipants = participants.ToList();

            // Without an ExternalDatabaseId, the athlete is matched by Ean alone. With one, both
            // ExternalDatabaseId and Ean must be equal. The first match wins.
            foreach (var createParticipantInputOutput in createParticipantInputOutputs) {
                // will find exiting participant one registration only in order to save new athlete data (first registered participant is using)
                var participant =
                    (createParticipantInputOutput.Input.Athlete.ExternalDatabaseId.HasValue == false
                        ? existingParticipants.FirstOrDefault(x => x.Ean == createParticipantInputOutput.Input.Athlete.Ean)
                        : existingParticipants.FirstOrDefault(x => x.ExternalDatabaseId == createParticipantInputOutput.Input.Athlete.ExternalDatabaseId && x.Ean == createParticipantInputOutput.Input.Athlete.Ean)
                    );
                // The new participant is mapped from the athlete, and the bib is taken from the
                // input.
                if (participant == null) {
                    var newParticipant = _mapper.Map<Athlete, Participant>(createParticipantInputOutput.Input.Athlete);
                    newParticipant.Bib = createParticipantInputOutput.Input.Bib;
                    // For a guest with a host club number, the host club's abbreviation, title and
                    // country are used and IsHost is set. An unknown club number throws and stops
                    // processing of the remaining inputs.
                    if (createParticipantInputOutput.Input.Athlete.ClubNumberHost.HasValue == true
                        && createParticipantInputOutput.Input.IsGuest == true
                    ) {
                        var clubHost =
                            await _athleteDomainService.GetClubByNumberAsync(createParticipantInputOutput.Input.Athlete
                                .ClubNumberHost.Value);
                        if (clubHost == null) {
                            throw new DomainException("Host club number does not exists!");
                        }
                        newParticipant.ClubAbbreviation = clubHost.Abbreviation;
                        newParticipant.ClubTitle = clubHost.Title;
                        newParticipant.ClubCountry = clubHost.Country;
                        newParticipant.IsHost = true;
                    }
                    // IsNewParticipant is set only on this path, so the counts the callers return
                    // include only participants created here.
                    await _userEntityRepository.CreateAsync(newParticipant);
                    createParticipantInputOutput.Participant = newParticipant;
                    createParticipantInputOutput.IsNewParticipant = true;
                } else if (participant.RegistrationParticipants.Any(x=> x.Registration.DisciplineId == disciplineId) == false) {
                    // have to check if this participant is currenlty registered in this discipline, otherwise unique index database error will be thrown
                    createParticipantInputOutput.Participant = participant;
                }
            }
        }
    }
}

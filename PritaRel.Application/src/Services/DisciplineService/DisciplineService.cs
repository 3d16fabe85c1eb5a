/*
 * Queries, creates, copies, updates, moves and removes disciplines, and also manages their print
 * and official flags, pole vault heights and camera numbers. Reads go through the discipline
 * domain service or the repository, and changes to loaded entities are persisted with the
 * repository's SaveChangesAsync. Removal is handed to the domain service. Listing and lookup
 * methods share MakeDisciplineDtoAsync, which adds the camera-dependent mask and the active race's
 * hurdle height to each DTO. Creation and copying save the new rows first, so AssignCameraIdAsync
 * can look them up by Id and number them after the current highest camera id. Duplicates are
 * detected on the combination of day, discipline class, category class, phase class and phase
 * order.
 */
using PritaRel.Application.Events;
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Domain.Common;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Shared;
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MoreLinq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.DisciplineService
{
    /// <summary>
    /// Logger and Mediator are not declared here, so they come from ApplicationServiceBase.
    /// </summary>
    internal class DisciplineService : ApplicationServiceBase<DisciplineService>, IDisciplineService
    {
        /// <summary>
        /// Supplies the discipline lists used by most read paths, and performs removal.
        /// </summary>
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IMapper _mapper;
        private readonly IActiveRaceService _activeRaceService;
        /// <summary>
        /// Used for direct entity queries and for every SaveChangesAsync call in this class, so
        /// changes made to entities from either source are persisted here.
        /// </summary>
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IApplicationSettingsService _applicationSettingsService;
        /// <summary>
        /// Holds the sex and birth-year ranges mapped to a discipline class, and is read only by
        /// SearchChocolateDisciplineAsync.
        /// </summary>
        private readonly IChocolateDisciplineDefinitions _chocolateDisciplineDefinitions;

        public DisciplineService(
            IDisciplineDomainService disciplineDomainService,
            IMapper mapper, 
            IActiveRaceService activeRaceService,
            IUserEntityRepository userEntityRepository, 
            IApplicationSettingsService applicationSettingsService,
            IChocolateDisciplineDefinitions chocolateDisciplineDefinitions)
        {
            this._disciplineDomainService = disciplineDomainService;
            _mapper = mapper;
            _activeRaceService = activeRaceService;
            _userEntityRepository = userEntityRepository;
            _applicationSettingsService = applicationSettingsService;
            _chocolateDisciplineDefinitions = chocolateDisciplineDefinitions;
        }

        /// <summary>
        /// The filter is passed unchanged to the domain service. The result is not sorted here,
        /// unlike SearchDisciplinesAsync, but it still gets the mask and hurdle height from
        /// MakeDisciplineDtoAsync.
        /// </summary>
        public async Task<IEnumerable<DisciplineDto>> GetDisciplinesAsync(Expression<Func<Discipline, bool>> filter = null)
        {
            IEnumerable<Discipline> disciplines = await _disciplineDomainService.GetDisciplinesAsync(filter);

            return await MakeDisciplineDtoAsync(disciplines);
        }

        public async Task<IEnumerable<CategoryClassDto>> GetUsedCategoryClassesAsync()
        {
            IEnumerable<Discipline> disciplines = await this._disciplineDomainService.GetDisciplinesAsync();
            // Ids repeat when several disciplines share a category, which is harmless because they
            // are only used in a Contains test.
            int[] categoryClassIds = disciplines.Select(x => x.CategoryClassId).ToArray();

            // Only category classes used by at least one discipline are returned, ordered by Id
            // and then by Sex.
            var categoryClasses = (await _userEntityRepository.QueryAsync<CategoryClass>(x => categoryClassIds.Contains(x.Id)))
                .OrderBy(x => x.Id)
                .ThenBy(x => x.Sex);

            return _mapper.Map<IEnumerable<CategoryClassDto>>(categoryClasses);
        }

        public async Task<Tuple<DateTime, DateTime>> GetDisciplinesStartTimeRangeAsync()
        {
            // The list is materialized once so that Any, Min and Max do not each query again.
            var disciplines = (await this._disciplineDomainService.GetDisciplinesAsync()).ToArray();

            if (disciplines.Any())
            {
                DateTime minValue = disciplines.Min(x => x.Start);
                DateTime maxValue = disciplines.Max(x => x.Start);

                // For example, starts at 09:00, 11:15 and 14:30 give the pair (09:00, 14:30).
                return new Tuple<DateTime, DateTime>(minValue,maxValue);
            }

            // Callers must handle null, which is returned when no disciplines exist, since Min and
            // Max would throw on an empty sequence.
            return null;
        }

        public async Task<IEnumerable<DisciplineDto>> SearchDisciplinesAsync(SearchDisciplinesInput input)
        {
            IEnumerable<Discipline> disciplines;

            // Days chooses the source query, and every later filter narrows it in memory with AND
            // logic. A null or empty list means that criterion is not applied.
            if (input.Days != null && input.Days.Any())
                disciplines = await _disciplineDomainService.GetDisciplinesByDayAsync(input.Days);
            else
                disciplines = await _disciplineDomainService.GetDisciplinesAsync();

            if (!string.IsNullOrEmpty(input.SearchText))
                disciplines = SearchDisciplinesByText(disciplines, input.SearchText);

            if (input.DisciplineTypes != null && input.DisciplineTypes.Any())
                disciplines = disciplines.Where(x => input.DisciplineTypes.Contains(x.DisciplineClass.DisciplineType));

            if (input.DisciplineClassIds != null && input.DisciplineClassIds.Any())
                disciplines = disciplines.Where(x => input.DisciplineClassIds.Contains(x.DisciplineClassId));

            if (input.CategoryClassIds != null && input.CategoryClassIds.Any())
                disciplines = disciplines.Where(x => input.CategoryClassIds.Contains(x.CategoryClassId));
            
            // The range applies only when both bounds are set, and it is inclusive at both ends.
            // With only one bound given, start time is not filtered at all.
            if (input.StartTimeMin != null && input.StartTimeMax != null)
            {
                disciplines = disciplines.Where(x => x.Start >= input.StartTimeMin.Value && x.Start <= input.StartTimeMax.Value);
            }

            // Each of the four flags only narrows the result when true. False does not select
            // printed or official disciplines; it just skips the filter.
            if (input.UnprintedRegistrations)
            {
                disciplines = disciplines.Where(x => !x.RegistrationsPrintTag);
            }

            if (input.UnprintedResults)
            {
                disciplines = disciplines.Where(x => !x.ResultsPrintTag);
            }

            if (input.UnofficialRegistrations)
            {
                disciplines = disciplines.Where(x => !x.IsOfficialRegistrations);
            }

            if (input.UnofficialResults)
            {
                disciplines = disciplines.Where(x => !x.IsOfficialResults);
            }

            // Sorting happens last, so every filter combination comes back in the same start-time
            // order.
            disciplines = SortDisciplines(disciplines);
            return await MakeDisciplineDtoAsync(disciplines);
        }

        /// <summary>
        /// A discipline is kept when the text occurs anywhere in its discipline, category or phase
        /// description or in its note. Matching uses the invariant culture, ignores case and
        /// ignores non-spacing marks, so "e" also matches "é". Null or empty fields are skipped
        /// before IndexOf. ToList materializes the filter once.
        /// </summary>
        private IEnumerable<Discipline> SearchDisciplinesByText(IEnumerable<Discipline> disciplines, string searchText)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                var culture = CultureInfo.InvariantCulture;

                return disciplines.Where(
                    x => (!string.IsNullOrEmpty(x.DisciplineClass.Description) &&
                          culture.CompareInfo.IndexOf(x.DisciplineClass.Description, searchText,
                              CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1)
                         || (!string.IsNullOrEmpty(x.CategoryClass.Description) &&
                             culture.CompareInfo.IndexOf(x.CategoryClass.Description, searchText,
                                 CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1)
                         || (!string.IsNullOrEmpty(x.PhaseClass.Description) &&
                             culture.CompareInfo.IndexOf(x.PhaseClass.Description, searchText,
                                 CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1)
                         || (!string.IsNullOrEmpty(x.Note) &&
                             culture.CompareInfo.IndexOf(x.Note, searchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1)
                        ).ToList();
            }

            return disciplines;
        }

        /// <summary>
        /// Orders by start time, then by the discipline class's Sort, then by CategoryClassId, then
        /// by PhaseOrder. PhaseOrder is compared as text, which keeps zero-padded values such as
        /// "01", "02" and "10" in numeric order.
        /// </summary>
        private IEnumerable<Discipline> SortDisciplines(IEnumerable<Discipline> disciplines)
        {
            return disciplines.OrderBy(x => x.Start).ThenBy(x => x.DisciplineClass.Sort).ThenBy(x => x.CategoryClassId).ThenBy(x => x.PhaseOrder);
        }

        private async Task<DisciplineDto> MakeDisciplineDtoAsync(Discipline discipline)
        {
            // Wraps the single discipline in a one-element array so it takes the same path as the
            // list version, then unwraps the only result.
            return (await MakeDisciplineDtoAsync(new[] { discipline })).First();
        }

        private async Task<IEnumerable<DisciplineDto>> MakeDisciplineDtoAsync(IEnumerable<Discipline> disciplines)
        {
            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();

            // The mask depends on the configured camera. For CameraType.None the class's
            // MaskWithoutCamera is used, otherwise its Mask.
            var result = disciplines.Select(
                discipline => _mapper.Map<Discipline, DisciplineDto>(discipline, opt => opt.AfterMap((source, destination) => { destination.Mask = applicationSettings.CameraType == CameraType.None ? source.DisciplineClass.MaskWithoutCamera : source.DisciplineClass.Mask; }))).ToArray();

            // The ToArray above matters here: the loop below sets HurdleHeight on these same DTO
            // objects, whereas a lazy Select would map new objects on each enumeration and lose
            // that value. The active race and all hurdles are loaded once for the whole batch.
            var activeRace = await _activeRaceService.GetActiveRaceAsync();
            var hurdles = (await _userEntityRepository.GetAllAsync<Hurdle>()).ToList();

            foreach (DisciplineDto discipline in result)
            {
                // A hurdle matches on category class, discipline class and the active race's
                // season type, and the first match wins. DTOs without a match keep whatever
                // HurdleHeight the mapper gave them.
                var hurdle = hurdles.FirstOrDefault(x => x.CategoryClassId == discipline.CategoryClassId && x.DisciplineClassId == discipline.DisciplineClassId && x.SeasonType == activeRace.SeasonType);

                if (hurdle != null)
                {
                    discipline.HurdleHeight = hurdle.Height;
                }
            }

            return result;
        }

        public async Task<DisciplineDto> GetDisciplineByIdAsync(int disciplineId)
        {
            // The entity comes from the domain service and is converted through the shared DTO
            // path, so the mask and hurdle height are filled in.
            Discipline discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);

            return await MakeDisciplineDtoAsync(discipline);
        }

        public async Task<DisciplineDto> SearchChocolateDisciplineAsync(int birthYear, Sex sex)
        {
            var chocolateDisciplineDefinitions = await _chocolateDisciplineDefinitions.GetDefinitionsAsync();

            // The first definition for the sex whose inclusive range holds the birth year is used.
            // For example, a definition with From 2012 and To 2013 matches both 2012 and 2013.
            var chocolateDisciplineDefinition = chocolateDisciplineDefinitions.FirstOrDefault(x => x.Sex == sex && x.From <= birthYear && x.To >= birthYear);

            if (chocolateDisciplineDefinition != null)
            {
                var disciplines = await _disciplineDomainService.GetDisciplinesAsync();
                // The first discipline with the definition's discipline class and a category of
                // the same sex is taken.
                var discipline = disciplines.FirstOrDefault(x => x.DisciplineClassId == chocolateDisciplineDefinition.DisciplineClassId && x.CategoryClass.Sex == chocolateDisciplineDefinition.Sex);

                // The DTO is mapped directly, without MakeDisciplineDtoAsync, so Mask and
                // HurdleHeight are not set by that path here.
                return _mapper.Map<DisciplineDto>(discipline);
            }

            return null;
        }

        public async Task<DisciplineDto> CreateDisciplineAsync(CreateDisciplineInput input, int? masterDisciplineId, bool allowDuplicates)
        {
            // Delegates to the batch method with a one-element array and returns its single DTO.
            return (await CreateDisciplinesAsync(new[] {input}, masterDisciplineId, allowDuplicates)).SingleOrDefault();
        }

        public async Task<IEnumerable<DisciplineDto>> CreateDisciplinesAsync(IEnumerable<CreateDisciplineInput> inputs, int? masterDisciplineId, bool allowDuplicates)
        {
            // The input is materialized once, because it is enumerated for validation, for
            // creation and for writing results back by index.
            var inputsArray = inputs as CreateDisciplineInput[] ?? inputs.ToArray();

            // An empty input returns at once, without validation, without a race lookup and
            // without a save.
            if (!inputsArray.Any())
            {
                return Enumerable.Empty<DisciplineDto>();
            }

            // Two checks run only when duplicates are disallowed: first for repeats inside the
            // input, then for clashes with stored disciplines. Both compare the same five-field
            // key.
            if (!allowDuplicates)
            {
                //  Chceck duplicit discipline within database
                var disciplines = (await _disciplineDomainService.GetDisciplinesAsync()).Select(x => new
                {
                    x.Day,
                    x.DisciplineClassId,
                    x.CategoryClassId,
                    x.PhaseClassId,
                    x.PhaseOrder
                }).ToArray();

                // This projection has the same property names, types and order as the one above,
                // so C# gives both the same anonymous type. That is what lets Intersect compare
                // them, using value equality over all five fields.
                var identifiers = inputsArray.Select(x => new
                {
                    x.Day,
                    x.DisciplineClassId,
                    x.CategoryClassId,
                    x.PhaseClassId,
                    x.PhaseOrder
                }).ToArray();

                //  Chceck duplicit discipline within definitions
                if (identifiers.GroupBy(x => x).Any(g => g.Count() > 1))
                {
                    // Only key groups that occur more than once are serialized into the message.
                    // For example, two inputs both with Day 1, class 5, category 3, phase 2 and
                    // order "01" form one such group.
                    var duplicitIdentifiers = identifiers.GroupBy(x => x).Where(g => g.Count() > 1).ToArray();

                    throw new DuplicitEntityException("Input contains duplicate discipline definitions!\n" + JsonConvert.SerializeObject(duplicitIdentifiers));
                }

                //  Check duplicit discipline within input data and within database
                if (disciplines.Intersect(identifiers).Any())
                {
                    // Intersect yields each clashing key once, even if it appears in several
                    // inputs.
                    var duplicitIdentifiers = disciplines.Intersect(identifiers);

                    throw new DuplicitEntityException("One or more disciplines is already contained in database!\n" + JsonConvert.SerializeObject(duplicitIdentifiers));
                }
            }

            var newDisciplines = new List<Discipline>();

            // The race is read once and passed into MakeDiscipline for every input, which uses it
            // for RaceId and for the start dates.
            var race = await _activeRaceService.GetActiveRaceAsync();

            foreach (var input in inputsArray)
            {
                Logger.LogInformation($"Create discipline [CategoryClassId: {input.CategoryClassId}, DisciplineClassId: {input.DisciplineClassId}, PhaseClassId: {input.PhaseClassId}, PhaseOrder: {input.PhaseOrder}]");

                // MakeDiscipline also rewrites input.Start, so the caller's input objects leave
                // this method with normalized dates.
                newDisciplines.Add(MakeDiscipline(race, input, masterDisciplineId));
            }

            // The rows are saved before AssignCameraIdAsync, which looks them up by Id, so the
            // save must come first.
            await _userEntityRepository.CreateRangeAsync(newDisciplines);
            await _userEntityRepository.SaveChangesAsync();

            await AssignCameraIdAsync(newDisciplines.Select(x => x.Id));

            // The write-back is done by index. This relies on newDisciplines having been built in
            // the same order as inputsArray, which the loop above ensures, so each input exposes
            // the entity created from it.
            for (var i = 0; i < newDisciplines.Count; i++)
            {
                inputsArray[i].CreatedDiscipline = newDisciplines[i];
            }

            return _mapper.Map<IEnumerable<DisciplineDto>>(newDisciplines);
        }

        private Discipline MakeDiscipline(Race race, CreateDisciplineInput input, int? masterDisciplineId)
        {
            // Fixes the start date on the input before mapping, so the mapped entity carries the
            // race-relative date.
            UpdateDisciplineStart(input, race);

            var discipline = new Discipline();
            _mapper.Map(input, discipline);
            // RaceId and MasterDisciplineId are set after mapping so that they override whatever
            // the mapper copied from the input.
            discipline.RaceId = race.Id;
            discipline.MasterDisciplineId = masterDisciplineId;

            return discipline;
        }

        /// <summary>
        /// Day is 1-based from the race's open date, and only the time of day from Start is kept.
        /// For example, Day 3 with a Start time of 10:30 gives the open date plus two days at
        /// 10:30. It throws on a null argument or when Day is zero or less.
        /// </summary>
        private void UpdateDisciplineStart(CreateDisciplineInput input, Race race)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (race == null)
            {
                throw new ArgumentNullException(nameof(race));
            }

            if (input.Day <= 0)
            {
                throw new ArgumentException("Invalid day was specified!");
            }

            var currentDate = race.OpenDate.Date.AddDays(input.Day - 1);

            input.Start = currentDate + input.Start.TimeOfDay;
        }

        /// <summary>
        /// Does the same date rebuild as the input overload, but on a stored entity after its Day
        /// has changed, and is used by MoveDisciplinesToDayAsync.
        /// </summary>
        private void UpdateDisciplineStart(Discipline discipline, Race race)
        {
            if (discipline == null)
            {
                throw new ArgumentNullException(nameof(discipline));
            }

            if (race == null)
            {
                throw new ArgumentNullException(nameof(race));
            }

            if (discipline.Day <= 0)
            {
                throw new ArgumentException("Invalid day was specified!");
            }

            var currentDate = race.OpenDate.Date.AddDays(discipline.Day - 1);

            discipline.Start = currentDate + discipline.Start.TimeOfDay;
        }

        public async Task UpdateDisciplineAsync(int disciplineId, UpdateDisciplineInput input)
        {
            // DisciplineClass is included so that the previous discipline type can be read before
            // the mapping overwrites anything.
            var discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId, x => x.Include(i => i.DisciplineClass));

            // The duplicate check runs only when day, discipline, category, phase or phase order
            // change.
            if (discipline.Day != input.Day
                || discipline.DisciplineClassId != input.DisciplineClassId
                || discipline.CategoryClassId != input.CategoryClassId
                || discipline.PhaseClassId != input.PhaseClassId
                || discipline.PhaseOrder != input.PhaseOrder)
            {
                // The check runs against the database before saving. Because at least one key
                // field differs, this discipline's own row cannot match the new key.
                if (await CheckDuplicitDisciplineAsync(input.Day, input.DisciplineClassId, input.CategoryClassId,
                    input.PhaseClassId, input.PhaseOrder))
                {
                    throw new DuplicitEntityException("Discipline is already contained in database!");
                }
            }

            // Both values are captured before Map, which overwrites the entity, so the
            // notifications below can detect a change.
            var previousDisciplineType = discipline.DisciplineClass.DisciplineType;
            var previousHandicap = discipline.Handicap;

            if (discipline.ChildDisciplines != null && discipline.ChildDisciplines.Any() && discipline.CategoryClassId != input.CategoryClassId)
            {
                // Children take the parent's new category class so that they stay in the same
                // category as it.
                discipline.ChildDisciplines.ForEach(x => { x.CategoryClassId = input.CategoryClassId; });
            }

            _mapper.Map(input, discipline);

            await _userEntityRepository.SaveChangesAsync();
            // The DisciplineClass navigation is reloaded so that the type comparison below reads
            // the class that the saved DisciplineClassId now refers to.
            await _userEntityRepository.LoadReferencePropertyAsync<Discipline, DisciplineClass>(discipline, x => x.DisciplineClass);

            if (previousDisciplineType != discipline.DisciplineClass.DisciplineType)
            {
                // With MediatR, Publish goes to every registered notification handler, while Send
                // below goes to the single handler of the request.
                await Mediator.Publish(new DisciplineTypeChangedNotification(disciplineId, discipline.DisciplineClass.DisciplineType));
            }

            if (previousHandicap != discipline.Handicap)
            {
                await Mediator.Send(new DisciplineHandicapUpdated() { DisciplineId = disciplineId });
            }
        }

        public async Task UpdateDisciplineNoteResultAsync(int disciplineId, string noteResult, decimal? wind)
        {
            var discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId);

            discipline.NoteResult = noteResult;
            // A null wind clears any stored value, because both fields are overwritten
            // unconditionally.
            discipline.Wind = wind;

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task RemoveDisciplinesByIdAsync(IEnumerable<int> disciplineIds)
        {
            // Ids with no matching discipline are ignored. The filtered sequence is lazy and is
            // enumerated by the domain service.
            var disciplines = (await _disciplineDomainService.GetDisciplinesAsync()).Where(x => disciplineIds.Contains(x.Id));

            await _disciplineDomainService.RemoveDisciplinesAsync(disciplines);
        }

        public async Task RemoveEmptyDisciplinesAsync()
        {
            // A discipline counts as empty when it has no registrations.
            var disciplines = (await _disciplineDomainService.GetDisciplinesAsync()).Where(x => !x.Registrations.Any());

            await _disciplineDomainService.RemoveDisciplinesAsync(disciplines);
        }

        public async Task RemoveEmptyDisciplinesAsync(int day)
        {
            // This is the same empty-discipline rule, limited to a single day.
            var disciplines = (await _disciplineDomainService.GetDisciplinesAsync()).Where(x => !x.Registrations.Any() && x.Day == day);

            await _disciplineDomainService.RemoveDisciplinesAsync(disciplines);
        }

        public async Task RemoveAllDisciplinesAsync()
        {
            IEnumerable<Discipline> disciplines = await _disciplineDomainService.GetDisciplinesAsync();

            await _disciplineDomainService.RemoveDisciplinesAsync(disciplines);
        }

        /// <summary>
        /// Only disciplines of the active race are considered. Day must be positive; otherwise it
        /// throws before querying.
        /// </summary>
        public Task<bool> CheckDuplicitDisciplineAsync(int day, int disciplineClassId, int categoryClassId, int phaseClassId, string phaseOrder)
        {
            if (day <= 0)
            {
                throw new ArgumentException("Invalid day value!");
            }

            return _userEntityRepository.AnyAsync<Discipline>(x => x.Race.IsActive && x.Day == day && x.DisciplineClassId == disciplineClassId && x.CategoryClassId == categoryClassId && x.PhaseClassId == phaseClassId && x.PhaseOrder == phaseOrder);
        }

        public async Task SetDisciplineRegistrationsPrintTagAsync(int disciplineId, bool value)
        {
            // The entity is loaded through the domain service, and the flag change is persisted by
            // the repository's SaveChangesAsync. The same pattern is used by the other flag
            // setters.
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);

            discipline.RegistrationsPrintTag = value;

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task SetDisciplineResultsPrintTagAsync(int disciplineId, bool value)
        {
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);

            discipline.ResultsPrintTag = value;

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task SetRegistrationsOfficialAsync(int disciplineId, bool value)
        {
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);

            discipline.IsOfficialRegistrations = value;

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task SetAllRegistrationsOfficialAsync(bool value)
        {
            // Every discipline the domain service returns gets the same value, and a single save
            // persists them all.
            var disciplines = await _disciplineDomainService.GetDisciplinesAsync();

            foreach (var discipline in disciplines)
            {
                discipline.IsOfficialRegistrations = value;
            }

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task SetResultsOfficialAsync(int disciplineId, bool value)
        {
            var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);

            discipline.IsOfficialResults = value;

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task SetAllResultsOfficialAsync(bool value)
        {
            var disciplines = await _disciplineDomainService.GetDisciplinesAsync();

            foreach (var discipline in disciplines)
            {
                discipline.IsOfficialResults = value;
            }

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task MoveDisciplinesToDayAsync(IEnumerable<int> disciplineIds, int day)
        {
            var race = await _activeRaceService.GetActiveRaceAsync();
            var disciplines = (await _disciplineDomainService.GetDisciplinesByIdAsync(disciplineIds)).ToArray();

            // All disciplines are checked before any is changed, so a clash throws with nothing
            // modified.
            foreach (var discipline in disciplines)
            {
                if (await CheckDuplicitDisciplineAsync(day, discipline.DisciplineClassId, discipline.CategoryClassId, discipline.PhaseClassId, discipline.PhaseOrder))
                {
                    throw new DuplicitEntityException("One of the disciplines is already contained in target day!");
                }
            }

            foreach (var discipline in disciplines)
            {
                discipline.Day = day;
                // The date is rebuilt from the new Day while the time of day is kept.
                UpdateDisciplineStart(discipline, race);
            }

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task<IEnumerable<DisciplineDto>> CopyDisciplineAsync(int disciplineId, int count)
        {
            var sourceDiscipline = await _userEntityRepository.FirstOrDefaultAsync<Discipline>(x => x.Id == disciplineId);

            // Siblings share the source's category, discipline class and phase class. They are
            // ordered by PhaseOrder padded to two characters with '0', so "1" and "01" rank alike
            // and a letter like "A" becomes "0A". The last sibling's PhaseOrder is taken as the
            // highest so far.
            string lastPhaseOrder = 
                         (await _disciplineDomainService.GetDisciplinesAsync(x => 
                            x.CategoryClassId == sourceDiscipline.CategoryClassId &&
                            x.DisciplineClassId == sourceDiscipline.DisciplineClassId &&
                            x.PhaseClassId == sourceDiscipline.PhaseClassId))
                        .OrderBy(x => x.PhaseOrder?.PadLeft(2, '0')).Last().PhaseOrder;

            // A source without a phase order is given the next one itself. For example, siblings
            // "01" and "02" give the source "03", and with no sibling order a final phase gets "A"
            // and other phases get "01".
            if (string.IsNullOrEmpty(sourceDiscipline.PhaseOrder))
            {
                lastPhaseOrder = !string.IsNullOrEmpty(lastPhaseOrder) ? IncrementAlphaNumeric(lastPhaseOrder) 
                    : sourceDiscipline.PhaseClassId == GlobalConstants.PhaseClassFinalId ? "A" : "01";

                sourceDiscipline.PhaseOrder = lastPhaseOrder;
            }

            IList<Discipline> newDisciplines = new List<Discipline>();

            for (var i = 0; i < count; i++)
            {
                // Each copy takes the next value. Tracing from "03" with count 2 gives "04" and
                // "05". When the increment passes "99" or "Z", that copy gets null and the
                // following copy restarts at "A" or "01".
                lastPhaseOrder = !string.IsNullOrEmpty(lastPhaseOrder) ? IncrementAlphaNumeric(lastPhaseOrder) 
                    : sourceDiscipline.PhaseClassId == GlobalConstants.PhaseClassFinalId ? "A" : "01";

                // Only the listed fields are copied. Flags, handicap and camera id start at their
                // defaults, and the camera id is assigned after saving.
                newDisciplines.Add(new Discipline
                {
                    RaceId = sourceDiscipline.RaceId,
                    MasterDisciplineId = sourceDiscipline.MasterDisciplineId,
                    Start = sourceDiscipline.Start,
                    Day = sourceDiscipline.Day,
                    DisciplineClassId = sourceDiscipline.DisciplineClassId,
                    CategoryClassId = sourceDiscipline.CategoryClassId,
                    PhaseClassId = sourceDiscipline.PhaseClassId,
                    Note = sourceDiscipline.Note,
                    PhaseOrder = lastPhaseOrder
                });
            }

            await _userEntityRepository.CreateRangeAsync(newDisciplines);
            await _userEntityRepository.SaveChangesAsync();

            // As in CreateDisciplinesAsync, the camera numbers need the Ids produced by the save
            // above.
            await AssignCameraIdAsync(newDisciplines.Select(x => x.Id));

            return _mapper.Map<IEnumerable<DisciplineDto>>(newDisciplines);
        }

        public async Task<IEnumerable<DisciplineType>> GetDisciplineTypesAsync()
        {
            // Grouping by type and taking the keys yields each discipline type once.
            return (await _disciplineDomainService.GetDisciplinesAsync()).GroupBy(x => x.DisciplineClass.DisciplineType).Select(x => x.Key);
        }

        public async Task<IEnumerable<DisciplineType>> GetDisciplineTypesAsync(int[] days)
        {
            return (await _disciplineDomainService.GetDisciplinesByDayAsync(days)).GroupBy(x => x.DisciplineClass.DisciplineType).Select(x => x.Key);
        }

        /// <summary>
        /// Handles values of one or two characters and returns null for anything else. Numeric
        /// values step and stay two-digit, so "07" becomes "08", "9" becomes "10" and "99" becomes
        /// null. Other values use only the first character, upper-cased and stepped, so "a" becomes
        /// "B", "AB" becomes "B" and "Z" becomes null.
        /// </summary>
        private string IncrementAlphaNumeric(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length > 2)
            {
                return null;
            }

            int intValue;

            //  Integer increment
            if (int.TryParse(value, out intValue))
            {
                if (++intValue <= 99)
                {
                    return intValue.ToString("D2");
                }

                return null;
            }

            //  Char increment
            char charValue = value.ToUpper()[0];

            charValue = (char)(charValue + 1);

            if (charValue <= 'Z')
            {
                return charValue.ToString();
            }

            return null;
        }

        public async Task<IEnumerable<decimal>> GetPoleVaultHeightsAsync(int disciplineId)
        {
            var discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId, x => x.Include(i => i.PoleVaultDeclaration));

            // A declaration is created and saved on the first read, so later updates find one in
            // place.
            if (discipline.PoleVaultDeclaration == null)
            {
                //  Discipline doesn't have declaration. Create new one and add to database
                PoleVaultDeclaration declaration = new PoleVaultDeclaration()
                {
                    Discipline = discipline
                };

                await _userEntityRepository.CreateAsync(declaration);
                await _userEntityRepository.SaveChangesAsync();

                return MakePoleVaultHeightsArray(declaration);
            }
            else
            {
                return MakePoleVaultHeightsArray(discipline.PoleVaultDeclaration);
            }
        }

        private IEnumerable<decimal> MakePoleVaultHeightsArray(PoleVaultDeclaration poleVaultDeclaration)
        {
            // The fixed order, Height1 through Height20, is the index order that
            // UpdatePoleVaultHeightsAsync writes back.
            return new decimal[]
            {
                poleVaultDeclaration.Height1,
                poleVaultDeclaration.Height2,
                poleVaultDeclaration.Height3,
                poleVaultDeclaration.Height4,
                poleVaultDeclaration.Height5,
                poleVaultDeclaration.Height6,
                poleVaultDeclaration.Height7,
                poleVaultDeclaration.Height8,
                poleVaultDeclaration.Height9,
                poleVaultDeclaration.Height10,
                poleVaultDeclaration.Height11,
                poleVaultDeclaration.Height12,
                poleVaultDeclaration.Height13,
                poleVaultDeclaration.Height14,
                poleVaultDeclaration.Height15,
                poleVaultDeclaration.Height16,
                poleVaultDeclaration.Height17,
                poleVaultDeclaration.Height18,
                poleVaultDeclaration.Height19,
                poleVaultDeclaration.Height20
            };
        }

        public async Task UpdatePoleVaultHeightsAsync(int disciplineId, IEnumerable<decimal> heights)
        {
            var heightsArray = heights as decimal[] ?? heights.ToArray();

            // Fewer heights than the configured trial count are rejected before any database read.
            if (heightsArray.Length < GlobalConstants.PoleVaultDisciplineTrialsCount)
            {
                throw new DomainException("Invalid pole vault heights count!");
            }

            var discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId, x => x.Include(i => i.PoleVaultDeclaration));

            // This relies on a declaration already existing, as GetPoleVaultHeightsAsync creates
            // one on first read.
            var declaration = discipline.PoleVaultDeclaration;

            // Heights are written by position, from index 0 into Height1 through index 19 into
            // Height20. Entries past index 19 are ignored.
            declaration.Height1 = heightsArray[0];
            declaration.Height2 = heightsArray[1];
            declaration.Height3 = heightsArray[2];
            declaration.Height4 = heightsArray[3];
            declaration.Height5 = heightsArray[4];
            declaration.Height6 = heightsArray[5];
            declaration.Height7 = heightsArray[6];
            declaration.Height8 = heightsArray[7];
            declaration.Height9 = heightsArray[8];
            declaration.Height10 = heightsArray[9];
            declaration.Height11 = heightsArray[10];
            declaration.Height12 = heightsArray[11];
            declaration.Height13 = heightsArray[12];
            declaration.Height14 = heightsArray[13];
            declaration.Height15 = heightsArray[14];
            declaration.Height16 = heightsArray[15];
            declaration.Height17 = heightsArray[16];
            declaration.Height18 = heightsArray[17];
            declaration.Height19 = heightsArray[18];
            declaration.Height20 = heightsArray[19];

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task ResetCameraIdsAsync()
        {
            // This uses the same ordering as SortDisciplines, so camera numbers follow the
            // displayed schedule.
            var disciplines = (await _disciplineDomainService.GetDisciplinesAsync())
                .OrderBy(x => x.Start)
                .ThenBy(x => x.DisciplineClass.Sort)
                .ThenBy(x => x.CategoryClassId)
                .ThenBy(x => x.PhaseOrder);
            
            var cameraId = 0;

            foreach (var discipline in disciplines)
            {
                // Only run and relay disciplines are numbered, counting up from 1, and all others
                // are cleared. For example, run, jump, relay gives 1, null, 2.
                if (discipline.DisciplineClass.DisciplineType == DisciplineType.Run || discipline.DisciplineClass.IsRelay())
                {
                    discipline.CameraId = ++cameraId;
                }
                else
                {
                    discipline.CameraId = null;
                }
            }

            await _userEntityRepository.SaveChangesAsync();
        }

        private async Task AssignCameraIdAsync(IEnumerable<int> disciplineIds)
        {
            var disciplines = (await _userEntityRepository.QueryAsync<Discipline>(discipline => disciplineIds.Contains(discipline.Id), x => x.Include(i => i.DisciplineClass))).ToArray();
            // Numbering continues after the highest existing CameraId, or from 0 when there is
            // none. For example, with a maximum of 7, new run, jump and relay disciplines get 8,
            // null and 9, in the order the query returns them.
            var cameraId = MoreEnumerable.MaxBy(await _disciplineDomainService.GetDisciplinesAsync(), x => x.CameraId).FirstOrDefault()?.CameraId ?? 0;

            foreach (var discipline in disciplines)
            {
                if (discipline.DisciplineClass.DisciplineType == DisciplineType.Run || discipline.DisciplineClass.IsRelay())
                {
                    discipline.CameraId = ++cameraId;
                }
                else
                {
                    discipline.CameraId = null;
                }
            }

            await _userEntityRepository.SaveChangesAsync();
        }
    }
}

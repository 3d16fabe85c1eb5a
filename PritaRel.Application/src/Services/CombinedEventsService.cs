/*
 * Splits a combined-event discipline into its component disciplines on the same day. The
 * declarations for its discipline class and category class list the components. Each component is
 * matched to an existing discipline or queued for creation. New ones are created under the
 * combined discipline as master, matched ones are reassigned to it, and the combined discipline's
 * registrations may then be copied to its children. The returned number counts only newly created
 * disciplines, not reused ones.
 */
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;

namespace PritaRel.Application.Services
{
    /// <see cref="ICombinedEventsService"/>
    internal class CombinedEventsService : ICombinedEventsService
    {
        private readonly ICombinedEventsDeclarations _combinedEventsDeclarations;
        private readonly IDisciplineService _disciplineService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IRegistrationDomainService _registrationDomainService;
        private readonly IRegistrationService _registrationService;

        public CombinedEventsService(ICombinedEventsDeclarations combinedEventsDeclarations, IDisciplineService disciplineService, IDisciplineDomainService disciplineDomainService, IRegistrationDomainService registrationDomainService, IRegistrationService registrationService)
        {
            _combinedEventsDeclarations = combinedEventsDeclarations;
            _disciplineService = disciplineService;
            _disciplineDomainService = disciplineDomainService;
            _registrationDomainService = registrationDomainService;
            _registrationService = registrationService;
        }

        /// <see cref="ICombinedEventsService.DecomposeDisciplineAsync"/>
        public async Task<int> DecomposeDisciplineAsync(int combinedEventDisciplineId, bool copyRegistrations, bool reuseAllDisciplines = false)
        {
            var combinedEventDiscipline = await _disciplineDomainService.GetDisciplineByIdAsync(combinedEventDisciplineId);
            var declarations = _combinedEventsDeclarations.GetCombinedEventsDefinitions(combinedEventDiscipline.DisciplineClassId, combinedEventDiscipline.CategoryClassId).ToArray();
            // No declarations means the class and category pair has no components, so nothing is
            // created, reassigned or copied and 0 is returned.
            if (!declarations.Any())
            {
                return 0;
            }

            var existingChildDisciplines = (await _disciplineDomainService.GetDisciplinesByDayAsync(new[] { combinedEventDiscipline.Day })).ToArray();
            // Candidates are that day's disciplines. By default only those already attached to
            // this master qualify; with reuseAllDisciplines, disciplines with no
            // MasterDisciplineId may also be adopted, while those under a different master are
            // never taken.
            existingChildDisciplines = reuseAllDisciplines ? existingChildDisciplines.Where(x => !x.MasterDisciplineId.HasValue || x.MasterDisciplineId == combinedEventDisciplineId).ToArray() : existingChildDisciplines.Where(x => x.MasterDisciplineId == combinedEventDisciplineId).ToArray();

            var toCreate = new List<CreateDisciplineInput>();
            var existingDisciplines = new List<Discipline>();
            foreach (var declaration in declarations)
            {
                // Matching is by discipline class and category class; if two candidates share
                // both, FirstOrDefault reuses only the first.
                var existingChildDiscipline = existingChildDisciplines.FirstOrDefault(x => 
                    x.DisciplineClassId == declaration.CombinedEventsDisciplineClassId && 
                    x.CategoryClassId == declaration.CategoryClassId);
                if (existingChildDiscipline == null)
                {
                    // A new component takes the day, note and start of the combined discipline and
                    // gets the default phase.
                    toCreate.Add(new CreateDisciplineInput
                    {
                        Day = combinedEventDiscipline.Day,
                        CategoryClassId = declaration.CategoryClassId,
                        DisciplineClassId = declaration.CombinedEventsDisciplineClassId,
                        PhaseClassId = GlobalConstants.DefaultPhaseClassId,
                        Note = combinedEventDiscipline.Note,
                        Start = combinedEventDiscipline.Start
                    });
                }
                else
                {
                    existingDisciplines.Add(existingChildDiscipline);
                }
            }

            // Example: five declarations with two matched leave three inputs, so the method
            // returns 3 when CreateDisciplinesAsync yields three disciplines.
            var decomposedDisciplinesCount = (await _disciplineService.CreateDisciplinesAsync(toCreate, combinedEventDisciplineId, true)).Count();
            
            // Reused disciplines get this discipline as master, which lets the default filter
            // above find them as children on a later call.
            await _disciplineDomainService.AssignMasterDisciplineAsync(existingDisciplines, combinedEventDisciplineId);

            if (copyRegistrations)
            {
                // Only the ids of the combined discipline's registrations are passed on, with one
                // copy call per child.
                var registrations = await _registrationDomainService.GetRegistrationsByDisciplineIdAsync(combinedEventDisciplineId);
                var sourceRegistrationIds = registrations.Select(x => x.Id).ToArray();

                // Targets come from ChildDisciplines of the entity loaded at the start, not from
                // toCreate or existingDisciplines.
                foreach (var target in combinedEventDiscipline.ChildDisciplines)
                {
                    await _registrationService.CopyRegistrationsToDisciplineAsync(sourceRegistrationIds, target.Id);
                }
            }

            return decomposedDisciplinesCount;
        }
    }
}

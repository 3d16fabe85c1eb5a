/*
 * Serves combined-events definitions and constants read from culture-specific JSON files in the
 * Content folder under the application directory. Each private property loads its list on first
 * use and keeps it. The file name is built from the culture name the localization service returns.
 * The public getters only filter the cached lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Shared;
using Newtonsoft.Json;

namespace PritaRel.Domain.Core.Common
{
    public class CombinedEventsDeclarations : ICombinedEventsDeclarations
    {
        /// <summary>
        /// Both fields start as empty lists rather than null so the Any() checks in the properties
        /// work before the first load.
        /// </summary>
        private IEnumerable<CombinedEventsDefinition> _combinedEventsDefinitions = new List<CombinedEventsDefinition>();
        private IEnumerable<CombinedEventsConstants> _combinedEventsConstants = new List<CombinedEventsConstants>();
        private readonly ILocalizationService _localizationService;

        private IEnumerable<CombinedEventsDefinition> CombinedEventsDefinitions
        {
            get
            {
                // Emptiness is the only load trigger, so a file that deserializes to an empty
                // array is read again on every access.
                if (!_combinedEventsDefinitions.Any())
                {
                    LoadCombinedEventsDefinitions();
                }

                return _combinedEventsDefinitions;
            }
        }

        private IEnumerable<CombinedEventsConstants> CombinedEventsConstants
        {
            get
            {
                if (!_combinedEventsConstants.Any())
                {
                    LoadCombinedEventsConstants();
                }

                return _combinedEventsConstants;
            }
        }

        public CombinedEventsDeclarations(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        public IEnumerable<CombinedEventsDefinition> GetCombinedEventsDefinitions(int disciplineClassId, int categoryClassId)
        {
            // Both class ids must match; when nothing matches the result is an empty sequence, not
            // null.
            return CombinedEventsDefinitions.Where(x => x.DisciplineClassId == disciplineClassId && x.CategoryClassId == categoryClassId);
        }

        public CombinedEventsConstants GetCombinedEventsConstants(int id, Sex sex)
        {
            // Returns the first entry with this id and sex, or the type's default when there is
            // none.
            return CombinedEventsConstants.FirstOrDefault(x => x.Id == id && x.Sex == sex);
        }

        private void LoadCombinedEventsDefinitions()
        {
            var cultureName = _localizationService.GetBuildCultureName();
            // The culture name is part of the file name, so each culture needs its own file; a
            // missing file makes File.ReadAllText throw out of the property getter.
            var result = JsonConvert.DeserializeObject<IEnumerable<CombinedEventsDefinition>>(File.ReadAllText(Path.Combine(Paths.ApplicationDirectory, "Content", $"CombinedEventsDefinition.{cultureName}.json")));

            _combinedEventsDefinitions = result;
        }

        private void LoadCombinedEventsConstants()
        {
            var cultureName = _localizationService.GetBuildCultureName();
            var result = JsonConvert.DeserializeObject<IEnumerable<CombinedEventsConstants>>(File.ReadAllText(Path.Combine(Paths.ApplicationDirectory, "Content", $"CombinedEventsConstants.{cultureName}.json")));

            _combinedEventsConstants = result;
        }
    }
}

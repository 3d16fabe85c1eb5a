/*
 * Loads discipline definitions from a JSON file in the Content folder under the application
 * directory on the first request, then keeps them in memory. Later calls return the cached
 * sequence without reading the file again.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Shared;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PritaRel.Domain.Core.Common
{
    class ChocolateDisciplineDefinitions : IChocolateDisciplineDefinitions
    {
        private IEnumerable<ChocolateDisciplineDefinition> _definitions;

        public async Task<IEnumerable<ChocolateDisciplineDefinition>> GetDefinitionsAsync()
        {
            // Null means not loaded yet, so a file whose JSON is the literal null is read again on
            // every call.
            if(_definitions == null)
            {
                await LoadAsync();
            }
            return _definitions;
        }

        private async Task LoadAsync()
        {
            string filePath = Path.Combine(Paths.ApplicationDirectory, "Content", "ChocolateDisciplineDefinitions.json");
            using (StreamReader reader = File.OpenText(filePath))
            {
                _definitions = JsonConvert.DeserializeObject<IEnumerable<ChocolateDisciplineDefinition>>(await reader.ReadToEndAsync());
            }
        }
    }
}

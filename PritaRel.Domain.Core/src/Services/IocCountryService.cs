/*
 * Serves the country code list from a JSON file under the application directory, read lazily on
 * first use into a code-keyed dictionary.
 */
namespace PritaRel.Domain.Core.Services
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using PritaRel.Domain.Interfaces.Services.DomainServices;
    using PritaRel.Shared;
    using Newtonsoft.Json;

    public class IocCountryService : IIocCountryService
    {
        private Dictionary<string, string> _iocCodes = new Dictionary<string, string>();

        public IEnumerable<string> GetCountries()
        {
            EnsureLoaded();
            return _iocCodes.Keys;
        }

        public bool ValidCode(string countryCode)
        {
            EnsureLoaded();
            // Exact, case-sensitive key match.
            return _iocCodes.Keys.Any(s => s == countryCode);
        }

        /// <summary>
        /// An empty dictionary counts as not loaded, so a file with no entries is read again on
        /// each call.
        /// </summary>
        private void EnsureLoaded()
        {
            if (_iocCodes.Keys.Any())
                return;

            string fileTextContent = File.ReadAllText(Path.Combine(Paths.ApplicationDirectory, GetSourceFilePath()));
            _iocCodes = JsonConvert.DeserializeObject<Dictionary<string, string>>(fileTextContent);
        }

        private string GetSourceFilePath()
        {
            return Path.Combine(".", "Content", "IocCountries.json");
        }
    }
}

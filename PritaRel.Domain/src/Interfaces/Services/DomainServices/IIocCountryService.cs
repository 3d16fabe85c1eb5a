/*
 * Declares synchronous access to country code strings: a full list, and a bool check for a single
 * code.
 */
using System.Collections.Generic;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IIocCountryService : IDomainService
    {
        IEnumerable<string> GetCountries();
        bool ValidCode(string countryCode);
    }
}

/*
 * Declares synchronous culture and country queries returning strings, plus a list of alpha-3
 * country codes. It also defines culture name constants.
 */
using System.Collections.Generic;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface ILocalizationService : IDomainService
    {
        string GetBuildCultureName();
        string GetTwoLetterBuildCultureName();
        string GetCurrentCountryCode();
        IEnumerable<string> GetAlpha3CountryCodes();
    }

    /// <summary>
    /// The constants use .NET language-region culture names, for example "cs-CZ".
    /// </summary>
    public static class CultureConstants
    {
        public const string CultureNameCs = "cs-CZ";
        public const string CultureNameSk = "sk-SK";
        public const string CultureNameEn = "en-US";
    }
}

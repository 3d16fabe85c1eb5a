/*
 * Supplies localized strings to services through a settable IStringLocalizer. It starts as a null
 * localizer, so lookups work before a real localizer is assigned.
 */
#nullable enable
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.Extensions.Localization;

namespace PritaRel.Application
{
    internal class LocalizableService
    {
        /// <summary>
        /// The getter is private, so subclasses read strings only through GetLocalizedString.
        /// </summary>
        public IStringLocalizer<SharedResource> Localizer { private get; set; }
        
        public LocalizableService()
        {
            Localizer = new NullStringLocalizer();
        }

        protected string GetLocalizedString(string key)
        {
            return Localizer[key];
        }
    }
    
    internal class NullStringLocalizer : IStringLocalizer<SharedResource>
    {
        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
        {
            return Enumerable.Empty<LocalizedString>();
        }

        public IStringLocalizer WithCulture(CultureInfo culture)
        {
            return this;
        }

        /// <summary>
        /// Every key, with or without arguments, yields an empty name and value, so text shows
        /// blank while localization is not set up.
        /// </summary>
        public LocalizedString this[string name] => new(string.Empty, string.Empty);

        public LocalizedString this[string name, params object[] arguments] => new(string.Empty, string.Empty);
    }
}

/*
 * Builds Entity Framework options that open a SQL Server Compact file in the application data
 * directory. The file name comes from the two-letter prefix of the build culture, or English when
 * no localization service exists.
 */
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Shared;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Globalization;
using System.IO;

namespace PritaRel.Infrastructure.Database.User.Context
{
    internal class UserDbContextOptionsFactory : IUserDbContextOptionsFactory
    {
        /// <summary>
        /// May be null, as the design-time factory passes, in which case Create uses "En".
        /// </summary>
        private readonly ILocalizationService _localizationService;

        public UserDbContextOptionsFactory(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        public DbContextOptions<UserDatabaseContext> Create()
        {
            var optionsBuilder = new DbContextOptionsBuilder<UserDatabaseContext>();

            string dbPath = Paths.ApplicationDataDirectory;

            // Localization of database
            string dbLocalizationName = _localizationService == null ? "En" : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(_localizationService.GetBuildCultureName().Substring(0, 2));
            // For a culture such as "de-DE", the title-cased prefix "De" becomes "-De", giving
            // User-De.sdf. The culture name must have at least two characters.
            dbLocalizationName = "-" + dbLocalizationName;
            // Always empty here, so it adds nothing to either file name.
            string dbChangeName = string.Empty;
            // Special case for Czech
            if (_localizationService != null && _localizationService.GetBuildCultureName() == CultureConstants.CultureNameCs && File.Exists(Path.Combine(dbPath, "User" + dbChangeName + ".sdf")))
            {
                // For the Czech build, an existing User.sdf without a suffix is used instead of
                // User-Cs.sdf.
                dbLocalizationName = string.Empty;
            }
            string databaseFileName = "User" + dbLocalizationName + dbChangeName + ".sdf";

            // Initialize Sql Server database
            optionsBuilder.UseSqlCe("Data Source=" + Path.Combine(dbPath, databaseFileName) + ";");

            return optionsBuilder.Options;
        }
    }
}

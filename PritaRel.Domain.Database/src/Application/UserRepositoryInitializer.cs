/*
 * Seeds or refreshes the category, discipline and phase lookup tables from JSON files under the
 * application's Content folder, chosen by the build culture name. Initialize refuses to run until
 * all migrations are applied, then handles the three tables in that order. Each goes through
 * UpdateLookupTable, which inserts ids missing from the database, copies file values onto existing
 * rows and saves once per table.
 */
using System.IO;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Database;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Shared;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PritaRel.Domain.Database.Application
{
    internal class UserRepositoryInitializer : IUserRepositoryInitializer
    {
        private readonly IUserEntityRepository _repository;
        private readonly ILocalizationService _localizationService;
        private readonly IMapper _mapper;
        private readonly ILogger<UserRepositoryInitializer> _logger;

        public UserRepositoryInitializer(IUserEntityRepository repository,
            ILocalizationService localizationService,
            IMapper mapper,
            ILogger<UserRepositoryInitializer> logger)
        {
            _repository = repository;
            _localizationService = localizationService;
            _mapper = mapper;
            _logger = logger;
        }

        public void Initialize()
        {
            // If any migration is pending, a DomainException is thrown and no table is touched.
            if (!_repository.GetContext().IsMigrationApplied())
            {
                throw new DomainException("Cannot initialize repository before migration is applied.");
            }

            var cultureName = _localizationService.GetBuildCultureName();

            _logger.LogInformation($"Updating category classes ({cultureName})...");
            // For a culture name of en-US this reads Content/CategoryClasses.en-US.json under the
            // application directory.
            UpdateLookupTable<CategoryClass>(Path.Combine(Paths.ApplicationDirectory, "Content", $"CategoryClasses.{cultureName}.json"));

            _logger.LogInformation($"Updating discipline classes ({cultureName})...");
            UpdateLookupTable<DisciplineClass>(Path.Combine(Paths.ApplicationDirectory, "Content", $"DisciplineClasses.{cultureName}.json"));

            _logger.LogInformation($"Updating phase classes ({cultureName})...");
            UpdateLookupTable<PhaseClass>(Path.Combine(Paths.ApplicationDirectory, "Content", $"PhaseClasses.{cultureName}.json"));
        }

        private void UpdateLookupTable<TEntity>(string sourceJsonPath) where TEntity : class, IEntity
        {
            // A missing file makes File.ReadAllText throw, which stops this table and the ones
            // after it. Rows in the database that are absent from the file are left as they are.
            foreach (var item in JsonConvert.DeserializeObject<TEntity[]>(File.ReadAllText(sourceJsonPath)))
            {
                if (!_repository.Any<TEntity>(x => x.Id == item.Id))
                {
                    _repository.Create(item);
                }
                else
                {
                    var databaseItem = _repository.Get<TEntity>(item.Id);
                    // The file's values are mapped onto the loaded row, so the following
                    // SaveChanges writes them.
                    _mapper.Map(item, databaseItem);
                }
            }

            // One save per table, after all of its items are applied, so a failure in a later
            // table does not undo the tables already saved.
            _repository.SaveChanges();
        }
    }
}

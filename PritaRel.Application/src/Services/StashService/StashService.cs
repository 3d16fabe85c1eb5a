/*
 * Stores short string values under alphanumeric keys as Stash entities through the user entity
 * repository. Writing validates the key and value first, then either creates a new Stash or
 * changes the value of the one found, and saves. Reading and removal look the key up by exact
 * equality without validating it.
 */
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.StashService
{
    /// <summary>
    /// Service used for stashing pair-values.
    /// </summary>
    internal class StashService : IStashService, IApplicationService
    {
        /// <summary>
        /// The user entity repository.
        /// </summary>
        private readonly IUserEntityRepository _userEntityRepository;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="userEntityRepository">The user entity repository.</param>
        public StashService(IUserEntityRepository userEntityRepository)
        {
            _userEntityRepository = userEntityRepository;
        }

        /// <inheritdoc />
        public async Task CreateOrUpdateValueAsync(string key, string value)
        {
            // Both checks throw before the repository is touched, so invalid input changes
            // nothing.
            ValidateKey(key);
            ValidateValue(value);

            var stash = await _userEntityRepository.FirstOrDefaultAsync<Stash>(x => x.Key == key);
            if (stash == null)
            {
                stash = new Stash { Key = key, Value = value };
                await _userEntityRepository.CreateAsync(stash);
            }
            else
            {
                stash.Value = value;
            }

            await _userEntityRepository.SaveChangesAsync();
        }

        /// <inheritdoc />
        public async Task<string> GetValueAsync(string key)
        {
            // There is no null check here. What FirstAsync does when no Stash has the key is what
            // callers see.
            var result = await _userEntityRepository.FirstAsync<Stash>(x => x.Key == key);

            return result.Value;
        }

        /// <inheritdoc />
        public async Task RemoveValueAsync(string key)
        {
            // Removing a key that is not stored does nothing and skips the save.
            var stash = await _userEntityRepository.FirstOrDefaultAsync<Stash>(x => x.Key == key);
            if (stash != null)
            {
                _userEntityRepository.Remove(stash);
                await _userEntityRepository.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Validates the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <exception cref="System.ArgumentException">Key</exception>
        private void ValidateKey(string key)
        {
            // Allows 1 to 16 ASCII letters or digits. For example, "abc123" passes, while
            // "my-key", an empty key and a 17-character key throw. A null key makes IsMatch throw
            // ArgumentNullException instead.
            var regexItem = new Regex("^[a-zA-Z0-9]{1,16}$");
            if (!regexItem.IsMatch(key))
            {
                throw new System.ArgumentException("Key");
            }
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentException">Value</exception>
        private void ValidateValue(string value)
        {
            // Null and empty values are accepted. A value of exactly 2000 characters passes, and
            // one of 2001 throws.
            if (!string.IsNullOrEmpty(value) && value.Length > 2000)
            {
                throw new System.ArgumentException("Value");
            }
        }
    }
}

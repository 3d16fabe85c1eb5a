using PritaRel.Domain.Interfaces;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.StashService
{
    /// <summary>
    /// Tato sluzba je zde pouze pro premostovani chyby v aplikaci, kdy se z nejakeho duvodu nezavre elasticsearchin soubor
    /// </summary>
    public interface IStashService : IApplicationService
    {
        /// <summary>
        /// Creates the value, or overwrites it if the key already exists.
        /// </summary>
        Task CreateOrUpdateValueAsync(string key, string value);
        Task<string> GetValueAsync(string key);
        Task RemoveValueAsync(string key);
    }
}

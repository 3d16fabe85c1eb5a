/*
 * Declares asynchronous license operations: reading the current license as a LicenseSchema or as a
 * raw string, testing the statistics and photo-finish scopes, checking, registering from a string,
 * and verifying.
 */
using PritaRel.Domain.Application;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface ILicenseService : IApplicationService
    {
        Task<LicenseSchema> GetCurrentLicenseAsync();
        Task<string> GetCurrentLicenseRawAsync();
        Task<bool> HasStatisticsScopeAsync();
        Task<bool> HasPhotoFinishScopeAsync();
        Task<bool> CheckLicenseAsync();
        Task RegisterLicenseAsync(string license);
        Task VerifyLicenseAsync();
    }
}

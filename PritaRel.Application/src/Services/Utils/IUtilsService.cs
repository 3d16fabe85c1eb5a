/*
 * Contract with one maintenance operation that clears the photo-finish folder asynchronously.
 */
namespace PritaRel.Application.Services.Utils
{
    using PritaRel.Domain.Interfaces;
    using System.Threading.Tasks;

    public interface IUtilsService : IApplicationService
    {
        Task ClearPhotoFinishFolder();
    }
}

/*
 * Singleton tracker of photo-finish files. Update reports changes since the last call, and
 * PhotoFinishJob marks files it must retry through their payload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.FileTracker;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.PhotoFinish
{
    internal interface IPhotoFinishTracker : ISingletonDependency
    {
        FileTrackerUpdateOutput Update();

        IEnumerable<TrackedFile> GetCurrent();

        Task ClearPhotos();
    }
}

/*
 * Clears the photo-finish folder by forwarding to an injected tracker, which the constructor
 * requires and keeps for later calls.
 */
using System;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;
using PritaRel.Application.PhotoFinish;

namespace PritaRel.Application.Services.Utils
{
    class UtilsService : IUtilsService
    {
        private IPhotoFinishTracker _photoFinishTracker;

        public UtilsService(IPhotoFinishTracker photoFinishService)
        {
            // Rejecting null here means ClearPhotoFinishFolder never meets a missing tracker.
            _photoFinishTracker = photoFinishService ?? throw new System.ArgumentNullException(nameof(photoFinishService));
        }

        public Task ClearPhotoFinishFolder()
        {
            // Returns the tracker's task unawaited, so its completion and exceptions reach the
            // caller.
            return _photoFinishTracker.ClearPhotos();
        }

    }
}

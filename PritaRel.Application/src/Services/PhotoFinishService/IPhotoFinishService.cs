/*
 * Internal contract for listing photo-finish files and reading one image's raw bytes by its path;
 * both members are synchronous.
 */
namespace PritaRel.Application.Services.PhotoFinishService
{
    using PritaRel.Application.Services.PhotoFinishService.Models;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;

    internal interface IPhotoFinishService : IApplicationService
    {
        IEnumerable<PhotoFinishFile> GetPhotoFinish();

        byte[] GetImage(string path);
    }
}

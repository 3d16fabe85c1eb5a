/*
 * Lists tracked photo-finish files that have numeric names, and turns an image file into a
 * size-limited JPEG byte array. Image limits and JPEG quality come from ApplicationOptions, read
 * once at construction.
 */
using PritaRel.Application.FileTracker;
using PritaRel.Application.PhotoFinish;
using PritaRel.Application.Services.PhotoFinishService.Models;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Interfaces;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PritaRel.Application.Services.PhotoFinishService
{
    internal class PhotoFinishService : IPhotoFinishService, IApplicationService
    {
        private readonly IPhotoFinishTracker _photoFinishTracker;
        private readonly IImageFactory _imageFactory;

        private readonly ApplicationOptions _applicationOptions;

        public PhotoFinishService(
            IPhotoFinishTracker photoFinishTracker,
            IImageFactory imageFactory,
            IOptions<ApplicationOptions> applicationOptions)
        {
            _photoFinishTracker = photoFinishTracker;
            _imageFactory = imageFactory;
            _applicationOptions = applicationOptions.Value;
        }

        public IEnumerable<PhotoFinishFile> GetPhotoFinish()
        {
            // GetCurrent is called at once, but parsing and wrapping run lazily on enumeration.
            // Each file is paired with its parsed camera id or null, the nulls are dropped and the
            // rest are wrapped.
            return _photoFinishTracker.GetCurrent().Select(x =>
            {
                if (int.TryParse(x.GetFileNameWithoutExtension(), out var cameraId))
                {
                    return new Tuple<int?, TrackedFile>(new int?(cameraId), x);
                }

                return new Tuple<int?, TrackedFile>(new int?(), x);
            }).Where(x => x.Item1.HasValue).Select(x => new PhotoFinishFile(x.Item2));
        }

        public byte[] GetImage(string path)
        {
            // The image is disposed after encoding, and the stream's bytes are copied out by
            // ToArray before the stream is disposed.
            using (var image = _imageFactory.CreateFrom(path))
            {
                // Scale image vertically and crop horizontally
                image.Resize(0, _applicationOptions.SendPhotoFinishMaximumImageHeight);

                // Only images still wider than the limit after scaling are cropped, and they keep
                // their full scaled height.
                if (image.Width > _applicationOptions.SendPhotoFinishMaximumImageWidth)
                {
                    image.Crop(_applicationOptions.SendPhotoFinishMaximumImageWidth, image.Height);
                }

                using (var memoryStream = new MemoryStream())
                {
                    image.SaveAsJpeg(memoryStream, _applicationOptions.SendPhotoFinishImageQuality);
                    return memoryStream.ToArray();
                }
            }
        }
    }
}

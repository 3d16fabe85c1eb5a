/*
 * Holds a photo-finish file's camera id, last write time and path, taken from a tracked file whose
 * name without extension must parse as an integer.
 */
using PritaRel.Application.FileTracker;
using System;

namespace PritaRel.Application.Services.PhotoFinishService.Models
{
    internal class PhotoFinishFile
    {
        public int CameraId { get; }
        public DateTime LastWriteTime { get; }
        public string Path { get; }

        public PhotoFinishFile(TrackedFile trackedFile)
        {
            // int.Parse throws on a non-numeric name; PhotoFinishService filters such files out
            // before constructing this.
            CameraId = int.Parse(trackedFile.GetFileNameWithoutExtension());
            LastWriteTime = trackedFile.LastWriteTime;
            Path = trackedFile.Path;
        }
    }
}

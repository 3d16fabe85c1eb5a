/*
 * Watches a PhotoFinish folder under the application data directory for PNG and JPEG images,
 * building on FileTrackerBase. EnumerateFiles creates the folder if it is missing and then
 * supplies the candidate files. Update adds files whose Payload equals RetryState to the base
 * change report and clears that Payload. GetCurrent exposes the tracked files, and ClearPhotos
 * empties the folder.
 */
using PritaRel.Application.FileTracker;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using MoreLinq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.PhotoFinish
{
    internal class PhotoFinishTracker : FileTrackerBase, IPhotoFinishTracker, ISingletonDependency
    {
        public const string RetryState = "Retry";

        private readonly IFileSystemService _fileSystemService;
        private readonly string _sourceDirectory = Path.Combine(Paths.ApplicationDataDirectory, "PhotoFinish");

        public PhotoFinishTracker(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        protected override IEnumerable<FileInfo> EnumerateFiles()
        {
            if (!Directory.Exists(_sourceDirectory))
            {
                Directory.CreateDirectory(_sourceDirectory);
            }

            return _fileSystemService.EnumerateFilesByExtension(_sourceDirectory, "\\.png|\\.jpg|\\.jpeg");
        }

        public override FileTrackerUpdateOutput Update()
        {
            FileTrackerUpdateOutput result = base.Update();

            // object.Equals compares the payload with RetryState by value, so any equal string
            // counts as a retry flag.
            var failedOpened = GetAll()
                .Where(x => x.Payload != null && Equals(x.Payload, RetryState))
                .ToArray();

            failedOpened.ForEach(x => x.Payload = null);

            // Distinct keeps a file from being listed twice when it has both changed and been
            // flagged for retry.
            result.ChangedFiles = result.ChangedFiles.Concat(failedOpened).Distinct();

            return result;
        }

        public IEnumerable<TrackedFile> GetCurrent()
        {
            return GetAll();
        }

        public Task ClearPhotos()
        {
            return _fileSystemService.ClearFolder(_sourceDirectory);
        }
    }
}

/*
 * Uploads photo-finish images for disciplines that have a camera assigned. Each run stops early
 * unless the license has the photo-finish scope, the internet is reachable and an active race
 * exists. It then asks the shared tracker for changed files and keeps those whose numeric file
 * name matches a discipline's camera ID. Each kept file is read into bytes named after that
 * discipline's Guid, and all of them are sent in one request. Files that cannot be read, or all
 * paired files when the send fails, get the tracker's RetryState payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.FileTracker;
using PritaRel.Application.PhotoFinish;
using PritaRel.Application.Services.PhotoFinishService;
using PritaRel.Application.WebServices;
using PritaRel.Application.WebServices.Models;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MoreLinq;

namespace PritaRel.Application.BackgroundJobs
{
    internal class PhotoFinishJob : IRecurringJob
    {
        private readonly IPhotoFinishService _photoFinishService;
        private readonly IPhotoFinishTracker _photoFinishTracker;
        private readonly IRemoteDataService _remoteDataService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly ILicenseService _licenseService;
        private readonly ICronHelper _cronHelper;
        private readonly ILogger _logger;
        private readonly ApplicationOptions _applicationOptions;

        public PhotoFinishJob(IPhotoFinishService photoFinishService, IPhotoFinishTracker photoFinishTracker,
            IRemoteDataService remoteDataService, IDisciplineDomainService disciplineDomainService,
            IOptions<ApplicationOptions> applicationOptions, ILicenseService licenseService,
            ICronHelper cronHelper, ILogger<PhotoFinishJob> logger)
        {
            _photoFinishService = photoFinishService;
            _photoFinishTracker = photoFinishTracker;
            _remoteDataService = remoteDataService;
            _disciplineDomainService = disciplineDomainService;
            _applicationOptions = applicationOptions.Value;
            _licenseService = licenseService;
            _cronHelper = cronHelper;
            _logger = logger;
        }

        public async Task ExecuteAsync(object payload)
        {
            // The license and connectivity checks come before the tracker update. When either
            // fails, the run returns without calling Update at all.
            if (!await _licenseService.HasPhotoFinishScopeAsync())
                return;

            if (!await _remoteDataService.IsInternetAsync())
                return;

            IEnumerable<Discipline> disciplinesWithCamera;

            try
            {
                disciplinesWithCamera = await _disciplineDomainService.GetDisciplinesAsync(x => x.CameraId != null);
            }
            catch (ActiveRaceUndefinedException)
            {
                // Ignore exception, there is no need to continue.
                return;
            }

            // Only ChangedFiles from the update are used. The tracker is a singleton, so its state
            // carries over between runs of this job.
            var fileTrackerOutput = _photoFinishTracker.Update();

            // Materialized once, so the pairing and the First lookups run a single time and the
            // same tuples are used both for reading and for marking retries.
            var guidTrackedFiles = PairFileWithDisciplineGuid(fileTrackerOutput.ChangedFiles, disciplinesWithCamera)
                .ToArray();

            var inputs = new List<PhotoFinishFileInput>();

            foreach (var (guid, trackedFile) in guidTrackedFiles)
            {
                try
                {
                    // The upload name is the discipline Guid, not the source file name. Two
                    // changed files for the same camera therefore produce two inputs with the same
                    // FileName.
                    inputs.Add(new PhotoFinishFileInput
                    {
                        FileName = $"{guid}.jpeg",
                        Bytes = _photoFinishService.GetImage(trackedFile.Path)
                    });
                }
                catch (Exception e)
                {
                    // A read failure skips only this file. Its payload is set to RetryState, and
                    // the remaining files are still read and sent.
                    trackedFile.Payload = PhotoFinishTracker.RetryState;

                    _logger.LogError($"Process photo finish failed! {trackedFile.GetFileName()}\n{e}");
                }
            }

            try
            {
                // No request is made when nothing was read, for example when there were no changed
                // files, no camera matches or every read failed.
                if (inputs.Any())
                    await _remoteDataService.SendPhotoFinishAsync(inputs);
            }
            catch (Exception exception)
            {
                // A failed send marks every paired file for retry, including files that were never
                // read. Changed files with no matching camera are not marked.
                guidTrackedFiles.ForEach(x => x.Item2.Payload = PhotoFinishTracker.RetryState);

                _logger.LogWarning(exception.ToString());
            }
        }

        /// <summary>
        /// Parses each file name without its extension as an integer camera ID, keeps the files
        /// whose ID belongs to one of the disciplines, and maps each one to that discipline's Guid.
        /// For example, "007.jpg" parses to 7 and pairs with a discipline whose CameraId is 7.
        /// "finish.jpg" fails to parse and is dropped.
        /// </summary>
        private IEnumerable<Tuple<Guid, TrackedFile>> PairFileWithDisciplineGuid(IEnumerable<TrackedFile> trackedFiles,
            IEnumerable<Discipline> disciplines)
        {
            // Reuses the sequence if it is already an array. Otherwise it is copied, so the
            // disciplines are enumerated only once even though they are scanned again per file.
            var disciplinesArray = disciplines as Discipline[] ?? disciplines.ToArray();

            var cameraIds = disciplinesArray.Where(x => x.CameraId != null).Select(x => x.CameraId.Value).ToArray();

            return trackedFiles
                .Select(x =>
                {
                    if (int.TryParse(x.GetFileNameWithoutExtension(), out var value))
                        return new Tuple<int?, TrackedFile>(value, x);
                    return new Tuple<int?, TrackedFile>(default, x);
                })
                .Where(x => x.Item1 != null)
                .Where(x => cameraIds.Contains(x.Item1.Value))
                .ToArray()
                .Select(x =>
                    new Tuple<Guid, TrackedFile>(disciplinesArray.First(d => d.CameraId == x.Item1).Guid,
                        x.Item2));
        }

        public string GetCronExpression() =>
            _cronHelper.MinuteInterval(_applicationOptions.SendPhotoFinishMinuteInterval);
    }
}

/*
 * Tracks the files a subclass reports and detects new and modified ones by comparing UTC
 * last-write times on each Update. Update first drops entries whose files no longer exist, then
 * enumerates the files, adds unseen ones and refreshes changed ones. Both new and changed files
 * are returned in ChangedFiles. Paths are matched ordinally and ignore case. The state is a plain
 * list without locking, and Payload lets callers attach their own data to each file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace PritaRel.Application.FileTracker
{
    public class FileTrackerUpdateOutput
    {
        public IEnumerable<TrackedFile> ChangedFiles { get; set; }
    }

    public abstract class FileTrackerBase
    {
        private readonly IList<TrackedFile> _trackedFiles = new List<TrackedFile>();

        protected abstract IEnumerable<FileInfo> EnumerateFiles();

        public virtual FileTrackerUpdateOutput Update()
        {
            // Pruning comes first. A file that was deleted and then reappears is added again as a
            // new entry, and is therefore reported as changed.
            StopTrackingNonExisting();

            IEnumerable<FileInfo> enumeratedFiles = EnumerateFiles();

            IList<TrackedFile> changedFiles = new List<TrackedFile>();

            foreach (FileInfo fileInfo in enumeratedFiles)
            {
                TrackedFile trackedFile = Get(fileInfo);

                if (trackedFile == null)
                {
                    trackedFile = Add(fileInfo);
                    // Newly seen files count as changed, so the first Update reports every
                    // enumerated file.
                    changedFiles.Add(trackedFile);
                }
                else if (trackedFile.IsChanged())
                {
                    // Storing the current time means the next Update reports this file again only
                    // if it is written again.
                    trackedFile.UpdateLastWriteTime();
                    changedFiles.Add(trackedFile);
                }
            }

            return new FileTrackerUpdateOutput
            {
                ChangedFiles = changedFiles
            };
        }

        public IEnumerable<TrackedFile> GetAll()
        {
            // Not a copy. Enumeration sees later Updates, and enumerating while an Update modifies
            // the list fails.
            return _trackedFiles.AsEnumerable();
        }

        public TrackedFile Get(FileInfo file)
        {
            return _trackedFiles.FirstOrDefault(x => x.IsPathEqual(file));
        }

        private TrackedFile Add(FileInfo file)
        {
            TrackedFile trackedFile = new TrackedFile(file);

            _trackedFiles.Add(trackedFile);

            return trackedFile;
        }

        private void StopTrackingNonExisting()
        {
            // ToArray snapshots the missing entries, so removing them does not change the sequence
            // being iterated.
            foreach (TrackedFile trackedFile in _trackedFiles.Where(x => !x.GetFile().Exists).ToArray())
            {
                _trackedFiles.Remove(trackedFile);
            }
        }
    }

    public class TrackedFile
    {
        public TrackedFile(FileInfo file)
        {
            // The path comes from the FileInfo's string form, the same form IsPathEqual compares
            // against.
            Path = file.ToString();
            LastWriteTime = file.LastWriteTimeUtc;
        }

        public string Path { get; }

        public DateTime LastWriteTime { get; private set; }

        public object Payload { get; set; }

        public bool IsChanged()
        {
            // A fresh FileInfo reads the current time on disk instead of a cached value.
            return GetFile().LastWriteTimeUtc != LastWriteTime;
        }

        public bool IsPathEqual(FileInfo file)
        {
            return string.Compare(Path, file.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public FileInfo GetFile()
        {
            return new FileInfo(Path);
        }

        public void UpdateLastWriteTime()
        {
            LastWriteTime = GetFile().LastWriteTimeUtc;
        }

        public string GetFileName()
        {
            return System.IO.Path.GetFileName(Path);
        }

        public string GetFileNameWithoutExtension()
        {
            return System.IO.Path.GetFileNameWithoutExtension(Path);
        }

        public string GetExtension()
        {
            return System.IO.Path.GetExtension(Path);
        }
    }
}

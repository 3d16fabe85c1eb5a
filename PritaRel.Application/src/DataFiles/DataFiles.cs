/*
 * Finds files in the data directory and caches their text in memory. A FileSystemWatcher evicts an
 * entry on each last-write change, so the next read reloads that file. The cache is a list guarded
 * by one lock, and entries are matched by DataFileInfo equality on the Uri path. As a singleton
 * dependency, one cache is shared by every caller until disposal stops the watcher.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.DataFiles
{
    internal class DataFileInfo
    {
        public Uri Path { get; }
        public string FileName { get; }

        internal DataFileInfo(Uri path)
        {
            Path = path;
            FileName = System.IO.Path.GetFileName(Path.AbsolutePath);
        }

        public override bool Equals(object obj)
        {
            // Equality and the hash code both use only Path. This lets a DataFileInfo built from a
            // watcher event match one returned by Find.
            return obj is DataFileInfo dataFileInfo && Path == dataFileInfo.Path;
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }
    }

    internal class DataFiles : IDataFiles, ISingletonDependency, IDisposable
    {
        private class FileCache
        {
            public DataFileInfo DataFileInfo { get; }
            public object Content { get; }

            public FileCache(DataFileInfo dataFileInfo, object content)
            {
                DataFileInfo = dataFileInfo;
                Content = content;
            }
        }

        private readonly FileSystemWatcher _watcher;
        private readonly IList<FileCache> _cache = new List<FileCache>();
        private readonly object _cacheLock = new object();

        public DataFiles()
        {
            // Only LastWrite changes raise Changed, and only Changed is handled, so created,
            // deleted or renamed files do not evict entries.
            _watcher = new FileSystemWatcher(Paths.DataDirectory)
            {
                NotifyFilter = NotifyFilters.LastWrite
            };

            _watcher.Changed += OnFileChanged;
            _watcher.EnableRaisingEvents = true;
        }

        public IEnumerable<DataFileInfo> Find(string fileName)
        {
            // fileName acts as a Directory.GetFiles search pattern in the top directory only, so
            // wildcards can return several files or none.
            return Directory.GetFiles(Paths.DataDirectory, fileName)
                .Select(x => new DataFileInfo(new Uri(x)))
                .ToArray();
        }

        public async Task<string> ReadTextAsync(DataFileInfo dataFileInfo)
        {
            FileCache fileCache = FindFileCache(dataFileInfo);

            if (fileCache == null)
            {
                // The file is read outside the lock, so a slow disk read does not block other
                // cache lookups.
                using (StreamReader reader = File.OpenText(dataFileInfo.Path.LocalPath))
                {
                    string content = await reader.ReadToEndAsync();

                    // Two reads that both miss the cache can each load the file; only the first
                    // adds an entry.
                    lock (_cacheLock)
                    {
                        if (FindFileCache(dataFileInfo) == null)
                        {
                            _cache.Add(new FileCache(dataFileInfo, content));
                        }
                    }

                    return content;
                }
            }

            // The cast holds because this method is the only code that adds entries, and it always
            // stores a string.
            return (string)fileCache.Content;
        }

        private FileCache FindFileCache(DataFileInfo dataFileInfo)
        {
            lock (_cacheLock)
            {
                // The lock is re-entrant for the same thread, which DiscardFileCache relies on
                // when it calls this while already holding the lock.
                return _cache.FirstOrDefault(x => x.DataFileInfo.Equals(dataFileInfo));
            }
        }

        private void DiscardFileCache(DataFileInfo dataFileInfo)
        {
            // Holding the lock across the find and the remove keeps a concurrent read from
            // changing the list between the two steps.
            lock (_cacheLock)
            {
                FileCache fileCache = FindFileCache(dataFileInfo);

                if (fileCache != null)
                {
                    _cache.Remove(fileCache);
                }
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            // Eviction only happens when the Uri built from the event's full path equals the Uri
            // of the cached entry.
            DiscardFileCache(new DataFileInfo(new Uri(fileSystemEventArgs.FullPath)));
        }

        public void Dispose()
        {
            // Stops the change events; cached contents stay in the list.
            _watcher?.Dispose();
        }
    }
}

using System;
using System.IO;

namespace PritaRel.Shared
{
    /// <summary>
    /// Folders of the application. Everything lives under the application directory, which the host
    /// sets from its content root at start; until then it is the directory of the running binaries.
    /// The writable folders are created when they are first asked for.
    /// </summary>
    public static class Paths
    {
        private static string _applicationDirectory = AppContext.BaseDirectory;

        public static void SetApplicationDirectory(string contentRootPath)
        {
            _applicationDirectory = contentRootPath;
        }

        /// <summary>
        /// Where the program and its shipped content (Content, Data) are.
        /// </summary>
        public static string ApplicationDirectory => _applicationDirectory;

        /// <summary>
        /// Data the application writes (databases, job storage, search index, camera and photo
        /// finish files). Ends with a directory separator, so callers may append a file name.
        /// </summary>
        public static string ApplicationDataDirectory =>
            EnsureDirectory(Path.Combine(ApplicationDirectory, "AppData")) + Path.DirectorySeparatorChar;

        /// <summary>
        /// Data files shipped with the application (score definitions), watched for changes.
        /// </summary>
        public static string DataDirectory => EnsureDirectory(Path.Combine(ApplicationDirectory, "Data"));

        /// <summary>
        /// The user's diploma templates and their options.
        /// </summary>
        public static string DiplomasDirectory => EnsureDirectory(Path.Combine(ApplicationDataDirectory, "Diplomas"));

        /// <summary>
        /// Built-in diploma templates, one subfolder per two-letter language code.
        /// </summary>
        public static string ApplicationDiplomasDirectory => Path.Combine(ApplicationDirectory, "Content", "Diplomas");

        public static string LogsDirectory => EnsureDirectory(Path.Combine(ApplicationDataDirectory, "Logs"));

        private static string EnsureDirectory(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

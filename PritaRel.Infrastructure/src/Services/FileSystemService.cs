using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using Microsoft.Extensions.Logging;

namespace PritaRel.Infrastructure.Services
{
    public class FileSystemService : IFileSystemService
    {
        private readonly ILogger<FileSystemService> _logger;
        public FileSystemService(ILogger<FileSystemService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A rooted argument makes Path.Combine ignore the data folder and return that path
        /// unchanged. Callers write relative paths with backslashes; they become the separator of
        /// this system.
        /// </summary>
        private static string MakeAbsolutePath(string relative)
        {
            return Path.Combine(Paths.ApplicationDataDirectory, relative?.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Takes a file path and creates its parent folder; a bare file name has no parent, so
        /// nothing is created.
        /// </summary>
        private void CreateDirectory(string path)
        {
            var dir = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dir) == false && Directory.Exists(dir) == false)
            {
                _logger.LogInformation("Creating new directory " + path);
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Check does local file exists.
        /// </summary>
        /// <param name="relativePath">Relative path of file from <see cref="Paths.ApplicationDataDirectory"/>.</param>
        /// <returns><c>true</c> if file exists, <c>false</c> if file not exists.</returns>
        public bool IsExists(string relativePath)
        {
            return File.Exists(MakeAbsolutePath(relativePath));
        }

        /// <summary>
        /// Find a files matching by regex pattern.
        /// </summary>
        /// <returns>File list matching by regex pattern.</returns>
        public IEnumerable<string> FindByRegex(string relativeDirectory, Regex regex)
        {
            // The regex is tested against each file's full path, not just its name, and subfolders
            // are not searched. Callers' patterns take the backslash as the separator, so the path
            // is tested written with backslashes.
            var absolute = MakeAbsolutePath(relativeDirectory);
            return Directory.EnumerateFiles(absolute)
                .Where(x => regex.IsMatch(x.Replace(Path.DirectorySeparatorChar, '\\')));
        }

        public async Task WriteFileAsync(string content, string relativePath, Encoding encoding)
        {
            _logger.LogInformation($"Writing a file with {encoding.EncodingName} {encoding.CodePage} encoding into '{relativePath}'");
            var absolutePath = MakeAbsolutePath(relativePath);
            CreateDirectory(absolutePath);
            // File.Create truncates an existing file, so old content is replaced, not appended to.
            using (var stream = File.Create(absolutePath))
            {
                using (var writer = new StreamWriter(stream, encoding))
                {
                    await writer.WriteAsync(content);
                }
            }
        }

        public Task WriteFileAsync(string content, string relativePath)
        {
            // Encoding.UTF8 writes a byte order mark at the start of the file.
            return WriteFileAsync(content, relativePath, Encoding.UTF8);
        }

        public async Task<string> ReadFileAsync(string relativePath, Encoding encoding)
        {
            _logger.LogInformation($"Reading a file with {encoding.EncodingName} {encoding.CodePage} encoding from '{relativePath}'");
            var path = MakeAbsolutePath(relativePath);
            using (var stream = File.OpenRead(path))
            {
                using (var reader = new StreamReader(stream, encoding))
                {
                    return await reader.ReadToEndAsync();
                }
            }
        }

        public Task<string> ReadFileAsync(string relativePath)
        {
            return ReadFileAsync(relativePath, Encoding.UTF8);
        }

        /// <summary>
        /// The path is used as given, not resolved against the data folder.
        /// </summary>
        public IEnumerable<FileInfo> EnumerateFilesByExtension(string path, string regexSearchPattern)
        {
            var regex = new Regex(regexSearchPattern, RegexOptions.IgnoreCase);
            return Directory
                .EnumerateFiles(path, "*")
                .Where(x => regex.IsMatch(System.IO.Path.GetExtension(x) ?? string.Empty))
                .Select(x => new FileInfo(x));
        }

        /// <summary>
        /// Remove all files from folder.
        /// </summary>
        public async Task ClearFolder(string path)
        {
            // A missing folder is a no-op. Only files directly inside are deleted; subfolders and
            // their files stay.
            if (Directory.Exists(path))
            {
                await Task.Run(() =>
                {
                    foreach (var file in Directory.EnumerateFiles(path))
                    {
                        File.Delete(file);
                    }
                });
            }
        }
    }
}

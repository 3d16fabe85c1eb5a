/*
 * Declares file operations addressed by relative paths: existence checks, regex search, async text
 * reads and writes with or without an Encoding, file enumeration and folder clearing.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    public interface IFileSystemService : IInfrastructureService
    {
        bool IsExists(string relativePath);

        IEnumerable<string> FindByRegex(string relativeDirectory, Regex regex);

        Task WriteFileAsync(string content, string relativePath, Encoding encoding);
        Task WriteFileAsync(string content, string relativePath);

        Task<string> ReadFileAsync(string relativePath, Encoding encoding);
        Task<string> ReadFileAsync(string relativePath);

	    /// <summary>
	    /// Takes a path and a regex pattern as a string, returning FileInfo objects, whereas
	    /// FindByRegex takes a compiled Regex and returns strings.
	    /// </summary>
	    IEnumerable<FileInfo> EnumerateFilesByExtension(string path, string regexSearchPattern);

        Task ClearFolder(string path);

    }
}

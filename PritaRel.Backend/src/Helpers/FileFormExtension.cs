/*
 * Reads the text content of uploaded form files. A file is first buffered whole in memory. It is
 * then read either as a zip archive, where only its first entry's text is used, or as plain text.
 */
using System;
using PritaRel.Domain.Interfaces;
using Microsoft.AspNetCore.Http;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Infrastructure.Logging;
using PritaRel.Shared;

namespace PritaRel.Backend.Helpers
{
    public static class FileFormExtension
    {
        public static async Task<string> ReadZipFile(this IFormFile file)
        {
            using (var bytes = new MemoryStream())
            {
                // CopyToAsync leaves the memory stream positioned at its end, so the stream is
                // rewound on the next line before anything reads it.
                await file.CopyToAsync(bytes);
                bytes.Seek(0, SeekOrigin.Begin);
                using (var archive = new ZipArchive(bytes, ZipArchiveMode.Read))
                {
                    // Only the first entry in archive order is read, and any further entries are
                    // ignored.
                    var entry = archive.Entries.FirstOrDefault();
                    if (entry == null)
                    {
                        // An archive with no entries is rejected with this exception instead of
                        // returning null.
                        throw new InvalidLicenseFileException();
                    }

                    using (var reader = new StreamReader(entry.Open()))
                    {
                        var licenseFileContent = await reader.ReadToEndAsync();
                        return licenseFileContent;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the entire upload as one string, with no trimming or parsing.
        /// </summary>
        public static async Task<string> ReadDatFile(this IFormFile file)
        {
            using (var bytes = new MemoryStream())
            {
                await file.CopyToAsync(bytes);
                // Without this rewind ReadToEndAsync would start at the end and return an empty
                // string.
                bytes.Seek(0, SeekOrigin.Begin);
                using (var reader = new StreamReader(bytes))
                {
                    var versionId = await reader.ReadToEndAsync();
                    return versionId;
                }
            }
        }
    }

    public class InvalidLicenseFileException : Exception
    {
    }
}

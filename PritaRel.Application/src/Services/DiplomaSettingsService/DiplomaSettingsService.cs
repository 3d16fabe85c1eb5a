/*
 * Manages diploma templates stored as HTML files, each with a same-named JSON file of PDF layout
 * options, and records which one is active in a small text file holding its name. Every listing,
 * lookup and existence check goes through one enumeration that merges the user diplomas directory
 * with a build-culture subdirectory of the application diplomas directory. Creating a diploma
 * writes an embedded HTML template and default options, then makes it active when no valid active
 * name is recorded. Reading the active content maps the file record through AutoMapper and fills
 * in its HTML and options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using PritaRel.Application.Services.DiplomaSettingsService.Models;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using AutoMapper;
using MoreLinq;
using Newtonsoft.Json;

namespace PritaRel.Application.Services.DiplomaSettingsService
{
    internal class DiplomaSettingsService : IDiplomaSettingsService, IApplicationService
    {
        private readonly IMapper _mapper;
        private readonly ILocalizationService _localizationService;
        /// <summary>
        /// The whole text of this file is the active diploma name; enumeration only picks up *.html
        /// files, so it is never listed as a diploma.
        /// </summary>
        private readonly string _activeDiplomaConfigurationPath = Path.Combine(Paths.DiplomasDirectory, ".active");

        public DiplomaSettingsService(IMapper mapper, ILocalizationService localizationService)
        {
            _mapper = mapper;
            _localizationService = localizationService;
        }


        public async Task CreateDiplomaFileAsync(string name)
        {
            // Names are checked against both directories, so a name already used by a built-in
            // culture diploma is also rejected.
            if (IsDiplomaNameExists(name))
            {
                throw new DomainException("Diploma with same name already exists!", (string)null);
            }

            var content = await GetNewDiplomaTemplateStringAsync();

            using (var stream = File.Create(Path.Combine(Paths.DiplomasDirectory, $"{name}.html")))
            {
                var bytes = Encoding.UTF8.GetBytes(content);
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }

            using (var stream = File.Create(Path.Combine(Paths.DiplomasDirectory, $"{name}.json")))
            {
                // A fresh DiplomaOptions carries the PdfSettings defaults, so each new diploma is
                // saved with the same starting layout.
                var optionsJson = JsonConvert.SerializeObject(new DiplomaOptions(), Formatting.Indented);
                var bytes = Encoding.UTF8.GetBytes(optionsJson);
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }

            var activeName = await ReadActiveDiplomaNameAsync();
            // The new diploma becomes active when no name is recorded or the recorded name matches
            // no file, as happens for the very first diploma created.
            if (string.IsNullOrEmpty(activeName) || !IsDiplomaNameExists(activeName))
            {
                await WriteActiveDiplomaNameAsync(name);
            }
        }

        public async Task<IEnumerable<DiplomaFile>> GetDiplomaFilesAsync()
        {
            // This is materialized to an array so the IsActive flags set below stay on the
            // returned objects; the lazy query would build new records on each pass.
            var diplomaFiles = EnumerateDiplomasFiles().ToArray();
            var activeName = await ReadActiveDiplomaNameAsync();
            // With no active name, every IsActive stays false.
            if (!string.IsNullOrEmpty(activeName))
            {
                diplomaFiles.ForEach(x => x.IsActive = x.Name == activeName);
            }

            return diplomaFiles;
        }

        public async Task<DiplomaFile> GetActiveDiplomaFileAsync()
        {
            var activeName = await ReadActiveDiplomaNameAsync();
            // Files in the user directory come first in the enumeration, so when both directories
            // hold the same name, the user directory's file is chosen.
            var file = EnumerateDiplomasFiles().FirstOrDefault(x => x.Name == activeName);
            if (file == null)
            {
                throw new NotFoundException($"Active diploma file does not exists! '{activeName}'");
            }

            return file;
        }

        public async Task<DiplomaFileContent> GetActiveDiplomaFileContentAsync()
        {
            var file = await GetActiveDiplomaFileAsync();
            var fileContent = _mapper.Map<DiplomaFileContent>(file);
            // The HTML is read from the matched file's own path, which may lie in the culture
            // directory.
            using (var reader = File.OpenText(file.Path.LocalPath))
            {
                fileContent.Html = await reader.ReadToEndAsync();
            }

            // Options are looked up only in the user diplomas directory; a diploma with no JSON
            // there gets the defaults.
            fileContent.Options = await ReadDiplomaOptions(file.Name);

            return fileContent;
        }

        public Task SetActiveDiplomaNameAsync(string name)
        {
            if (!IsDiplomaNameExists(name))
            {
                throw new DomainException($"Diploma file does not exists! '{name}'", (string)null);
            }

            return WriteActiveDiplomaNameAsync(name);
        }

        public bool IsDiplomaNameExists(string name)
        {
            // This is an exact, case-sensitive match on the file name without its .html extension.
            return EnumerateDiplomasFiles().Any(x => x.Name == name);
        }

        private async Task<string> GetNewDiplomaTemplateStringAsync()
        {
            var stream =
                Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "PritaRel.Application.Resources.NewDiplomaTemplate.html");

            // Null is returned when the embedded resource is not found.
            if (stream != null)
            {
                // The read is awaited before the reader is disposed.
                using (var reader = new StreamReader(stream))
                    return await reader.ReadToEndAsync();
            }

            return null;
        }

        private IEnumerable<DiplomaFile> EnumerateDiplomasFiles()
        {
            // Build language specific diploma
            var htmlFiles = Directory.EnumerateFiles(Paths.DiplomasDirectory, "*.html");
            // The two-letter build culture selects the subdirectory of application-supplied
            // diplomas; for example, 'en' gives ApplicationDiplomasDirectory/en.
            var buildLangCode = _localizationService.GetTwoLetterBuildCultureName();

            var contextLangDirectory = Path.Combine(Paths.ApplicationDiplomasDirectory, buildLangCode);
            if (Directory.Exists(contextLangDirectory))
            {
                htmlFiles = htmlFiles.Concat(Directory.EnumerateFiles(contextLangDirectory, "*.html"));
            }

            return htmlFiles.Select(file => new DiplomaFile
            {
                Name = Path.GetFileNameWithoutExtension(file),
                Path = new Uri(file)
            });
        }

        private async Task<string> ReadActiveDiplomaNameAsync()
        {
            if (File.Exists(_activeDiplomaConfigurationPath))
            {
                using (var reader = File.OpenText(_activeDiplomaConfigurationPath))
                {
                    // The whole file is returned untrimmed, so it must equal a file name exactly.
                    return await reader.ReadToEndAsync();
                }


            }

            return null;
        }

        private async Task WriteActiveDiplomaNameAsync(string name)
        {
            // FileMode.Create truncates any previous name, and FileShare.Read lets readers open
            // the file while it is being written.
            using (var stream = File.Open(
                _activeDiplomaConfigurationPath,
                FileMode.Create,
                FileAccess.Write, 
                FileShare.Read))
            {
                var bytes = Encoding.UTF8.GetBytes(name);
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }
        }

        private async Task<DiplomaOptions> ReadDiplomaOptions(string name)
        {
            var path = Path.Combine(Paths.DiplomasDirectory, $"{name}.json");
            if (File.Exists(path))
            {
                using (var reader = File.OpenText(path))
                {
                    return JsonConvert.DeserializeObject<DiplomaOptions>(await reader.ReadToEndAsync());
                }
            }

            return new DiplomaOptions();
        }
    }
}

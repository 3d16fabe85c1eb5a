/*
 * Writes heats and meets to XML files and reads heat results back from XML, all inside a folder
 * keyed by the active race's Id. AlgeCameraV3Files gets a path from the file name provider and
 * passes it, with the object, to the parser. The parser turns objects into an XDocument through
 * SerializationExtension and writes the text through the file system service, or reads the text
 * back and deserializes it. AlgeV3FileSystem looks up the active race on every path request, so
 * each export or import awaits that lookup first.
 */
namespace PritaRel.Application.Camera.Alge
{
    using System.Threading.Tasks;

    using PritaRel.Domain.Interfaces;
    using PritaRel.Domain.Interfaces.Services.InfrastructureServices;

    internal class AlgeCameraV3Files : IAlgeCameraV3Files, IApplicationService
    {
        private readonly IAlgeV3FileNameProvider pathProvider;
        private readonly IAlgeCameraV3Parser algeCameraV3Parser;

        public AlgeCameraV3Files(IAlgeV3FileNameProvider pathProvider, IAlgeCameraV3Parser algeCameraV3Parser)
        {
            this.pathProvider = pathProvider;
            this.algeCameraV3Parser = algeCameraV3Parser;
        }

        /// <summary>
        /// The path is awaited before Export is called, so the active race is resolved before any
        /// serialization starts.
        /// </summary>
        public async Task HeatExport(Heat heat)
        {
            await this.algeCameraV3Parser.Export(heat, await this.pathProvider.GetHeatPath(heat.Name));
        }

        /// <summary>
        /// The meet is located by its Id, which goes into the provider's meetName parameter, so the
        /// meet file is named after the Id.
        /// </summary>
        public async Task MeetExport(Meet meet)
        {
            await this.algeCameraV3Parser.Export(meet, await this.pathProvider.GetMeetPath(meet.Id));
        }

        /// <summary>
        /// Malformed XML in the result file makes XDocument.Parse throw, and the exception reaches
        /// the caller unchanged.
        /// </summary>
        public async Task<HeatResult> HeatResultImport(string name)
        {
            return await this.algeCameraV3Parser.Import<HeatResult>(
                       await this.pathProvider.GetHeatResultPath(name));
        }
    }

    internal class AlgeCameraV3Parser : IAlgeCameraV3Parser, IApplicationService
    {
        private readonly IFileSystemService fileSystemService;

        public AlgeCameraV3Parser(IFileSystemService fileSystemService)
        {
            this.fileSystemService = fileSystemService;
        }

        private async Task<System.Xml.Linq.XDocument> LoadDocument(string path)
        {
            return System.Xml.Linq.XDocument.Parse(await fileSystemService.ReadFileAsync(path));
        }

        public async Task Export<T>(T obj, string path)
        {
            // XDocument.ToString writes the elements only and leaves out any XML declaration.
            System.Xml.Linq.XDocument document = SerializationExtension.Serialize(obj);
            await fileSystemService.WriteFileAsync(document.ToString(), path);
        }

        public async Task<T> Import<T>(string path)
        {
            return SerializationExtension.Deserialize<T>(await LoadDocument(path));
        }
    }

    internal class AlgeV3FileSystem : IAlgeV3FileNameProvider, IApplicationService
    {
        private readonly Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.IActiveRaceService activeRaceService;

        public AlgeV3FileSystem(Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.IActiveRaceService activeRaceService)
        {
            this.activeRaceService = activeRaceService;
        }

        /// <summary>
        /// Example: for active race Id 7, GetHeatPath("H1") returns Camera\7\H1.heatxml. The
        /// separators are hard-coded backslashes, and the name is appended exactly as passed in.
        /// </summary>
        private async Task<string> GetBasePath()
        {
            Domain.Entities.User.Race activeRace = await this.activeRaceService.GetActiveRaceAsync();
            return $@"Camera\{activeRace.Id}";
        }

        public async Task<string> GetHeatPath(string heatName)
        {
            return await GetBasePath() + "\\" + heatName + ".heatxml";
        }

        public async Task<string> GetHeatResultPath(string heatName)
        {
            return await GetBasePath() + "\\" + heatName + ".heatresultxml";
        }

        public async Task<string> GetMeetPath(string meetName)
        {
            return await GetBasePath() + "\\" + meetName + ".meetxml";
        }
    }
}

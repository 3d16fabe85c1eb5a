namespace PritaRel.Application.Services.ExportCsvDataService
{
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service exporting results to CSV.
    /// </summary>
    public interface IExportCsvDataService: IApplicationService
    {
        /// <summary>
        /// Vrati vysledky discipliny. pokud neni poskytnuto ID discipliny, pak budou vraceny vsechny vysledky
        /// </summary>
        Task<Stream> ExportResultsAsync(IEnumerable<int> disciplineIds);
    }
}

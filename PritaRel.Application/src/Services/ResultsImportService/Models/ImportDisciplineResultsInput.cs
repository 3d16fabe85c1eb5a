/*
 * Carries one imported result row: its lane, bib, finishing order and raw result text, which is
 * later read either as a time or as a result type name.
 */
using Newtonsoft.Json;

namespace PritaRel.Application.Services.ResultsImportService.Models
{
    public class ImportDisciplineResultsInput
    {
        public int Track { get; set; }
        public int Bib { get; set; }
        public int Order { get; set; }
        public string Result { get; set; }
    }
}

/*
 * Outcome codes for a discipline results import, where Ok marks success.
 */
namespace PritaRel.Application.Services.ResultsImportService.Models
{
    public enum ImportDisciplineResultsErrorCode
    {
        Ok, 
        UnknownTrackOrBib,
        NoResultsDefined,
    }
}

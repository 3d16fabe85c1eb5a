/*
 * Extends a diploma file record with its loaded HTML and its layout options.
 */
namespace PritaRel.Application.Services.DiplomaSettingsService.Models
{
    public class DiplomaFileContent : DiplomaFile
    {
        public string Html { get; set; }
        public DiplomaOptions Options { get; set; }
    }
}

/*
 * Holds the PDF layout options saved as JSON next to each diploma, seeded from the PdfSettings
 * defaults.
 */
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PritaRel.Application.Services.DiplomaSettingsService.Models
{
    public class DiplomaOptions
    {
        /// <summary>
        /// Deserialization runs this constructor first, so any field missing from the JSON keeps
        /// its PdfSettings default.
        /// </summary>
        public DiplomaOptions()
        {
            var defaults = new PdfSettings();
            this.Orientation = defaults.Orientation;
            this.PaperSize = defaults.PaperSize;
            this.Margins = defaults.Margins;
            this.Encoding = defaults.Encoding;
        }

        /// <summary>
        /// Enums are written as names rather than numbers in the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PdfOrientation Orientation { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PdfPaperSize PaperSize { get; set; }
        public PdfMargins Margins { get; set; }
        public string Encoding { get; set; }
    }
}

/*
 * Page settings for PDF output, defaulting to portrait A4, a new default margins object and UTF-8
 * encoding.
 */
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;

namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    public class PdfSettings
    {
        /// <summary>
        /// A static field, so every new instance starts with the same encoding name.
        /// </summary>
        public static readonly string DefaultEncoding = "utf-8";

        public PdfOrientation Orientation { get; set; } = PdfOrientation.Portrait;

        public PdfPaperSize PaperSize { get; set; } = PdfPaperSize.A4;

        public PdfMargins Margins { get; set; } = new PdfMargins();

        public string Encoding { get; set; } = DefaultEncoding;
    }
}

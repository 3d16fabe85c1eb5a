/*
 * Page margins of a PDF; every side defaults to 10, so a new instance gives an even 10 mm border.
 */
namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    /// <summary>
    /// Page margins in millimetres.
    /// </summary>
    public class PdfMargins
    {
        public double Top { get; set; } = 10;
        public double Right { get; set; } = 10;
        public double Bottom { get; set; } = 10;
        public double Left { get; set; } = 10;
    }
}

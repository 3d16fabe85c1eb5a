/*
 * Declares conversion of HTML pages into PDF bytes, with optional PdfSettings, alongside enums for
 * orientation and paper size.
 */
using System.Collections.Generic;

namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    public interface IPdfService : IInfrastructureService
    {
        byte[] FromHtml(IEnumerable<string> pages, PdfSettings settings = null);
    }


    public enum PdfOrientation
    {
        Landscape, Portrait
    }
    public enum PdfPaperSize
    {
        A3, A4, A5
    }
}

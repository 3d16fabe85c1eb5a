/*
 * Turns a sequence of HTML strings into one PDF byte array through the shared DinkToPdf converter.
 * FromHtml builds page-wide settings from the optional PdfSettings, adds one converter object per
 * HTML string, and converts the whole document in one call. MakeGlobalSettings maps the domain
 * orientation, paper size and margins onto DinkToPdf settings, starting from colour output with
 * zero margins.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using DinkToPdf;
using DinkToPdf.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PritaRel.Infrastructure.Services
{
    class PdfService : IPdfService, IInfrastructureService
    {
        private readonly IConverter _converter;

        public PdfService(IConverter converter)
        {
            _converter = converter;
        }

        public byte[] FromHtml(IEnumerable<string> pages, PdfSettings settings = null)
        {
            // A null settings argument is replaced by defaults for the global settings. The
            // encoding below reads the original argument instead, falling back to
            // PdfSettings.DefaultEncoding.
            var document = new HtmlToPdfDocument()
            {
                GlobalSettings = MakeGlobalSettings(settings ?? new PdfSettings())
            };

            // Select is lazy and AddRange enumerates it once, so the pages land in the document in
            // input order, each as its own object; a null pages sequence throws here.
            var objects = pages.Select(html => new ObjectSettings
            {
                WebSettings = new WebSettings
                {
                    EnableIntelligentShrinking = false,
                    DefaultEncoding = settings?.Encoding ?? PdfSettings.DefaultEncoding
                },
                HtmlContent = html,
            });

            document.Objects.AddRange(objects);

            return _converter.Convert(document);
        }

        private GlobalSettings MakeGlobalSettings(PdfSettings settings)
        {
            var globalSettings = new GlobalSettings()
            {
                ColorMode = ColorMode.Color,
                Margins = new MarginSettings(0, 0, 0, 0)
            };

            // An orientation not matched by either case leaves the library's default in place.
            switch (settings.Orientation)
            {
                case Domain.Interfaces.Services.InfrastructureServices.PdfOrientation.Landscape:
                    globalSettings.Orientation = Orientation.Landscape;
                    break;

                case Domain.Interfaces.Services.InfrastructureServices.PdfOrientation.Portrait:
                    globalSettings.Orientation = Orientation.Portrait;
                    break;
            }

            // A paper size other than A3, A4 or A5 leaves the library's default paper size.
            switch (settings.PaperSize)
            {
                case Domain.Interfaces.Services.InfrastructureServices.PdfPaperSize.A3:
                    globalSettings.PaperSize = (PechkinPaperSize)PaperKind.A3;
                    break;

                case Domain.Interfaces.Services.InfrastructureServices.PdfPaperSize.A4:
                    globalSettings.PaperSize = (PechkinPaperSize)PaperKind.A4;
                    break;

                case Domain.Interfaces.Services.InfrastructureServices.PdfPaperSize.A5:
                    globalSettings.PaperSize = (PechkinPaperSize)PaperKind.A5;
                    break;
            }

            // Margins given in the settings replace the zero defaults, passed in top, right,
            // bottom, left order.
            if (settings.Margins != null)
            {
                globalSettings.Margins = new MarginSettings(settings.Margins.Top, settings.Margins.Right,
                    settings.Margins.Bottom, settings.Margins.Left);
            }

            return globalSettings;
        }
    }
}

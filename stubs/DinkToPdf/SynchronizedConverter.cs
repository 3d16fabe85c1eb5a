// Stand-in for the DinkToPdf package (wkhtmltopdf wrapper, not available here). Converts one document at a
// time. Debian's wkhtmltopdf (built against an unpatched Qt) takes a single input page, so each object is
// rendered on its own and the PDFs are joined in object order with PDFsharp.
using System;
using System.IO;
using DinkToPdf.Contracts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace DinkToPdf
{
	public class SynchronizedConverter : IConverter
	{
		private readonly object _lock = new object();
		private readonly PdfTools _tools;

		public SynchronizedConverter(PdfTools tools)
		{
			_tools = tools;
		}

		/// <summary>
		/// Returns the PDF of all objects in order; a document without objects gives no bytes.
		/// </summary>
		public byte[] Convert(HtmlToPdfDocument document)
		{
			lock (_lock)
			{
				if (document.Objects.Count == 0)
				{
					return Array.Empty<byte>();
				}

				if (document.Objects.Count == 1)
				{
					return _tools.Render(document.GlobalSettings, document.Objects[0]);
				}

				using (var joined = new PdfDocument())
				{
					foreach (var objectSettings in document.Objects)
					{
						var pdf = _tools.Render(document.GlobalSettings, objectSettings);
						using (var part = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import))
						{
							foreach (var page in part.Pages)
							{
								joined.AddPage(page);
							}
						}
					}

					using (var stream = new MemoryStream())
					{
						joined.Save(stream, false);
						return stream.ToArray();
					}
				}
			}
		}
	}
}

// Stand-in for the DinkToPdf package (wkhtmltopdf wrapper, not available here): converter contract.
namespace DinkToPdf.Contracts
{
	public interface IConverter
	{
		/// <summary>
		/// Converts the document and returns the PDF bytes.
		/// </summary>
		byte[] Convert(HtmlToPdfDocument document);
	}
}

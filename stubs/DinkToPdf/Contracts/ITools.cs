// Stand-in for the DinkToPdf package (wkhtmltopdf wrapper, not available here): the tool that turns one
// HTML object into a PDF.
namespace DinkToPdf.Contracts
{
	public interface ITools
	{
		/// <summary>
		/// Renders one object with the document's global settings and returns its PDF bytes.
		/// </summary>
		byte[] Render(GlobalSettings globalSettings, ObjectSettings objectSettings);
	}
}

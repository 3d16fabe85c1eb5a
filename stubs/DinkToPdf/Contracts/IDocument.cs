// Stand-in for the DinkToPdf package (wkhtmltopdf wrapper, not available here): document contract.
using System.Collections.Generic;

namespace DinkToPdf.Contracts
{
	public interface IDocument
	{
		GlobalSettings GlobalSettings { get; }

		List<ObjectSettings> Objects { get; }
	}
}

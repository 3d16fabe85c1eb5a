// Stand-in for the DinkToPdf package (wkhtmltopdf wrapper, not available here): the document and page
// settings the converter hands to wkhtmltopdf.
using System.Collections.Generic;

namespace DinkToPdf
{
	public enum ColorMode
	{
		Color
	}

	public enum Orientation
	{
		Landscape,
		Portrait
	}

	public enum PaperKind
	{
		A3,
		A4,
		A5
	}

	/// <summary>
	/// Paper width and height as wkhtmltopdf units ("210mm").
	/// </summary>
	public class PechkinPaperSize
	{
		public PechkinPaperSize(string width, string height)
		{
			Width = width;
			Height = height;
		}

		public string Width { get; set; }

		public string Height { get; set; }

		public static implicit operator PechkinPaperSize(PaperKind paperKind)
		{
			switch (paperKind)
			{
				case PaperKind.A3:
					return new PechkinPaperSize("297mm", "420mm");
				case PaperKind.A5:
					return new PechkinPaperSize("148mm", "210mm");
				default:
					return new PechkinPaperSize("210mm", "297mm");
			}
		}
	}

	/// <summary>
	/// Page margins in millimetres.
	/// </summary>
	public class MarginSettings
	{
		public MarginSettings(double top, double right, double bottom, double left)
		{
			Top = top;
			Right = right;
			Bottom = bottom;
			Left = left;
		}

		public double? Top { get; set; }

		public double? Right { get; set; }

		public double? Bottom { get; set; }

		public double? Left { get; set; }
	}

	/// <summary>
	/// Settings for the whole document; a null value leaves wkhtmltopdf's default.
	/// </summary>
	public class GlobalSettings
	{
		public ColorMode? ColorMode { get; set; }

		public Orientation? Orientation { get; set; }

		public PechkinPaperSize PaperSize { get; set; }

		public MarginSettings Margins { get; set; }
	}

	public class WebSettings
	{
		public bool? EnableIntelligentShrinking { get; set; }

		public string DefaultEncoding { get; set; }
	}

	/// <summary>
	/// One HTML object of the document; each object starts on a new page.
	/// </summary>
	public class ObjectSettings
	{
		public string HtmlContent { get; set; }

		public WebSettings WebSettings { get; set; }
	}

	public class HtmlToPdfDocument
	{
		public GlobalSettings GlobalSettings { get; set; }

		public List<ObjectSettings> Objects { get; } = new List<ObjectSettings>();
	}
}

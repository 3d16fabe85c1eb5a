// Plain stand-in for Telerik Reporting (the report engine is not available here). RenderReport does not
// process the report definition: it returns a one-page PDF that names the report and lists its parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Telerik.Reporting.Processing
{
	public class RenderingResult
	{
		public byte[] DocumentBytes { get; set; }
	}

	public class ReportProcessor
	{
		/// <summary>
		/// Renders a placeholder PDF (whatever the format) for the report source and its parameters.
		/// </summary>
		public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
		{
			var name = reportSource is UriReportSource uriReportSource ? uriReportSource.Uri : reportSource.GetType().Name;
			var lines = new List<string> { "Report: " + name, "Parameters:" };
			lines.AddRange(reportSource.Parameters.Select(x => "  " + x.Name + " = " + FormatValue(x.Value)));
			return new RenderingResult { DocumentBytes = MakePdf(name, lines) };
		}

		private static string FormatValue(object value)
		{
			switch (value)
			{
				case null:
					return "null";
				case string text:
					return text;
				case IConvertible convertible:
					// JSON values (Newtonsoft JValue) are enumerable too; their IConvertible gives the value.
					return convertible.ToString(CultureInfo.InvariantCulture);
				case IEnumerable values:
					return "[" + string.Join(", ", values.Cast<object>().Select(FormatValue)) + "]";
				default:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// A PDF 1.4 file with one A4 page of Helvetica text; the title goes into the document information.
		/// </summary>
		private static byte[] MakePdf(string title, IEnumerable<string> lines)
		{
			var content = new StringBuilder("BT /F1 12 Tf 50 792 Td 16 TL\n");
			foreach (var line in lines)
			{
				content.Append('(').Append(EscapeText(line)).Append(") Tj T*\n");
			}
			content.Append("ET\n");
			var contentBytes = Encoding.Latin1.GetBytes(content.ToString());

			var objects = new[]
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
				"<< /Length " + contentBytes.Length + " >>\nstream\n" + Encoding.Latin1.GetString(contentBytes) + "endstream",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
				"<< /Title <" + ToUtf16Hex(title) + "> /Producer (Telerik.Reporting stand-in) >>"
			};

			using (var stream = new MemoryStream())
			{
				var offsets = new List<long>();
				Write(stream, "%PDF-1.4\n");
				for (var i = 0; i < objects.Length; i++)
				{
					offsets.Add(stream.Position);
					Write(stream, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
				}

				var xref = stream.Position;
				var trailer = new StringBuilder("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
				foreach (var offset in offsets)
				{
					trailer.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
				}
				trailer.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R /Info 6 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
				Write(stream, trailer.ToString());
				return stream.ToArray();
			}
		}

		private static void Write(Stream stream, string text)
		{
			var bytes = Encoding.Latin1.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// A PDF literal string body: characters WinAnsi shares with Latin-1 are kept, others become '?', and \ ( ) are escaped.
		/// </summary>
		private static string EscapeText(string text)
		{
			var builder = new StringBuilder();
			foreach (var c in text)
			{
				if (c == '\\' || c == '(' || c == ')')
				{
					builder.Append('\\').Append(c);
				}
				else if (c < ' ' || (c > '~' && c < '\u00a0') || c > '\u00ff')
				{
					builder.Append(c < ' ' ? ' ' : '?');
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		private static string ToUtf16Hex(string text)
		{
			return "FEFF" + string.Concat(Encoding.BigEndianUnicode.GetBytes(text ?? string.Empty).Select(x => x.ToString("X2")));
		}
	}
}

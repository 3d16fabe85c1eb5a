// Stand-in for the DinkToPdf package (wkhtmltopdf wrapper, not available here). In place of the native
// libwkhtmltox, PdfTools runs Debian's wkhtmltopdf command (package wkhtmltopdf) for each object.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace DinkToPdf
{
	public class PdfTools
	{
		/// <summary>
		/// The wkhtmltopdf command, looked up on PATH.
		/// </summary>
		private const string Executable = "wkhtmltopdf";

		/// <summary>
		/// Renders one object with the document's global settings and returns its PDF bytes.
		/// </summary>
		public byte[] Render(GlobalSettings globalSettings, ObjectSettings objectSettings)
		{
			var directory = Path.Combine(Path.GetTempPath(), "dinktopdf-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			try
			{
				var input = Path.Combine(directory, "input.html");
				var output = Path.Combine(directory, "output.pdf");
				// The HTML string is written as UTF-8; --encoding names the encoding for pages that declare none.
				File.WriteAllText(input, objectSettings.HtmlContent, new UTF8Encoding(false));

				var startInfo = new ProcessStartInfo(Executable)
				{
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					WorkingDirectory = directory
				};
				foreach (var argument in MakeArguments(globalSettings, objectSettings, input, output))
				{
					startInfo.ArgumentList.Add(argument);
				}
				// Without a display the Qt inside wkhtmltopdf needs its offscreen platform.
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("QT_QPA_PLATFORM")))
				{
					startInfo.Environment["QT_QPA_PLATFORM"] = "offscreen";
				}

				using (var process = Process.Start(startInfo))
				{
					var standardOutput = process.StandardOutput.ReadToEndAsync();
					var standardError = process.StandardError.ReadToEndAsync();
					process.WaitForExit();
					if (process.ExitCode != 0 || !File.Exists(output))
					{
						throw new InvalidOperationException($"wkhtmltopdf failed with exit code {process.ExitCode}: {standardError.Result}");
					}
				}

				return File.ReadAllBytes(output);
			}
			finally
			{
				Directory.Delete(directory, true);
			}
		}

		private static IEnumerable<string> MakeArguments(GlobalSettings settings, ObjectSettings objectSettings, string input, string output)
		{
			yield return "-q";

			if (settings.Orientation.HasValue)
			{
				yield return "-O";
				yield return settings.Orientation.Value.ToString();
			}

			if (settings.PaperSize != null)
			{
				yield return "--page-width";
				yield return settings.PaperSize.Width;
				yield return "--page-height";
				yield return settings.PaperSize.Height;
			}

			var margins = settings.Margins;
			if (margins != null)
			{
				foreach (var (option, value) in new[] { ("-T", margins.Top), ("-R", margins.Right), ("-B", margins.Bottom), ("-L", margins.Left) })
				{
					if (value.HasValue)
					{
						yield return option;
						yield return value.Value.ToString(CultureInfo.InvariantCulture) + "mm";
					}
				}
			}

			yield return input;

			var webSettings = objectSettings.WebSettings;
			if (webSettings.DefaultEncoding != null)
			{
				yield return "--encoding";
				yield return webSettings.DefaultEncoding;
			}

			if (webSettings.EnableIntelligentShrinking == false)
			{
				yield return "--disable-smart-shrinking";
			}

			yield return output;
		}
	}
}

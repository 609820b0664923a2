// Stand-in for the syvarix.httpcommunication HTTP helper library: its table of MIME types.
using System.Collections.Generic;

namespace syvarix.httpcommunication
{
	public static class MimeExtensions
	{
		/// <summary>
		/// Maps a MIME type to its file extensions, the usual one first.
		/// </summary>
		public static Dictionary<string, string[]> GetMimeExtensions()
		{
			return new Dictionary<string, string[]>
			{
				{ "image/jpeg", new[] { "jpg", "jpeg", "jpe" } },
				{ "image/pjpeg", new[] { "jpg", "jpeg" } },
				{ "image/png", new[] { "png" } },
				{ "image/gif", new[] { "gif" } },
				{ "image/bmp", new[] { "bmp" } },
				{ "image/x-ms-bmp", new[] { "bmp" } },
				{ "image/svg+xml", new[] { "svg", "svgz" } },
				{ "image/webp", new[] { "webp" } },
				{ "image/tiff", new[] { "tif", "tiff" } },
				{ "image/x-icon", new[] { "ico" } },
				{ "text/html", new[] { "html", "htm" } },
				{ "text/css", new[] { "css" } },
				{ "text/plain", new[] { "txt" } },
				{ "application/xhtml+xml", new[] { "xhtml", "html" } },
				{ "application/octet-stream", new[] { "dat", "bin" } }
			};
		}
	}
}

// Stand-in for TidyManaged, the .NET wrapper of the HTML Tidy library, written from the converter's
// calls. The work is handed to Debian's libtidy (libtidy.so.5deb1) through P/Invoke; options are set
// by their tidy names, text goes in and out as UTF-8, and tidy prints nothing to the console.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TidyManaged
{
	public enum AutoBool
	{
		No = 0,
		Yes = 1,
		Auto = 2
	}

	/// <summary>
	/// One document: the options are set first, CleanAndRepair parses and cleans it, Save returns
	/// the result.
	/// </summary>
	public class Document : IDisposable
	{
		private const string LIBTIDY = "libtidy.so.5deb1";
		private const int ENOMEM = 12;

		[DllImport(LIBTIDY)]
		private static extern IntPtr tidyCreate();
		[DllImport(LIBTIDY)]
		private static extern void tidyRelease(IntPtr tdoc);
		[DllImport(LIBTIDY)]
		private static extern bool tidyOptParseValue(IntPtr tdoc, byte[] optnam, byte[] val);
		[DllImport(LIBTIDY)]
		private static extern int tidyParseString(IntPtr tdoc, byte[] content);
		[DllImport(LIBTIDY)]
		private static extern int tidyCleanAndRepair(IntPtr tdoc);
		[DllImport(LIBTIDY)]
		private static extern int tidySaveString(IntPtr tdoc, byte[] buffer, ref uint buflen);

		private IntPtr m_Doc;
		private readonly string m_Html;

		public int WrapAt { get; set; }
		public bool OutputXhtml { get; set; }
		public bool QuoteMarks { get; set; }
		public bool OutputNumericEntities { get; set; }
		public bool PreserveEntities { get; set; }
		public AutoBool OutputBodyOnly { get; set; }

		private Document(string html)
		{
			m_Html = html;
			m_Doc = tidyCreate();
		}

		public static Document FromString(string html)
		{
			return new Document(html);
		}

		public void CleanAndRepair()
		{
			SetOption("char-encoding", "utf8");
			SetOption("quiet", "yes");
			SetOption("show-warnings", "no");
			SetOption("show-errors", "0");
			SetOption("force-output", "yes");
			SetOption("wrap", WrapAt.ToString());
			SetOption("output-xhtml", YesNo(OutputXhtml));
			SetOption("quote-marks", YesNo(QuoteMarks));
			SetOption("numeric-entities", YesNo(OutputNumericEntities));
			SetOption("preserve-entities", YesNo(PreserveEntities));
			SetOption("show-body-only", OutputBodyOnly.ToString().ToLowerInvariant());
			tidyParseString(m_Doc, Utf8(m_Html));
			tidyCleanAndRepair(m_Doc);
		}

		public string Save()
		{
			uint length = 1;
			byte[] buffer = new byte[length];
			if (tidySaveString(m_Doc, buffer, ref length) == -ENOMEM)
			{
				buffer = new byte[length];
				tidySaveString(m_Doc, buffer, ref length);
			}
			return Encoding.UTF8.GetString(buffer, 0, (int)Math.Min(length, (uint)buffer.Length));
		}

		public void Dispose()
		{
			if (m_Doc != IntPtr.Zero)
			{
				tidyRelease(m_Doc);
				m_Doc = IntPtr.Zero;
			}
		}

		private void SetOption(string name, string value)
		{
			tidyOptParseValue(m_Doc, Utf8(name), Utf8(value));
		}

		private static string YesNo(bool value)
		{
			return value ? "yes" : "no";
		}

		private static byte[] Utf8(string text)
		{
			return Encoding.UTF8.GetBytes((text ?? String.Empty) + "\0");
		}
	}
}

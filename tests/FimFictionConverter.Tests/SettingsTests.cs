/*
 * Checks FimFictionConverterSettings against an INI file in a new temp directory for each test.
 * Construction reads the file, fills missing or unparsable keys with defaults, drops the old
 * [Processing] section, and writes the file back when it changed anything. A complete file is read
 * as it is and left untouched. WriteSettings saves the current values for the next instance to
 * read.
 */
using System;
using System.IO;
using System.Linq;
using FimFictionConverter.Domain;
using Xunit;

namespace FimFictionConverter.Tests
{
	public class SettingsTests : IDisposable
	{
		/// <summary>
		/// A GUID-named directory keeps tests apart, and Dispose deletes it recursively.
		/// </summary>
		private readonly string m_Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ffc_settings_" + Guid.NewGuid().ToString("N"))).FullName;

		private string IniPath { get { return Path.Combine(m_Dir, "FimFictionConverter.ini"); } }

		public void Dispose()
		{
			Directory.Delete(m_Dir, true);
		}

		[Fact]
		public void MissingFileIsWrittenWithEveryDefault()
		{
			FimFictionConverterSettings settings = new FimFictionConverterSettings(IniPath);

			string ini = File.ReadAllText(IniPath);
			// Each default is written as one key=value line, so this count pins the number of
			// settings and changes whenever one is added or removed.
			Assert.Equal(34, ini.Split('\n').Count(l => l.Contains("=")));
			Assert.Contains("[Options]", ini);
			Assert.Contains("JpegQuality=30", ini);
			Assert.Contains("UseSmallCover=true", ini);
			Assert.Contains("BgFillColor=#FFFFFF", ini);
			Assert.Contains("UnprotectStoryVitals=false", ini);
			Assert.Contains("[Processing_v2]", ini);
			Assert.Contains("UrlDomain=fimfiction.net", ini);
			Assert.Contains("MatureCookieName=view_mature", ini);
			Assert.Equal("https://www.fimfiction.net/", settings.GetUrlBase());
		}

		[Fact]
		public void IncompleteOrUnparsableFileIsCompletedAndRewritten()
		{
			// JpegQuality and BgFillColor cannot be parsed and fall back to their defaults, while
			// the valid FixIndent=4 is kept. Missing keys such as AddCommentsLink and UrlScheme
			// are added.
			File.WriteAllText(IniPath, "[Options]\nJpegQuality=abc\nFixIndent=4\nBgFillColor=nonsense\n");

			FimFictionConverterSettings settings = new FimFictionConverterSettings(IniPath);

			Assert.Equal(30, settings.JpegQuality);
			Assert.Equal(4, settings.FixIndent);
			string ini = File.ReadAllText(IniPath);
			Assert.Contains("JpegQuality=30", ini);
			Assert.Contains("FixIndent=4", ini);
			Assert.Contains("BgFillColor=#FFFFFF", ini);
			Assert.Contains("AddCommentsLink=true", ini);
			Assert.Contains("UrlScheme=https", ini);
		}

		[Fact]
		public void CompleteFileIsReadAsItIsAndNotRewritten()
		{
			FimFictionConverterSettings settings = new FimFictionConverterSettings(IniPath);
			settings.UnprotectStoryVitals = true;
			settings.WriteSettings();
			// A non-default colour is edited straight into the text, to prove the value is read
			// from the file.
			File.WriteAllText(IniPath, File.ReadAllText(IniPath).Replace("BgFillColor=#FFFFFF", "BgFillColor=#ff8000"));
			DateTime written = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// The write time is fixed, so any rewrite by the constructor would change it.
			File.SetLastWriteTimeUtc(IniPath, written);

			FimFictionConverterSettings read = new FimFictionConverterSettings(IniPath);

			Assert.True(read.UnprotectStoryVitals);
			// The mask drops the alpha byte, leaving only the RGB value to compare.
			Assert.Equal(0xFF8000, read.BgFillColor.ToArgb() & 0xFFFFFF);
			Assert.Equal(written, File.GetLastWriteTimeUtc(IniPath));
		}

		[Fact]
		public void OldProcessingSectionIsDropped()
		{
			new FimFictionConverterSettings(IniPath);
			// The old section is appended to an otherwise complete file, and the next construction
			// must remove both the header and its value.
			File.AppendAllText(IniPath, "\n[Processing]\nUrlDomain=old.example\n");

			new FimFictionConverterSettings(IniPath);

			string ini = File.ReadAllText(IniPath);
			Assert.DoesNotContain("[Processing]", ini);
			Assert.DoesNotContain("old.example", ini);
		}

		[Fact]
		public void WrittenValuesReadBackAndEmptySubDomainStaysEmpty()
		{
			FimFictionConverterSettings settings = new FimFictionConverterSettings(IniPath);
			settings.UrlScheme = "http";
			// An empty subdomain must stay empty rather than revert to its default. GetUrlBase
			// then joins scheme and domain with no subdomain part.
			settings.UrlSubDomain = "";
			settings.UrlDomain = "127.0.0.1:8080";
			settings.JpegQuality = 55;
			settings.AddTOCDates = true;
			settings.BgFillColor = System.Drawing.Color.FromArgb(255, 0x12, 0x34, 0x56);
			settings.WriteSettings();

			FimFictionConverterSettings read = new FimFictionConverterSettings(IniPath);

			Assert.Equal("http://127.0.0.1:8080/", read.GetUrlBase());
			Assert.Equal("", read.UrlSubDomain);
			Assert.Equal(55, read.JpegQuality);
			Assert.True(read.AddTOCDates);
			Assert.Equal(0x123456, read.BgFillColor.ToArgb() & 0xFFFFFF);
		}
	}
}

/*
 * Checks the downloader's link parsing, its reading of category names from the API's JSON, its
 * chapter HTML cleanup and its word count, each against a table of cases. A nested subclass makes
 * the cleanup callable. Each test gets a fresh downloader bound to its own settings file in the
 * temp folder, which Dispose deletes again.
 */
using System;
using System.IO;
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;
using Xunit;

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// The rules that loading a story rests on: links, the API's category names, the HTML cleanup
	/// and the word count.
	/// </summary>
	public class DownloaderRulesTests : IDisposable
	{
		private class Cleaner : FimFicDownloader
		{
			public Cleaner(string settingsPath) : base(settingsPath, null, null) { }
			public string Clean(string html) { return CleanUpFimficHtml(html); }
		}

		/// <summary>
		/// xUnit builds a new instance for each test, and the "N" GUID adds 32 hex digits, so no
		/// two tests share a settings file.
		/// </summary>
		private readonly string m_Ini = Path.Combine(Path.GetTempPath(), "ffc_rules_" + Guid.NewGuid().ToString("N") + ".ini");
		private readonly Cleaner m_Downloader;

		public DownloaderRulesTests()
		{
			m_Downloader = new Cleaner(m_Ini);
		}

		public void Dispose()
		{
			File.Delete(m_Ini);
		}

		/// <summary>
		/// -1 means no id. A story link asked for as a chapter gives it, and so do another domain
		/// and a user page, while a link without scheme or www still parses.
		/// </summary>
		[Theory]
		[InlineData("https://www.fimfiction.net/story/1234/a-title", false, 1234)]
		[InlineData("fimfiction.net/story/55", false, 55)]
		[InlineData("http://www.fimfiction.net/chapter/777", true, 777)]
		[InlineData("https://www.fimfiction.net/story/1234/a-title", true, -1)]
		[InlineData("https://www.example.net/story/1234", false, -1)]
		[InlineData("https://www.fimfiction.net/user/1234", false, -1)]
		public void IdIsTakenFromStoryAndChapterLinksOfTheConfiguredDomain(string url, bool chapter, int id)
		{
			Assert.Equal(id, m_Downloader.GetIdFromUrl(url, chapter));
		}

		[Fact]
		public void CategoryNamesWithSpacesAreRead()
		{
			// Spaces around a colon are accepted. The list holds only the true entries, sorted,
			// though the input order is 2nd Person, Slice of Life, Dark; the false entry stays in
			// the dictionary.
			FimFictionResponse response = FimFictionResponse.GetResponse(
				"{\"story\":{\"id\":1,\"title\":\"A Title\",\"categories\":{\"2nd Person\":true,\"Slice of Life\" : true,\"Sci-Fi\":false,\"Dark\":true}}}");

			Assert.Equal(new[] { "2nd Person", "Dark", "Slice of Life" }, response.Story.GetCategoriesList());
			Assert.False(response.Story.Categories["Sci-Fi"]);
			Assert.Equal("A Title", response.Story.Title);
		}

		/// <summary>
		/// Three leading spaces make an indented paragraph, while one is only trimmed. An italic
		/// left open is closed and reopened in the next paragraph, and stray closing tags are
		/// dropped.
		/// </summary>
		[Theory]
		[InlineData(false, "Loose text", "<p>Loose text</p>")]
		[InlineData(false, "<p>   Three spaces in</p><p> One space in</p>", "<p class=\"indented\">Three spaces in</p>\n<p>One space in</p>")]
		[InlineData(false, "<p><center>Centered</center></p>", "<p style=\"text-align:center;\">Centered</p>")]
		[InlineData(true, "<p>\u201cHi,\u201d she said. \u2018Yes\u2019</p>", "<p>&quot;Hi,&quot; she said. &#039;Yes&#039;</p>")]
		[InlineData(false, "<p>\u201cHi\u201d</p>", "<p>\u201cHi\u201d</p>")]
		[InlineData(false, "<p><i>Open italic</p><p>next</p>", "<p><i>Open italic</i></p>\n<p><i>next</i></p>")]
		[InlineData(false, "<p>Text</p></b></u></i></span></center></blockquote></p>", "<p>Text</p>")]
		public void ChapterHtmlIsCleanedUp(bool standardQuotes, string html, string cleaned)
		{
			m_Downloader.Settings.UseStandardQuotes = standardQuotes;

			Assert.Equal(cleaned, m_Downloader.Clean(html));
		}

		/// <summary>
		/// Tags split words, so the last case counts One, two, three, four. 1,200 and 12:30 stay
		/// whole, giving 6, and both apostrophe forms keep a word whole.
		/// </summary>
		[Theory]
		[InlineData("<p>It cost 1,200 bits at 12:30.</p>", 6)]
		[InlineData("<p>Room A-1, twenty-one</p>", 4)]
		[InlineData("<p>Don\u2019t stop, it's fine</p>", 4)]
		[InlineData("<p>One<br />two</p><p>three<img src=\"x.png\" />four</p>", 4)]
		public void WordsAreCountedByTheNumberDashAndApostropheRules(string html, int words)
		{
			Assert.Equal(words, FimFicDownloader.CalculateWordCount(html));
		}
	}
}

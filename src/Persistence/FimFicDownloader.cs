/*
 * Downloads a story's metadata and chapter pages from the site over HTTP sessions, then turns the
 * page HTML into cleaned XHTML with word counts. LoadStoryFull drives the work: LoadStoryInfo
 * reads the story JSON and the story index page (tags, description, image source, character tags,
 * chapter dates), then RetrieveAllChaptersContent fetches each chapter through
 * RetrieveChapterContent, which hands the page to ProcessChapterPageContents and
 * CleanUpFimficHtml. The steps share m_StoryInfo and the m_AbortAll flag; the public entry points
 * clear the flag when they see it and give up their result. GetChapterFromUrl fetches one chapter
 * without touching m_StoryInfo. Progress and warnings go to two optional feedback providers, and
 * each is checked for null before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using FimFictionConverter.Domain;
using FimFictionConverter.Tools;
using syvarix.httpcommunication;
using TidyManaged;

namespace FimFictionConverter.Persistence
{

	public class FimFicDownloader
	{

		/// <summary>
		/// Progress captions passed to StartProgress for the story-info, chapter and word-count
		/// phases.
		/// </summary>
		protected const string PROG_STORYINFO = "Downloading story info";
		protected const string PROG_STORYCHAPTERS = "Downloading and processing story chapters";
		protected const string PROG_STORYWORDCOUNT = "Recalculating chapter word count";
		/// <summary>
		/// Both categories are added to every loaded story when Settings.AddMLPCategories is set.
		/// </summary>
		protected const string CAT_MLP = "My Little Pony";
		protected const string CAT_MLP_FIM = "My Little Pony: Friendship is Magic";
		/// <summary>
		/// Prefix for keys passed to Toolset.GetBetaTestData: "st"+id for story JSON,
		/// "st"+id+"desc" for the index page, and "ch"+id for a chapter page.
		/// </summary>
		protected const string TESTDATA_PREFIX = "zerofic_";

		/// <summary>
		/// Holds the story from the last successful LoadStoryFull; a failed or aborted load puts
		/// the previous value back.
		/// </summary>
		protected FimFictionStory m_StoryInfo;
		/// <summary>
		/// Set by AbortAll or by RetrieveChapterContent on a download error, and checked between
		/// steps. LoadStoryFull and GetChapterFromUrl clear it when they see it, so the next call
		/// starts fresh.
		/// </summary>
		protected bool m_AbortAll;
		/// <summary>
		/// True only while LoadStoryFull runs; the finally block resets it even when an exception
		/// escapes.
		/// </summary>
		public bool Working { get; set; }
		public FimFictionStory Story { get { return this.m_StoryInfo; } set { this.m_StoryInfo = value; } }
		public FimFictionConverterSettings Settings;
		protected FimFicDownloaderFeedbackProvider m_UIFeedbackProvider;
		protected Galvavel.Util.UI.ProgressBarFeedbackProvider m_FeedbackProvider;

		/// <summary>
		/// A null settingsPath falls back to Toolset.GetSettingsPath(). Either feedback provider
		/// may be null, and every use of them is guarded.
		/// </summary>
		public FimFicDownloader(string settingsPath, FimFicDownloaderFeedbackProvider uiFeedbackProvider, Galvavel.Util.UI.ProgressBarFeedbackProvider feedbackProvider)
		{
			this.m_UIFeedbackProvider = uiFeedbackProvider;
			this.m_FeedbackProvider = feedbackProvider;
			if (settingsPath == null)
				settingsPath = Toolset.GetSettingsPath();
			this.Settings = new FimFictionConverterSettings(settingsPath);
		}

		/// <summary>
		/// Returns -1 when no story has been loaded yet.
		/// </summary>
		public int GetStoryId()
		{
			if (this.m_StoryInfo == null)
				return -1;
			return this.m_StoryInfo.Id;
		}

		public HttpSession CreateSession()
		{
			return CreateSession(this.Settings);
		}

		/// <summary>
		/// The timeout setting is given in seconds and converted to milliseconds (30 becomes
		/// 30000). The configured cookie is added under the settings' URL scheme before the session
		/// is returned.
		/// </summary>
		public static HttpSession CreateSession(FimFictionConverterSettings settings)
		{
			HttpSession session = new HttpSession(new UTF8Encoding(false), FimFictionConverterSettings.PROGRAM_TITLE_FULL);
			session.TimeOut = settings.SessionTimeout * 1000;
			session.AddCookie(new Cookie(settings.MatureCookieName, settings.MatureCookieValue, "/", settings.MatureCookieDomain), settings.UrlScheme);
			return session;
		}

		/// <summary>
		/// Returns true only when the story info loaded and every chapter downloaded without an
		/// abort. On any false result m_StoryInfo is the story that was there before the call. A
		/// SerializationException rethrown by LoadStoryInfo leaves this method after Working is
		/// reset.
		/// </summary>
		public bool LoadStoryFull(int storyId)
		{
			try
			{
				this.Working = true;
				// IsTest takes the id by ref and may rewrite it before both loads use it.
				bool fromTestData = this.IsTest(ref storyId);
				FimFictionStory prevStory = this.m_StoryInfo;
				this.m_StoryInfo = this.LoadStoryInfo(storyId, fromTestData);
				// An abort during the story-info phase is consumed here so it does not cancel the
				// next load.
				if (this.m_AbortAll)
				{
					this.m_AbortAll = false;
					this.m_StoryInfo = prevStory;
					return false;
				}

				if (this.m_StoryInfo != null)
				{
					if (this.m_UIFeedbackProvider != null)
						this.m_UIFeedbackProvider.UpdateStoryInfo(this.m_StoryInfo.Clone(false));
					this.RetrieveAllChaptersContent(fromTestData);
					// Both title flags are switched off in Settings after each successful
					// story-info load, whatever their earlier value.
					this.Settings.AddTitleToCover = false;
					this.Settings.AddTitlesToChapters = false;
					if (this.m_FeedbackProvider != null)
						this.m_FeedbackProvider.FinishProgress();
				}
				else
				{
					this.m_StoryInfo = prevStory;
					return false;
				}

				// This catches aborts from the chapter phase, including the flag that
				// RetrieveChapterContent sets when a chapter download fails.
				if (this.m_AbortAll)
				{
					this.m_AbortAll = false;
					this.m_StoryInfo = prevStory;
					return false;
				}
				return true;
			}
			finally
			{
				this.Working = false;
			}
		}

		/// <summary>
		/// Returns false for every id and leaves storyId unchanged, so fromTestData is false on
		/// every path that calls it.
		/// </summary>
		protected bool IsTest(ref int storyId)
		{
			return false;
		}

		/// <summary>
		/// Runs in two progress steps: the JSON story structure, then the index page. Returns null
		/// on abort, on a failed request, on a site-reported error, on unparseable JSON or on a
		/// story with no chapters, and shows a warning for most of these cases.
		/// </summary>
		protected FimFictionStory LoadStoryInfo(int storyId, bool fromTestData)
		{
			if (this.m_AbortAll)
				return null;

			if (this.m_FeedbackProvider != null)
				this.m_FeedbackProvider.StartProgress(PROG_STORYINFO, 2, true, "Story structure");
			HttpSession session = null;
			string storyJson = null;
			// A null result from the test-data store falls through to the live request below.
			if (fromTestData)
				storyJson = Toolset.GetBetaTestData(TESTDATA_PREFIX + "st" + storyId);
			if (storyJson == null)
			{
				session = this.CreateSession();
				session.RequestUrl = this.Settings.GetUrlBase() + String.Format(this.Settings.UrlFetchFicInfoJson, storyId);
				session.SendGETrequest();
				storyJson = session.ResponseFromServer;
			}
			if (this.m_AbortAll)
				return null;
			if ((!fromTestData && session.ErrorOccurred) || String.IsNullOrEmpty(storyJson))
			{
				string err = (session.ErrorOccurred ? "\r\n" + session.ErrorMessage : String.Empty);
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.SetErrorStatus();
				if (this.m_UIFeedbackProvider != null)
					this.m_UIFeedbackProvider.ShowWarningMessage("Could not retrieve story information!" + err);
				return null;
			}
			FimFictionResponse response;
			try
			{
				// On a SerializationException the raw JSON is written to the app path plus
				// "_dump.txt" and the exception is rethrown, so the caller sees it.
				response = FimFictionResponse.GetResponse(storyJson);
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				File.WriteAllText(Toolset.GetAppPathName() + "_dump.txt", storyJson ?? "null");
				throw;
			}
			if (!String.IsNullOrEmpty(response.Error))
			{
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.SetErrorStatus();
				if (this.m_UIFeedbackProvider != null)
					this.m_UIFeedbackProvider.ShowWarningMessage(response.Error);
				return null;
			}
			FimFictionStory storyInfo = response.Story;
			if (storyInfo == null)
			{
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.SetErrorStatus();
				if (this.m_UIFeedbackProvider != null)
					this.m_UIFeedbackProvider.ShowWarningMessage("Could not parse story information!");
				return null;
			}
			if (storyInfo.Chapters == null || storyInfo.Chapters.Length == 0)
			{
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.SetErrorStatus();
				if (this.m_UIFeedbackProvider != null)
					this.m_UIFeedbackProvider.ShowWarningMessage("Cannot handle stories with 0 chapters!");
				return null;
			}
			// The rating text goes in first as an enabled category; AddMatchesToTags later skips
			// tags equal to it, ignoring case.
			storyInfo.Categories.Add(storyInfo.ContentRatingText, true);
			if (this.Settings.AddMLPCategories)
			{
				storyInfo.Categories.Add(CAT_MLP, true);
				storyInfo.Categories.Add(CAT_MLP_FIM, true);
			}

			/* Cover URLs may be given without scheme. This adds it. */
			storyInfo.Image = (storyInfo.Image ?? String.Empty);
			if (storyInfo.Image.StartsWith("//"))
				storyInfo.Image = this.Settings.GetProtocol() + storyInfo.Image.TrimStart('/');
			storyInfo.FullImage = (storyInfo.FullImage ?? String.Empty);
			if (storyInfo.FullImage.StartsWith("//"))
				storyInfo.FullImage = this.Settings.GetProtocol() + storyInfo.FullImage.TrimStart('/');

			if (this.m_AbortAll)
				return null;

			if (this.m_FeedbackProvider != null)
				this.m_FeedbackProvider.IncrementProgress("Story description, tags, dates");
			/* Story description, tags, dates */
			if (!fromTestData)
			{
				// Reuses the session from the JSON request, so the same cookie and timeout apply
				// to the index page.
				session.RequestUrl = this.Settings.GetUrlBase() + String.Format(this.Settings.UrlFetchFicIndexHtml, storyId);
				session.SendGETrequest();
			}
			if (this.m_AbortAll)
				return null;
			string ficDescPage;
			if (!fromTestData)
				ficDescPage = session.ResponseFromServer;
			else
				ficDescPage = Toolset.GetBetaTestData(TESTDATA_PREFIX + "st" + storyId + "desc");
			if (!fromTestData && session.ErrorOccurred)
			{
				string err = session.ErrorOccurred ? "\r\n" + session.ErrorMessage : String.Empty;
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.SetErrorStatus();
				if (this.m_UIFeedbackProvider != null)
					this.m_UIFeedbackProvider.ShowWarningMessage("Error fetching story description!" + err);
				return null;
			}
			// Group 1 of this pattern is the tag area and group 2 is the description HTML. If it
			// does not match, tags and description are left as they were.
			Regex regexStoryDescr = new Regex(FimFictionConverterSettings.REGEX_HTML_FIC_DESCR, RegexOptions.Singleline);
			Match matchStoryDescr = regexStoryDescr.Match(ficDescPage);
			if (matchStoryDescr.Success)
			{
				string tagsDescrHtml = matchStoryDescr.Groups[1].Value;
				// Tag links are anchors whose href starts with "/stories?tags[]=". The link text
				// becomes the category name.
				Regex regexStoryTags = new Regex("<a href=\"/stories\\?tags\\[\\]=[^>]*>(.*?)</a>");
				MatchCollection matchesStoryTags = regexStoryTags.Matches(tagsDescrHtml);
				this.AddMatchesToTags(matchesStoryTags, storyInfo, 1);
				storyInfo.HtmlDescription = CleanUpFimficHtml(matchStoryDescr.Groups[2].Value);
			}

			// The picture source is kept only when it contains "://", so relative or bare values
			// are ignored.
			Regex regexImgSource = new Regex(FimFictionConverterSettings.REGEX_HTML_PIC_SOURCE, RegexOptions.Singleline);
			Match matchImgSource = regexImgSource.Match(ficDescPage);
			if (matchImgSource.Success)
			{
				string imgSource = matchImgSource.Groups[1].Value;
				if (imgSource.Contains(Uri.SchemeDelimiter))
					storyInfo.ImageSource = imgSource;
			}

			/* Character tags are removed in per-chapter pages. Also, some are visible in this page. */
			if (Settings.AddCharacterTags)
			{
				// Only the section between the extra_story_data div and the story_comments div is
				// searched for character icons.
				Regex regexCharacter = new Regex("<div class=\"extra_story_data\">(.*?)<div id=\"story_comments\"", RegexOptions.Singleline);
				Match matchExtraDat = regexCharacter.Match(ficDescPage);
				if (matchExtraDat.Success)
				{
					string extraDat = matchExtraDat.Groups[1].Value;
					// Matches an anchor with a title attribute that wraps a single img with class
					// character_icon. The title text becomes the tag.
					Regex regexCharIcon = new Regex("<a\\b[^>]*?\\btitle=\"([^\"]+)\"[^>]*?>\\s*<img\\b[^<>]*\\bclass=\"character_icon\"[^<>]*>\\s*</a>");
					MatchCollection matchCharIcons = regexCharIcon.Matches(extraDat);
					this.AddMatchesToTags(matchCharIcons, storyInfo, 1);
				}
			}

			// Runs after the chapters are known from the JSON, because dates are assigned by
			// matching chapter ids.
			this.GetChapterDates(storyInfo, ficDescPage);

			if (this.m_FeedbackProvider != null)
				this.m_FeedbackProvider.FinishProgress();
			return storyInfo;
		}

		/// <summary>
		/// Each chapter container gives a date such as "3rd Jan 2012" and a download link carrying
		/// the chapter id. The ordinal suffix is dropped, so "3 Jan 2012" is parsed with "d MMM
		/// yyyy" in the invariant culture. Ids that match no chapter are ignored. A day or month
		/// that does not parse makes ParseExact throw a FormatException.
		/// </summary>
		protected void GetChapterDates(FimFictionStory storyInfo, string ficDescPage)
		{
			Regex datesRegex = new Regex
			(
				"<div class=\"chapter_container[^\"]+\">.*?<span class=\"date\"><b>&#xb7;<\\/b>\\s*(\\d+)(?:th|st|nd|rd)? ([a-zA-Z]{3}) (\\d+)\\s*<\\/span>.*?<div class=\"download_container\">.*?<div><a href=\"\\/download_chapter\\.php\\?chapter=(\\d+)\"",
				RegexOptions.Singleline
			);
			MatchCollection datesMatches = datesRegex.Matches(ficDescPage);
			foreach (Match dateMatch in datesMatches)
			{
				string chapDate = dateMatch.Groups[1].Value + " " + dateMatch.Groups[2].Value + " " + dateMatch.Groups[3].Value;
				DateTime publishDate = DateTime.ParseExact(chapDate, "d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
				int chapId = Convert.ToInt32(dateMatch.Groups[4].Value);
				foreach (FimFictionStoryChapter chapter in storyInfo.Chapters)
				{
					if (chapter.Id == chapId)
					{
						chapter.DatePublished = publishDate;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Matches are compared ignoring case against enabled categories and against each other,
		/// and the first spelling wins. With "Comedy" enabled, the matches "comedy", "Drama" and
		/// "drama" add only "Drama".
		/// </summary>
		protected void AddMatchesToTags(MatchCollection tagMatches, FimFictionStory storyInfo, int group)
		{
			// Only enabled categories block a tag; a disabled category of the same name does not, and
			// is enabled by it.
			List<String> existingFilteredTags = new List<string>();
			foreach (KeyValuePair<string, Boolean> cat in storyInfo.Categories)
			{
				if (cat.Value)
					existingFilteredTags.Add(cat.Key);
			}
			List<String> newFilteredTags = new List<string>();
			foreach (Match tagMatch in tagMatches)
			{
				string tag = tagMatch.Groups[group].Value;
				if (!existingFilteredTags.Contains(tag, StringComparer.OrdinalIgnoreCase) && !newFilteredTags.Contains(tag, StringComparer.OrdinalIgnoreCase))
					newFilteredTags.Add(tag);
			}
			foreach (string filteredTag in newFilteredTags)
			{
				storyInfo.Categories[filteredTag] = true;
			}
		}

		/// <summary>
		/// Uses one session for all chapters. On abort it returns at once, with the chapter
		/// progress unfinished and the story total not recomputed. Otherwise the story word count
		/// is the sum of the per-chapter counts worked out in the loop.
		/// </summary>
		protected void RetrieveAllChaptersContent(bool fromTestData)
		{
			if (this.m_StoryInfo == null)
				return;
			if (this.m_AbortAll)
				return;

			HttpSession session = this.CreateSession();
			int total = this.m_StoryInfo.Chapters.Length;
			if (this.m_FeedbackProvider != null)
				this.m_FeedbackProvider.StartProgress(PROG_STORYCHAPTERS, total, true);

			foreach (FimFictionStoryChapter chapter in this.m_StoryInfo.Chapters)
			{
				if (this.m_AbortAll)
					return;
				// No password is sent, and titles are not taken from the page because the JSON
				// already supplied them.
				this.RetrieveChapterContent(session, chapter, null, false, fromTestData);
				if (this.m_AbortAll)
					return;
				CalculateChapterWordCount(chapter, Settings.AddNotesToWords);
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.IncrementProgress();
			}
			if (this.m_FeedbackProvider != null)
				this.m_FeedbackProvider.FinishProgress();
			{
				/* Story word count */
				int storyWords = 0;
				foreach (FimFictionStoryChapter chapter in m_StoryInfo.Chapters)
					storyWords += chapter.CalculatedWords;
				m_StoryInfo.CalculatedWords = storyWords;
			}
		}

		/// <summary>
		/// Accepts a plain chapter id, a chapter URL, a "story/chapter" pair such as "1234/3", or a
		/// story URL with an optional chapter number. Chapter numbers are 1-based, so "1234/3"
		/// selects storyChapters[2] of story 1234. Returns null when no story or chapter can be
		/// resolved or fetched.
		/// </summary>
		public FimFictionStoryChapter GetChapterFromUrl(string url, string password)
		{
			int chapterId;
			// A purely numeric input is used directly as the chapter id, with no story lookup.
			if (!Int32.TryParse(url, out chapterId))
				chapterId = this.GetIdFromUrl(url, true);
			FimFictionStoryChapter chapter = null;
			bool fromTestData = false;
			int chapterNumber = 1;
			HttpSession session = null;
			if (chapterId == -1)
			{
				int storyId = -1;
				// Only an input that splits into exactly two parts is read as "story/chapter". A
				// full URL also contains digit/digit, but it has more parts and falls through to
				// URL parsing.
				if (Regex.IsMatch(url, "\\d/\\d"))
				{
					string[] split = url.Split('/');
					if (split.Length == 2)
					{
						Int32.TryParse(split[0], out storyId);
						Int32.TryParse(split[1], out chapterNumber);
					}
				}
				// Try to find story ID
				if (storyId == -1)
				{
					storyId = this.GetIdFromUrl(url, false);
					if (storyId == -1)
						return null;
					/* Get chapter number from URL (optional) */
					Regex regexChapNum = new Regex("/" + storyId + "/(\\d+)(/.*?)?");
					Match matchChapNum = regexChapNum.Match(url);
					if (matchChapNum.Success)
						Int32.TryParse(matchChapNum.Groups[1].Value, out chapterNumber);
				}
				fromTestData = this.IsTest(ref storyId);
				string storyJson = null;
				if (fromTestData)
					storyJson = Toolset.GetBetaTestData(TESTDATA_PREFIX + "st" + storyId);
				if (storyJson == null)
				{
					session = this.CreateSession();
					session.RequestUrl = this.Settings.GetUrlBase() + String.Format(this.Settings.UrlFetchFicInfoJson, storyId);
					session.SendGETrequest();
					storyJson = session.ResponseFromServer;
				}
				if (String.IsNullOrEmpty(storyJson) || session.ErrorOccurred)
				{
					string err = session.ErrorOccurred ? "\r\n" + session.ErrorMessage : String.Empty;
					if (this.m_FeedbackProvider != null)
						this.m_FeedbackProvider.SetErrorStatus();
					if (this.m_UIFeedbackProvider != null)
						this.m_UIFeedbackProvider.ShowWarningMessage("Could not retrieve story information!" + err);
					return null;
				}
				FimFictionResponse response;
				try
				{
					response = FimFictionResponse.GetResponse(storyJson);
				}
				catch (System.Runtime.Serialization.SerializationException)
				{
					// Unlike LoadStoryInfo, unparseable JSON here just returns null, with no dump
					// file and no warning.
					return null;
				}
				if (response == null)
					return null;
				if (!String.IsNullOrEmpty(response.Error))
				{
					if (this.m_FeedbackProvider != null)
						this.m_FeedbackProvider.SetErrorStatus();
					if (this.m_UIFeedbackProvider != null)
						this.m_UIFeedbackProvider.ShowWarningMessage(response.Error);
					return null;
				}
				if (response.Story == null || response.Story.Chapters == null)
					return null;
				FimFictionStoryChapter[] storyChapters = response.Story.Chapters;
				// Numbers of zero or below are treated as chapter 1. A number past the chapter
				// count returns null.
				if (chapterNumber <= 0)
					chapterNumber = 1;
				if (storyChapters.Length >= chapterNumber)
					chapter = storyChapters[chapterNumber - 1];
				else
					return null;
			}
			// Reached only when the chapter id came straight from the input. The title is left
			// null so RetrieveChapterContent reads it from the page.
			if (chapter == null)
			{
				/* No good... can't retrieve according to number without story ID. */
				chapter = new FimFictionStoryChapter();
				chapter.Id = chapterId;
				chapter.Title = null;
			}
			// session may still be null here; RetrieveChapterContent then creates its own.
			this.RetrieveChapterContent(session, chapter, password, chapter.Title == null, fromTestData);
			if (this.m_AbortAll)
			{
				this.m_AbortAll = false;
				return null;
			}
			CalculateChapterWordCount(chapter, Settings.AddNotesToWords);
			return chapter;
		}

		/// <summary>
		/// With a password the request becomes a form POST with id, password and submit fields;
		/// otherwise it is a plain GET. The referrer is the chapter URL itself. An empty response
		/// or a session error shows a warning and sets m_AbortAll, which stops the chapter loop and
		/// makes the public callers return false or null.
		/// </summary>
		protected void RetrieveChapterContent(HttpSession session, FimFictionStoryChapter chapter, String password, bool extractTitle, bool fromTestData)
		{
			string chapterJson = null;
			if (fromTestData)
				chapterJson = Toolset.GetBetaTestData(TESTDATA_PREFIX + "ch" + chapter.Id);
			if (chapterJson == null)
			{
				if (session == null)
					session = this.CreateSession();
				string refUrl = this.Settings.GetUrlBase() + String.Format(this.Settings.UrlFetchFicChapterPage, chapter.Id);
				session.RequestUrl = refUrl;
				session.ReferrerUrl = refUrl;
				if (!String.IsNullOrEmpty(password))
				{
					session.AddNameValuePair("id", "password_form");
					session.AddNameValuePair("password", password);
					session.AddNameValuePair("submit", "OK");
					session.sendPOSTrequestFromForm();
				}
				else
					session.SendGETrequest();
				chapterJson = session.ResponseFromServer;
			}
			if (this.m_AbortAll)
				return;
			if (String.IsNullOrEmpty(chapterJson) || session.ErrorOccurred)
			{
				string err = session.ErrorOccurred ? "\r\n" + session.ErrorMessage : String.Empty;
				if (this.m_FeedbackProvider != null)
					this.m_FeedbackProvider.SetErrorStatus();
				if (this.m_UIFeedbackProvider != null)
					this.m_UIFeedbackProvider.ShowWarningMessage("Error downloading chapter!" + err);
				this.m_AbortAll = true;
				return;
			}
			this.ProcessChapterPageContents(chapterJson, chapter, extractTitle);
		}

		/// <summary>
		/// The title is read only when extractTitle is set. Contents and author's notes each come
		/// from group 1 of their configured pattern and fall back to empty when the pattern does
		/// not match.
		/// </summary>
		protected void ProcessChapterPageContents(String pageContent, FimFictionStoryChapter chapter, bool extractTitle)
		{
			if (extractTitle)
			{
				Regex regexChapterTitle = new Regex(FimFictionConverterSettings.REGEX_HTML_CHAPTER_TITLE);
				Match matchChapterTitle = regexChapterTitle.Match(pageContent);
				if (matchChapterTitle.Success)
					chapter.Title = matchChapterTitle.Groups[1].Value;
			}

			Regex regexChapterContent = new Regex(FimFictionConverterSettings.REGEX_HTML_CHAPTER_CONTENT, RegexOptions.Singleline);
			Match matchChapterContent = regexChapterContent.Match(pageContent);
			// Stays -1 when no content is found, so the notes can never count as being on top.
			int contentIndex = -1;
			if (matchChapterContent.Success)
			{
				Group group = matchChapterContent.Groups[1];
				chapter.ChapterContents = this.CleanUpFimficHtml(group.Value);
				contentIndex = group.Index;
			}
			else
				chapter.ChapterContents = String.Empty;

			Regex regexNotes = new Regex(FimFictionConverterSettings.REGEX_HTML_CHAPTER_AUTHNOTE, RegexOptions.Singleline);
			Match matchNotes = regexNotes.Match(pageContent);
			if (matchNotes.Success)
			{
				Group group = matchNotes.Groups[1];
				chapter.AuthorsNotes = this.CleanUpFimficHtml(group.Value);
				int anIndex = group.Index;
				// Notes count as on top when they appear earlier in the page than the contents;
				// notes at index 500 with contents at 1200 give true.
				chapter.AuthorsNotesOnTop = (anIndex < contentIndex);
			}
			else
			{
				chapter.AuthorsNotes = String.Empty;
				chapter.AuthorsNotesOnTop = false;
			}
			/* Retrieve dates from pre-2013 chapters */
			if (chapter.DatePublished.Year < 2013)
			{
				// Reads the first comment's data-time value, used as seconds since the Unix epoch.
				Regex regexPosted = new Regex("<a href=\"#comment/\\d+\"><span title=\"[^\"]+\"><span class=\"time_offset\" data-time=\"(\\d+)\">");
				Match matchPosted = regexPosted.Match(pageContent);
				if (matchPosted.Success)
				{
					// For example 1325376000 seconds gives midnight on 1 January 2012.
					DateTime chapterDate = new DateTime(1970, 1, 1).AddSeconds(Convert.ToInt64(matchPosted.Groups[1].Value));
					// The date is only moved earlier, or filled in when unset; DateTime.MinValue
					// has year 1, so undated chapters always reach this check.
					if (chapterDate < chapter.DatePublished || chapter.DatePublished == DateTime.MinValue)
						chapter.DatePublished = chapterDate;
				}
			}
		}

		/// <summary>
		/// An ordered text pipeline whose steps depend on one another. Empty-tag removal follows
		/// the nesting fixes that create empty tags, and the quotes decoded below are encoded again
		/// as entities in text by FixBleedingHtmlTags. The result has one paragraph per line and
		/// goes through Tidy as XHTML.
		/// </summary>
		protected string CleanUpFimficHtml(string html)
		{
			/* Remove new lines themselves */
			string outputHtml = Regex.Replace(html, "[\r\n]", String.Empty);
			/* Remove double paragraph closures at end. These are for end tags NOT followed by a paragraph. */
			outputHtml = Regex.Replace(outputHtml, "(</[a-z]+>)*</p>$", "</p>");
			/* Replace the HTML breaks (turned paragraphs too) that were added by the site in stories with microformatting, so the microformatting can be correctly restored later. */
			outputHtml = Regex.Replace(outputHtml, "\\s*<hr>\\s*", "<hr />");
			/* Some code screwup by Fimfiction seems to cause this combination if two paragraphs have surrounding tags: the first one ends up INSIDE the last tag. No idea why, but it seems easily fixable. */
			outputHtml = Regex.Replace(outputHtml, "</p></p>((<br />)+)<p><p([^>]+)>", "</p><p>$1</p><p$3>");
			// "</p><br /><br /><p class=x>" becomes "</p><p><br /><br /></p><p class=x>". [^>]+
			// needs at least one character, so only a following paragraph with attributes matches.
			outputHtml = Regex.Replace(outputHtml, "</p>((<br />)+)<p([^>]+)>", "</p><p>$1</p><p$3>");
			/* Remove nbsp - it's garbage */
			outputHtml = outputHtml.Replace('\u00a0', ' ');
			outputHtml = outputHtml.Replace("&nbsp;", " ");
			outputHtml = outputHtml.Trim();
			/*  Make sure the chapter starts and ends with one surrounding paragraph */
			int indexFirstP = outputHtml.IndexOf("<p", StringComparison.Ordinal);
			// If the HTML does not start with a paragraph, there are three cases. With no closing
			// </p> at the end, everything is wrapped. With a closing </p> but no <p, a <p> is
			// prepended. Otherwise only the leading text is wrapped, so "Hello<p>World</p>"
			// becomes "<p>Hello</p><p>World</p>".
			if (indexFirstP != 0)
			{
				if (!outputHtml.EndsWith("</p>"))
					outputHtml = "<p>" + outputHtml + "</p>";
				else if (indexFirstP == -1)
					outputHtml = "<p>" + outputHtml;
				else
					outputHtml = "<p>" + outputHtml.Substring(0, indexFirstP) + "</p>" + outputHtml.Substring(indexFirstP);
			}
			  /* Remove whitespace at the end of paragraphs. */
			{
				// Whitespace before a paragraph end is dropped even across non-img tags. The loop
				// is needed because one pass can leave more: "a </i> </p>" becomes "a </i></p>"
				// and then "a</i></p>".
				const string removeEmptyPStart = "\\s+((<(?!img )[^>]+>)*)<\\/p>";
				while (Regex.IsMatch(outputHtml, removeEmptyPStart))
					outputHtml = Regex.Replace(outputHtml, removeEmptyPStart, "$1</p>");
			}

			outputHtml = outputHtml.Replace("&quot;", "\"");
			outputHtml = outputHtml.Replace("&#039;", "'");
			/* Fix up relative internal links, so they point to the right place. */
			outputHtml = FixLocalLinks(outputHtml, Settings.UrlScheme, Settings.UrlSubDomain, Settings.UrlDomain, Settings.UrlPath);
			/* Fix external image urls that are relative to the browser's location bar */
			outputHtml = outputHtml.Replace(" src=\"//", " src=\"" + Settings.GetProtocol());

			/* Strip separator signs out of indents */
			outputHtml = Regex.Replace(outputHtml, "<p[^>]*>\\s*<hr\\s*\\/?>\\s*</p>", "<hr />");
			// A rule at the start of a paragraph is moved before it; the next line moves a rule at
			// the end to after the paragraph.
			outputHtml = Regex.Replace(outputHtml, "(<p[^>]*>)\\s*<hr\\s*\\/?>", "<hr />$1");
			outputHtml = Regex.Replace(outputHtml, "<hr\\s*\\/?>\\s*<\\/p>", "</p><hr />");

			/* Move blockquotes out of paragraphs */
			outputHtml = Regex.Replace(outputHtml, "<p\\b([^<>]*)><blockquote\\b([^<>]*)>(.*?)</blockquote></p>", "<blockquote$2><p$1>$3</p></blockquote>");

			/* Fix youtube video objects */
			string youtubeFind = "<div class=\"youtube_container\"><iframe\\b[^\\\"]*\\bsrc=\"https?://(?:www\\.)?youtube\\.com/embed/([^?\"]+)\"[^>]*></iframe><span class=\"link\"><a href=\"([^\"]*)\">Youtube Video</a></div>";
			// The embed's video id ($1) goes into a thumbnail image URL, and the original link
			// ($2) is shown as its own link text.
			string youtubeReplace = "<img src=\"http://img.youtube.com/vi/$1/hqdefault.jpg\" /><br /><a href=\"$2\">$2</a>";
			outputHtml = Regex.Replace(outputHtml, youtubeFind, youtubeReplace);

			/* Fix up quote tags */
			outputHtml = FixBleedingHtmlTags(outputHtml, this.Settings.UseStandardQuotes);
			/* Clean up illegal inner tags. */
			outputHtml = FixIllegalDoubleNestedTags(outputHtml, "u");
			outputHtml = FixIllegalDoubleNestedTags(outputHtml, "i");
			outputHtml = FixIllegalDoubleNestedTags(outputHtml, "b");

			/* Remove empty tags (most commonly created by the previous one and FixCenterTags) */
			Regex regexRemoveEmptyTags = new Regex("<([a-oq-z][a-z]*)( [^>]*)?><\\/\\1>");
			// The first-letter class a-o/q-z excludes p, so empty paragraphs survive for the <br
			// /> replacement below. The loop peels nested empties: "<b><i></i></b>" becomes
			// "<b></b>" and then nothing.
			while (regexRemoveEmptyTags.IsMatch(outputHtml))
				outputHtml = regexRemoveEmptyTags.Replace(outputHtml, String.Empty);
			/* FixBleedingHtmlTags can create things like </i><i>, that were not caught by the empty tags removal. */
			Regex regexRemoveRemainingEmptyTags = new Regex("</([ibu])><\\1>");
			while (regexRemoveRemainingEmptyTags.IsMatch(outputHtml))
				outputHtml = regexRemoveRemainingEmptyTags.Replace(outputHtml, String.Empty);

			/* Remove the illegal center tag, since KRTB does not allow it. Fimfic still serves those though, the sods. */
			outputHtml = this.FixCenterTags(outputHtml);

			/* Fix indents (remove those now sitting inside your paragraph) */
			if (this.Settings.FixIndent > 0)
			{
				// With FixIndent 2, "<p><i>   Text" becomes "<p class=\"indented\"><i>Text", since
				// the whitespace after any opening tags must be at least FixIndent long.
				outputHtml = Regex.Replace(outputHtml, "<p>((<[^/>][^>]*>)*)\\s{" + this.Settings.FixIndent + "}\\s*", "<p class=\"indented\">$1");
				// Adds "indented" to a paragraph that already has a class. The lookahead rejects a
				// class value containing "indented" anywhere, so it is never added twice.
				outputHtml = Regex.Replace(outputHtml, "<p class=\"(((?!indented)[^>])*)\">((<[^/>][^>]*>)*)\\s{" + this.Settings.FixIndent + "}\\s*", "<p class=\"indented $1\">$3");
				// Strips any remaining leading whitespace, after opening tags, from every
				// paragraph.
				outputHtml = Regex.Replace(outputHtml, "<p([^>]*)>((<[^>]+>)*)\\s+", "<p$1>$2");
			}

			/* Move spaces outside tags, where possible. */
			outputHtml = Regex.Replace(outputHtml, "(\\s*)((<[a-oq-z][^>]*>)*)(\\s+)", "$1$4$2");
			// Moves whitespace after closing non-paragraph tags, so "word </i>" becomes "word</i>
			// ".
			outputHtml = Regex.Replace(outputHtml, "(\\s+)((</[a-oq-z][^>]*>)*)(\\s*)", "$2$1$4");
			/* remove double spaces between the tags and e-readers will show them as a single space.  */
			if (this.Settings.FixDoubleSpacing)
				outputHtml = Regex.Replace(outputHtml, "\\s\\s+", " ");

			/* Replace possibly confusing <u> tags by more exactly description <span> tags. */
			outputHtml = Regex.Replace(outputHtml, "<u>(.+?)</u>", "<span class=\"u\">$1</span>");

			/* Replace empty paragraphs with double <br /> tag.
			 * Now needs to happen after removal because otherwise the resulting breaks also get removed where they shouldn't be. */
			outputHtml = Regex.Replace(outputHtml, "<p([^>]*)>\\s*</p>", "<p$1><br /></p>", RegexOptions.Singleline);
			// Drops trailing paragraphs that hold only a single <br />; the next line does the
			// same just before a final </blockquote>.
			outputHtml = Regex.Replace(outputHtml, "(\\s*<p[^>]*>\\s*(\\s*<br />\\s*)\\s*</p>\\s*)+$", String.Empty, RegexOptions.Singleline);
			outputHtml = Regex.Replace(outputHtml, "(\\s*<p[^>]*>\\s*(\\s*<br />\\s*)\\s*</p>\\s*)+</blockquote>$", "</blockquote>");

			/* Ensure paragraphs are separated by newlines (should make debugging easier later) and split up overlong separator bits into their own single ones. */
			outputHtml = Regex.Replace(outputHtml, "</p>\\s*<p([^>]*)>", "</p>\r\n<p$1>", RegexOptions.Singleline);
			// Puts every horizontal rule on its own line, whatever whitespace surrounded it.
			outputHtml = Regex.Replace(outputHtml, "\\s*<hr />\\s*", "\r\n<hr />\r\n", RegexOptions.Singleline);
			outputHtml = Regex.Replace(outputHtml, "</blockquote>\\s*<p([^>]*)>", "</blockquote>\r\n<p$1>", RegexOptions.Singleline);
			/* General HTML tidy. */
			outputHtml = this.TidyHtmlCleanup(outputHtml);
			/* Make sure it's clean and store it */
			outputHtml = outputHtml.Trim(new Char[] { '\t', ' ', '\r', '\n' });
			return outputHtml;
		}

		/* Performs general HTML cleanup. Also makes sure the output is XHTML, so the insides of the ePub will not use HTML quote tags. */
		private string TidyHtmlCleanup(string html)
		{
			string outputHtml;
			// WrapAt 0 turns off line wrapping, OutputBodyOnly drops the html/head wrapper Tidy
			// would add, and QuoteMarks with PreserveEntities keep the &quot; and &#039; entities
			// that FixBleedingHtmlTags wrote.
			using (Document doc = Document.FromString(html))
			{
				doc.WrapAt = 0;
				doc.OutputXhtml = true;
				doc.QuoteMarks = true;
				doc.OutputNumericEntities = false;
				doc.PreserveEntities = true;
				doc.OutputBodyOnly = AutoBool.Yes;
				doc.CleanAndRepair();
				outputHtml = doc.Save();
			}
			return outputHtml;
		}

		/* Takes any local link that's relative to the current one, and rebuilds them in absolute terms. */
		protected string FixLocalLinks(string input, string baseScheme, string baseSubDomain, string baseDomain, string basePath)
		{
			// Each anchor with a non-empty href is rebuilt as a bare <a href> with the new URL.
			// "//host/x" gets the base scheme; "/x" and "/" are based on the site URL; absolute
			// URLs whose host ends with the base domain get the base scheme; other absolute URLs
			// stay as they are; anything else is appended to the base URL after a slash.
			string baseUrl = HttpSession.BuildUrl(baseScheme, baseSubDomain, baseDomain, basePath, false);
			string baseUrlNoSub = baseDomain;
			// Null or empty input is returned unchanged.
			if (String.IsNullOrEmpty(input))
				return input;
			StringBuilder output = new StringBuilder();
			int startIndex = 0;
			Regex regexLinkTag = new Regex("<a\\s+([^>]*)>", RegexOptions.IgnoreCase);
			for (Match match = regexLinkTag.Match(input); match.Success; match = match.NextMatch())
			{
				string startTag = match.Groups[1].Value;
				Match matchUrl = Regex.Match(startTag, "href=\"([^\"]*?)\"");
				if (matchUrl.Success)
				{
					// Text between the previous rewritten anchor and this one is copied. Anchors
					// that are skipped stay inside that pending text.
					output.Append(input.Substring(startIndex, match.Index - startIndex));
					startIndex = match.Index + match.Length;

					string url = matchUrl.Groups[1].Value;
					if (url.Length > 0)
					{
						string newUrl;
						if (url[0] == '/')
						{
							if (url.Length > 1)
							{
								if (url[1] == '/') /* schemeless URL */
									newUrl = baseScheme + Uri.SchemeDelimiter + url.TrimStart('/');
								else /* Local domain root */
									newUrl = baseUrl + url;
							}
							else
								/* Local root */
								newUrl = baseUrl;
						}
						else if (url.Contains(Uri.SchemeDelimiter))
						{
							// A malformed absolute URL makes the Uri constructor throw, and the
							// exception propagates out of the whole cleanup.
							Uri linkUrl = new Uri(url);
							/* Fully qualified url; change scheme and subdomain if local. */
							if (linkUrl.Host.EndsWith(baseUrlNoSub))
								newUrl = baseScheme + linkUrl.AbsoluteUri.Substring(linkUrl.AbsoluteUri.IndexOf(Uri.SchemeDelimiter, StringComparison.Ordinal));
							else
								newUrl = url;

						}
						else /* relative url */
							newUrl = baseUrl + '/' + url;
						// Only the href is kept when rebuilding a local link; the tag's other
						// attributes are dropped. Anchors without an href, or with an empty one,
						// are left untouched in the output.
						output.Append("<a href=\"").Append(newUrl).Append("\">");
					}
					else
						output.Append(match.Value);
				}
			}
			// Copies everything after the last rewritten anchor, or the whole input when none was
			// rewritten.
			output.Append(input.Substring(startIndex));
			return output.ToString();
		}

		/* FimFiction's HTML output makes unnecessary use of the disallowed <center> tag. This function gets rid of that. */
		protected string FixCenterTags(string html)
		{
			// Empty center pairs and closing/opening pairs are removed first, so that adjacent
			// centered runs merge before paragraphs are moved out.
			string c = html;
			/* Remove encapsulated empty center tags */
			c = Regex.Replace(c, "<center></center>", String.Empty);
			/* Remove splitting closure / opening tag pairs (only for non-empty ones) */
			c = Regex.Replace(c, "</center>\\s*<center>", String.Empty);
			c = this.FixIllegalDoubleNestedTags(c, "center");
			/* Make sure centered paragraphs are separated from the surrounding tags */
			c = Regex.Replace(c, "<p([^>]*)>(\\s*(<\\/?[a-oq-z][a-z]*(\\s\\s*[^>]*)?>)*?\\s*)<center>(.*?)<\\/center>(\\s*(<\\/?[a-oq-z][a-z]*(\\s\\s*[^>]*)?>)*?\\s*)<\\/p>", "<center><p$1>$2$5$6</p></center>");
			/* Turn paragraphs inside center tags into centered paragraphs. */
			StringBuilder c2 = new StringBuilder();
			// Matches a center block made of one or more consecutive paragraphs. Group 1's
			// Captures hold each paragraph, and each one is rewritten with an inline
			// text-align:center style while the center tags themselves are dropped.
			Match m = Regex.Match(c, "<center>\\s*(<p([^>]*)>(.*?)</p>)+\\s*</center>");
			int i = 0;
			for (; m.Success; m = m.NextMatch())
			{
				// Copies the untouched text between the previous match and this one.
				int s = m.Index - i;
				if (s > 0)
					c2.Append(c.Substring(i, s));
				i = m.Index + m.Length;
				foreach (Capture centerP in m.Groups[1].Captures)
				{
					string center = Regex.Replace(centerP.Value, "<p([^>]*)>((<[a-oq-z][^>]*>)*)\\s*(.*?)\\s*</p>", "<p$1 style=\"text-align:center;\">$2$4</p>", RegexOptions.Singleline);
					c2.Append(center);
				}
			}
			c2.Append(c.Substring(i, c.Length - i));
			c = c2.ToString();
			/* Fix up remaining center tags. */
			if (c.Contains("center>"))
			{
				// Leftover center tags split the surrounding paragraph, so
				// "<p>a<center>b</center>c</p>" becomes "<p>a</p><p
				// style=\"text-align:center;\">b</p><p>c</p>".
				c = c.Replace("<center>", "</p><p style=\"text-align:center;\">");
				c = c.Replace("</center>", "</p><p>");
				c = Regex.Replace(c, "</?center>", String.Empty);
			}
			return c;
		}

		/* Prevents overlapping tags like <i>some<i>thin</i>g</i> */
		protected string FixIllegalDoubleNestedTags(string html, string tagname)
		{
			// Matches lazily from an opening tag to the first closing one. If the inner text holds
			// another opening tag, that tag is removed and the scan restarts from the top.
			// "<i>some<i>thin</i>g</i>" becomes "<i>somethin</i>g</i>".
			string doubleTag = "<" + tagname + ">";
			Regex doubleTagMatch = new Regex("<" + tagname + ">(.*?)<\\/" + tagname + ">");
			Match match = doubleTagMatch.Match(html);
			while (match.Success)
			{
				string tagInner = match.Groups[1].Value;
				int illegalIndex = tagInner.IndexOf(doubleTag, StringComparison.OrdinalIgnoreCase);
				if (illegalIndex != -1)
				{
					string newInner = tagInner.Remove(illegalIndex, doubleTag.Length);
					html = html.Substring(0, match.Index) + doubleTag + newInner + html.Substring(match.Index + match.Length);
					/* Got to refresh since removing something may cause a previous tag to suddenly have things stuck inside it. */
					match = doubleTagMatch.Match(html);
				}
				else
					match = match.NextMatch();
			}
			return html;
		}

		/* Closes any opened HTML tags that are still bleeding at the end of a chapter, to make sure the ePub can display it properly.
		 * Also encase hanging quote tags with paragraphs. */
		protected string FixBleedingHtmlTags(string html, bool normalizeSpecialQuotes)
		{
			// Scans character by character, keeping a stack of open tag names (tags) and the full
			// opening text of each (tagOutputs). A closing tag first closes every tag opened after
			// its match; closing tags with no open match are dropped. Tags left open at the end
			// are closed in reverse order. Text quotes are turned into entities, while quotes
			// inside tags are copied with the tag.
			StringBuilder output = new StringBuilder();
			List<String> tags = new List<String>();
			List<String> tagOutputs = new List<String>();
			string tagName = String.Empty;
			int i = 0;
			int startIndex = -1;
			bool tagFound = false;
			bool inTag = false;
			bool closing = false;
			bool selfClosing = false;
			List<string> movedEndTagOutput = new List<string>();
			List<string> movedEndTags = new List<string>();
			for (int imax = html.Length - 1; i <= imax; i++)
			{
				char chr = html[i];
				// Only "/>" marks a self-closing tag; a slash followed by anything other than '>'
				// clears the mark again.
				if (selfClosing && chr != '>')
					selfClosing = false;
				if (tagFound)
				{
					if (chr == '/' && tagName.Length == 0)
						closing = true;
					else if (chr == ' ' || chr == '/' || chr == '>')
						tagFound = false;
					else
						tagName += chr;
				}
				if (!inTag && chr == '<')
				{
					inTag = true;
					startIndex = i;
					tagFound = true;
				}
				else if (inTag && !closing && chr == '/')
					selfClosing = true;
				else if (inTag && chr == '>')
				{
					string tag = html.Substring(startIndex, i - startIndex + 1);
					if (selfClosing) /* self-closing */
						output.Append(tag);
					else if (closing)
					{
						if (tags.Contains(tagName))
						{
							movedEndTagOutput.Clear();
							movedEndTags.Clear();
							List<String> toCloseTags = new List<string>();
							int k = tags.Count - 1;
							for (; k >= 0; k--)
							{
								if (tagName.Equals(tags[k]))
									break;
								toCloseTags.Add(tags[k]);
								movedEndTagOutput.Add(tagOutputs[k]);
							}
							foreach (String closeTag in toCloseTags)
							{
								output.Append("</").Append(closeTag).Append('>');
							}
							output.Append(tag);
							movedEndTags = new List<string>(toCloseTags);
							movedEndTags.Reverse();
							movedEndTagOutput.Reverse();
							// Removes the matched tag and everything above it from both stacks.
							tags.RemoveRange(k, movedEndTags.Count + 1);
							tagOutputs.RemoveRange(k, movedEndTagOutput.Count + 1);
							/* Put post-paragraph enclosed tags back in the tag so the next paragraph also retains them. */
							if (i != imax && movedEndTagOutput.Count > 0 && !"p".Equals(tagName))
							{
								foreach (string moved in movedEndTagOutput)
								{
									tagOutputs.Add(moved);
									output.Append(moved);
								}
								foreach (string closer in movedEndTags)
								{
									tags.Add(closer);
								}
							}
						}
					}
					else
					{
						tags.Add(tagName);
						tagOutputs.Add(tag);
						output.Append(tag);
						// Tags cut off by a </p> are reopened inside the next paragraph.
						// "<p><i>a</p><p>b</i></p>" becomes "<p><i>a</i></p><p><i>b</i></p>".
						if (movedEndTagOutput.Count > 0 && "p".Equals(tagName))
						{
							foreach (String movedTag in movedEndTagOutput)
							{
								tagOutputs.Add(movedTag);
								output.Append(movedTag);
							}
							foreach (String movedTag in movedEndTags)
							{
								tags.Add(movedTag);
							}
							movedEndTagOutput.Clear();
							movedEndTags.Clear();
						}
					}
					inTag = false;
					closing = false;
					tagFound = false;
					tagName = String.Empty;
				}
				else if (!inTag)
				{
					/* Fix funky quote signs */
					if (chr > 'z' && normalizeSpecialQuotes)
					{
						// Typographic double-quote marks become '"' and single-quote or accent
						// marks become '\'', so both are encoded as entities below.
						if ("“”„‟〝〞〟＂".Contains(chr))
							chr = '"';
						else if ("`´‘’‚‛＇".Contains(chr))
							chr = '\'';
					}
					if (chr == '"')
						output.Append("&quot;");
					else if (chr == '\'')
						output.Append("&#039;");
					else
						output.Append(chr);
				}
			}
			// Closes every tag still open, innermost first.
			if (tags.Count > 0)
			{
				tags.Reverse();
				foreach (string tag in tags)
				{
					output.Append("</").Append(tag).Append('>');
				}
			}
			return output.ToString();
		}

		public static void RecalculateStoryWordCount(FimFicDownloader downloader, Galvavel.Util.UI.ProgressBarFeedbackProvider feedbackProvider)
		{
			RecalculateStoryWordCount(downloader.Story, downloader.Settings.AddNotesToWords, feedbackProvider);
		}

		/// <summary>
		/// A null story is a no-op. The story's Chapters must be non-null. Each chapter's count is
		/// recomputed before it is added to the total.
		/// </summary>
		public static void RecalculateStoryWordCount(FimFictionStory story, bool includeAuthorsNotes, Galvavel.Util.UI.ProgressBarFeedbackProvider feedbackProvider)
		{
			if (story == null)
				return;
			int wordCount = 0;
			if (feedbackProvider != null)
				feedbackProvider.StartProgress(PROG_STORYWORDCOUNT, story.Chapters.Length, true);
			/* Total of all chapters */
			foreach (FimFictionStoryChapter chapter in story.Chapters)
			{
				CalculateChapterWordCount(chapter, includeAuthorsNotes);
				wordCount += chapter.CalculatedWords;
				if (feedbackProvider != null)
					feedbackProvider.IncrementProgress();
			}
			if (feedbackProvider != null)
				feedbackProvider.FinishProgress();
			story.CalculatedWords = wordCount;
			if (feedbackProvider != null)
				feedbackProvider.ClearProgress();
		}

		/// <summary>
		/// Author's notes are counted only when the flag is set and the notes are not empty.
		/// </summary>
		public static void CalculateChapterWordCount(FimFictionStoryChapter chapter, bool includeAuthorsNotes)
		{
			int chapterWords = CalculateWordCount(chapter.ChapterContents);
			if (includeAuthorsNotes && !String.IsNullOrEmpty(chapter.AuthorsNotes))
				chapterWords = chapterWords + CalculateWordCount(chapter.AuthorsNotes);
			chapter.CalculatedWords = chapterWords;
		}

		/// <summary>
		/// Counts each unbroken run of letters or digits after flattening. "&lt;p&gt;It's 12:30,
		/// well-known&lt;/p&gt;" gives "Its", "1230", "well" and "known", so 4.
		/// </summary>
		public static int CalculateWordCount(string htmlText)
		{
			if (String.IsNullOrEmpty(htmlText))
				return 0;
			htmlText = FlattenHtmlText(htmlText);

			/* Now for the dirty tricks: */

			/* change dashes between numbers to seperate purely numerical words, so they won't be matched.
			* 1,200 is then 1 and 200. 1-2 is 1 and 2. 12:30 is 12 and 30. Prevents dates and times raising words.  */
			htmlText = PrepareForWordCount(htmlText);
			MatchCollection wordMatches = Regex.Matches(htmlText, "(?:\\p{L}|[0-9])+");
			return wordMatches.Count;
		}

		/// <summary>
		/// Block and image tags become spaces so words in neighbouring paragraphs do not merge:
		/// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" gives "a b". Entities are decoded only after
		/// tag stripping, so a decoded "&lt;" in the text is not taken for a tag.
		/// </summary>
		public static string FlattenHtmlText(string htmlText)
		{
			if (String.IsNullOrEmpty(htmlText))
				return htmlText;
			/* change <img /> tags into space, as they probably represent story breaks. */
			htmlText = Regex.Replace(htmlText, "<img\\b[^<>]*>", " ");
			/* Same with paragraph tags and line breaks, which KRTB pretty much requires. */
			htmlText = Regex.Replace(htmlText, "<p\\b[^<>]*>", " ");
			htmlText = Regex.Replace(htmlText, "<div\\b[^<>]*>", " ");
			htmlText = Regex.Replace(htmlText, "<br\\b[^<>]*>", " ");
			/* <hr> does not appear to exist... but might as well process it */
			htmlText = Regex.Replace(htmlText, "<hr\\b[^<>]*>", " ");
			/* Remove all HTML tags */
			htmlText = Regex.Replace(htmlText, "<[^<>]*>", String.Empty);
			/* remove repeated whitespace characters (space, newline, etc) */
			htmlText = Regex.Replace(htmlText, "\\s+", " ");
			/* Convert HTML special chars */
			htmlText = HttpUtility.HtmlDecode(htmlText);
			return htmlText.Trim();
		}
		public static string PrepareForWordCount(string text)
		{
			// Digits joined by colons, dots, commas or dashes merge into one run, so "12:30"
			// becomes "1230" and "1,200" becomes "1200".
			text = Regex.Replace(text, "(\\d+)[:\\.\\,-]+(?=\\d+)", "$1");
			/* Collapse words with a dash into one word. */
			text = Regex.Replace(text, "([\\p{L}\\d])-(?=\\d+\\b)", "$1");
			/* Collapse words with an apostrophe into one word. */
			text = Regex.Replace(text, "([\\p{L}\\d])['`´‘’‚‛](?=[\\p{L}0-9])", "$1");
			return text;
		}

		/* Detect the story or chapter ID from any fimfiction URL */
		public int GetIdFromUrl(string url, bool chapter)
		{
			// Builds an anchored pattern: optional http or https scheme, optional subdomain,
			// domain, path, then the page template with its {0} replaced by (\d+), then an
			// optional tail. Returns -1 when the URL does not match or the number does not fit an
			// int.
			string domain = Settings.UrlDomain;
			string subDomain = Settings.UrlSubDomain;
			string regexStart = "^(?:https?" + Regex.Escape(Uri.SchemeDelimiter) + ")?";
			if (!String.IsNullOrEmpty(subDomain))
				regexStart += "(?:" + subDomain + "\\.)?";
			// ("/" + UrlPath).TrimEnd('/') gives "" for an empty path and "/abc" for "abc", so no
			// double slash is produced.
			string pattern = regexStart + domain + ("/" + this.Settings.UrlPath).TrimEnd('/') + "/" + String.Format(chapter ? Settings.UrlFetchFicChapterPage : Settings.UrlFetchFicIndexHtml, "(\\d+)") + "(/.*)?$";
			Regex regexStoryID = new Regex(pattern);
			Match matchStoryID = regexStoryID.Match(url);
			if (!matchStoryID.Success)
				return -1;
			string matchText = matchStoryID.Groups[1].Value;
			int id;
			if (!Int32.TryParse(matchText, out id))
				return -1;
			return id;
		}

		/// <summary>
		/// Only raises the flag. Work stops at the next check, and a request already in progress is
		/// left to finish.
		/// </summary>
		public void AbortAll()
		{
			this.m_AbortAll = true;
		}

	}
}

/*
 * Tests the main window by inheriting MainWindow, so each test starts with a freshly shown
 * FrmFetchStory and its own TestSite. Each test types into the id box, clicks buttons, and reads
 * labels and the chapter list. Message boxes are collected in Ui.Messages and answered with
 * Ui.MessageAnswer. Nested dialogs are answered by OnDialog handlers registered before the click
 * that opens them. Stopping the site first makes every request fail, which tells input rejected
 * before any request apart from a failed download.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FimFictionConverter.Domain;
using FimFictionConverter.Tools;
using FimFictionConverter.UI;
using Xunit;

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// The main window's jobs, driven through its own controls against the site stand-in.
	/// </summary>
	public class FetchStoryTests : MainWindow
	{
		[Fact]
		public void LoadByIdFillsStoryAndChapterDetails()
		{
			Load("1234");

			Assert.Empty(Ui.Messages);
			Assert.Equal("A Day in the Meadow", Text("lblTitleVal"));
			Assert.Equal("Sample Author", Text("lblAuthorVal"));
			Assert.Equal("2", Text("lblChaptersVal"));
			// The site's word count of 30 is shown next to the converter's own count of 38.
			Assert.Equal("30 (Calculated word count: 38)", Text("lblWordCountVal"));
			Assert.Equal("Complete", Text("lblStatusVal"));
			Assert.Equal("[Everyone] Everyone", Text("lblRatingVal"));
			Assert.Equal("Two friends spend a day in the meadow.", Text("lblDescriptionVal"));
			Assert.Equal("Adventure, Everyone, Friendship, My Little Pony, My Little Pony: Friendship is Magic, Slice of Life, Twilight Sparkle", Text("lbTagsVal"));
			Assert.Equal(new[] { "Chapter 1: Morning", "Chapter 2: Evening" }, Chapters.Items.Cast<object>().Select(c => c.ToString()));
			Assert.Equal("5001", Text("lblChapterIdVal"));
			// These describe the first chapter: the site gives 17 words, while its cleaned text
			// counts 25.
			Assert.Equal("17", Text("lblFetchedWordCountVal"));
			Assert.Equal("25", Text("lblActualWordCountVal"));
			Assert.Equal("True", Text("lblHasAuthorsNotesVal"));
			Assert.Equal("True", Text("lblAuthNotesTopVal"));
			Assert.Equal("04 May 2014", Text("lblPublishDateVal"));
			// The chapter comes out cleaned: indents as a class, the center tag gone, Tidy's XHTML.
			FimFictionStoryChapter first = (FimFictionStoryChapter)Chapters.Items[0];
			Assert.StartsWith("<p class=\"indented\">The sun rose over the meadow", first.ChapterContents);
			Assert.Contains("<p style=\"text-align:center;\"><img src=\"http://" + Site.Host + "/images/meadow.png\" alt=\"The meadow\" /></p>", first.ChapterContents);
			Assert.Equal("<p>This is my first story. Thanks for reading!</p>", first.AuthorsNotes);
		}

		[Fact]
		public void LoadByLinkPutsTheIdInTheBoxAndLoadsMatureStoriesWithTheCookie()
		{
			// The id is taken from the link and copied into the box. Story 77 is mature, so it
			// loads only because the mature cookie's domain from TestSite's settings matches the
			// host.
			Load("http://" + Site.Host + "/story/77/night-watch");

			Assert.Equal("77", Text("txtIdVal"));
			Assert.Equal("Night Watch", Text("lblTitleVal"));
			// "Comedy" is an unchecked category on the site and a tag on the page.
			Assert.Equal("2nd Person, Comedy, Dark, Mature, My Little Pony, My Little Pony: Friendship is Magic, Night, Princess Luna", Text("lbTagsVal"));
			Assert.Equal("<p>The stars came out one by one.</p>", ((FimFictionStoryChapter)Chapters.Items[0]).ChapterContents);
		}

		[Fact]
		public void UnusableInputLoadsNothing()
		{
			// The site is stopped first, so both an empty box and a chapter link must be rejected
			// without any request. The title stays blank and focus returns to the id box.
			Site.Dispose();
			foreach (string input in new[] { "", "http://" + Site.Host + "/chapter/5001" })
			{
				Load(input);

				Assert.Equal("", Text("lblTitleVal").Trim());
				Assert.Same(Ui.Find<TextBox>(Form, "txtIdVal"), Form.ActiveControl);
			}
			// Nothing was asked of the (stopped) site, so no error came back.
			Assert.Empty(Ui.Messages);
		}

		[Fact]
		public void UnknownIdShowsTheSiteErrorAndKeepsTheStory()
		{
			Load("1234");
			// An unknown id shows the site's error text and leaves the previously loaded story in
			// place.
			Load("999");

			Assert.Equal(new[] { "Invalid story id" }, Ui.Messages);
			Assert.Equal("A Day in the Meadow", Text("lblTitleVal"));
		}

		[Fact]
		public void DownloadFailureWarnsAndDropsTheLoad()
		{
			Site.Dispose();
			Load("1234");

			Assert.StartsWith("Could not retrieve story information!", Ui.Messages.Single());
			Assert.Equal("", Text("lblTitleVal").Trim());
		}

		[Fact]
		public void SameIdAgainAsksBeforeReloading()
		{
			Load("1234");
			// The label is overwritten so that any reload would show. Answering No to the
			// confirmation must leave it untouched.
			Ui.Find<Label>(Form, "lblTitleVal").Text = "untouched";
			Ui.MessageAnswer = "No";
			Load("1234");

			Assert.Equal(new[] { "This story is already loaded! Are you sure you want to reload it?" }, Ui.Messages);
			Assert.Equal("untouched", Text("lblTitleVal"));
		}

		[Fact]
		public void CancelDuringALoadKeepsThePreviousStory()
		{
			Load("1234");
			Ui.Find<TextBox>(Form, "txtIdVal").Text = "77";
			Ui.Click(Form, "btnLoadStory");
			// The abort comes only once the story info download has begun, so a load is really
			// interrupted.
			Ui.PumpUntil(() => Text("lblFicProgress").StartsWith("Downloading story info"));
			Ui.Click(Form, "btnAbort");
			WaitUntilIdle();

			Assert.Equal("A Day in the Meadow", Text("lblTitleVal"));
			Assert.Equal(2, Chapters.Items.Count);
		}

		[Fact]
		public void DownloadedChapterIsInsertedAtTheChosenPosition()
		{
			Load("1234");
			Ui.OnDialog<FrmAddChapter>(add =>
			{
				// A value of 0 inserts the new chapter before the first one, at list index 0.
				Ui.Find<NumericUpDown>(add, "numBeforeChapter").Value = 0;
				Ui.OnDialog<FrmDownloadChapter>(download =>
				{
					// 77/2 means chapter 2 of story 77, and a password is supplied with it.
					Ui.Find<TextBox>(download, "txtChapterUrl").Text = "77/2";
					Ui.Find<TextBox>(download, "txtPassword").Text = "moon";
					Ui.Click(download, "btnOk");
				});
				Ui.Click(add, "btnLoadChapter");
				Ui.Click(add, "btnOk");
			});
			// This click opens the add dialog, whose handler in turn registers the download
			// dialog's handler before clicking btnLoadChapter.
			Ui.Click(Form, "btnAddChapter");
			Ui.PumpUntil(() => Chapters.Items.Count == 3);

			FimFictionStoryChapter added = (FimFictionStoryChapter)Chapters.Items[0];
			Assert.Equal("Midnight", added.Title);
			Assert.Equal("<p>A secret, kept for those who know the word.</p>", added.ChapterContents);
			Assert.Same(added, Chapters.SelectedItem);
			Assert.Equal("3", Text("lblChaptersVal"));
			// The calculated count rises from 38 to 47 with the new chapter's nine words. The
			// site's count stays at 30.
			Assert.Equal("30 (Calculated word count: 47)", Text("lblWordCountVal"));
		}
	
		[Theory]
		[InlineData("5002", "Chapter 2: Evening")]
		[InlineData("http://{host}/chapter/5002", "Chapter 2: Evening")]
		[InlineData("http://{host}/story/1234/2/a-day-in-the-meadow", "Chapter 2: Evening")]
		[InlineData("1234/1", "Chapter 1: Morning")]
		[InlineData("http://{host}/story/1234/9/a-day-in-the-meadow", null)]
		public void ChapterIsFoundFromItsIdOrLinkOrStoryAndNumber(string input, string title)
		{
			// {host} is replaced at run time because the port is only known then. Asking for
			// chapter 9 of a two-chapter story gives null.
			FimFictionStoryChapter chapter = Site.Downloader(Form).GetChapterFromUrl(input.Replace("{host}", Site.Host), "");

			Assert.Equal(title, chapter == null ? null : chapter.Title);
			// Any chapter that is found must also have had its words counted.
			if (chapter != null)
				Assert.True(chapter.CalculatedWords > 0);
		}
	}
}

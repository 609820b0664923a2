/*
 * Drives the main window's editing dialogs on the sample story and checks what each change leaves
 * behind. Each test starts a window from a settings text, loads story 1234 and registers a handler
 * for each dialog before the click that opens it. It then pumps the message loop until a label or
 * the set of open forms shows the result. Message boxes are answered with MessageAnswer, and their
 * texts gather in Messages, so a test can check both the prompt and its outcome.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FimFictionConverter.Domain;
using FimFictionConverter.Tools;
using FimFictionConverter.UI;
using Xunit;

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// The editing jobs, from the main window with the sample story loaded.
	/// </summary>
	public class EditingTests : IDisposable
	{
		private MainWindow m_Window;

		/// <summary>
		/// The options text is settings lines of Key=value. The window is kept in a field so
		/// Dispose closes it even when an assertion fails.
		/// </summary>
		private MainWindow Start(string options)
		{
			m_Window = new MainWindow(options);
			m_Window.Load("1234");
			return m_Window;
		}

		public void Dispose()
		{
			if (m_Window != null)
				m_Window.Dispose();
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			return Ui.Find<T>(parent, name);
		}

		[Fact]
		public void StoryInfoEditsAndTagsShowInTheMainWindow()
		{
			MainWindow window = Start("");
			bool internalsShown = true;
			// The tags are expected capitalised and sorted, with the empty entry and the removed
			// Everyone gone. Without UnprotectStoryVitals, the internals button is expected
			// hidden.
			window.Ui.OnDialog<FrmEditStoryInfo>(edit =>
			{
				internalsShown = Find<Button>(edit, "btnEditInternals").Visible;
				Find<TextBox>(edit, "txtShortDescription").Text = "A new summary.";
				Find<TextBox>(edit, "txtCoverSource").Text = "http://artist.example/other";
				foreach (string tag in new[] { "adventure", "Bravery", "" })
				{
					Find<TextBox>(edit, "txtAddTag").Text = tag;
					Ui.Click(edit, "btnAddTag");
				}
				Find<ListBox>(edit, "lstTags").SelectedItem = "Everyone";
				Ui.Click(edit, "btnRemoveTags");
				Ui.Click(edit, "btnCloseFrame");
			});
			Ui.Click(window.Form, "btnReviewFicInfo");
			Ui.PumpUntil(() => window.Text("lblDescriptionVal") == "A new summary.");

			Assert.False(internalsShown);
			Assert.Equal("Adventure, Bravery, Friendship, My Little Pony, My Little Pony: Friendship is Magic, Slice of Life, Twilight Sparkle", window.Text("lbTagsVal"));
		}

		[Fact]
		public void StoryInfoRevertsAndInternalsChangeOnlyOnOk()
		{
			MainWindow window = Start("UnprotectStoryVitals=true\n");
			window.Ui.MessageAnswer = "Yes";
			string authorAfterRevert = null;
			window.Ui.OnDialog<FrmEditStoryInfo>(edit =>
			{
				Find<TextBox>(edit, "txtShortDescription").Text = "Thrown away";
				// Each nested handler is registered just before its btnEditInternals click, so the
				// three internals dialogs get OK, Cancel and OK in that order.
				window.Ui.OnDialog<FrmDeepInternals>(internals =>
				{
					Find<TextBox>(internals, "txtAuthorName").Text = "Thrown Away";
					Ui.Click(internals, "btnOk");
				});
				Ui.Click(edit, "btnEditInternals");
				// The revert is expected to undo the internals change made before it as well, so
				// the author reads Sample Author again and the description edit is lost.
				Ui.Click(edit, "btnRevert");
				authorAfterRevert = Find<TextBox>(edit, "txtAuthor").Text;
				window.Ui.OnDialog<FrmDeepInternals>(internals =>
				{
					Find<TextBox>(internals, "txtTitle").Text = "Not kept";
					Ui.Click(internals, "btnCancel");
				});
				Ui.Click(edit, "btnEditInternals");
				window.Ui.OnDialog<FrmDeepInternals>(internals =>
				{
					Find<NumericUpDown>(internals, "numStoryId").Value = 4321;
					Find<TextBox>(internals, "txtUrl").Text = "http://" + window.Site.Host + "/story/4321";
					Find<TextBox>(internals, "txtTitle").Text = "Renamed";
					Find<NumericUpDown>(internals, "numAuthorId").Value = 9;
					Find<TextBox>(internals, "txtAuthorName").Text = "Someone Else";
					Ui.Click(internals, "btnOk");
				});
				Ui.Click(edit, "btnEditInternals");
				Ui.Click(edit, "btnCloseFrame");
			});
			Ui.Click(window.Form, "btnReviewFicInfo");
			Ui.PumpUntil(() => window.Text("lblTitleVal") == "Renamed");

			Assert.Equal("Sample Author", authorAfterRevert);
			Assert.Equal("Someone Else", window.Text("lblAuthorVal"));
			Assert.Equal("Two friends spend a day in the meadow.", window.Text("lblDescriptionVal"));
			// The new id is the loaded story's id now: loading 4321 asks before reloading.
			window.Ui.MessageAnswer = "No";
			window.Load("4321");
			Assert.Equal("This story is already loaded! Are you sure you want to reload it?", window.Ui.Messages.Last());
		}

		[Fact]
		public void ChapterEditsAreKeptPerChapterAndAnEmptyTitleIsRefused()
		{
			MainWindow window = Start("");
			decimal spinnerAfterRefusal = 0;
			string titleAfterPrevious = null;
			window.Ui.OnDialog<FrmEditChapterInfo>(edit =>
			{
				// Edits stay with their own chapter across Next and Previous. An empty title keeps
				// the dialog on chapter 2, so the spinner stays at 2 and exactly one message
				// appears.
				EnhNumericUpDown spinner = Find<EnhNumericUpDown>(edit, "numCurrentChapter");
				Find<TextBox>(edit, "txtChapterTitle").Text = "Dawn";
				Ui.Click(edit, "btnClearAuthorsNote");
				Ui.Click(edit, "btnNext");
				Find<TextBox>(edit, "txtChapterTitle").Text = "";
				// DownButton moves the spinner as a click on its arrow would, trying to leave
				// chapter 2 while its title is empty.
				spinner.DownButton();
				spinnerAfterRefusal = spinner.Value;
				Find<TextBox>(edit, "txtChapterTitle").Text = "Dusk";
				Ui.Click(edit, "btnPrevious");
				titleAfterPrevious = Find<TextBox>(edit, "txtChapterTitle").Text;
				Ui.Click(edit, "btnCloseFrame");
			});
			Ui.Click(window.Form, "btnReviewChapters");
			Ui.PumpUntil(() => window.Chapters.Items[0].ToString() == "Dawn");
			window.WaitUntilIdle();

			Assert.Equal(new[] { "Chapter needs a title!" }, window.Ui.Messages);
			Assert.Equal(2, spinnerAfterRefusal);
			Assert.Equal("Dawn", titleAfterPrevious);
			Assert.Equal(new[] { "Dawn", "Dusk" }, window.Chapters.Items.Cast<object>().Select(c => c.ToString()));
			// The cleared note no longer counts: 17 + 13 words.
			Assert.Equal("30 (Calculated word count: 30)", window.Text("lblWordCountVal"));
		}

		[Fact]
		public void ChapterRevertAndTheReadOnlyViewChangeNothing()
		{
			MainWindow window = Start("");
			window.Ui.MessageAnswer = "Yes";
			// A reverted title, and a title typed into the chapter view opened from the conversion
			// dialog, must both leave chapter 1 and its author's note unchanged.
			window.Ui.OnDialog<FrmEditChapterInfo>(edit =>
			{
				Find<TextBox>(edit, "txtChapterTitle").Text = "Reverted";
				Ui.Click(edit, "btnRevert");
				Ui.Click(edit, "btnCloseFrame");
			});
			Ui.Click(window.Form, "btnReviewChapters");
			Ui.PumpUntil(() => !Application.OpenForms.OfType<FrmEditChapterInfo>().Any());

			// The Save As dialog is no typed form, so it is matched by its title, and its Save
			// button is found by text; Single fails unless exactly one such button exists.
			window.Ui.OnDialog(dialog => dialog.Text == "Save As", dialog => dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick());
			window.Ui.OnDialog<FrmConvertToEpub>(convert =>
			{
				window.Ui.OnDialog<FrmEditChapterInfo>(view =>
				{
					Find<TextBox>(view, "txtChapterTitle").Text = "Viewed";
					Ui.Click(view, "btnCloseFrame");
				});
				LinkLabel link = Find<LinkLabel>(convert, "lblOnlyNeededChapter");
				// LinkClicked is raised from the protected OnLinkClicked, so reflection calls it
				// with the first link, as a click would.
				typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
				Ui.Click(convert, "btnCancel");
			});
			Ui.Click(window.Form, "btnMakeEpub");
			Ui.PumpUntil(() => Application.OpenForms.Count == 1);

			Assert.Equal("Chapter 1: Morning", window.Chapters.Items[0].ToString());
			Assert.Equal("<p>This is my first story. Thanks for reading!</p>", ((FimFictionStoryChapter)window.Chapters.Items[0]).AuthorsNotes);
		}

		[Fact]
		public void ChaptersAreAddedWithATitleAndRemovedButNotTheLast()
		{
			MainWindow window = Start("");
			window.Ui.MessageAnswer = "Yes";
			// The first OK, with no title, is refused with the message. Interlude, placed with 2
			// in numBeforeChapter, is then expected selected at index 2, after both existing
			// chapters.
			window.Ui.OnDialog<FrmAddChapter>(add =>
			{
				Ui.Click(add, "btnOk");
				Find<TextBox>(add, "txtNewChapter").Text = "Interlude";
				Find<NumericUpDown>(add, "numBeforeChapter").Value = 2;
				Ui.Click(add, "btnOk");
			});
			Ui.Click(window.Form, "btnAddChapter");
			Ui.PumpUntil(() => window.Chapters.Items.Count == 3);

			Assert.Equal(new[] { "Chapter needs a title!" }, window.Ui.Messages);
			Assert.Equal("Interlude", window.Chapters.SelectedItem.ToString());
			Assert.Equal(2, window.Chapters.SelectedIndex);
			Assert.Equal("3", window.Text("lblChaptersVal"));

			window.Chapters.SelectedIndex = 0;
			Ui.Click(window.Form, "btnRemoveSelectedChapter");
			Assert.Equal(new[] { "Chapter 2: Evening", "Interlude" }, window.Chapters.Items.Cast<object>().Select(c => c.ToString()));
			// The stored count stays 30, while the calculated one drops to chapter 2's 13 words;
			// the new chapter adds none.
			Assert.Equal("30 (Calculated word count: 13)", window.Text("lblWordCountVal"));
			// The first click leaves one chapter; the second is refused with a message and keeps
			// it.
			Ui.Click(window.Form, "btnRemoveSelectedChapter");
			Ui.Click(window.Form, "btnRemoveSelectedChapter");
			Ui.Pump(200);

			Assert.Equal("Cannot handle stories without chapters!", window.Ui.Messages.Last());
			Assert.Equal(1, window.Chapters.Items.Count);
		}

		[Fact]
		public void MouseWheelScrollsTheBoxUnderThePointer()
		{
			MainWindow window = Start("");
			bool contentsWheeled = false, titleWheeled = false, chaptersWheeled = false;
			window.Chapters.MouseWheel += (sender, e) => chaptersWheeled = true;
			// The dialog is moved so its contents box covers the main window's chapter list, with
			// the pointer there. A wheel message posted to the focused title box is then expected
			// at the contents box only.
			window.Ui.OnDialog<FrmEditChapterInfo>(edit =>
			{
				TextBox title = Find<TextBox>(edit, "txtChapterTitle");
				TextBox contents = Find<TextBox>(edit, "txtChapterContents");
				title.MouseWheel += (sender, e) => titleWheeled = true;
				contents.MouseWheel += (sender, e) => contentsWheeled = true;
				title.Focus();
				// The contents box lies over the chapter list of the main window behind the dialog.
				System.Drawing.Point overList = window.Chapters.PointToScreen(new System.Drawing.Point(20, 20));
				System.Drawing.Point overContents = contents.PointToScreen(new System.Drawing.Point(20, 20));
				// The shift is the gap between the same (20, 20) point on both boxes, so they
				// coincide on screen; the pumps let the move and the pointer take effect.
				edit.Location += new System.Drawing.Size(overList.X - overContents.X, overList.Y - overContents.Y);
				Ui.Pump(100);
				Cursor.Position = overList;
				Ui.Pump(100);
				// The wheel message goes to the focused box, as the window system sends it.
				Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
				MethodInfo post = xplatUI.GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Single(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
				// XplatUI is internal, hence the reflection. 0x020A is WM_MOUSEWHEEL, converted to
				// the method's enum type, and -120 << 16 puts a delta of one notch toward the user
				// in wParam's high word.
				post.Invoke(null, new object[] { title.Handle, Enum.ToObject(post.GetParameters()[1].ParameterType, 0x020A), (IntPtr)(-120 << 16), IntPtr.Zero });
				Ui.Pump(200);
				Ui.Click(edit, "btnCloseFrame");
			});
			Ui.Click(window.Form, "btnReviewChapters");
			Ui.PumpUntil(() => !Application.OpenForms.OfType<FrmEditChapterInfo>().Any());

			Assert.True(contentsWheeled);
			Assert.False(titleWheeled);
			Assert.False(chaptersWheeled);
		}

		[Fact]
		public void OptionsLoadFromAndSaveToTheSettingsFile()
		{
			MainWindow window = Start("JpegQuality=55\nAddTOCPage=false\n");
			decimal quality = 0;
			bool qualityEnabledBefore = true, qualityEnabledAfter = false, datesEnabled = true;
			// The settings text sets the quality to 55 and turns the contents page off. The
			// quality box is expected enabled only once image optimising is checked, and the index
			// dates box disabled.
			window.Ui.OnDialog<FrmOptions>(options =>
			{
				quality = Find<NumericUpDown>(options, "numJpegCompression").Value;
				qualityEnabledBefore = Find<NumericUpDown>(options, "numJpegCompression").Enabled;
				datesEnabled = Find<CheckBox>(options, "chkAddIndexDates").Enabled;
				Find<CheckBox>(options, "chkOptimizeImages").Checked = true;
				qualityEnabledAfter = Find<NumericUpDown>(options, "numJpegCompression").Enabled;
				Find<CheckBox>(options, "chkAddNotesToWords").Checked = false;
				Find<CheckBox>(options, "chkColonToDash").Checked = true;
				Ui.Click(options, "btnOk");
			});
			window.MenuItem("tsmiGeneralMenu", "tsmiOptions").PerformClick();
			// With AddNotesToWords off, the calculated count reaches 30, so waiting for that label
			// shows the new options were applied.
			Ui.PumpUntil(() => window.Text("lblWordCountVal") == "30 (Calculated word count: 30)");

			Assert.Equal(55, quality);
			Assert.False(qualityEnabledBefore);
			Assert.True(qualityEnabledAfter);
			Assert.False(datesEnabled);
			// chkColonToDash is stored as FilenameColonToDash, and keys the dialog left alone are
			// written back too.
			string ini = File.ReadAllText(Toolset.GetSettingsPath());
			Assert.Contains("OptimizeImages=true", ini);
			Assert.Contains("AddNotesToWords=false", ini);
			Assert.Contains("FilenameColonToDash=true", ini);
			Assert.Contains("JpegQuality=55", ini);
			Assert.Contains("AddTOCPage=false", ini);
		}

		[Fact]
		public void VersionInfoShowsTheReadmeAndTheBuildDate()
		{
			MainWindow window = Start("");
			string readme = null, buildDate = null;
			// Only About is expected to show a message, so Single holds its text. The readme and a
			// yyyy-MM-dd HH:mm build date come from the version dialog.
			window.Ui.OnDialog<FrmAbout>(about =>
			{
				readme = Find<TextBox>(about, "txtVersionInfo").Text;
				buildDate = Find<Label>(about, "lblBuildDateVal").Text;
				Ui.Click(about, "btnClose");
			});
			window.MenuItem("tsmiAboutMenu", "tsmiVersionInfo").PerformClick();
			window.MenuItem("tsmiAboutMenu", "tsmiAbout").PerformClick();

			Assert.StartsWith("# Fimfic to Epub Converter", readme);
			Assert.Matches("^\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d", buildDate);
			Assert.StartsWith("Fimfic to Epub Converter v", window.Ui.Messages.Single());
		}

		[Fact]
		public void ClosingAsksWhileBusyAndWritesTheSettings()
		{
			MainWindow window = Start("");
			// With the file deleted, the AddCommentsLink check passes only if closing writes the
			// file anew.
			File.Delete(Toolset.GetSettingsPath());
			window.Ui.MessageAnswer = "No";
			Find<TextBox>(window.Form, "txtIdVal").Text = "77";
			Ui.Click(window.Form, "btnLoadStory");
			// Loading story 77 keeps an operation running, so the first Close is asked about, and
			// the answer No keeps the form open. Once the window is idle, the second Close goes
			// through.
			Ui.PumpUntil(() => window.Text("lblFicProgress").StartsWith("Downloading"));
			window.Form.Close();
			Assert.True(window.Form.Visible);
			Assert.Equal("Operations are in progress!\n\nAre you sure you want to\nclose the application?", window.Ui.Messages.Single());
			window.WaitUntilIdle();

			window.Form.Close();

			Assert.False(window.Form.Visible);
			Assert.Contains("AddCommentsLink=true", File.ReadAllText(Toolset.GetSettingsPath()));
		}
	}
}

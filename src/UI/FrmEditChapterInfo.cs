/*
 * Dialog for editing, or only viewing, the chapters of the story held by a FimFicDownloader. It
 * works on cloned chapters; the 1-based numeric control chooses which clone is shown. Moving to
 * another chapter first saves the shown one into its clone if it was edited and its title is not
 * empty; otherwise the move is undone. On close after any edit, title, contents, author's notes
 * and the on-top flag are copied from each clone onto the story's chapters by position. m_Loading
 * silences the change handlers while controls are filled, and Revert re-clones from the story.
 */
using System;
using System.Windows.Forms;
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;

namespace FimFictionConverter.UI
{
	public partial class FrmEditChapterInfo : Form
	{
		/// <summary>
		/// Set when the title box is edited; cleared by Revert.
		/// </summary>
		public bool TitlesChanged { get; set; }

		private FimFicDownloader m_StoryManager;
		private FimFictionStoryChapter[] m_Chapters;
		private FimFictionStoryChapter m_CurrentChapter;
		/// <summary>
		/// 1-based chapter number taken from numCurrentChapter.
		/// </summary>
		private decimal m_CurrentChapterIndex;
		private bool m_ReadOnly;
		/// <summary>
		/// True while LoadChapterInfo fills the controls, so ContentChangedEvent and ValueEntered
		/// ignore the events this raises.
		/// </summary>
		private bool m_Loading;
		/// <summary>
		/// Set on an edit to the shown chapter and cleared on each load. It decides whether a
		/// chapter switch saves first.
		/// </summary>
		private bool m_ChapterContentsChanged;
		/// <summary>
		/// Set on any edit since opening or Revert. It decides whether closing copies the clones
		/// back to the story.
		/// </summary>
		private bool m_ContentsChanged;

		public FrmEditChapterInfo(FimFicDownloader storyManager, int chapterIndex, bool readOnly)
		{
			TitlesChanged = false;
			m_ReadOnly = readOnly;
			m_StoryManager = storyManager;
			// Edits go to clones, so the story stays untouched until the form closes with changes.
			m_Chapters = m_StoryManager.Story.CloneChapters();

			InitializeComponent();

			if (m_ReadOnly)
			{
				Text = "View chapter information";

				txtChapterContents.ReadOnly = true;
				txtChapterTitle.ReadOnly = true;
				txtAuthorsNotes.ReadOnly = true;
				chkAuthorsNoteOnTop.Enabled = false;
				btnClearAuthorsNote.Enabled = false;
				btnRevert.Enabled = false;
			}

			// Maximum is set before Value because NumericUpDown rejects a Value above Maximum.
			// chapterIndex is 0-based, so 0 shows chapter 1.
			numCurrentChapter.Maximum = m_Chapters.Length;
			numCurrentChapter.Value = chapterIndex + 1;
		}

		/// <summary>
		/// If loading fails because the shown chapter could not be saved, the previous number is
		/// restored so the control matches the chapter still displayed.
		/// </summary>
		private void numCurrentChapter_ValueEntered(object sender, ValueEnteredEventArgs e)
		{
			if (m_Loading) return;
			if (! LoadChapterInfo())
			{
				if (e != null)
					numCurrentChapter.Value = e.Oldvalue;
			}
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			var chapterNumber = numCurrentChapter.EnteredValue - 1;
			if (chapterNumber < numCurrentChapter.Minimum)
				return;

			numCurrentChapter.EnteredValue = chapterNumber;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			var chapterNumber = numCurrentChapter.EnteredValue + 1;
			if (chapterNumber > numCurrentChapter.Maximum)
				return;

			numCurrentChapter.EnteredValue = chapterNumber;
		}

		/// <summary>
		/// Only an exactly empty title counts; a whitespace-only title passes.
		/// </summary>
		private bool HasEmptyTitle()
		{
			if (!String.Empty.Equals(txtChapterTitle.Text))
				return false;

			MessageBox.Show(null, "Chapter needs a title!",
					   FimFictionConverterSettings.PROGRAM_TITLE_FULL,
					   MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return true;
		}

		private void frmEditChapterInfo_Load(object sender, EventArgs e)
		{
			MouseWheelRedirector.Attach(txtChapterContents);
			MouseWheelRedirector.Attach(txtAuthorsNotes);
			numCurrentChapter.EnteredValue = numCurrentChapter.Value;
		}

		private bool LoadChapterInfo()
		{
			return LoadChapterInfo(m_ChapterContentsChanged);
		}

		/// <summary>
		/// With saveCurrent false, unsaved edits to the shown chapter are dropped, as Revert needs.
		/// Example: a control value of 3 loads m_Chapters[2].
		/// </summary>
		private bool LoadChapterInfo(bool saveCurrent)
		{
			if (saveCurrent && !SaveChapterInfo())
				return false;

			m_CurrentChapterIndex = numCurrentChapter.Value;
			m_CurrentChapter = m_Chapters[((int)m_CurrentChapterIndex) - 1];
			try
			{
				m_Loading = true;
				// Display chapter
				txtChapterId.Text = this.m_CurrentChapter.Id.ToString();
				txtChapterTitle.Text = this.m_CurrentChapter.Title;
				txtChapterContents.Text = this.m_CurrentChapter.ChapterContents;
				txtAuthorsNotes.Text = this.m_CurrentChapter.AuthorsNotes;
				chkAuthorsNoteOnTop.Checked = m_CurrentChapter.AuthorsNotesOnTop;
				// Cleared after filling so edits made to the previous chapter do not count against
				// this one.
				m_ChapterContentsChanged = false;
			}
			finally
			{
				m_Loading = false;
			}

			return true;
		}

		private bool SaveChapterInfo()
		{
			// No write is needed in read-only mode or before any chapter was loaded.
			if (m_ReadOnly || m_CurrentChapter == null)
				return true;

			if (HasEmptyTitle())
			{
				txtChapterTitle.Focus();
				return false;
			}

			m_CurrentChapter.Title = txtChapterTitle.Text;
			m_CurrentChapter.ChapterContents = txtChapterContents.Text;
			m_CurrentChapter.AuthorsNotes = txtAuthorsNotes.Text;
			m_CurrentChapter.AuthorsNotesOnTop = chkAuthorsNoteOnTop.Checked;
			return true;
		}

		private void btnClearAuthorsNote_Click(object sender, EventArgs e)
		{
			txtAuthorsNotes.Text = String.Empty;
			// Marks the change explicitly, even when the box was already empty and no TextChanged
			// occurs.
			ContentChangedEvent(sender, e);
		}

		private void btnCloseFrame_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void frmEditChapterInfo_Shown(object sender, EventArgs e)
		{
			numCurrentChapter.Focus();
		}

		private void btnRevert_Click(object sender, EventArgs e)
		{
			var dr = MessageBox.Show(null, "This will revert all changes you've made\nsince you opened the window!\n\nAre you sure you want to revert the chapters?",
					   FimFictionConverterSettings.PROGRAM_TITLE_FULL,
					   MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (dr == DialogResult.Yes)
			{
				// Fresh clones replace all edits. Reloading without saving then shows the same
				// chapter number from the new clones.
				m_Chapters = m_StoryManager.Story.CloneChapters();
				LoadChapterInfo(false);
				m_ContentsChanged = false;
				TitlesChanged = false;
			}
		}

		private void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox)) return;
			var txt = (TextBox)sender;
			// Ctrl+A selects all text; suppressing the key press keeps it from reaching the box as
			// input.
			if (e.Control && e.KeyCode == Keys.A)
			{
				txt.SelectAll();
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}


		private void frmEditChapterInfo_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.None)
			{
				DialogResult = DialogResult.None;
				e.Cancel = true;
				return;
			}

			if (!m_ReadOnly && m_ContentsChanged)
			{
				// The shown chapter must be saved first; an empty title cancels the close and
				// leaves the dialog open.
				if (!SaveChapterInfo())
				{
					e.Cancel = true;
					DialogResult = DialogResult.None;
					return;
				}

				var chapters = m_StoryManager.Story.Chapters;
				// Copies by index, relying on the clones matching the story's chapter order and
				// count. Ids are not copied.
				for (int i = 0; i < m_Chapters.Length; i++)
				{
					var src = m_Chapters[i];
					var dest = chapters[i];
					dest.Title = src.Title;
					dest.ChapterContents = src.ChapterContents;
					dest.AuthorsNotes = src.AuthorsNotes;
					dest.AuthorsNotesOnTop = src.AuthorsNotesOnTop;
				}

				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Any edit marks both the chapter and the form as changed; only the title box also sets
		/// TitlesChanged.
		/// </summary>
		private void ContentChangedEvent(object sender, EventArgs e)
		{
			if (m_Loading) return;

			m_ChapterContentsChanged = true;
			m_ContentsChanged = true;
			if (sender == txtChapterTitle)
				TitlesChanged = true;
		}
	}
}

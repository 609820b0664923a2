/*
 * Dialog that inserts a new chapter into the downloader's story. The up/down control picks a
 * one-based gap: 0 means before the first chapter and N means after chapter N. The two read-only
 * boxes show the titles on either side of that gap. The chapter is either a blank one with a new
 * negative Id or one fetched through FrmDownloadChapter. On OK it is inserted into a copy of the
 * chapter array, the array is replaced, the story's word total is recomputed, and the chosen gap
 * is left in NewChapterIndex.
 */
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;
using FimFictionConverter.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace FimFictionConverter.UI
{
	public class FrmAddChapter : Form
	{
		private readonly FimFicDownloader m_StoryManager;
		private FimFictionStoryChapter m_Newchapter;
		public int NewChapterIndex;

		private IContainer components;
		private Button btnCancel;
		private Button btnOk;
		private TextBox txtNewChapter;
		private EnhNumericUpDown numBeforeChapter;
		private Label lblBetween;
		private Label lblAndX;
		private TextBox txtChapterBefore;
		private TextBox txtChapterAfter;
		private Button btnLoadChapter;

		/// <summary>
		/// SelectedIndex is treated as a zero-based list index, so the default gap is just after
		/// that chapter. For example, SelectedIndex 2 with 5 chapters gives 3, and -1 gives 0 after
		/// clamping.
		/// </summary>
		public FrmAddChapter(FimFicDownloader storyManager, int SelectedIndex)
		{
			NewChapterIndex = SelectedIndex + 1;
			m_StoryManager = storyManager;
			InitializeComponent();

			numBeforeChapter.Minimum = 0;
			numBeforeChapter.Maximum = m_StoryManager.Story.Chapters.Length;
			numBeforeChapter.Value = Math.Max(numBeforeChapter.Minimum, Math.Min(numBeforeChapter.Maximum, NewChapterIndex));

			m_Newchapter = new FimFictionStoryChapter();
			int chapterId = -1;
			foreach (var chapter in m_StoryManager.Story.Chapters)
			{
				// Keeps the Id at most -1 and below every existing Id. For Ids 5 and -1: min(-1,
				// 4) = -1, then min(-1, -2) = -2.
				chapterId = Math.Min(chapterId, chapter.Id - 1);
			}
			m_Newchapter.Id = chapterId;

			SetChapterInfo();
		}

		private void SetChapterInfo()
		{
			int chapterBefore = (int)numBeforeChapter.Value;
			int chapterAfter = chapterBefore + 1;
			lblAndX.Text = "and " + chapterAfter;

			txtChapterBefore.Text = GetchapterName(chapterBefore);
			txtChapterAfter.Text = GetchapterName(chapterAfter);
		}

		private string GetchapterName(int index)
		{
			// One-based index from the numeric up/down
			var chapters = m_StoryManager.Story.Chapters;
			// Returns "-" for an empty side of the gap: value 0 has no chapter before it, and
			// value N (the chapter count) has none after it.
			if (index <= 0 || index > chapters.Length) return "-";
			return chapters[index - 1].Title;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (string.Empty.Equals(txtNewChapter.Text))
			{
				MessageBox.Show(this, "Chapter needs a title!", FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			NewChapterIndex = (int) numBeforeChapter.Value;

			List<FimFictionStoryChapter> chapterList = new List<FimFictionStoryChapter>(m_StoryManager.Story.Chapters);
			m_Newchapter.Title = txtNewChapter.Text;

			// A count of -1 is replaced by 0 so it does not lower the total summed below.
			if (m_Newchapter.CalculatedWords == -1) {
				m_Newchapter.CalculatedWords = 0;
			}

			// The up/down value is used as a zero-based insert position. Value 2 puts the chapter
			// after the first two entries, between one-based chapters 2 and 3.
			chapterList.Insert(NewChapterIndex, m_Newchapter);
			m_StoryManager.Story.Chapters = chapterList.ToArray();

			// Recalculate the story's total word count
			int newWords = 0;
			foreach (FimFictionStoryChapter ch in m_StoryManager.Story.Chapters)
			{
				newWords += ch.CalculatedWords;
			}
			m_StoryManager.Story.CalculatedWords = newWords;

			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void numBeforeChapter_ValueChanged(object sender, EventArgs e)
		{
			SetChapterInfo();
		}

		private void btnLoadChapter_Click(object sender, EventArgs e)
		{
			FrmDownloadChapter frmDownload = new FrmDownloadChapter(m_StoryManager);
			frmDownload.StartPosition = FormStartPosition.CenterParent;

			DialogResult downloadResult = frmDownload.ShowDialog(this);
			frmDownload.Dispose();
			if (downloadResult != DialogResult.OK) return;

			// The downloaded chapter replaces the pending one outright, including its Id. Its
			// title goes into the text box, where OK reads it back, so it can still be edited.
			m_Newchapter = frmDownload.Chapter;
			txtNewChapter.Text = m_Newchapter.Title;
		}

		private void frmAddChapter_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only close requests whose reason is None are cancelled; other closes go through.
			if (e.CloseReason == CloseReason.None)
				e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			btnCancel = new Button();
			btnOk = new Button();
			txtNewChapter = new TextBox();
			numBeforeChapter = new EnhNumericUpDown();
			lblBetween = new Label();
			lblAndX = new Label();
			txtChapterBefore = new TextBox();
			txtChapterAfter = new TextBox();
			btnLoadChapter = new Button();
			((ISupportInitialize)numBeforeChapter).BeginInit();
			SuspendLayout();
			//
			// btnCancel
			//
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(297, 113);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 8;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			//
			// btnOk
			//
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnOk.Location = new Point(12, 113);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 7;
			btnOk.Text = "OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;
			//
			// txtNewChapter
			//
			txtNewChapter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtNewChapter.Location = new Point(12, 59);
			txtNewChapter.Name = "txtNewChapter";
			txtNewChapter.Size = new Size(357, 20);
			txtNewChapter.TabIndex = 5;
			//
			// numBeforeChapter
			//
			numBeforeChapter.Location = new Point(109, 7);
			numBeforeChapter.Name = "numBeforeChapter";
			numBeforeChapter.Size = new Size(48, 20);
			numBeforeChapter.TabIndex = 2;
			numBeforeChapter.ValueChanged += numBeforeChapter_ValueChanged;
			//
			// lblBetween
			//
			lblBetween.AutoSize = true;
			lblBetween.Location = new Point(12, 9);
			lblBetween.Name = "lblBetween";
			lblBetween.Size = new Size(91, 13);
			lblBetween.TabIndex = 1;
			lblBetween.Text = "Position: between";
			//
			// lblAndX
			//
			lblAndX.AutoSize = true;
			lblAndX.Location = new Point(163, 9);
			lblAndX.Name = "lblAndX";
			lblAndX.Size = new Size(34, 13);
			lblAndX.TabIndex = 3;
			lblAndX.Text = "and 1";
			//
			// txtChapterBefore
			//
			txtChapterBefore.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtChapterBefore.Location = new Point(12, 33);
			txtChapterBefore.Name = "txtChapterBefore";
			txtChapterBefore.ReadOnly = true;
			txtChapterBefore.Size = new Size(357, 20);
			txtChapterBefore.TabIndex = 4;
			txtChapterBefore.TabStop = false;
			//
			// txtChapterAfter
			//
			txtChapterAfter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtChapterAfter.Location = new Point(12, 85);
			txtChapterAfter.Name = "txtChapterAfter";
			txtChapterAfter.ReadOnly = true;
			txtChapterAfter.Size = new Size(357, 20);
			txtChapterAfter.TabIndex = 6;
			txtChapterAfter.TabStop = false;
			//
			// btnLoadChapter
			//
			btnLoadChapter.Anchor = AnchorStyles.Bottom;
			btnLoadChapter.Location = new Point(111, 113);
			btnLoadChapter.Name = "btnLoadChapter";
			btnLoadChapter.Size = new Size(163, 23);
			btnLoadChapter.TabIndex = 10;
			btnLoadChapter.Text = "Download chapter...";
			btnLoadChapter.UseVisualStyleBackColor = true;
			btnLoadChapter.Click += btnLoadChapter_Click;
			//
			// frmAddChapter
			//
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(384, 148);
			Controls.Add(btnLoadChapter);
			Controls.Add(txtChapterAfter);
			Controls.Add(txtChapterBefore);
			Controls.Add(lblAndX);
			Controls.Add(lblBetween);
			Controls.Add(numBeforeChapter);
			Controls.Add(txtNewChapter);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = Resources.fimfic2epub;
			MaximizeBox = false;
			Name = "frmAddChapter";
			Text = "Add chapter";
			FormClosing += frmAddChapter_FormClosing;
			((ISupportInitialize)numBeforeChapter).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

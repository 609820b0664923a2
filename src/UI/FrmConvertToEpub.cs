/*
 * Collects the EPUB destination path and two output options before a conversion. The constructor
 * fills the form from the downloader's story and settings. Browse picks a new path through a save
 * dialog. OK copies the path into EpubWritePath and writes the checkbox states into the
 * downloader's Settings. The link in the chapter-title hint opens FrmEditChapterInfo as a nested
 * modal dialog on the same downloader.
 */
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;
using FimFictionConverter.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FimFictionConverter.UI
{
	public class FrmConvertToEpub : Form
	{
		protected readonly FimFicDownloader m_StoryManager;
		public string EpubWritePath;
		protected readonly string onlyNeededChapter1 = "Only needed if the story ";
		protected readonly string onlyNeededChapter2 = "doesn't have them already";

		private IContainer components;
		private Button btnOk;
		private Button btnCancel;
		private Label label2;
		private CheckBox chkAddTitles;
		private LinkLabel lblOnlyNeededChapter;
		private TextBox txtEpubWritePath;
		private Label label1;
		private Button btnBrowse;
		private CheckBox chkAddCoverTitle;
		private Label lblOnlyNeededCover;

		public FrmConvertToEpub(FimFicDownloader storyManager, string epubDestPath)
		{
			m_StoryManager = storyManager;
			EpubWritePath = epubDestPath;
			InitializeComponent();

			// Without a cover image the cover-title option is locked. It is set off when the
			// synopsis page is enabled and on when it is not, and the hint text says which case
			// applies.
			if (storyManager.Settings.GetCover(storyManager.Story) == null) {
				chkAddCoverTitle.Enabled = false;
				string coverText;
				if (m_StoryManager.Settings.AddSynopsisPage) {
					chkAddCoverTitle.Checked = false;
					coverText = "Synopsis already contains title; no cover page will be added";
				}
				else {
					chkAddCoverTitle.Checked = true;
					coverText = "Synopsis page is disabled; a title-only cover page will be added";
				}
				lblOnlyNeededCover.Text = "(No cover image available. " + coverText + ")";
			} 

			lblOnlyNeededChapter.Text = "(" + onlyNeededChapter1 + onlyNeededChapter2 + ")";
			lblOnlyNeededChapter.Links.Clear();
			// Clearing first drops the label's existing link, so only the second fragment is
			// clickable. The text starts with "(" plus the 25-character first fragment, so the
			// link starts at index 26 and spans 25 characters.
			lblOnlyNeededChapter.Links.Add(lblOnlyNeededChapter.Text.IndexOf(onlyNeededChapter2, StringComparison.Ordinal), onlyNeededChapter2.Length);
			lblOnlyNeededChapter.LinkClicked += lblOnlyNeeded_Click;
			txtEpubWritePath.Text = EpubWritePath;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = FimFictionConverterSettings.FILTER_EPUB_SAVE;

			// The save dialog starts in the current path's folder with its file name. FileName is
			// read before Dispose, and every result other than Cancel is accepted.
			string beforepath = txtEpubWritePath.Text;
			sfd.InitialDirectory = Path.GetDirectoryName(beforepath);
			sfd.FileName = Path.GetFileName(beforepath);
			DialogResult result = sfd.ShowDialog();
			string fileName = sfd.FileName;
			sfd.Dispose();
			if (result == DialogResult.Cancel) return;

			// The path changes here immediately, so EpubWritePath holds the chosen file even if
			// the form is later cancelled.
			EpubWritePath = fileName;
			txtEpubWritePath.Text = EpubWritePath;
		}

		private void frmConvertToEpub_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.None)
				e.Cancel = true;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Apply changes
			EpubWritePath = txtEpubWritePath.Text;

			FimFictionConverterSettings settings = m_StoryManager.Settings;
			// These settings are written only on OK; Cancel leaves them as they were. The OK
			// dialog result comes from the button's DialogResult property, not from this handler.
			settings.AddTitleToCover = chkAddCoverTitle.Checked;
			settings.AddTitlesToChapters = chkAddTitles.Checked;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void lblOnlyNeeded_Click(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The nested form takes the owner's size when there is an owner, copies this form's
			// window state, and is disposed once its modal run ends.
			FrmEditChapterInfo frmChapterInfo = new FrmEditChapterInfo(m_StoryManager, 0, true);
			if (Owner != null) frmChapterInfo.Size = new System.Drawing.Size(Owner.Width, Owner.Height);
			frmChapterInfo.StartPosition = FormStartPosition.CenterParent;
			frmChapterInfo.WindowState = WindowState;

			frmChapterInfo.ShowDialog(this);
			frmChapterInfo.Dispose();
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
			btnOk = new Button();
			btnCancel = new Button();
			label2 = new Label();
			chkAddTitles = new CheckBox();
			lblOnlyNeededChapter = new LinkLabel();
			txtEpubWritePath = new TextBox();
			label1 = new Label();
			btnBrowse = new Button();
			chkAddCoverTitle = new CheckBox();
			lblOnlyNeededCover = new Label();
			SuspendLayout();
			//
			// btnOk
			//
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(304, 169);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(81, 23);
			btnOk.TabIndex = 30;
			btnOk.Text = "OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;
			//
			// btnCancel
			//
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(391, 169);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(81, 23);
			btnCancel.TabIndex = 31;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			//
			// label2
			//
			label2.AutoSize = true;
			label2.Location = new Point(12, 58);
			label2.Name = "label2";
			label2.Size = new Size(109, 13);
			label2.TabIndex = 4;
			label2.Text = "EPUB writing options:";
			//
			// chkAddTitles
			//
			chkAddTitles.AutoSize = true;
			chkAddTitles.Checked = true;
			chkAddTitles.CheckState = CheckState.Checked;
			chkAddTitles.Location = new Point(12, 110);
			chkAddTitles.Name = "chkAddTitles";
			chkAddTitles.Size = new Size(273, 17);
			chkAddTitles.TabIndex = 11;
			chkAddTitles.Text = "Add chapter title header at the start of each chapter.";
			chkAddTitles.UseVisualStyleBackColor = true;
			//
			// lblOnlyNeededChapter
			//
			lblOnlyNeededChapter.AutoSize = true;
			lblOnlyNeededChapter.Location = new Point(36, 130);
			lblOnlyNeededChapter.Name = "lblOnlyNeededChapter";
			lblOnlyNeededChapter.Size = new Size(103, 13);
			lblOnlyNeededChapter.TabIndex = 12;
			lblOnlyNeededChapter.TabStop = true;
			lblOnlyNeededChapter.Text = "OnlyNeededChapter";
			//
			// txtEpubWritePath
			//
			txtEpubWritePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtEpubWritePath.BackColor = SystemColors.Window;
			txtEpubWritePath.Location = new Point(12, 25);
			txtEpubWritePath.Name = "txtEpubWritePath";
			txtEpubWritePath.ReadOnly = true;
			txtEpubWritePath.Size = new Size(373, 20);
			txtEpubWritePath.TabIndex = 2;
			//
			// label1
			//
			label1.AutoSize = true;
			label1.Location = new Point(9, 9);
			label1.Name = "label1";
			label1.Size = new Size(117, 13);
			label1.TabIndex = 1;
			label1.Text = "EPUB destination path:";
			//
			// btnBrowse
			//
			btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnBrowse.Location = new Point(391, 23);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.Size = new Size(81, 23);
			btnBrowse.TabIndex = 3;
			btnBrowse.Text = "Browse...";
			btnBrowse.UseVisualStyleBackColor = true;
			btnBrowse.Click += btnBrowse_Click;
			//
			// chkAddCoverTitle
			//
			chkAddCoverTitle.AutoSize = true;
			chkAddCoverTitle.Location = new Point(12, 74);
			chkAddCoverTitle.Name = "chkAddCoverTitle";
			chkAddCoverTitle.Size = new Size(176, 17);
			chkAddCoverTitle.TabIndex = 32;
			chkAddCoverTitle.Text = "Add story title to the cover page";
			chkAddCoverTitle.UseVisualStyleBackColor = true;
			//
			// lblOnlyNeededCover
			//
			lblOnlyNeededCover.AutoSize = true;
			lblOnlyNeededCover.Location = new Point(36, 94);
			lblOnlyNeededCover.Name = "lblOnlyNeededCover";
			lblOnlyNeededCover.Size = new Size(259, 13);
			lblOnlyNeededCover.TabIndex = 33;
			lblOnlyNeededCover.TabStop = true;
			lblOnlyNeededCover.Text = "(Could be added if the cover doesn't have a title on it)";
			//
			// FrmConvertToEpub
			//
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(484, 204);
			Controls.Add(lblOnlyNeededCover);
			Controls.Add(chkAddCoverTitle);
			Controls.Add(btnBrowse);
			Controls.Add(label1);
			Controls.Add(txtEpubWritePath);
			Controls.Add(lblOnlyNeededChapter);
			Controls.Add(chkAddTitles);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(label2);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = Resources.fimfic2epub;
			MaximizeBox = false;
			Name = "FrmConvertToEpub";
			Text = "EPUB conversion";
			FormClosing += frmConvertToEpub_FormClosing;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

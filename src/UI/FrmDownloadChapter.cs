/*
 * Dialog that hands the typed link or id and the password to FimFicDownloader.GetChapterFromUrl.
 * It stays open on an empty box or a null result. After OK, the caller reads the downloaded
 * chapter from the public Chapter field.
 */
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;
using FimFictionConverter.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FimFictionConverter.UI
{
	/// <summary>
	/// Asks for a chapter link or id (and an optional password) and downloads that chapter.
	/// </summary>
	public class FrmDownloadChapter : Form
	{
		private readonly FimFicDownloader m_StoryManager;
		/// <summary>
		/// Set only by a successful OK; it stays null after Cancel.
		/// </summary>
		public FimFictionStoryChapter Chapter;

		private IContainer components;
		private Label lblChapterUrl;
		private TextBox txtChapterUrl;
		private Label lblPassword;
		private TextBox txtPassword;
		private Button btnOk;
		private Button btnCancel;

		public FrmDownloadChapter(FimFicDownloader storyManager)
		{
			m_StoryManager = storyManager;
			InitializeComponent();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Only a truly empty box is caught; whitespace goes on to the downloader.
			if (string.Empty.Equals(txtChapterUrl.Text))
			{
				txtChapterUrl.Focus();
				return;
			}
			// An empty password box means the chapter is not protected.
			FimFictionStoryChapter chapter = m_StoryManager.GetChapterFromUrl(txtChapterUrl.Text, txtPassword.Text);
			// A null result is the only failure sign here; the message box and the refocus keep
			// the dialog open for another try.
			if (chapter == null)
			{
				MessageBox.Show(this, "Could not download the chapter!", FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				txtChapterUrl.Focus();
				return;
			}
			Chapter = chapter;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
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
			lblChapterUrl = new Label();
			txtChapterUrl = new TextBox();
			lblPassword = new Label();
			txtPassword = new TextBox();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();
			//
			// lblChapterUrl
			//
			lblChapterUrl.AutoSize = true;
			lblChapterUrl.Location = new Point(12, 9);
			lblChapterUrl.Name = "lblChapterUrl";
			lblChapterUrl.Size = new Size(180, 13);
			lblChapterUrl.TabIndex = 0;
			lblChapterUrl.Text = "Chapter link or id (or story link/chapter number):";
			//
			// txtChapterUrl
			//
			txtChapterUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtChapterUrl.Location = new Point(12, 25);
			txtChapterUrl.Name = "txtChapterUrl";
			txtChapterUrl.Size = new Size(357, 20);
			txtChapterUrl.TabIndex = 1;
			//
			// lblPassword
			//
			lblPassword.AutoSize = true;
			lblPassword.Location = new Point(12, 52);
			lblPassword.Name = "lblPassword";
			lblPassword.Size = new Size(130, 13);
			lblPassword.TabIndex = 2;
			lblPassword.Text = "Password (if it has one):";
			//
			// txtPassword
			//
			txtPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtPassword.Location = new Point(12, 68);
			txtPassword.Name = "txtPassword";
			txtPassword.Size = new Size(357, 20);
			txtPassword.TabIndex = 3;
			txtPassword.UseSystemPasswordChar = true;
			//
			// btnOk
			//
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnOk.Location = new Point(12, 98);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 4;
			btnOk.Text = "OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;
			//
			// btnCancel
			//
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(294, 98);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 5;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			//
			// FrmDownloadChapter
			//
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(384, 133);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(txtPassword);
			Controls.Add(lblPassword);
			Controls.Add(txtChapterUrl);
			Controls.Add(lblChapterUrl);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = Resources.fimfic2epub;
			MaximizeBox = false;
			Name = "FrmDownloadChapter";
			Text = "Download chapter";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

/*
 * Dialog that loads the id, URL, title and author fields of a story into its controls when built.
 * It writes them back into the same story object only from the OK handler, and the caller reads
 * the outcome through DialogResult.
 */
using FimFictionConverter.Domain;
using FimFictionConverter.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FimFictionConverter.UI
{
	/// <summary>
	/// Edits the story vitals that the story info editor protects: story id, URL, title, author id
	/// and author name. OK writes them to the story it was given; Cancel changes nothing.
	/// </summary>
	public class FrmDeepInternals : Form
	{
		private readonly FimFictionStory m_Story;

		private IContainer components;
		private Label lblStoryId;
		private NumericUpDown numStoryId;
		private Label lblUrl;
		private TextBox txtUrl;
		private Label lblTitle;
		private TextBox txtTitle;
		private Label lblAuthorId;
		private NumericUpDown numAuthorId;
		private Label lblAuthorName;
		private TextBox txtAuthorName;
		private Button btnOk;
		private Button btnCancel;

		public FrmDeepInternals(FimFictionStory story)
		{
			m_Story = story;
			// Must run before the values below are set, because it raises both Maximum values to
			// int.MaxValue; with the default Maximum of 100, any larger id would throw.
			InitializeComponent();

			// Minimum stays at its default of 0, and a Value below Minimum throws, so a negative
			// id shows as 0 and is saved as 0 on OK.
			numStoryId.Value = Math.Max(0, story.Id);
			txtUrl.Text = story.Url;
			txtTitle.Text = story.Title;
			numAuthorId.Value = Math.Max(0, story.Author.Id);
			txtAuthorName.Text = story.Author.Name;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Maximum is int.MaxValue, so the cast cannot overflow.
			m_Story.Id = (int)numStoryId.Value;
			m_Story.Url = txtUrl.Text;
			m_Story.Title = txtTitle.Text;
			// The story's author may be shared with the story it was cloned from: give it its own.
			m_Story.Author = m_Story.Author.Clone();
			m_Story.Author.Id = (int)numAuthorId.Value;
			m_Story.Author.Name = txtAuthorName.Text;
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
			lblStoryId = new Label();
			numStoryId = new NumericUpDown();
			lblUrl = new Label();
			txtUrl = new TextBox();
			lblTitle = new Label();
			txtTitle = new TextBox();
			lblAuthorId = new Label();
			numAuthorId = new NumericUpDown();
			lblAuthorName = new Label();
			txtAuthorName = new TextBox();
			btnOk = new Button();
			btnCancel = new Button();
			((ISupportInitialize)numStoryId).BeginInit();
			((ISupportInitialize)numAuthorId).BeginInit();
			SuspendLayout();
			//
			// lblStoryId
			//
			lblStoryId.AutoSize = true;
			lblStoryId.Location = new Point(12, 14);
			lblStoryId.Name = "lblStoryId";
			lblStoryId.Size = new Size(47, 13);
			lblStoryId.TabIndex = 0;
			lblStoryId.Text = "Story id:";
			//
			// numStoryId
			//
			numStoryId.Location = new Point(95, 12);
			numStoryId.Maximum = int.MaxValue;
			numStoryId.Name = "numStoryId";
			numStoryId.Size = new Size(100, 20);
			numStoryId.TabIndex = 1;
			//
			// lblUrl
			//
			lblUrl.AutoSize = true;
			lblUrl.Location = new Point(12, 41);
			lblUrl.Name = "lblUrl";
			lblUrl.Size = new Size(32, 13);
			lblUrl.TabIndex = 2;
			lblUrl.Text = "URL:";
			//
			// txtUrl
			//
			txtUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtUrl.Location = new Point(95, 38);
			txtUrl.Name = "txtUrl";
			txtUrl.Size = new Size(377, 20);
			txtUrl.TabIndex = 3;
			//
			// lblTitle
			//
			lblTitle.AutoSize = true;
			lblTitle.Location = new Point(12, 67);
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new Size(30, 13);
			lblTitle.TabIndex = 4;
			lblTitle.Text = "Title:";
			//
			// txtTitle
			//
			txtTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtTitle.Location = new Point(95, 64);
			txtTitle.Name = "txtTitle";
			txtTitle.Size = new Size(377, 20);
			txtTitle.TabIndex = 5;
			//
			// lblAuthorId
			//
			lblAuthorId.AutoSize = true;
			lblAuthorId.Location = new Point(12, 93);
			lblAuthorId.Name = "lblAuthorId";
			lblAuthorId.Size = new Size(53, 13);
			lblAuthorId.TabIndex = 6;
			lblAuthorId.Text = "Author id:";
			//
			// numAuthorId
			//
			numAuthorId.Location = new Point(95, 90);
			numAuthorId.Maximum = int.MaxValue;
			numAuthorId.Name = "numAuthorId";
			numAuthorId.Size = new Size(100, 20);
			numAuthorId.TabIndex = 7;
			//
			// lblAuthorName
			//
			lblAuthorName.AutoSize = true;
			lblAuthorName.Location = new Point(12, 119);
			lblAuthorName.Name = "lblAuthorName";
			lblAuthorName.Size = new Size(70, 13);
			lblAuthorName.TabIndex = 8;
			lblAuthorName.Text = "Author name:";
			//
			// txtAuthorName
			//
			txtAuthorName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtAuthorName.Location = new Point(95, 116);
			txtAuthorName.Name = "txtAuthorName";
			txtAuthorName.Size = new Size(377, 20);
			txtAuthorName.TabIndex = 9;
			//
			// btnOk
			//
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnOk.Location = new Point(12, 146);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 10;
			btnOk.Text = "OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;
			//
			// btnCancel
			//
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(397, 146);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 11;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			//
			// FrmDeepInternals
			//
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(484, 181);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(txtAuthorName);
			Controls.Add(lblAuthorName);
			Controls.Add(numAuthorId);
			Controls.Add(lblAuthorId);
			Controls.Add(txtTitle);
			Controls.Add(lblTitle);
			Controls.Add(txtUrl);
			Controls.Add(lblUrl);
			Controls.Add(numStoryId);
			Controls.Add(lblStoryId);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = Resources.fimfic2epub;
			MaximizeBox = false;
			Name = "FrmDeepInternals";
			Text = "Edit story internals";
			((ISupportInitialize)numStoryId).EndInit();
			((ISupportInitialize)numAuthorId).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

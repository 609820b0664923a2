using System;
using System.Windows.Forms;
using FimFictionConverter.Properties;

namespace FimFictionConverter.UI
{
	partial class FrmEditChapterInfo
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private TextBox txtChapterContents;
		private TextBox txtAuthorsNotes;
		private Button btnClearAuthorsNote;
		private Label lblAuthorsNote;
		private Label lblChapterContents;
		private CheckBox chkAuthorsNoteOnTop;
		private TextBox txtChapterTitle;
		private Button btnCloseFrame;
		private EnhNumericUpDown numCurrentChapter;
		private Button btnPrevious;
		private Button btnNext;
		private Button btnRevert;
		private System.Windows.Forms.Label lblChapterTitle;
		private System.Windows.Forms.TextBox txtChapterId;
		private System.Windows.Forms.Label lblChapterId;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtChapterContents = new System.Windows.Forms.TextBox();
            this.txtAuthorsNotes = new System.Windows.Forms.TextBox();
            this.btnClearAuthorsNote = new System.Windows.Forms.Button();
            this.lblAuthorsNote = new System.Windows.Forms.Label();
            this.lblChapterContents = new System.Windows.Forms.Label();
            this.chkAuthorsNoteOnTop = new System.Windows.Forms.CheckBox();
            this.txtChapterTitle = new System.Windows.Forms.TextBox();
            this.btnCloseFrame = new System.Windows.Forms.Button();
            this.btnPrevious = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnRevert = new System.Windows.Forms.Button();
            this.lblChapterTitle = new System.Windows.Forms.Label();
            this.txtChapterId = new System.Windows.Forms.TextBox();
            this.lblChapterId = new System.Windows.Forms.Label();
            this.numCurrentChapter = new EnhNumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numCurrentChapter)).BeginInit();
			this.SuspendLayout();
            // 
            // txtChapterContents
            // 
            this.txtChapterContents.AcceptsReturn = true;
            this.txtChapterContents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtChapterContents.Location = new System.Drawing.Point(12, 99);
            this.txtChapterContents.MaxLength = 2000000;
            this.txtChapterContents.Multiline = true;
            this.txtChapterContents.Name = "txtChapterContents";
            this.txtChapterContents.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtChapterContents.Size = new System.Drawing.Size(660, 206);
            this.txtChapterContents.TabIndex = 5;
            this.txtChapterContents.TextChanged += new System.EventHandler(this.ContentChangedEvent);
            this.txtChapterContents.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDown);
            // 
            // txtAuthorsNotes
            // 
            this.txtAuthorsNotes.AcceptsReturn = true;
            this.txtAuthorsNotes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAuthorsNotes.Location = new System.Drawing.Point(12, 340);
            this.txtAuthorsNotes.MaxLength = 500000;
            this.txtAuthorsNotes.Multiline = true;
            this.txtAuthorsNotes.Name = "txtAuthorsNotes";
            this.txtAuthorsNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAuthorsNotes.Size = new System.Drawing.Size(660, 121);
            this.txtAuthorsNotes.TabIndex = 8;
            this.txtAuthorsNotes.TextChanged += new System.EventHandler(this.ContentChangedEvent);
            this.txtAuthorsNotes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDown);
            // 
            // btnClearAuthorsNote
            // 
            this.btnClearAuthorsNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearAuthorsNote.Location = new System.Drawing.Point(537, 311);
            this.btnClearAuthorsNote.Name = "btnClearAuthorsNote";
            this.btnClearAuthorsNote.Size = new System.Drawing.Size(135, 23);
            this.btnClearAuthorsNote.TabIndex = 7;
            this.btnClearAuthorsNote.Text = "Clear author\'s note";
            this.btnClearAuthorsNote.UseVisualStyleBackColor = true;
            this.btnClearAuthorsNote.Click += new System.EventHandler(this.btnClearAuthorsNote_Click);
            // 
            // lblAuthorsNote
            // 
            this.lblAuthorsNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAuthorsNote.AutoSize = true;
            this.lblAuthorsNote.Location = new System.Drawing.Point(12, 316);
            this.lblAuthorsNote.Name = "lblAuthorsNote";
            this.lblAuthorsNote.Size = new System.Drawing.Size(72, 13);
            this.lblAuthorsNote.TabIndex = 35;
            this.lblAuthorsNote.Text = "Author\'s note:";
            // 
            // lblChapterContents
            // 
            this.lblChapterContents.AutoSize = true;
            this.lblChapterContents.Location = new System.Drawing.Point(12, 83);
            this.lblChapterContents.Name = "lblChapterContents";
            this.lblChapterContents.Size = new System.Drawing.Size(91, 13);
            this.lblChapterContents.TabIndex = 34;
            this.lblChapterContents.Text = "Chapter contents:";
            // 
            // chkAuthorsNoteOnTop
            // 
            this.chkAuthorsNoteOnTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAuthorsNoteOnTop.AutoSize = true;
            this.chkAuthorsNoteOnTop.Location = new System.Drawing.Point(101, 315);
            this.chkAuthorsNoteOnTop.Name = "chkAuthorsNoteOnTop";
            this.chkAuthorsNoteOnTop.Size = new System.Drawing.Size(121, 17);
            this.chkAuthorsNoteOnTop.TabIndex = 6;
            this.chkAuthorsNoteOnTop.Text = "Author\'s note on top";
            this.chkAuthorsNoteOnTop.UseVisualStyleBackColor = true;
            this.chkAuthorsNoteOnTop.CheckedChanged += new System.EventHandler(this.ContentChangedEvent);
            // 
            // txtChapterTitle
            // 
            this.txtChapterTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtChapterTitle.Location = new System.Drawing.Point(15, 60);
            this.txtChapterTitle.Name = "txtChapterTitle";
            this.txtChapterTitle.Size = new System.Drawing.Size(657, 20);
            this.txtChapterTitle.TabIndex = 4;
            this.txtChapterTitle.TextChanged += new System.EventHandler(this.ContentChangedEvent);
            // 
            // btnCloseFrame
            // 
            this.btnCloseFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCloseFrame.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCloseFrame.Location = new System.Drawing.Point(12, 467);
            this.btnCloseFrame.Name = "btnCloseFrame";
            this.btnCloseFrame.Size = new System.Drawing.Size(135, 23);
            this.btnCloseFrame.TabIndex = 9;
            this.btnCloseFrame.Text = "Close";
            this.btnCloseFrame.UseVisualStyleBackColor = true;
            this.btnCloseFrame.Click += new System.EventHandler(this.btnCloseFrame_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.Location = new System.Drawing.Point(12, 9);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(75, 23);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.Text = "<-";
            this.btnPrevious.UseVisualStyleBackColor = true;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(597, 9);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = "->";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnRevert
            // 
            this.btnRevert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRevert.Location = new System.Drawing.Point(537, 467);
            this.btnRevert.Name = "btnRevert";
            this.btnRevert.Size = new System.Drawing.Size(135, 23);
            this.btnRevert.TabIndex = 9;
            this.btnRevert.Text = "Revert";
            this.btnRevert.UseVisualStyleBackColor = true;
            this.btnRevert.Click += new System.EventHandler(this.btnRevert_Click);
            // 
            // lblChapterTitle
            // 
            this.lblChapterTitle.AutoSize = true;
            this.lblChapterTitle.Location = new System.Drawing.Point(12, 44);
            this.lblChapterTitle.Name = "lblChapterTitle";
            this.lblChapterTitle.Size = new System.Drawing.Size(66, 13);
            this.lblChapterTitle.TabIndex = 36;
            this.lblChapterTitle.Text = "Chapter title:";
            // 
            // txtChapterId
            // 
            this.txtChapterId.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtChapterId.Location = new System.Drawing.Point(275, 34);
            this.txtChapterId.Name = "txtChapterId";
            this.txtChapterId.ReadOnly = true;
            this.txtChapterId.Size = new System.Drawing.Size(135, 20);
            this.txtChapterId.TabIndex = 37;
            // 
            // lblChapterId
            // 
            this.lblChapterId.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblChapterId.AutoSize = true;
            this.lblChapterId.Location = new System.Drawing.Point(255, 37);
            this.lblChapterId.Name = "lblChapterId";
            this.lblChapterId.Size = new System.Drawing.Size(19, 13);
            this.lblChapterId.TabIndex = 38;
            this.lblChapterId.Text = "Id:";
            // 
            // numCurrentChapter
            // 
            this.numCurrentChapter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.numCurrentChapter.EnteredValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numCurrentChapter.Location = new System.Drawing.Point(275, 12);
            this.numCurrentChapter.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numCurrentChapter.Name = "numCurrentChapter";
            this.numCurrentChapter.Size = new System.Drawing.Size(135, 20);
            this.numCurrentChapter.TabIndex = 2;
            this.numCurrentChapter.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numCurrentChapter.ValueEntered += new System.EventHandler<FimFictionConverter.UI.ValueEnteredEventArgs>(this.numCurrentChapter_ValueEntered);
            // 
            // FrmEditChapterInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCloseFrame;
            this.ClientSize = new System.Drawing.Size(684, 502);
            this.Controls.Add(this.txtChapterId);
            this.Controls.Add(this.lblChapterTitle);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.numCurrentChapter);
            this.Controls.Add(this.btnRevert);
            this.Controls.Add(this.btnCloseFrame);
            this.Controls.Add(this.txtChapterTitle);
            this.Controls.Add(this.chkAuthorsNoteOnTop);
            this.Controls.Add(this.lblAuthorsNote);
            this.Controls.Add(this.lblChapterContents);
            this.Controls.Add(this.btnClearAuthorsNote);
            this.Controls.Add(this.txtAuthorsNotes);
            this.Controls.Add(this.txtChapterContents);
            this.Controls.Add(this.lblChapterId);
            this.Icon = FimFictionConverter.Properties.Resources.fimfic2epub;
            this.MinimumSize = new System.Drawing.Size(500, 470);
            this.Name = "FrmEditChapterInfo";
            this.Text = "Edit chapter information";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditChapterInfo_FormClosing);
            this.Load += new System.EventHandler(this.frmEditChapterInfo_Load);
            this.Shown += new System.EventHandler(this.frmEditChapterInfo_Shown);
			((System.ComponentModel.ISupportInitialize)(this.numCurrentChapter)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}

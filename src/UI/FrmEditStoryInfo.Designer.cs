namespace FimFictionConverter.UI
{
	partial class FrmEditStoryInfo
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.txtLongDescription = new System.Windows.Forms.TextBox();
			this.txtShortDescription = new System.Windows.Forms.TextBox();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblShortDescription = new System.Windows.Forms.Label();
			this.lblLongDescription = new System.Windows.Forms.Label();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.lstTags = new System.Windows.Forms.ListBox();
			this.lblTags = new System.Windows.Forms.Label();
			this.txtAddTag = new System.Windows.Forms.TextBox();
			this.btnAddTag = new System.Windows.Forms.Button();
			this.btnRemoveTags = new System.Windows.Forms.Button();
			this.btnRevert = new System.Windows.Forms.Button();
			this.btnCloseFrame = new System.Windows.Forms.Button();
			this.txtCoverLarge = new System.Windows.Forms.TextBox();
			this.txtCoverSmall = new System.Windows.Forms.TextBox();
			this.lblCoverLarge = new System.Windows.Forms.Label();
			this.lblCoverSmall = new System.Windows.Forms.Label();
			this.lblCoverSource = new System.Windows.Forms.Label();
			this.txtCoverSource = new System.Windows.Forms.TextBox();
			this.btnEditInternals = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtLongDescription
			// 
			this.txtLongDescription.AcceptsReturn = true;
			this.txtLongDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtLongDescription.Location = new System.Drawing.Point(12, 353);
			this.txtLongDescription.MaxLength = 500000;
			this.txtLongDescription.Multiline = true;
			this.txtLongDescription.Name = "txtLongDescription";
			this.txtLongDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtLongDescription.Size = new System.Drawing.Size(660, 127);
			this.txtLongDescription.TabIndex = 31;
			this.txtLongDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDown);
			// 
			// txtShortDescription
			// 
			this.txtShortDescription.AcceptsReturn = true;
			this.txtShortDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtShortDescription.Location = new System.Drawing.Point(12, 76);
			this.txtShortDescription.MaxLength = 250;
			this.txtShortDescription.Multiline = true;
			this.txtShortDescription.Name = "txtShortDescription";
			this.txtShortDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtShortDescription.Size = new System.Drawing.Size(660, 47);
			this.txtShortDescription.TabIndex = 6;
			this.txtShortDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDown);
			// 
			// txtTitle
			// 
			this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTitle.Location = new System.Drawing.Point(73, 5);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.ReadOnly = true;
			this.txtTitle.Size = new System.Drawing.Size(599, 20);
			this.txtTitle.TabIndex = 2;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Location = new System.Drawing.Point(12, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(30, 13);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "Title:";
			// 
			// lblShortDescription
			// 
			this.lblShortDescription.AutoSize = true;
			this.lblShortDescription.Location = new System.Drawing.Point(12, 57);
			this.lblShortDescription.Name = "lblShortDescription";
			this.lblShortDescription.Size = new System.Drawing.Size(89, 13);
			this.lblShortDescription.TabIndex = 5;
			this.lblShortDescription.Text = "Short description:";
			// 
			// lblLongDescription
			// 
			this.lblLongDescription.AutoSize = true;
			this.lblLongDescription.Location = new System.Drawing.Point(9, 337);
			this.lblLongDescription.Name = "lblLongDescription";
			this.lblLongDescription.Size = new System.Drawing.Size(88, 13);
			this.lblLongDescription.TabIndex = 30;
			this.lblLongDescription.Text = "Long description:";
			// 
			// lblAuthor
			// 
			this.lblAuthor.AutoSize = true;
			this.lblAuthor.Location = new System.Drawing.Point(12, 34);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(41, 13);
			this.lblAuthor.TabIndex = 3;
			this.lblAuthor.Text = "Author:";
			// 
			// txtAuthor
			// 
			this.txtAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAuthor.Location = new System.Drawing.Point(73, 31);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.ReadOnly = true;
			this.txtAuthor.Size = new System.Drawing.Size(517, 20);
			this.txtAuthor.TabIndex = 4;
			// 
			// lstTags
			// 
			this.lstTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lstTags.FormattingEnabled = true;
			this.lstTags.Location = new System.Drawing.Point(12, 148);
			this.lstTags.Name = "lstTags";
			this.lstTags.ScrollAlwaysVisible = true;
			this.lstTags.Size = new System.Drawing.Size(429, 69);
			this.lstTags.TabIndex = 8;
			// 
			// lblTags
			// 
			this.lblTags.AutoSize = true;
			this.lblTags.Location = new System.Drawing.Point(9, 129);
			this.lblTags.Name = "lblTags";
			this.lblTags.Size = new System.Drawing.Size(34, 13);
			this.lblTags.TabIndex = 7;
			this.lblTags.Text = "Tags:";
			// 
			// txtAddTag
			// 
			this.txtAddTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txtAddTag.Location = new System.Drawing.Point(447, 179);
			this.txtAddTag.Name = "txtAddTag";
			this.txtAddTag.Size = new System.Drawing.Size(143, 20);
			this.txtAddTag.TabIndex = 10;
			this.txtAddTag.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAddTag_KeyPress);
			// 
			// btnAddTag
			// 
			this.btnAddTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddTag.Location = new System.Drawing.Point(596, 177);
			this.btnAddTag.Name = "btnAddTag";
			this.btnAddTag.Size = new System.Drawing.Size(73, 23);
			this.btnAddTag.TabIndex = 11;
			this.btnAddTag.Text = "Add new";
			this.btnAddTag.UseVisualStyleBackColor = true;
			this.btnAddTag.Click += new System.EventHandler(this.btnAddTag_Click);
			// 
			// btnRemoveTags
			// 
			this.btnRemoveTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemoveTags.Location = new System.Drawing.Point(447, 148);
			this.btnRemoveTags.Name = "btnRemoveTags";
			this.btnRemoveTags.Size = new System.Drawing.Size(222, 23);
			this.btnRemoveTags.TabIndex = 9;
			this.btnRemoveTags.Text = "Remove selected";
			this.btnRemoveTags.UseVisualStyleBackColor = true;
			this.btnRemoveTags.Click += new System.EventHandler(this.btnRemoveTags_Click);
			// 
			// btnRevert
			// 
			this.btnRevert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRevert.Location = new System.Drawing.Point(537, 486);
			this.btnRevert.Name = "btnRevert";
			this.btnRevert.Size = new System.Drawing.Size(135, 23);
			this.btnRevert.TabIndex = 41;
			this.btnRevert.Text = "Revert";
			this.btnRevert.UseVisualStyleBackColor = true;
			this.btnRevert.Click += new System.EventHandler(this.btnRevert_Click);
			// 
			// btnCloseFrame
			// 
			this.btnCloseFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCloseFrame.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnCloseFrame.Location = new System.Drawing.Point(12, 486);
			this.btnCloseFrame.Name = "btnCloseFrame";
			this.btnCloseFrame.Size = new System.Drawing.Size(135, 23);
			this.btnCloseFrame.TabIndex = 40;
			this.btnCloseFrame.Text = "Close";
			this.btnCloseFrame.UseVisualStyleBackColor = true;
			this.btnCloseFrame.Click += new System.EventHandler(this.btnCloseFrame_Click);
			// 
			// txtCoverLarge
			// 
			this.txtCoverLarge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCoverLarge.Location = new System.Drawing.Point(12, 236);
			this.txtCoverLarge.Name = "txtCoverLarge";
			this.txtCoverLarge.Size = new System.Drawing.Size(660, 20);
			this.txtCoverLarge.TabIndex = 13;
			// 
			// txtCoverSmall
			// 
			this.txtCoverSmall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCoverSmall.Location = new System.Drawing.Point(12, 275);
			this.txtCoverSmall.Name = "txtCoverSmall";
			this.txtCoverSmall.Size = new System.Drawing.Size(660, 20);
			this.txtCoverSmall.TabIndex = 15;
			// 
			// lblCoverLarge
			// 
			this.lblCoverLarge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCoverLarge.AutoSize = true;
			this.lblCoverLarge.Location = new System.Drawing.Point(9, 220);
			this.lblCoverLarge.Name = "lblCoverLarge";
			this.lblCoverLarge.Size = new System.Drawing.Size(81, 13);
			this.lblCoverLarge.TabIndex = 12;
			this.lblCoverLarge.Text = "Large cover url:";
			// 
			// lblCoverSmall
			// 
			this.lblCoverSmall.AutoSize = true;
			this.lblCoverSmall.Location = new System.Drawing.Point(9, 259);
			this.lblCoverSmall.Name = "lblCoverSmall";
			this.lblCoverSmall.Size = new System.Drawing.Size(79, 13);
			this.lblCoverSmall.TabIndex = 14;
			this.lblCoverSmall.Text = "Small cover url:";
			// 
			// lblCoverSource
			// 
			this.lblCoverSource.AutoSize = true;
			this.lblCoverSource.Location = new System.Drawing.Point(9, 298);
			this.lblCoverSource.Name = "lblCoverSource";
			this.lblCoverSource.Size = new System.Drawing.Size(87, 13);
			this.lblCoverSource.TabIndex = 16;
			this.lblCoverSource.Text = "Cover source url:";
			// 
			// txtCoverSource
			// 
			this.txtCoverSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCoverSource.Location = new System.Drawing.Point(12, 314);
			this.txtCoverSource.Name = "txtCoverSource";
			this.txtCoverSource.Size = new System.Drawing.Size(660, 20);
			this.txtCoverSource.TabIndex = 17;
			// 
			// btnEditInternals
			// 
			this.btnEditInternals.Location = new System.Drawing.Point(597, 28);
			this.btnEditInternals.Name = "btnEditInternals";
			this.btnEditInternals.Size = new System.Drawing.Size(75, 23);
			this.btnEditInternals.TabIndex = 42;
			this.btnEditInternals.Text = "Edit internals";
			this.btnEditInternals.UseVisualStyleBackColor = true;
			this.btnEditInternals.Click += new System.EventHandler(this.btnEditInternals_Click);
			// 
			// FrmEditStoryInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCloseFrame;
			this.ClientSize = new System.Drawing.Size(684, 521);
			this.Controls.Add(this.btnEditInternals);
			this.Controls.Add(this.lblCoverSource);
			this.Controls.Add(this.txtCoverSource);
			this.Controls.Add(this.lblCoverSmall);
			this.Controls.Add(this.lblCoverLarge);
			this.Controls.Add(this.txtCoverSmall);
			this.Controls.Add(this.txtCoverLarge);
			this.Controls.Add(this.btnRevert);
			this.Controls.Add(this.btnCloseFrame);
			this.Controls.Add(this.btnRemoveTags);
			this.Controls.Add(this.btnAddTag);
			this.Controls.Add(this.txtAddTag);
			this.Controls.Add(this.lblTags);
			this.Controls.Add(this.lstTags);
			this.Controls.Add(this.lblAuthor);
			this.Controls.Add(this.txtAuthor);
			this.Controls.Add(this.lblLongDescription);
			this.Controls.Add(this.lblShortDescription);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.txtShortDescription);
			this.Controls.Add(this.txtLongDescription);
			this.Icon = global::FimFictionConverter.Properties.Resources.fimfic2epub;
			this.MinimumSize = new System.Drawing.Size(500, 470);
			this.Name = "FrmEditStoryInfo";
			this.Text = "Edit story information";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditStoryInfo_FormClosing);
			this.Load += new System.EventHandler(this.frmEditStoryInfo_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.TextBox txtLongDescription;
		private System.Windows.Forms.TextBox txtShortDescription;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblShortDescription;
		private System.Windows.Forms.Label lblLongDescription;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.TextBox txtAuthor;
		private System.Windows.Forms.ListBox lstTags;
		private System.Windows.Forms.Label lblTags;
		private System.Windows.Forms.TextBox txtAddTag;
		private System.Windows.Forms.Button btnAddTag;
		private System.Windows.Forms.Button btnRemoveTags;
		private System.Windows.Forms.Button btnRevert;
		private System.Windows.Forms.Button btnCloseFrame;
		private System.Windows.Forms.TextBox txtCoverLarge;
		private System.Windows.Forms.TextBox txtCoverSmall;
		private System.Windows.Forms.Label lblCoverLarge;
		private System.Windows.Forms.Label lblCoverSmall;
		private System.Windows.Forms.Label lblCoverSource;
		private System.Windows.Forms.TextBox txtCoverSource;
		private System.Windows.Forms.Button btnEditInternals;
	}
}

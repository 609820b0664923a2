/*
 * Shows a modal about box. The constructor fills the title label from the program settings, the
 * read-only multiline text box from the "readme" resource string and the build date label from
 * resources. The Load handler then resets the text box selection. Ctrl+A selects the whole text,
 * and the close button reports OK to the caller.
 */
using FimFictionConverter.Domain;
using FimFictionConverter.Properties;
using FimFictionConverter.Tools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FimFictionConverter.UI
{
	public class FrmAbout : Form
	{
		private IContainer components;
		private TextBox txtVersionInfo;
		private Label lblVersion;
		private Button btnClose;
		private Label lblBuildDate;
		private Label lblBuildDateVal;

		public FrmAbout()
		{
			InitializeComponent();

			// Set version display
			lblVersion.Text = FimFictionConverterSettings.PROGRAM_TITLE_FULL;
			txtVersionInfo.Text = Toolset.GetResourceStringByName("readme");
			lblBuildDateVal.Text = Resources.BuildDate;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Wired to the text box's KeyDown event. Setting SuppressKeyPress also stops the matching
		/// KeyPress, so the A is not processed again after the selection.
		/// </summary>
		private void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Handle Ctrl+A to select all in a textbox
			if (!(sender is TextBox)) return;
			TextBox tb = (TextBox) sender;
			if (e.Control && e.KeyCode == Keys.A)
			{
				tb.SelectAll();
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}

		private void frmAbout_Load(object sender, EventArgs e)
		{
			if (txtVersionInfo.Text == null)
			{
				txtVersionInfo.Text = String.Empty;
			}
			// Places the caret at the start with an empty selection, so the text box, which is
			// first in tab order, opens at the top with nothing highlighted.
			txtVersionInfo.Select(0, 0);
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
			txtVersionInfo = new TextBox();
			lblVersion = new Label();
			btnClose = new Button();
			lblBuildDate = new Label();
			lblBuildDateVal = new Label();
			SuspendLayout();
			//
			// txtVersionInfo
			//
			txtVersionInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			txtVersionInfo.Location = new Point(12, 48);
			txtVersionInfo.Multiline = true;
			txtVersionInfo.Name = "txtVersionInfo";
			txtVersionInfo.ReadOnly = true;
			txtVersionInfo.ScrollBars = ScrollBars.Vertical;
			txtVersionInfo.Size = new Size(549, 353);
			txtVersionInfo.TabIndex = 0;
			txtVersionInfo.KeyDown += TextBoxKeyDown;
			//
			// lblVersion
			//
			lblVersion.AutoSize = true;
			lblVersion.Location = new Point(13, 13);
			lblVersion.Name = "lblVersion";
			lblVersion.Size = new Size(41, 13);
			lblVersion.TabIndex = 1;
			lblVersion.Text = "version";
			//
			// btnClose
			//
			btnClose.Anchor = AnchorStyles.Bottom;
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.Location = new Point(249, 407);
			btnClose.Name = "btnClose";
			btnClose.Size = new Size(75, 23);
			btnClose.TabIndex = 2;
			btnClose.Text = "Close";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += btnClose_Click;
			//
			// lblBuildDate
			//
			lblBuildDate.AutoSize = true;
			lblBuildDate.Location = new Point(13, 29);
			lblBuildDate.Name = "lblBuildDate";
			lblBuildDate.Size = new Size(57, 13);
			lblBuildDate.TabIndex = 3;
			lblBuildDate.Text = "Build date:";
			//
			// lblBuildDateVal
			//
			lblBuildDateVal.AutoSize = true;
			lblBuildDateVal.Location = new Point(76, 29);
			lblBuildDateVal.Name = "lblBuildDateVal";
			lblBuildDateVal.Size = new Size(16, 13);
			lblBuildDateVal.TabIndex = 4;
			lblBuildDateVal.Text = "   ";
			//
			// FrmAbout
			//
			AcceptButton = btnClose;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnClose;
			ClientSize = new Size(573, 442);
			Controls.Add(lblBuildDateVal);
			Controls.Add(lblBuildDate);
			Controls.Add(btnClose);
			Controls.Add(lblVersion);
			Controls.Add(txtVersionInfo);
			Icon = Resources.fimfic2epub;
			Name = "FrmAbout";
			Text = "About";
			Load += frmAbout_Load;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

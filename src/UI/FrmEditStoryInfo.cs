/*
 * Lets the user edit a working copy of the downloader's story. The constructor clones the story;
 * Load and Revert copy the clone's fields into the controls. Closing writes every control back
 * into the clone and replaces the downloader's story with it. Because that write-back runs in
 * FormClosing, every way of closing the window commits the edits: the Close button, Escape and the
 * title-bar button. The internals dialog edits the same clone directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;

namespace FimFictionConverter.UI
{
	public partial class FrmEditStoryInfo : Form
	{
		#region PRIVATE MEMBERS
		private FimFicDownloader m_StoryManager;
		private FimFictionStory m_EditStory;
		#endregion

		#region CONSTRUCTOR
		public FrmEditStoryInfo(FimFicDownloader storyManager)
		{
			InitializeComponent();
			m_StoryManager = storyManager;
			// Edits go to this clone, so the downloader's story stays unchanged until the form
			// closes.
			m_EditStory = m_StoryManager.Story.Clone(false);
			// Without the UnprotectStoryVitals setting, the internals button is hidden and the
			// author box takes the title box's width to fill the freed space.
			if (!m_StoryManager.Settings.UnprotectStoryVitals)
			{
				btnEditInternals.Visible = false;
				txtAuthor.Width = txtTitle.Width;
			}
		}
		#endregion

		#region PRIVATE METHODS
		private void LoadStoryInfo()
		{
			txtTitle.Text = m_EditStory.Title;
			txtAuthor.Text = m_EditStory.Author.Name;
			txtShortDescription.Text = m_EditStory.ShortDescription;
			lstTags.Items.Clear();
			lstTags.Items.AddRange(m_EditStory.GetCategoriesList().Cast<object>().ToArray());
			txtCoverSmall.Text = m_EditStory.Image;
			txtCoverLarge.Text = m_EditStory.FullImage;
			txtCoverSource.Text = m_EditStory.ImageSource;
			txtLongDescription.Text = m_EditStory.HtmlDescription;
		}
		#endregion

		#region EVENT HANDLER METHODS
		private void btnRevert_Click(object sender, EventArgs e)
		{
			DialogResult check = MessageBox.Show(this, "This will revert all changes you've made" +
				"\nsince you opened the window!" + "\n\nAre you sure you want to revert the story info?",
				FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			
			if (check==DialogResult.Yes)
			{ 
				m_EditStory = m_StoryManager.Story.Clone(false);
				LoadStoryInfo();
			}
		}

		private void btnCloseFrame_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void frmEditStoryInfo_Load(object sender, EventArgs e)
		{
			LoadStoryInfo();
		}

		private void frmEditStoryInfo_FormClosing(object sender, FormClosingEventArgs e)
		{
			m_EditStory.Title = txtTitle.Text;
			m_EditStory.Author.Name = txtAuthor.Text;
			m_EditStory.Image = txtCoverSmall.Text;
			m_EditStory.FullImage = txtCoverLarge.Text;
			m_EditStory.ImageSource = txtCoverSource.Text;
			m_EditStory.HtmlDescription = txtLongDescription.Text;
			m_EditStory.ShortDescription = txtShortDescription.Text;
			Dictionary<string, bool> tags = new Dictionary<string, bool>();
			// Tags are rebuilt from the list box as keys mapped to true, replacing the clone's
			// categories before the clone is handed back.
			foreach(string s in lstTags.Items) tags.Add(s, true);
			m_EditStory.Categories = tags;
			m_StoryManager.Story = m_EditStory;
		}

		private void btnRemoveTags_Click(object sender, EventArgs e)
		{
			int index = lstTags.SelectedIndex;
			if (index>=0) lstTags.Items.RemoveAt(index);
			// The selection moves to the previous item, clamped to the list. Removing index 0 of
			// three gives -1, clamped to 0. With nothing selected, -1 becomes -2 and the first
			// item is selected.
			index--;
			if (lstTags.Items.Count > 0)
			{
				if (index < 0) index = 0;
				if (index >= lstTags.Items.Count) index = lstTags.Items.Count - 1;
				lstTags.SelectedIndex = index;
			}
		}

		private void txtAddTag_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter is consumed only when a tag was actually added, so an empty or duplicate entry
			// leaves the key unhandled.
			if (e.KeyChar == '\r') e.Handled = AddTag();
		}

		private void btnAddTag_Click(object sender, EventArgs e)
		{
			AddTag();
		}
		
		private void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox)) return;
			var txt = (TextBox)sender;
			if (e.Control && e.KeyCode == Keys.A)
			{
				txt.SelectAll();
				// SuppressKeyPress keeps the Ctrl+A keystroke from also reaching the box as a
				// character.
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}
		#endregion

		#region HELPER METHODS
		private bool AddTag()
		{
			string text = txtAddTag.Text;
			if (string.IsNullOrEmpty(text)) return false;
			var tags = lstTags.Items.Cast<string>().ToList();
			// The check ignores case, so "Comedy" is rejected when "comedy" exists. On success the
			// list is sorted and refilled, and the input box is cleared.
			if (tags.Contains(text, StringComparer.OrdinalIgnoreCase)) return false; //Avoid duplicates
			tags.Add(text); tags.Sort();
			lstTags.Items.Clear();
			lstTags.Items.AddRange(tags.Cast<object>().ToArray());
			txtAddTag.Text = string.Empty;
			return true;
		}
		#endregion

		private void btnEditInternals_Click(object sender, EventArgs e)
		{
			var frmEditInternals = new FrmDeepInternals(m_EditStory) {StartPosition = FormStartPosition.CenterParent};
			// The dialog works on the same clone, so on OK only the read-only title and author
			// boxes need refreshing.
			if (frmEditInternals.ShowDialog() == DialogResult.OK)
			{
				txtTitle.Text = m_EditStory.Title;
				txtAuthor.Text = m_EditStory.Author.Name;
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			frmEditInternals.Dispose();
		}
	}
}

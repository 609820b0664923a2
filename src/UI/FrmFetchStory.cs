/*
 * The main window of the converter. The user enters a story id or URL, the story is loaded through
 * FimFicDownloader on a background thread, and its details and chapters are shown. An EPUB can
 * then be built through FimFicToEpub on another thread. Control updates made from worker threads
 * go through Invoke with the private delegate types, and each such call is skipped once m_Exiting
 * is set so a closing form isn't called into. ChangeBusyStatus sets m_Busy and enables or disables
 * controls depending on whether a story is loaded and a converted file exists. Closing and Exit
 * both pass through PerformCloseWarningcheck, which confirms, aborts running work and saves
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using FimFictionConverter;
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;
using FimFictionConverter.Properties;
using FimFictionConverter.Tools;
using Galvavel.Util.UI;

namespace FimFictionConverter.UI
{
    public partial class FrmFetchStory : Form, FimFicDownloaderFeedbackProvider
    {
        /// <summary>
        /// Delegate types used with Control.Invoke so that worker threads can run control updates
        /// on the UI thread.
        /// </summary>
        private delegate void ControlSetBoolean(Control ctrl, bool b);
        private delegate void ControlSetFocus(Control ctrl);
        private delegate void LabelSetText(Label lbl, string text);
        private delegate void ListSetContents(ListBox lst, IEnumerable<FimFictionStoryChapter> contents);
        private delegate void ToolstripSetBoolean(ToolStripMenuItem item, bool b);
        private delegate void MessageBoxShow(Form frm, String message);

        /// <summary>
        /// Holds the loaded story and the settings. It is created once in the constructor and
        /// passed to every edit dialog, the conversion dialog and each EPUB builder.
        /// </summary>
        private FimFicDownloader m_StoryManager;
        /// <summary>
        /// Non-null only while MakeEpub is running. The abort button and the close check use it to
        /// stop a conversion in progress.
        /// </summary>
        private FimFicToEpub m_EpubBuilder;
        /// <summary>
        /// True while a background operation holds the controls disabled. It is written only by
        /// ChangeBusyStatus and read by the abort and close logic.
        /// </summary>
        private Boolean m_Busy;
        /// <summary>
        /// Set once closing is confirmed. Background paths test it before each Invoke so they don't
        /// call into a form that is being torn down.
        /// </summary>
        private Boolean m_Exiting;
        private ProgressBarUpdater m_ProgressBarUpdater;
        /// <summary>
        /// Path of the last EPUB written successfully. It is cleared when a story loads
        /// successfully, and the go-to-file button is enabled only while this file exists.
        /// </summary>
        private String m_ConvertedFile;

        /// <summary>
        /// Passed to the progress bar updater as a callback so it can check whether the form is
        /// closing.
        /// </summary>
        public Boolean IsExiting()
        {
            return this.m_Exiting;
        }

        public FrmFetchStory()
        {
            this.InitializeComponent();
            // The progress updater is created first because the downloader receives it, along with
            // this form as its feedback provider.
            this.m_ProgressBarUpdater = ProgressBarUpdater.GetProgressBarUpdater(this.prbficProcess, this.lblFicProgress, IsExiting);
            this.m_StoryManager = new FimFicDownloader(null, this, this.m_ProgressBarUpdater);
            this.Text = FimFictionConverterSettings.PROGRAM_TITLE_FULL;
        }

        private void btnLoadStory_Click(Object sender, EventArgs e)
        {
            // Id of the story already loaded, compared below to ask before reloading the same
            // story.
            int currentStoryId = this.m_StoryManager.GetStoryId();
            string currentInput = this.txtIdVal.Text;
            if (String.IsNullOrEmpty(currentInput))
            {
                this.txtIdVal.Focus();
                return;
            }
            int intId;
            // Input that isn't purely numeric is treated as a URL. GetIdFromUrl returns a negative
            // value when it finds no id, and on success the box is rewritten to show the bare id.
            if (!Toolset.IsPureNumeric(currentInput))
            {
                intId = this.m_StoryManager.GetIdFromUrl(currentInput, false);
                if (intId < 0)
                {
                    this.txtIdVal.Focus();
                    return;
                }
                this.txtIdVal.Text = intId.ToString();
            }
            else if (!Int32.TryParse(currentInput, out intId) || intId < 0)
            {
                this.txtIdVal.Focus();
                return;
            }
            if (currentStoryId == intId)
            {
                // The second button (No) is the default, so pressing Enter at this prompt keeps
                // the loaded story.
                DialogResult confirmOverwrite = MessageBox.Show(this, "This story is already loaded! Are you sure you want to reload it?", FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (confirmOverwrite == DialogResult.No)
                {
                    this.txtIdVal.Focus();
                    return;
                }
            }
            // Loading runs on its own STA thread so the window stays responsive. The id is passed
            // boxed, and ReadData checks its type.
            Thread thStoryId = new Thread(this.ReadData);
            thStoryId.SetApartmentState(ApartmentState.STA);
            thStoryId.Start(intId);
        }

        private void btnAbort_Click(Object sender, EventArgs e)
        {
            // Only one operation is aborted per click. A running EPUB build takes priority over a
            // running download.
            if (!this.m_Busy)
            {
                return;
            }
            if (this.m_EpubBuilder != null && this.m_EpubBuilder.Working)
            {
                this.m_EpubBuilder.AbortAll();
                return;
            }
            if (this.m_StoryManager != null && this.m_StoryManager.Working)
            {
                this.m_StoryManager.AbortAll();
                return;
            }
        }

        /// <summary>
        /// Thread body for story loading. It disables the controls, moves focus to Cancel, loads
        /// the full story, fills the labels, and re-enables the controls. The error flag decides
        /// which step re-enables them: on a failed load this happens inside the try so focus can go
        /// to the id box, and the finally block skips it so that ChangeBusyStatus doesn't move
        /// focus again. If an exception is thrown, error stays false and finally re-enables the
        /// controls.
        /// </summary>
        private void ReadData(Object args)
        {
            if (!(args is int))
            {
                return;
            }
            int storyId = (int)args;
            bool error = false;
            try
            {
                this.ChangeBusyStatus(false);
                if (!this.m_Exiting)
                {
                    this.btnAbort.Invoke(new ControlSetFocus(this.SetControlFocused), this.btnAbort);
                }
                error = !this.m_StoryManager.LoadStoryFull(storyId);
                if (!this.m_Exiting)
                {
                    // The list is rebuilt. Only a successful load clears the previous converted
                    // file; a failed load keeps it.
                    FillInStoryInfo(this.m_StoryManager.Story, true, !error);
                }
                if (error)
                {
                    this.ChangeBusyStatus(true);
                    if (!this.m_Exiting)
                    {
                        this.txtIdVal.Invoke(new ControlSetFocus(this.SetControlFocused), this.txtIdVal);
                    }
                }
            }
            catch (ArgumentException e)
            {
                if (!this.m_Exiting)
                {
                    // An ArgumentException from loading marks the progress display as failed and
                    // shows its message.
                    this.m_ProgressBarUpdater.SetErrorStatus();
                    if (!this.m_Exiting)
                    {
                        this.Invoke(new MessageBoxShow(this.ShowMessageBox), this, e.Message);
                    }
                }
            }
            catch (SerializationException e)
            {
                if (!this.m_Exiting)
                {
                    // A parse failure writes the message, plus any inner message, to a file whose
                    // path is Toolset.GetAppPathName() followed by "_err.txt", then reports it.
                    String message = e.Message;
                    if (e.InnerException != null)
                        message += Environment.NewLine + e.InnerException.Message;
                    File.WriteAllText(Toolset.GetAppPathName() + "_err.txt", message);
                    this.m_ProgressBarUpdater.SetErrorStatus();
                    this.Invoke(new MessageBoxShow(this.ShowMessageBox), this, "Could not parse story info retrieved from the API!" + Environment.NewLine + message);
                }
            }
            finally
            {
                if (!this.m_Exiting)
                {
                    // Progress is cleared on every outcome unless the form is closing.
                    this.m_ProgressBarUpdater.ClearProgress();
                    if (!error)
                    {
                        this.ChangeBusyStatus(true);
                    }
                }
            }
        }

        private void btnMakeEpub_Click(Object sender, EventArgs e)
        {
            if (this.m_StoryManager.Story == null)
            {
                return;
            }
            // Builds the suggested file name. With FilenameColonToDash, "Foo : Bar" becomes "Foo -
            // Bar", because the pattern needs at least one space after the colon; "Foo:Bar" is
            // left unchanged. FilenameAddAuthor appends " by " and the author name, and
            // MakeSafeFileName is applied last.
            SaveFileDialog sfdEpubWritePath = new SaveFileDialog();
            sfdEpubWritePath.Filter = FimFictionConverterSettings.FILTER_EPUB_SAVE;
            string storyTitle = this.m_StoryManager.Story.Title;
            if (this.m_StoryManager.Settings.FilenameColonToDash)
                storyTitle = Regex.Replace(storyTitle, @"\s*:\s+", " - ");
            if (this.m_StoryManager.Settings.FilenameAddAuthor)
                storyTitle += " by " + this.m_StoryManager.Story.Author.Name;
            sfdEpubWritePath.FileName = Toolset.MakeSafeFileName(storyTitle + ".epub");
            DialogResult dlgResult = sfdEpubWritePath.ShowDialog();
            // The chosen name is read before the dialog is disposed.
            string writePath = sfdEpubWritePath.FileName;
            sfdEpubWritePath.Dispose();
            if (dlgResult == DialogResult.Cancel)
            {
                return;
            }
            // The conversion dialog receives the chosen path, and the path used for writing is
            // taken back from its EpubWritePath.
            FrmConvertToEpub frmConvert = new FrmConvertToEpub(this.m_StoryManager, writePath);
            frmConvert.StartPosition = FormStartPosition.CenterParent;
            DialogResult convertResult = frmConvert.ShowDialog(this);
            frmConvert.Dispose();
            if (convertResult == DialogResult.Cancel)
            {
                return;
            }
            writePath = frmConvert.EpubWritePath;
            // The build runs on its own STA thread with the path boxed, and MakeEpub checks its
            // type.
            Thread thBuildFile = new Thread(this.MakeEpub);
            thBuildFile.SetApartmentState(ApartmentState.STA);
            thBuildFile.Start(writePath);
        }

        /// <summary>
        /// Thread body for the EPUB build. Any earlier builder is aborted first, polled every 100
        /// ms until it stops, and only then replaced. m_ConvertedFile is set only when
        /// ConvertToEpub reports success, and before the finally block runs, so
        /// ChangeBusyStatus(true) there can enable and focus the go-to-file button.
        /// </summary>
        private void MakeEpub(Object obj)
        {
            try
            {
                string writePath;
                if (obj is string)
                {
                    writePath = (string)obj;
                }
                else
                {
                    return;
                }
                if (this.m_EpubBuilder != null)
                {
                    this.m_EpubBuilder.AbortAll();
                    while (this.m_EpubBuilder.Working)
                    {
                        Thread.Sleep(100);
                    }
                }
                this.ChangeBusyStatus(false);
                this.m_EpubBuilder = new FimFicToEpub(this.m_StoryManager, this.m_ProgressBarUpdater);
                if (this.m_EpubBuilder.ConvertToEpub(writePath))
                {
                    this.m_ConvertedFile = writePath;
                    if (!this.m_Exiting)
                    {
                        this.Invoke(new MessageBoxShow(this.ShowMessageBox), this, "Finished creating EPUB file!");
                    }
                }
            }
            finally
            {
                // Clearing the builder here marks the conversion as finished for abort and close
                // handling.
                this.m_EpubBuilder = null;
                this.m_ProgressBarUpdater.ClearProgress();
                this.ChangeBusyStatus(true);
            }
        }

        /// <summary>
        /// Recounts words on a new thread. If continueOperation is given, it runs after the labels
        /// are refreshed; otherwise the selected chapter's details are refreshed.
        /// </summary>
        private void UpdateWordCount(Action continueOperation)
        {
            Thread thWordCount = new Thread(new ThreadStart(() => UpdateWordCountThreadFunc(continueOperation)));
            thWordCount.Start();
        }

        private void UpdateWordCountThreadFunc(Action continueOperation)
        {
            if (!this.m_Exiting)
            {
                // allowCancel is false, so Cancel stays disabled during a recount as well.
                this.ChangeBusyStatus(false, false);
            }
            if (!this.m_Exiting)
            {
                FimFicDownloader.RecalculateStoryWordCount(this.m_StoryManager, this.m_ProgressBarUpdater);
            }
            if (!this.m_Exiting)
            {
                // The chapter list is not rebuilt here, and the converted-file state is kept.
                this.FillInStoryInfo(this.m_StoryManager.Story, false, false);
            }
            if (!this.m_Exiting)
            {
                if (continueOperation != null)
                {
                    continueOperation();
                }
                else
                {
                    // The handler reads only the list box, so a null sender and null arguments are
                    // enough. It is invoked because it sets label text directly.
                    this.lstChapters.Invoke(new Action(() => this.lstChapters_SelectedIndexChanged(null, null)));
                }
            }
            if (!this.m_Exiting)
            {
                this.ChangeBusyStatus(true);
            }
        }

        /// <summary>
        /// Overload that leaves Cancel available while busy.
        /// </summary>
        private void ChangeBusyStatus(bool available)
        {
            this.ChangeBusyStatus(available, true);
        }

        /// <summary>
        /// When available is true, input is re-enabled. Controls that act on a story also require a
        /// loaded story. Cancel is enabled only while busy and allowCancel is true; for example, a
        /// recount calls (false, false) and every button is disabled. After re-enabling, focus
        /// moves to the next step: Load when no story is loaded, Build EPUB when there is no
        /// existing converted file, and otherwise Go to EPUB file.
        /// </summary>
        private void ChangeBusyStatus(bool available, bool allowCancel)
        {
            this.m_Busy = !available;
            if (!this.m_Exiting)
            {
                this.btnLoadStory.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnLoadStory, available);
            }
            if (!this.m_Exiting)
            {
                this.btnMakeEpub.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnMakeEpub, available && this.m_StoryManager.Story != null);
            }
            if (!this.m_Exiting)
            {
                this.btnAbort.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnAbort, available ? false : allowCancel);
            }
            if (!this.m_Exiting)
            {
                this.txtIdVal.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.txtIdVal, available);
            }
            if (!this.m_Exiting)
            {
                this.btnReviewFicInfo.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnReviewFicInfo, available && this.m_StoryManager.Story != null);
            }
            if (!this.m_Exiting)
            {
                this.lstChapters.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.lstChapters, available && this.m_StoryManager.Story != null);
            }
            if (!this.m_Exiting)
            {
                this.btnReviewChapters.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnReviewChapters, available && this.m_StoryManager.Story != null);
            }
            if (!this.m_Exiting)
            {
                this.btnAddChapter.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnAddChapter, available && this.m_StoryManager.Story != null);
            }
            if (!this.m_Exiting)
            {
                this.btnRemoveSelectedChapter.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnRemoveSelectedChapter, available && this.m_StoryManager.Story != null);
            }
            if (!this.m_Exiting)
            {
                // The menu item is not a Control, so its update is invoked through the menu strip
                // that owns it.
                this.mnsTopMenu.Invoke(new ToolstripSetBoolean(this.SetMenuItemEnabled), this.tsmiOptions, available);
            }
            // The File.Exists check keeps the button disabled if the EPUB was deleted after it was
            // built.
            bool readyToOpenEpub = available && this.m_ConvertedFile != null && File.Exists(this.m_ConvertedFile);
            if (!this.m_Exiting)
            {
                this.btnGoToEpubFile.Invoke(new ControlSetBoolean(this.SetControlEnabled), this.btnGoToEpubFile, readyToOpenEpub);
            }
            if (available)
            {
                if (this.m_StoryManager.Story == null)
                {
                    if (!this.m_Exiting)
                    {
                        this.btnLoadStory.Invoke(new ControlSetFocus(this.SetControlFocused), this.btnLoadStory);
                        return;
                    }
                }
                else if (!readyToOpenEpub)
                {
                    if (!this.m_Exiting)
                    {
                        this.btnMakeEpub.Invoke(new ControlSetFocus(this.SetControlFocused), this.btnMakeEpub);
                        return;
                    }
                }
                else if (!this.m_Exiting)
                {
                    this.btnGoToEpubFile.Invoke(new ControlSetFocus(this.SetControlFocused), this.btnGoToEpubFile);
                    return;
                }
            }
        }

        /// <summary>
        /// Feedback callback from the downloader. It rebuilds the chapter list but keeps the
        /// converted-file state.
        /// </summary>
        public void UpdateStoryInfo(FimFictionStory story)
        {
            this.FillInStoryInfo(story, true, false);
        }

        public void ShowInfoMessage(String message)
        {
            if (!this.m_Exiting)
            {
                this.Invoke(new MessageBoxShow(this.ShowMessageBox), this, message);
            }
        }

        public void ShowWarningMessage(String message)
        {
            if (!this.m_Exiting)
            {
                // Warnings use the exclamation icon; info messages use the asterisk icon.
                this.Invoke(new MessageBoxShow(this.ShowErrorBox), this, message);
            }
        }

        private void ShowMessageBox(Form frm, String message)
        {
            MessageBox.Show(frm, message, FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void ShowErrorBox(Form frm, String message)
        {
            MessageBox.Show(frm, message, FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>Sets label text, escaping ampersands in the given text.</summary>
        /// <param name="lbl">Label to set the text of.</param>
        /// <param name="text">Text to set it to.</param>
        protected void SetLabelText(Label lbl, String text)
        {
            if (text == null)
                text = String.Empty;
            // Windows Forms labels treat a single ampersand as a mnemonic marker. Doubling it
            // makes "A & B" display literally.
            text = text.Replace("&", "&&");
            lbl.Text = text;
        }

        protected void SetControlEnabled(Control ctrl, bool enabled)
        {
            ctrl.Enabled = enabled;
        }

        protected void SetControlFocused(Control ctrl)
        {
            ctrl.Focus();
        }

        protected void SetMenuItemEnabled(ToolStripMenuItem item, bool enabled)
        {
            item.Enabled = enabled;
        }

        /// <summary>
        /// Refills the list and tries to keep the selection. The key is the chapter id, or the
        /// title when the id is 0. After the refill, the first chapter whose id or title equals the
        /// key is selected; if none matches, the first item is selected. Null contents leave the
        /// list empty.
        /// </summary>
        private void SetListContents(ListBox lst, IEnumerable<FimFictionStoryChapter> contents)
        {
            string selectedItemText = null;
            if (lst.SelectedItem is FimFictionStoryChapter)
            {
                FimFictionStoryChapter selectedChapter = (FimFictionStoryChapter)lst.SelectedItem;
                selectedItemText = selectedChapter.Id != 0 ? selectedChapter.Id.ToString() : selectedChapter.Title;
            }
            lst.Items.Clear();
            if (contents == null)
                return;
            // ListBox.Items.AddRange takes an object array, hence the cast.
            lst.Items.AddRange(contents.Cast<Object>().ToArray());
            if (selectedItemText != null)
            {
                foreach (FimFictionStoryChapter chapter in contents)
                {
                    if ((chapter.Id != 0 && selectedItemText.Equals(chapter.Id.ToString())) || (selectedItemText.Equals(chapter.Title)))
                    {
                        lst.SelectedItem = chapter;
                        return;
                    }
                }
            }
            if (lst.Items.Count > 0)
                lst.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills the story labels through Invoke. A null story is replaced by an empty one so the
        /// labels show blank values.
        /// </summary>
        private void FillInStoryInfo(FimFictionStory story, bool refreshChaptersList, bool clearEpubStatus)
        {
            if (this.m_Exiting)
            {
                return;
            }
            if (story == null)
            {
                story = new FimFictionStory();
            }
            if (clearEpubStatus)
            {
                m_ConvertedFile = null;
            }
            if (!this.m_Exiting)
            {
                this.lblAuthorVal.Invoke(new LabelSetText(this.SetLabelText), this.lblAuthorVal, story.Author == null ? String.Empty : story.Author.Name);
            }
            if (!this.m_Exiting)
            {
                this.lblTitleVal.Invoke(new LabelSetText(this.SetLabelText), this.lblTitleVal, story.Title);
            }
            if (!this.m_Exiting)
            {
                this.lblChaptersVal.Invoke(new LabelSetText(this.SetLabelText), this.lblChaptersVal, story.Chapters == null ? String.Empty : story.Chapters.Length.ToString());
            }
            // A CalculatedWords value of -1 means no recount has been done. For example, Words
            // 5000 and CalculatedWords 4980 show "5000 (Calculated word count: 4980)". A Words
            // value of 0 leaves the label blank.
            string wordCountInfo = (story.CalculatedWords == -1) ? story.Words.ToString() : String.Format("{0} (Calculated word count: {1})", story.Words, story.CalculatedWords);
            if (!this.m_Exiting)
            {
                this.lblWordCountVal.Invoke(new LabelSetText(this.SetLabelText), this.lblWordCountVal, story.Words == 0 ? String.Empty : wordCountInfo);
            }
            if (!this.m_Exiting)
            {
                // Unknown and Not_Set show as blank. Other status names are shown with underscores
                // replaced by spaces.
                this.lblStatusVal.Invoke(new LabelSetText(this.SetLabelText), this.lblStatusVal, story.Status == FimFictionStoryStatus.Unknown || story.Status == FimFictionStoryStatus.Not_Set ? String.Empty : story.Status.ToString().Replace('_', ' '));
            }
            if (!this.m_Exiting)
            {
                this.lblDescriptionVal.Invoke(new LabelSetText(this.SetLabelText), this.lblDescriptionVal, story.ShortDescription);
            }
            if (!this.m_Exiting)
            {
                if (refreshChaptersList)
                {
                    this.lstChapters.Invoke(new ListSetContents(this.SetListContents), this.lstChapters, story.Chapters);
                }
            }
            // Tags are shown as one comma-separated line.
            string tags = String.Join(", ", story.GetCategoriesList().ToArray());
            if (!this.m_Exiting)
            {
                this.lbTagsVal.Invoke(new LabelSetText(this.SetLabelText), this.lbTagsVal, tags);
            }
            if (!this.m_Exiting)
            {
                // Shown as "[ContentRating] text", or blank when there is no rating text.
                this.lblRatingVal.Invoke(new LabelSetText(this.SetLabelText), this.lblRatingVal, story.ContentRatingText == null ? String.Empty : String.Format("[{0}] {1}", story.ContentRating, story.ContentRatingText));
            }
        }

        /// <summary>
        /// Once m_Exiting is set, later close requests pass without a prompt. This includes the
        /// close caused by Application.Exit from the Exit menu.
        /// </summary>
        private void frmFetchStory_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if (!this.m_Exiting)
            {
                if (!this.PerformCloseWarningcheck())
                {
                    e.Cancel = true;
                    return;
                }
                this.m_Exiting = true;
            }
        }

        private void tsmiExit_Click(Object sender, EventArgs e)
        {
            if (this.PerformCloseWarningcheck())
            {
                // Set before Application.Exit so that the FormClosing handler doesn't ask a second
                // time.
                this.m_Exiting = true;
                Application.Exit();
            }
        }

        /// <summary>
        /// Asks for confirmation only while busy. When the user confirms, both workers are told to
        /// abort and the thread sleeps 300 ms to give them time to stop. Settings are saved
        /// whenever closing goes ahead. Returning false cancels the close.
        /// </summary>
        private bool PerformCloseWarningcheck()
        {
            bool returnVal = true;
            if (this.m_Busy)
            {
                DialogResult confirmClose = MessageBox.Show(this, "Operations are in progress!\n\nAre you sure you want to\nclose the application?", FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                returnVal = confirmClose == DialogResult.Yes;
                if (returnVal && this.m_Busy)
                {
                    this.m_StoryManager.AbortAll();
                    if (this.m_EpubBuilder != null)
                        this.m_EpubBuilder.AbortAll();
                    Thread.Sleep(300);
                }
            }
            if (returnVal)
            {
                this.m_StoryManager.Settings.WriteSettings();
            }
            return returnVal;
        }

        /// <summary>
        /// Shows the details of the selected chapter. If nothing is selected while the list is
        /// disabled, the first chapter is shown instead.
        /// </summary>
        private void lstChapters_SelectedIndexChanged(Object sender, EventArgs e)
        {
            FimFictionStoryChapter selectedChapter = null;
            if (lstChapters.SelectedItem != null && lstChapters.SelectedIndex >= 0)
            {
                selectedChapter = (FimFictionStoryChapter)lstChapters.SelectedItem;
            }
            else if (!lstChapters.Enabled && lstChapters.Items.Count > 0)
            {
                selectedChapter = (FimFictionStoryChapter)lstChapters.Items[0];
            }
            lblChapterIdVal.Text = (selectedChapter == null) ? String.Empty : selectedChapter.Id.ToString();
            lblFetchedWordCountVal.Text = (selectedChapter == null) ? String.Empty : selectedChapter.Words.ToString();
            // When no recount exists (-1), the calculated count, author's-note fields and publish
            // date are all left blank.
            if (selectedChapter != null && selectedChapter.CalculatedWords == -1)
            {
                selectedChapter = null;
            }
            lblActualWordCountVal.Text = (selectedChapter == null) ? String.Empty : selectedChapter.CalculatedWords.ToString();
            lblHasAuthorsNotesVal.Text = (selectedChapter == null) ? String.Empty : (!String.IsNullOrEmpty(selectedChapter.AuthorsNotes)).ToString();
            lblAuthNotesTopVal.Text = (selectedChapter == null) ? String.Empty : selectedChapter.AuthorsNotesOnTop.ToString();
            // A publish date of DateTime.MinValue is shown as "?"; other dates use the format "dd
            // MMM yyyy", e.g. "05 Mar 2014".
            lblPublishDateVal.Text = (selectedChapter == null) ? String.Empty : (selectedChapter.DatePublished == DateTime.MinValue ? "?" : selectedChapter.DatePublished.ToString("dd MMM yyyy"));
        }

        private void btnReviewFicInfo_Click(Object sender, EventArgs e)
        {
            // The dialog gets this window's size and window state. Afterwards the labels are
            // refreshed without rebuilding the chapter list.
            FrmEditStoryInfo frmStoryInfo = new FrmEditStoryInfo(this.m_StoryManager);
            frmStoryInfo.Size = new Size(this.Width, this.Height);
            frmStoryInfo.StartPosition = FormStartPosition.CenterParent;
            frmStoryInfo.WindowState = this.WindowState;
            frmStoryInfo.ShowDialog(this);
            frmStoryInfo.Dispose();
            this.FillInStoryInfo(this.m_StoryManager.Story, false, false);
        }

        /// <summary>
        /// Also handles the Review chapters button and the Enter key in the list. Editing opens at
        /// the selected index, or at 0 when nothing is selected. Cancel changes nothing. Any other
        /// result triggers a word recount.
        /// </summary>
        private void lstChapters_DoubleClick(Object sender, EventArgs e)
        {
            if (this.m_StoryManager.Story == null || this.m_StoryManager.Story.Chapters.Length == 0)
            {
                return;
            }
            int chapterIndex = 0;
            if (this.lstChapters.SelectedIndex >= 0)
            {
                chapterIndex = this.lstChapters.SelectedIndex;
            }
            FrmEditChapterInfo frmChapterInfo = new FrmEditChapterInfo(this.m_StoryManager, chapterIndex, false);
            frmChapterInfo.Size = new Size(this.Width, this.Height);
            frmChapterInfo.StartPosition = FormStartPosition.CenterParent;
            frmChapterInfo.WindowState = this.WindowState;
            DialogResult editResult = frmChapterInfo.ShowDialog(this);
            frmChapterInfo.Dispose();
            if (editResult == DialogResult.Cancel)
            {
                return;
            }
            if (frmChapterInfo.TitlesChanged)
            {
                // After titles change, matching by title may miss renamed chapters. So the list is
                // rebuilt and the previous index is reapplied if it is still in range.
                this.UpdateWordCount(() => {
                    this.lstChapters.Invoke(new Action(() => {
                        int selectedIdx = this.lstChapters.SelectedIndex;
                        FimFictionStoryChapter[] chapterList = this.m_StoryManager.Story.Chapters;
                        this.SetListContents(this.lstChapters, chapterList);
                        if (selectedIdx >= 0 && selectedIdx < chapterList.Length)
                            this.lstChapters.SelectedIndex = selectedIdx;
                    }));
                });
                return;
            }
            this.UpdateWordCount(null);
        }

        private void txtIdVal_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // Enter in the id box acts like the Load button. Handled stops further processing of
            // the key.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                btnLoadStory.PerformClick();
            }
        }

        private void lstChapters_KeyPress(Object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                this.lstChapters_DoubleClick(sender, e);
            }
        }

        private void frmFetchStory_Load(Object sender, EventArgs e)
        {
            // Sets the initial control state. With no story loaded, focus goes to the Load button.
            this.ChangeBusyStatus(true);
            MouseWheelRedirector.Attach(lstChapters);
        }

        private void tsmiOptions_Click(Object sender, EventArgs e)
        {
            FrmOptions frmOptions = new FrmOptions(this.m_StoryManager.Settings) {
                StartPosition = FormStartPosition.CenterParent
            };
            frmOptions.ShowDialog(this);
            frmOptions.Dispose();
            // Word counts are recalculated only when the author's-notes option changed.
            if (frmOptions.AddNotesHasChanged)
            {
                UpdateWordCount(null);
            }
        }

        private void btnAddChapter_Click(Object sender, EventArgs e)
        {
            // The dialog receives the current selection, which is -1 when nothing is selected. On
            // OK the list is rebuilt and the new chapter is selected using NewChapterIndex.
            FrmAddChapter frmChapterAdd = new FrmAddChapter(this.m_StoryManager, this.lstChapters.SelectedIndex) {
                StartPosition = FormStartPosition.CenterParent
            };
            DialogResult addResult = frmChapterAdd.ShowDialog(this);
            frmChapterAdd.Dispose();
            if (addResult != DialogResult.OK)
            {
                return;
            }
            this.FillInStoryInfo(this.m_StoryManager.Story, false, false);
            this.SetListContents(lstChapters, this.m_StoryManager.Story.Chapters);
            this.lstChapters.SelectedIndex = frmChapterAdd.NewChapterIndex;
        }

        private void btnRemoveSelectedChapter_Click(Object sender, EventArgs e)
        {
            FimFictionStory story = this.m_StoryManager.Story;
            // Removal is refused below two chapters, so at least one chapter always remains.
            if (story.Chapters.Length < 2)
            {
                this.ShowErrorBox(this, "Cannot handle stories without chapters!");
                return;
            }
            DialogResult confirmResult = MessageBox.Show(this, "Are you sure you want to remove this chapter?", FimFictionConverterSettings.PROGRAM_TITLE_FULL, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (confirmResult == DialogResult.No)
            {
                return;
            }
            int oldIndex = this.lstChapters.SelectedIndex;
            List<FimFictionStoryChapter> newChapters = new List<FimFictionStoryChapter>(story.Chapters);
            newChapters.RemoveAt(oldIndex);
            story.Chapters = newChapters.ToArray();
            // The story's calculated total is rebuilt as the sum of the remaining chapters'
            // counts.
            int newCalculatedWordcount = 0;
            foreach(FimFictionStoryChapter chapter in story.Chapters)
                newCalculatedWordcount += chapter.CalculatedWords;
            story.CalculatedWords = newCalculatedWordcount;
            this.FillInStoryInfo(this.m_StoryManager.Story, false, false);
            // The removed chapter can't be matched again, so SetListContents selects index 0. The
            // selection then moves to the chapter before the removed one. For example, removing
            // index 2 of 3 selects index 1.
            this.SetListContents(lstChapters, newChapters.ToArray());
            if (oldIndex == 0)
                return;
            --oldIndex;
            lstChapters.SelectedIndex = oldIndex;
        }

        private void tsmiAbout_Click(Object sender, EventArgs e)
        {
            StringBuilder about = new StringBuilder();
            about.Append(FimFictionConverterSettings.PROGRAM_TITLE).Append(' ')
                .Append(FimFictionConverterSettings.PROGRAM_VERSION).Append(", created by ")
                .Append(FimFictionConverterSettings.PROGRAM_AUTHOR).AppendLine(".")
                .AppendLine()
                .AppendLine("This program was originally made purely for my own personal use.")
                .AppendLine("If it can be of service to anyone else, feel free to use it, but it's")
                .AppendLine("entirely at your own risk.")
                .AppendLine()
                .AppendLine("Likewise, there is no guarantee for support or further development;")
                .AppendLine("I might do some more bug fixes in this, or add some more features,")
                .AppendLine("or I might abandon it forever. I have no clue.")
                .AppendLine()
                .AppendLine("Feel free to ask, though.");
            // The About text is shown in the information message box.
            ShowMessageBox(this, about.ToString());
        }

        private void tsmiVersionInfo_Click(Object sender, EventArgs e)
        {
            FrmAbout frmAbout = new FrmAbout() { StartPosition = FormStartPosition.CenterParent };
            frmAbout.ShowDialog(this);
            frmAbout.Dispose();
        }

        private void btnGoToEpubFile_Click(Object sender, EventArgs e)
        {
            // If the file has been deleted, the button is disabled and the user is told.
            if (!File.Exists(m_ConvertedFile))
            {
                this.btnGoToEpubFile.Enabled = false;
                ShowMessageBox(this, "File was removed!");
                return;
            }
            try
            {
                // Explorer's /select argument opens the containing folder with the file
                // highlighted.
                Process openFileFolder = new Process {
                    StartInfo = {
                        FileName = "explorer.exe",
                        UseShellExecute = false,
                        Arguments = "/select,\"" + this.m_ConvertedFile + "\""
                    }
                };
                openFileFolder.Start();
            }
            catch (Win32Exception ex)
            {
                // Native error 2 is the Win32 file-not-found code. In that case the folder is
                // opened through the shell instead. Other Win32 error codes end the handler
                // without a message.
                if (ex.NativeErrorCode == 2)
                {
                    try
                    {
                        Process.Start(Path.GetDirectoryName(this.m_ConvertedFile));
                    }
                    catch
                    {
                        ShowMessageBox(this, "Could not open file browser!");
                    }
                }
            }
        }
    }
}

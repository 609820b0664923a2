using System.Windows.Forms;
// FimFictionConverter.UI.FrmFetchStory
namespace FimFictionConverter.UI
{
    partial class FrmFetchStory
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAuthor = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblChapters = new System.Windows.Forms.Label();
            this.lblWordCount = new System.Windows.Forms.Label();
            this.lblWordCountVal = new System.Windows.Forms.Label();
            this.lblChaptersVal = new System.Windows.Forms.Label();
            this.lblTitleVal = new System.Windows.Forms.Label();
            this.lblAuthorVal = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtIdVal = new System.Windows.Forms.TextBox();
            this.lblId = new System.Windows.Forms.Label();
            this.btnLoadStory = new System.Windows.Forms.Button();
            this.lstChapters = new System.Windows.Forms.ListBox();
            this.lblChaptersList = new System.Windows.Forms.Label();
            this.lblStatusVal = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblDescriptionVal = new System.Windows.Forms.Label();
            this.lbTagsVal = new System.Windows.Forms.Label();
            this.lblTags = new System.Windows.Forms.Label();
            this.btnReviewFicInfo = new System.Windows.Forms.Button();
            this.lblFicProgress = new System.Windows.Forms.Label();
            this.prbficProcess = new System.Windows.Forms.ProgressBar();
            this.mnsTopMenu = new System.Windows.Forms.MenuStrip();
            this.tsmiGeneralMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiVersionInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiConversionMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEpubOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiBuildEpub = new System.Windows.Forms.ToolStripMenuItem();
            this.lblRating = new System.Windows.Forms.Label();
            this.lblRatingVal = new System.Windows.Forms.Label();
            this.btnAbort = new System.Windows.Forms.Button();
            this.btnMakeEpub = new System.Windows.Forms.Button();
            this.lblAuthNotesTopVal = new System.Windows.Forms.Label();
            this.lblAuthNotesTop = new System.Windows.Forms.Label();
            this.lblChapterIdVal = new System.Windows.Forms.Label();
            this.lblFetchedWordCountVal = new System.Windows.Forms.Label();
            this.lblFetchedWordCount = new System.Windows.Forms.Label();
            this.lblChapterId = new System.Windows.Forms.Label();
            this.lblHasAuthorsNotes = new System.Windows.Forms.Label();
            this.lblHasAuthorsNotesVal = new System.Windows.Forms.Label();
            this.btnReviewChapters = new System.Windows.Forms.Button();
            this.lblDoubleClickChapter = new System.Windows.Forms.Label();
            this.btnAddChapter = new System.Windows.Forms.Button();
            this.btnRemoveSelectedChapter = new System.Windows.Forms.Button();
            this.lblActualWordCountVal = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblActualWordCount = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblPublishDate = new System.Windows.Forms.Label();
            this.lblPublishDateVal = new System.Windows.Forms.Label();
            this.btnGoToEpubFile = new System.Windows.Forms.Button();
            this.mnsTopMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAuthor
            // 
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.Location = new System.Drawing.Point(9, 75);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(41, 13);
            this.lblAuthor.TabIndex = 3;
            this.lblAuthor.Text = "Author:";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(9, 59);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(30, 13);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.Text = "Title:";
            // 
            // lblChapters
            // 
            this.lblChapters.AutoSize = true;
            this.lblChapters.Location = new System.Drawing.Point(9, 91);
            this.lblChapters.Name = "lblChapters";
            this.lblChapters.Size = new System.Drawing.Size(52, 13);
            this.lblChapters.TabIndex = 7;
            this.lblChapters.Text = "Chapters:";
            // 
            // lblWordCount
            // 
            this.lblWordCount.AutoSize = true;
            this.lblWordCount.Location = new System.Drawing.Point(9, 107);
            this.lblWordCount.Name = "lblWordCount";
            this.lblWordCount.Size = new System.Drawing.Size(41, 13);
            this.lblWordCount.TabIndex = 9;
            this.lblWordCount.Text = "Words:";
            // 
            // lblWordCountVal
            // 
            this.lblWordCountVal.AutoSize = true;
            this.lblWordCountVal.Location = new System.Drawing.Point(72, 107);
            this.lblWordCountVal.Name = "lblWordCountVal";
            this.lblWordCountVal.Size = new System.Drawing.Size(16, 13);
            this.lblWordCountVal.TabIndex = 10;
            this.lblWordCountVal.Text = "   ";
            // 
            // lblChaptersVal
            // 
            this.lblChaptersVal.AutoSize = true;
            this.lblChaptersVal.Location = new System.Drawing.Point(72, 91);
            this.lblChaptersVal.Name = "lblChaptersVal";
            this.lblChaptersVal.Size = new System.Drawing.Size(16, 13);
            this.lblChaptersVal.TabIndex = 8;
            this.lblChaptersVal.Text = "   ";
            // 
            // lblTitleVal
            // 
            this.lblTitleVal.AutoSize = true;
            this.lblTitleVal.Location = new System.Drawing.Point(72, 59);
            this.lblTitleVal.Name = "lblTitleVal";
            this.lblTitleVal.Size = new System.Drawing.Size(16, 13);
            this.lblTitleVal.TabIndex = 6;
            this.lblTitleVal.Text = "   ";
            // 
            // lblAuthorVal
            // 
            this.lblAuthorVal.AutoSize = true;
            this.lblAuthorVal.Location = new System.Drawing.Point(72, 75);
            this.lblAuthorVal.Name = "lblAuthorVal";
            this.lblAuthorVal.Size = new System.Drawing.Size(16, 13);
            this.lblAuthorVal.TabIndex = 4;
            this.lblAuthorVal.Text = "   ";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(9, 184);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(53, 13);
            this.lblDescription.TabIndex = 11;
            this.lblDescription.Text = "Summary:";
            // 
            // txtIdVal
            // 
            this.txtIdVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtIdVal.Location = new System.Drawing.Point(59, 33);
            this.txtIdVal.Name = "txtIdVal";
            this.txtIdVal.Size = new System.Drawing.Size(507, 20);
            this.txtIdVal.TabIndex = 1;
            this.txtIdVal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIdVal_KeyPress);
            // 
            // lblId
            // 
            this.lblId.AutoSize = true;
            this.lblId.Location = new System.Drawing.Point(9, 37);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(45, 13);
            this.lblId.TabIndex = 0;
            this.lblId.Text = "Story id:";
            // 
            // btnLoadStory
            // 
            this.btnLoadStory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadStory.Location = new System.Drawing.Point(572, 30);
            this.btnLoadStory.Name = "btnLoadStory";
            this.btnLoadStory.Size = new System.Drawing.Size(100, 23);
            this.btnLoadStory.TabIndex = 2;
            this.btnLoadStory.Text = "Load from id / url";
            this.btnLoadStory.UseVisualStyleBackColor = true;
            this.btnLoadStory.Click += new System.EventHandler(this.btnLoadStory_Click);
            // 
            // lstChapters
            // 
            this.lstChapters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstChapters.CausesValidation = false;
            this.lstChapters.FormattingEnabled = true;
            this.lstChapters.Location = new System.Drawing.Point(12, 259);
            this.lstChapters.Name = "lstChapters";
            this.lstChapters.Size = new System.Drawing.Size(473, 212);
            this.lstChapters.TabIndex = 7;
            this.lstChapters.SelectedIndexChanged += new System.EventHandler(this.lstChapters_SelectedIndexChanged);
            this.lstChapters.DoubleClick += new System.EventHandler(this.lstChapters_DoubleClick);
            this.lstChapters.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstChapters_KeyPress);
            // 
            // lblChaptersList
            // 
            this.lblChaptersList.AutoSize = true;
            this.lblChaptersList.Location = new System.Drawing.Point(9, 243);
            this.lblChaptersList.Name = "lblChaptersList";
            this.lblChaptersList.Size = new System.Drawing.Size(52, 13);
            this.lblChaptersList.TabIndex = 13;
            this.lblChaptersList.Text = "Chapters:";
            // 
            // lblStatusVal
            // 
            this.lblStatusVal.AutoSize = true;
            this.lblStatusVal.Location = new System.Drawing.Point(72, 123);
            this.lblStatusVal.Name = "lblStatusVal";
            this.lblStatusVal.Size = new System.Drawing.Size(16, 13);
            this.lblStatusVal.TabIndex = 22;
            this.lblStatusVal.Text = "   ";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(9, 123);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(37, 13);
            this.lblStatus.TabIndex = 21;
            this.lblStatus.Text = "Status";
            // 
            // lblDescriptionVal
            // 
            this.lblDescriptionVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescriptionVal.Location = new System.Drawing.Point(72, 184);
            this.lblDescriptionVal.Name = "lblDescriptionVal";
            this.lblDescriptionVal.Size = new System.Drawing.Size(600, 27);
            this.lblDescriptionVal.TabIndex = 23;
            // 
            // lbTagsVal
            // 
            this.lbTagsVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTagsVal.Location = new System.Drawing.Point(72, 155);
            this.lbTagsVal.Name = "lbTagsVal";
            this.lbTagsVal.Size = new System.Drawing.Size(600, 27);
            this.lbTagsVal.TabIndex = 25;
            // 
            // lblTags
            // 
            this.lblTags.AutoSize = true;
            this.lblTags.Location = new System.Drawing.Point(9, 155);
            this.lblTags.Name = "lblTags";
            this.lblTags.Size = new System.Drawing.Size(31, 13);
            this.lblTags.TabIndex = 24;
            this.lblTags.Text = "Tags";
            // 
            // btnReviewFicInfo
            // 
            this.btnReviewFicInfo.Location = new System.Drawing.Point(12, 216);
            this.btnReviewFicInfo.Name = "btnReviewFicInfo";
            this.btnReviewFicInfo.Size = new System.Drawing.Size(181, 23);
            this.btnReviewFicInfo.TabIndex = 6;
            this.btnReviewFicInfo.Text = "Review and edit main story info";
            this.btnReviewFicInfo.UseVisualStyleBackColor = true;
            this.btnReviewFicInfo.Click += new System.EventHandler(this.btnReviewFicInfo_Click);
            // 
            // lblFicProgress
            // 
            this.lblFicProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFicProgress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblFicProgress.Location = new System.Drawing.Point(0, 486);
            this.lblFicProgress.Name = "lblFicProgress";
            this.lblFicProgress.Size = new System.Drawing.Size(684, 21);
            this.lblFicProgress.TabIndex = 28;
            this.lblFicProgress.Text = "   ";
            this.lblFicProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // prbficProcess
            // 
            this.prbficProcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.prbficProcess.Location = new System.Drawing.Point(0, 510);
            this.prbficProcess.MarqueeAnimationSpeed = 1;
            this.prbficProcess.Maximum = 20;
            this.prbficProcess.Name = "prbficProcess";
            this.prbficProcess.Size = new System.Drawing.Size(684, 23);
            this.prbficProcess.Step = 1;
            this.prbficProcess.TabIndex = 27;
            // 
            // mnsTopMenu
            // 
            this.mnsTopMenu.BackColor = System.Drawing.SystemColors.ControlDark;
            this.mnsTopMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiGeneralMenu,
            this.tsmiAboutMenu});
            this.mnsTopMenu.Location = new System.Drawing.Point(0, 0);
            this.mnsTopMenu.Name = "mnsTopMenu";
            this.mnsTopMenu.Size = new System.Drawing.Size(684, 24);
            this.mnsTopMenu.TabIndex = 29;
            this.mnsTopMenu.Text = "menuStrip";
            // 
            // tsmiGeneralMenu
            // 
            this.tsmiGeneralMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiOptions,
            this.tsmiExit});
            this.tsmiGeneralMenu.Name = "tsmiGeneralMenu";
            this.tsmiGeneralMenu.Size = new System.Drawing.Size(59, 20);
            this.tsmiGeneralMenu.Text = "General";
            // 
            // tsmiOptions
            // 
            this.tsmiOptions.Name = "tsmiOptions";
            this.tsmiOptions.Size = new System.Drawing.Size(125, 22);
            this.tsmiOptions.Text = "Options...";
            this.tsmiOptions.Click += new System.EventHandler(this.tsmiOptions_Click);
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(125, 22);
            this.tsmiExit.Text = "Exit";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // tsmiAboutMenu
            // 
            this.tsmiAboutMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAbout,
            this.tsmiVersionInfo});
            this.tsmiAboutMenu.Name = "tsmiAboutMenu";
            this.tsmiAboutMenu.Size = new System.Drawing.Size(52, 20);
            this.tsmiAboutMenu.Text = "About";
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(187, 22);
            this.tsmiAbout.Text = "About this program...";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // tsmiVersionInfo
            // 
            this.tsmiVersionInfo.Name = "tsmiVersionInfo";
            this.tsmiVersionInfo.Size = new System.Drawing.Size(187, 22);
            this.tsmiVersionInfo.Text = "Version info...";
            this.tsmiVersionInfo.Click += new System.EventHandler(this.tsmiVersionInfo_Click);
            // 
            // tsmiConversionMenu
            // 
            this.tsmiConversionMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiEpubOptions,
            this.tsmiBuildEpub});
            this.tsmiConversionMenu.Name = "tsmiConversionMenu";
            this.tsmiConversionMenu.Size = new System.Drawing.Size(79, 20);
            this.tsmiConversionMenu.Text = "Conversion";
            // 
            // tsmiEpubOptions
            // 
            this.tsmiEpubOptions.Name = "tsmiEpubOptions";
            this.tsmiEpubOptions.Size = new System.Drawing.Size(153, 22);
            this.tsmiEpubOptions.Text = "Epub options...";
            // 
            // tsmiBuildEpub
            // 
            this.tsmiBuildEpub.Name = "tsmiBuildEpub";
            this.tsmiBuildEpub.Size = new System.Drawing.Size(153, 22);
            this.tsmiBuildEpub.Text = "Build Epub...";
            // 
            // lblRating
            // 
            this.lblRating.AutoSize = true;
            this.lblRating.Location = new System.Drawing.Point(9, 139);
            this.lblRating.Name = "lblRating";
            this.lblRating.Size = new System.Drawing.Size(38, 13);
            this.lblRating.TabIndex = 30;
            this.lblRating.Text = "Rating";
            // 
            // lblRatingVal
            // 
            this.lblRatingVal.AutoSize = true;
            this.lblRatingVal.Location = new System.Drawing.Point(72, 139);
            this.lblRatingVal.Name = "lblRatingVal";
            this.lblRatingVal.Size = new System.Drawing.Size(16, 13);
            this.lblRatingVal.TabIndex = 31;
            this.lblRatingVal.Text = "   ";
            // 
            // btnAbort
            // 
            this.btnAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAbort.Enabled = false;
            this.btnAbort.Location = new System.Drawing.Point(572, 88);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(100, 23);
            this.btnAbort.TabIndex = 4;
            this.btnAbort.Text = "Cancel";
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // btnMakeEpub
            // 
            this.btnMakeEpub.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMakeEpub.Enabled = false;
            this.btnMakeEpub.Location = new System.Drawing.Point(572, 59);
            this.btnMakeEpub.Name = "btnMakeEpub";
            this.btnMakeEpub.Size = new System.Drawing.Size(100, 23);
            this.btnMakeEpub.TabIndex = 3;
            this.btnMakeEpub.Text = "Build EPUB";
            this.btnMakeEpub.UseVisualStyleBackColor = true;
            this.btnMakeEpub.Click += new System.EventHandler(this.btnMakeEpub_Click);
            // 
            // lblAuthNotesTopVal
            // 
            this.lblAuthNotesTopVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAuthNotesTopVal.AutoSize = true;
            this.lblAuthNotesTopVal.Location = new System.Drawing.Point(610, 323);
            this.lblAuthNotesTopVal.Name = "lblAuthNotesTopVal";
            this.lblAuthNotesTopVal.Size = new System.Drawing.Size(16, 13);
            this.lblAuthNotesTopVal.TabIndex = 41;
            this.lblAuthNotesTopVal.Text = "   ";
            // 
            // lblAuthNotesTop
            // 
            this.lblAuthNotesTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAuthNotesTop.AutoSize = true;
            this.lblAuthNotesTop.Location = new System.Drawing.Point(494, 323);
            this.lblAuthNotesTop.Name = "lblAuthNotesTop";
            this.lblAuthNotesTop.Size = new System.Drawing.Size(105, 13);
            this.lblAuthNotesTop.TabIndex = 40;
            this.lblAuthNotesTop.Text = "Author\'s note on top:";
            // 
            // lblChapterIdVal
            // 
            this.lblChapterIdVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChapterIdVal.AutoSize = true;
            this.lblChapterIdVal.Location = new System.Drawing.Point(610, 259);
            this.lblChapterIdVal.Name = "lblChapterIdVal";
            this.lblChapterIdVal.Size = new System.Drawing.Size(16, 13);
            this.lblChapterIdVal.TabIndex = 36;
            this.lblChapterIdVal.Text = "   ";
            // 
            // lblFetchedWordCountVal
            // 
            this.lblFetchedWordCountVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFetchedWordCountVal.AutoSize = true;
            this.lblFetchedWordCountVal.Location = new System.Drawing.Point(610, 275);
            this.lblFetchedWordCountVal.Name = "lblFetchedWordCountVal";
            this.lblFetchedWordCountVal.Size = new System.Drawing.Size(16, 13);
            this.lblFetchedWordCountVal.TabIndex = 38;
            this.lblFetchedWordCountVal.Text = "   ";
            // 
            // lblFetchedWordCount
            // 
            this.lblFetchedWordCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFetchedWordCount.AutoSize = true;
            this.lblFetchedWordCount.Location = new System.Drawing.Point(494, 275);
            this.lblFetchedWordCount.Name = "lblFetchedWordCount";
            this.lblFetchedWordCount.Size = new System.Drawing.Size(112, 13);
            this.lblFetchedWordCount.TabIndex = 37;
            this.lblFetchedWordCount.Text = "Retrieved word count:";
            // 
            // lblChapterId
            // 
            this.lblChapterId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChapterId.AutoSize = true;
            this.lblChapterId.Location = new System.Drawing.Point(494, 259);
            this.lblChapterId.Name = "lblChapterId";
            this.lblChapterId.Size = new System.Drawing.Size(58, 13);
            this.lblChapterId.TabIndex = 35;
            this.lblChapterId.Text = "Chapter id:";
            // 
            // lblHasAuthorsNotes
            // 
            this.lblHasAuthorsNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHasAuthorsNotes.AutoSize = true;
            this.lblHasAuthorsNotes.Location = new System.Drawing.Point(494, 307);
            this.lblHasAuthorsNotes.Name = "lblHasAuthorsNotes";
            this.lblHasAuthorsNotes.Size = new System.Drawing.Size(93, 13);
            this.lblHasAuthorsNotes.TabIndex = 40;
            this.lblHasAuthorsNotes.Text = "Has author\'s note:";
            // 
            // lblHasAuthorsNotesVal
            // 
            this.lblHasAuthorsNotesVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHasAuthorsNotesVal.AutoSize = true;
            this.lblHasAuthorsNotesVal.Location = new System.Drawing.Point(610, 307);
            this.lblHasAuthorsNotesVal.Name = "lblHasAuthorsNotesVal";
            this.lblHasAuthorsNotesVal.Size = new System.Drawing.Size(16, 13);
            this.lblHasAuthorsNotesVal.TabIndex = 41;
            this.lblHasAuthorsNotesVal.Text = "   ";
            // 
            // btnReviewChapters
            // 
            this.btnReviewChapters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReviewChapters.Location = new System.Drawing.Point(494, 360);
            this.btnReviewChapters.Name = "btnReviewChapters";
            this.btnReviewChapters.Size = new System.Drawing.Size(175, 23);
            this.btnReviewChapters.TabIndex = 8;
            this.btnReviewChapters.Text = "Review and edit chapters";
            this.btnReviewChapters.UseVisualStyleBackColor = true;
            this.btnReviewChapters.Click += new System.EventHandler(this.lstChapters_DoubleClick);
            // 
            // lblDoubleClickChapter
            // 
            this.lblDoubleClickChapter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDoubleClickChapter.AutoSize = true;
            this.lblDoubleClickChapter.Location = new System.Drawing.Point(494, 386);
            this.lblDoubleClickChapter.Name = "lblDoubleClickChapter";
            this.lblDoubleClickChapter.Size = new System.Drawing.Size(141, 13);
            this.lblDoubleClickChapter.TabIndex = 43;
            this.lblDoubleClickChapter.Text = "(or double-click any chapter)";
            // 
            // btnAddChapter
            // 
            this.btnAddChapter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddChapter.Location = new System.Drawing.Point(494, 412);
            this.btnAddChapter.Name = "btnAddChapter";
            this.btnAddChapter.Size = new System.Drawing.Size(175, 23);
            this.btnAddChapter.TabIndex = 9;
            this.btnAddChapter.Text = "Add chapter...";
            this.btnAddChapter.UseVisualStyleBackColor = true;
            this.btnAddChapter.Click += new System.EventHandler(this.btnAddChapter_Click);
            // 
            // btnRemoveSelectedChapter
            // 
            this.btnRemoveSelectedChapter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveSelectedChapter.Location = new System.Drawing.Point(494, 441);
            this.btnRemoveSelectedChapter.Name = "btnRemoveSelectedChapter";
            this.btnRemoveSelectedChapter.Size = new System.Drawing.Size(175, 23);
            this.btnRemoveSelectedChapter.TabIndex = 10;
            this.btnRemoveSelectedChapter.Text = "Remove selected chapter";
            this.btnRemoveSelectedChapter.UseVisualStyleBackColor = true;
            this.btnRemoveSelectedChapter.Click += new System.EventHandler(this.btnRemoveSelectedChapter_Click);
            // 
            // lblActualWordCountVal
            // 
            this.lblActualWordCountVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblActualWordCountVal.AutoSize = true;
            this.lblActualWordCountVal.Location = new System.Drawing.Point(610, 291);
            this.lblActualWordCountVal.Name = "lblActualWordCountVal";
            this.lblActualWordCountVal.Size = new System.Drawing.Size(16, 13);
            this.lblActualWordCountVal.TabIndex = 49;
            this.lblActualWordCountVal.Text = "   ";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(610, 291);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(16, 13);
            this.label5.TabIndex = 50;
            this.label5.Text = "   ";
            // 
            // lblActualWordCount
            // 
            this.lblActualWordCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblActualWordCount.AutoSize = true;
            this.lblActualWordCount.Location = new System.Drawing.Point(494, 291);
            this.lblActualWordCount.Name = "lblActualWordCount";
            this.lblActualWordCount.Size = new System.Drawing.Size(116, 13);
            this.lblActualWordCount.TabIndex = 47;
            this.lblActualWordCount.Text = "Calculated word count:";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(494, 291);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(112, 13);
            this.label7.TabIndex = 48;
            this.label7.Text = "Retrieved word count:";
            // 
            // lblPublishDate
            // 
            this.lblPublishDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPublishDate.AutoSize = true;
            this.lblPublishDate.Location = new System.Drawing.Point(494, 339);
            this.lblPublishDate.Name = "lblPublishDate";
            this.lblPublishDate.Size = new System.Drawing.Size(68, 13);
            this.lblPublishDate.TabIndex = 40;
            this.lblPublishDate.Text = "Publish date:";
            // 
            // lblPublishDateVal
            // 
            this.lblPublishDateVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPublishDateVal.AutoSize = true;
            this.lblPublishDateVal.Location = new System.Drawing.Point(610, 339);
            this.lblPublishDateVal.Name = "lblPublishDateVal";
            this.lblPublishDateVal.Size = new System.Drawing.Size(16, 13);
            this.lblPublishDateVal.TabIndex = 41;
            this.lblPublishDateVal.Text = "   ";
            // 
            // btnGoToEpubFile
            // 
            this.btnGoToEpubFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGoToEpubFile.Location = new System.Drawing.Point(572, 117);
            this.btnGoToEpubFile.Name = "btnGoToEpubFile";
            this.btnGoToEpubFile.Size = new System.Drawing.Size(100, 23);
            this.btnGoToEpubFile.TabIndex = 5;
            this.btnGoToEpubFile.Text = "Go to EPUB file";
            this.btnGoToEpubFile.UseVisualStyleBackColor = true;
            this.btnGoToEpubFile.Click += new System.EventHandler(this.btnGoToEpubFile_Click);
            // 
            // FrmFetchStory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 532);
            this.Controls.Add(this.btnGoToEpubFile);
            this.Controls.Add(this.lblActualWordCountVal);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblActualWordCount);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.btnRemoveSelectedChapter);
            this.Controls.Add(this.btnAddChapter);
            this.Controls.Add(this.lblDoubleClickChapter);
            this.Controls.Add(this.btnReviewChapters);
            this.Controls.Add(this.lblDescriptionVal);
            this.Controls.Add(this.lblHasAuthorsNotesVal);
            this.Controls.Add(this.lblPublishDateVal);
            this.Controls.Add(this.lblAuthNotesTopVal);
            this.Controls.Add(this.lblPublishDate);
            this.Controls.Add(this.lblHasAuthorsNotes);
            this.Controls.Add(this.lblAuthNotesTop);
            this.Controls.Add(this.lblChapterIdVal);
            this.Controls.Add(this.lblFetchedWordCountVal);
            this.Controls.Add(this.lblFetchedWordCount);
            this.Controls.Add(this.lblChapterId);
            this.Controls.Add(this.btnMakeEpub);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.lblRatingVal);
            this.Controls.Add(this.lblRating);
            this.Controls.Add(this.lblFicProgress);
            this.Controls.Add(this.prbficProcess);
            this.Controls.Add(this.btnReviewFicInfo);
            this.Controls.Add(this.lblTags);
            this.Controls.Add(this.lblStatusVal);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblChaptersList);
            this.Controls.Add(this.lstChapters);
            this.Controls.Add(this.btnLoadStory);
            this.Controls.Add(this.lblId);
            this.Controls.Add(this.txtIdVal);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblAuthorVal);
            this.Controls.Add(this.lblTitleVal);
            this.Controls.Add(this.lblChaptersVal);
            this.Controls.Add(this.lblWordCountVal);
            this.Controls.Add(this.lblWordCount);
            this.Controls.Add(this.lblChapters);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblAuthor);
            this.Controls.Add(this.lbTagsVal);
            this.Controls.Add(this.mnsTopMenu);
            this.Icon = global::FimFictionConverter.Properties.Resources.fimfic2epub;
            this.MainMenuStrip = this.mnsTopMenu;
            this.MinimumSize = new System.Drawing.Size(500, 570);
            this.Name = "FrmFetchStory";
            this.Text = "Galvavel\' Fimfic Epub Converter";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmFetchStory_FormClosing);
            this.Load += new System.EventHandler(this.frmFetchStory_Load);
            this.mnsTopMenu.ResumeLayout(false);
            this.mnsTopMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblChapters;
        private System.Windows.Forms.Label lblWordCount;
        private System.Windows.Forms.Label lblWordCountVal;
        private System.Windows.Forms.Label lblChaptersVal;
        private System.Windows.Forms.Label lblTitleVal;
        private System.Windows.Forms.Label lblAuthorVal;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtIdVal;
        private System.Windows.Forms.Label lblId;
        private System.Windows.Forms.Button btnLoadStory;
        private System.Windows.Forms.ListBox lstChapters;
        private System.Windows.Forms.Label lblChaptersList;
        private System.Windows.Forms.Label lblStatusVal;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblDescriptionVal;
        private System.Windows.Forms.Label lbTagsVal;
        private System.Windows.Forms.Label lblTags;
        private System.Windows.Forms.Button btnReviewFicInfo;
        private System.Windows.Forms.Label lblFicProgress;
        private System.Windows.Forms.ProgressBar prbficProcess;
        private System.Windows.Forms.MenuStrip mnsTopMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiGeneralMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiOptions;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.ToolStripMenuItem tsmiConversionMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiEpubOptions;
        private System.Windows.Forms.ToolStripMenuItem tsmiBuildEpub;
        private System.Windows.Forms.Label lblRating;
        private System.Windows.Forms.Label lblRatingVal;
        private System.Windows.Forms.Button btnAbort;
        private System.Windows.Forms.Button btnMakeEpub;
        private System.Windows.Forms.Label lblAuthNotesTopVal;
        private System.Windows.Forms.Label lblAuthNotesTop;
        private System.Windows.Forms.Label lblChapterIdVal;
        private System.Windows.Forms.Label lblFetchedWordCountVal;
        private System.Windows.Forms.Label lblFetchedWordCount;
        private System.Windows.Forms.Label lblChapterId;
        private System.Windows.Forms.Label lblHasAuthorsNotes;
        private System.Windows.Forms.Label lblHasAuthorsNotesVal;
        private System.Windows.Forms.Button btnReviewChapters;
        private System.Windows.Forms.Label lblDoubleClickChapter;
        private System.Windows.Forms.Button btnAddChapter;
        private System.Windows.Forms.Button btnRemoveSelectedChapter;
        private System.Windows.Forms.ToolStripMenuItem tsmiAboutMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmiVersionInfo;
        private System.Windows.Forms.Label lblActualWordCountVal;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblActualWordCount;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblPublishDate;
        private System.Windows.Forms.Label lblPublishDateVal;
        private System.Windows.Forms.Button btnGoToEpubFile;
    }
}

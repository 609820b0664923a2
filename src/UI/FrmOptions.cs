/*
 * A Windows Forms options dialog that copies a FimFictionConverterSettings object into checkboxes
 * and numeric fields when it is constructed. It writes them back and persists them only when OK is
 * clicked, so Cancel leaves the settings object unchanged. CheckedChanged handlers enable or
 * disable dependent controls, and LoadOptions calls them directly so enabled states match the
 * loaded values. The image background color is held in a field rather than a control and is shown
 * as the back color of a small clickable label. After the dialog closes, callers can read
 * AddNotesHasChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FimFictionConverter.Domain;
using FimFictionConverter.Properties;

namespace FimFictionConverter.UI
{
    public class FrmOptions : Form
    {
        /// <summary>
        /// Settings object passed in by the caller. SaveOptions writes every option back into it
        /// and then calls WriteSettings.
        /// </summary>
        protected FimFictionConverterSettings m_Settings;
        /// <summary>
        /// Working copy of the fill color. The color dialog edits it, and it reaches m_Settings
        /// only through SaveOptions.
        /// </summary>
        protected Color m_OpaqueBackgroundColor;
        /// <summary>
        /// Custom swatches carried between openings of the color dialog on this form. It starts
        /// null.
        /// </summary>
        protected int[] m_Customcolors;
        /// <summary>
        /// AddNotesToWords as it was at load time. SaveOptions compares against it.
        /// </summary>
        protected bool m_InitialAddNotes;
        protected bool m_AddNotesHasChanged;

        private IContainer components;
        private CheckBox chkFixIndentation;
        private Label lblStoryProcessing;
        private EnhNumericUpDown numFixIndentSpaces;
		private Label lblFixAtLeast;
        private Label lblStartingSpaces;
        private CheckBox chkFixDoubleSpaces;
        private CheckBox chkAddMlpCategories;
        private CheckBox chkAddIndex;
        private CheckBox chkAddSynopsis;
		private CheckBox chkOptimizeImages;
        private CheckBox chkUseStandardQuotes;
        private Label label2;
        private Label lblBackColor;
        private Label lblOptimizeImageBackColor;
        private Button btnOk;
        private Button btnCancel;
        private CheckBox chkAddCommentsLink;
        private Label lblJpegCompression;
        private EnhNumericUpDown numJpegCompression;
        private CheckBox chkResaveJpeg;
        private CheckBox chkUseSmallCover;
        private CheckBox chkAddAuthor;
        private CheckBox chkColonToDash;
        private CheckBox chkAddCharacterTags;
        private CheckBox chkAddStoryStatus;
        private ToolTip ttOptionsInfo;
        private CheckBox chkAddIndexWordcount;
        private CheckBox chkAddIndexDates;
        private CheckBox chkAddIndexCalcWordcount;
        private CheckBox chkAddNotesToWords;
        private TabControl tabOptions;
        private TabPage tabProcessing;
        private TabPage tabEpub;
        private CheckBox chkAddStoryWordCount;
		private CheckBox chkMakeOpaque;
        private Label lblSessionTimeout2;
        private EnhNumericUpDown numTimeoutSeconds;
        private Label lblSessionTimeout1;

        /// <summary>
        /// True after OK only if AddNotesToWords differs from its loaded value. It stays false when
        /// Cancel is used.
        /// </summary>
        public bool AddNotesHasChanged
        {
            get { return m_AddNotesHasChanged; }
            set { m_AddNotesHasChanged = value; }
        }

        /// <summary>
        /// InitializeComponent must run first, because LoadOptions reads and writes the controls it
        /// creates.
        /// </summary>
        public FrmOptions(FimFictionConverterSettings settings)
        {
            m_Settings = settings;
            InitializeComponent();
            LoadOptions();
        }

        protected void LoadOptions()
        {
            //Processing
            bool fixIndent = m_Settings.FixIndent > 0;
            chkFixIndentation.Checked = fixIndent;
            if (fixIndent)
            {
                // Clamped into the spinner's 1..9 range, so a stored 12 shows as 9. When FixIndent
                // is 0 the designer's value of 2 stays.
                numFixIndentSpaces.Value = Math.Max(Math.Min(m_Settings.FixIndent, numFixIndentSpaces.Maximum), numFixIndentSpaces.Minimum);
            }
            UpdateFixIndent();
            chkFixDoubleSpaces.Checked = m_Settings.FixDoubleSpacing;
            chkUseStandardQuotes.Checked = m_Settings.UseStandardQuotes;            
            chkAddMlpCategories.Checked = m_Settings.AddMLPCategories;
            chkAddCharacterTags.Checked = m_Settings.AddCharacterTags;
            m_InitialAddNotes = m_Settings.AddNotesToWords;
            chkAddNotesToWords.Checked = m_InitialAddNotes;
            // Clamped so a stored timeout outside the control's range, such as 100000, becomes
            // 86400 instead of being rejected.
            numTimeoutSeconds.Value = Math.Max(numTimeoutSeconds.Minimum, Math.Min(numTimeoutSeconds.Maximum, m_Settings.SessionTimeout));

            //Output options
            chkColonToDash.Checked = m_Settings.FilenameColonToDash;
            chkAddAuthor.Checked = m_Settings.FilenameAddAuthor;
            chkOptimizeImages.Checked = m_Settings.OptimizeImages;
            m_OpaqueBackgroundColor = m_Settings.BgFillColor;
            numJpegCompression.Value = Math.Max(numJpegCompression.Minimum, Math.Min(numJpegCompression.Maximum, m_Settings.JpegQuality));
            chkResaveJpeg.Checked = m_Settings.ResaveJpeg;
            chkUseSmallCover.Checked = m_Settings.UseSmallCover;
            // Repeated at the end of the method, after chkMakeOpaque is set, so the color label
            // reflects both checkboxes.
            UpdateOptimizeImages();
			chkMakeOpaque.Checked = m_Settings.OpaqueImages;

            chkAddIndex.Checked = m_Settings.AddTOCPage;
            chkAddIndexDates.Checked = m_Settings.AddTOCDates;
            chkAddIndexWordcount.Checked = m_Settings.AddTOCWords;            
            chkAddIndexCalcWordcount.Checked = m_Settings.UseCalculatedWords;
            // Setting Checked raises CheckedChanged only when the value changes. This explicit
            // call covers a stored false matching the designer default, where dependent boxes
            // would otherwise stay enabled.
            chkAddIndex_CheckedChanged(chkAddIndex, null);

            chkAddSynopsis.Checked = m_Settings.AddSynopsisPage;
            // Same reason as chkAddIndex: it syncs the synopsis sub-options even when Checked did
            // not change.
            chkAddSynopsis_CheckedChanged(chkAddSynopsis, null);
            chkAddStoryStatus.Checked = m_Settings.AddStoryStatus;
            chkAddStoryWordCount.Checked = m_Settings.AddStoryWordCount;
        
            chkAddCommentsLink.Checked = m_Settings.AddCommentsLink;

            UpdateOptimizeImages();
        }

        protected void SaveOptions()
        {
            //Processing
            m_Settings.FixIndent = chkFixIndentation.Checked ? (int)numFixIndentSpaces.Value : 0;
            m_Settings.FixDoubleSpacing = chkFixDoubleSpaces.Checked;
            m_Settings.UseStandardQuotes = chkUseStandardQuotes.Checked;            
            m_Settings.AddMLPCategories = chkAddMlpCategories.Checked;
            m_Settings.AddCharacterTags = chkAddCharacterTags.Checked;
            m_Settings.AddNotesToWords = chkAddNotesToWords.Checked;
            m_Settings.SessionTimeout = (int) numTimeoutSeconds.Value;

            //Output
            m_Settings.FilenameColonToDash = chkColonToDash.Checked;
            m_Settings.FilenameAddAuthor = chkAddAuthor.Checked;
            m_Settings.OptimizeImages = chkOptimizeImages.Checked;
            m_Settings.JpegQuality = (int)numJpegCompression.Value;
            m_Settings.BgFillColor = m_OpaqueBackgroundColor;
            m_Settings.ResaveJpeg = chkResaveJpeg.Checked;
            m_Settings.UseSmallCover = chkUseSmallCover.Checked;
			m_Settings.OpaqueImages = chkMakeOpaque.Checked;

            m_Settings.AddTOCPage = chkAddIndex.Checked;
            m_Settings.AddTOCDates = chkAddIndexDates.Checked;
            m_Settings.AddTOCWords = chkAddIndexWordcount.Checked;
            m_Settings.UseCalculatedWords = chkAddIndexCalcWordcount.Checked;
         
            m_Settings.AddSynopsisPage = chkAddSynopsis.Checked;            
            m_Settings.AddStoryStatus = chkAddStoryStatus.Checked;
            m_Settings.AddStoryWordCount = chkAddStoryWordCount.Checked;

            m_Settings.AddCommentsLink = chkAddCommentsLink.Checked;

            // Compared with the load-time value, so toggling the option on and back off yields
            // false.
            m_AddNotesHasChanged = (m_Settings.AddNotesToWords != m_InitialAddNotes);

            m_Settings.WriteSettings();
        }

        private void chkFixIndentation_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFixIndent();
        }

        /// <summary>
        /// The spinner and its two labels follow the checkbox. The spinner value is kept while
        /// disabled but ignored by SaveOptions.
        /// </summary>
        private void UpdateFixIndent()
        {
            bool enabled = chkFixIndentation.Checked;
            numFixIndentSpaces.Enabled = enabled;
            lblFixAtLeast.Enabled = enabled;
            lblStartingSpaces.Enabled = enabled;
        }

        private void chkOptimizeImages_CheckedChanged(object sender, EventArgs e)
        {
            UpdateOptimizeImages();
        }

        private void chkAddSynopsis_CheckedChanged(object sender, EventArgs e)
        {
            // Disabled sub-options keep their checked state and are still saved as-is.
            this.chkAddStoryStatus.Enabled = this.chkAddSynopsis.Checked;
            this.chkAddStoryWordCount.Enabled = this.chkAddSynopsis.Checked;
        }

        /// <summary>
        /// The color controls are enabled when either image optimizing or opaque mode is on. The
        /// JPEG controls follow optimizing alone. For example, optimize off and opaque on enables
        /// the color swatch but disables quality, re-save and small cover. A disabled swatch shows
        /// the system Control color instead of the stored color.
        /// </summary>
        private void UpdateOptimizeImages()
        {
            bool enabled = chkOptimizeImages.Checked;
			bool backEnabled = enabled || chkMakeOpaque.Checked;
			lblOptimizeImageBackColor.Enabled = backEnabled;
            lblBackColor.Enabled = backEnabled;
            lblBackColor.BackColor = backEnabled ? m_OpaqueBackgroundColor : SystemColors.Control;
            lblJpegCompression.Enabled = enabled;
            numJpegCompression.Enabled = enabled;
            chkResaveJpeg.Enabled = enabled;
            chkUseSmallCover.Enabled = enabled;
        }

        private void lblBackColor_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = m_OpaqueBackgroundColor;
            dlg.FullOpen = true;
            dlg.CustomColors = m_Customcolors;
            DialogResult res = dlg.ShowDialog();
            // Custom colors are kept even when the dialog is cancelled. Only an OK or Yes result
            // replaces the chosen color.
            m_Customcolors = dlg.CustomColors;
            if (res == DialogResult.OK || res == DialogResult.Yes)
            {
                m_OpaqueBackgroundColor = dlg.Color;
                UpdateOptimizeImages();
            }
            dlg.Dispose();
        }

        /// <summary>
        /// btnOk has DialogResult.OK, so the form closes after this handler. Cancel closes without
        /// calling SaveOptions.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            SaveOptions();
        }

        /// <summary>
        /// Only the dates and word-count boxes depend on the TOC page. The calculated word count
        /// box stays enabled either way.
        /// </summary>
        private void chkAddIndex_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = chkAddIndex.Checked;

            chkAddIndexWordcount.Enabled = enabled;
            chkAddIndexDates.Enabled = enabled;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void chkMakeOpaque_CheckedChanged(object sender, EventArgs e)
		{
			UpdateOptimizeImages();
		}

        /// <summary>
        /// Builds the two tab pages and their controls, wires the CheckedChanged and Click
        /// handlers, and sets the spinner ranges (indent 1..9, timeout up to 86400). Tooltip texts
        /// come from literals or the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmOptions));
            this.chkFixIndentation = new System.Windows.Forms.CheckBox();
            this.lblStoryProcessing = new System.Windows.Forms.Label();
            this.lblFixAtLeast = new System.Windows.Forms.Label();
            this.lblStartingSpaces = new System.Windows.Forms.Label();
            this.chkFixDoubleSpaces = new System.Windows.Forms.CheckBox();
            this.chkAddMlpCategories = new System.Windows.Forms.CheckBox();
            this.chkAddIndex = new System.Windows.Forms.CheckBox();
            this.chkAddSynopsis = new System.Windows.Forms.CheckBox();
            this.chkOptimizeImages = new System.Windows.Forms.CheckBox();
            this.chkUseStandardQuotes = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblBackColor = new System.Windows.Forms.Label();
            this.lblOptimizeImageBackColor = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.numFixIndentSpaces = new FimFictionConverter.UI.EnhNumericUpDown();
            this.chkAddCommentsLink = new System.Windows.Forms.CheckBox();
            this.lblJpegCompression = new System.Windows.Forms.Label();
            this.numJpegCompression = new FimFictionConverter.UI.EnhNumericUpDown();
            this.chkResaveJpeg = new System.Windows.Forms.CheckBox();
            this.chkUseSmallCover = new System.Windows.Forms.CheckBox();
            this.chkAddAuthor = new System.Windows.Forms.CheckBox();
            this.chkColonToDash = new System.Windows.Forms.CheckBox();
            this.chkAddCharacterTags = new System.Windows.Forms.CheckBox();
            this.chkAddStoryStatus = new System.Windows.Forms.CheckBox();
            this.ttOptionsInfo = new System.Windows.Forms.ToolTip(this.components);
            this.chkAddIndexDates = new System.Windows.Forms.CheckBox();
            this.chkAddIndexCalcWordcount = new System.Windows.Forms.CheckBox();
            this.chkAddIndexWordcount = new System.Windows.Forms.CheckBox();
            this.chkAddNotesToWords = new System.Windows.Forms.CheckBox();
            this.chkAddStoryWordCount = new System.Windows.Forms.CheckBox();
            this.chkMakeOpaque = new System.Windows.Forms.CheckBox();
            this.tabOptions = new System.Windows.Forms.TabControl();
            this.tabProcessing = new System.Windows.Forms.TabPage();
            this.lblSessionTimeout2 = new System.Windows.Forms.Label();
            this.numTimeoutSeconds = new FimFictionConverter.UI.EnhNumericUpDown();
            this.lblSessionTimeout1 = new System.Windows.Forms.Label();
            this.tabEpub = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.numFixIndentSpaces)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numJpegCompression)).BeginInit();
            this.tabOptions.SuspendLayout();
            this.tabProcessing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTimeoutSeconds)).BeginInit();
            this.tabEpub.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkFixIndentation
            // 
            this.chkFixIndentation.AutoSize = true;
            this.chkFixIndentation.Location = new System.Drawing.Point(6, 24);
            this.chkFixIndentation.Name = "chkFixIndentation";
            this.chkFixIndentation.Size = new System.Drawing.Size(257, 17);
            this.chkFixIndentation.TabIndex = 2;
            this.chkFixIndentation.Text = "Fix failed indentation by detecting starting spaces";
            this.ttOptionsInfo.SetToolTip(this.chkFixIndentation, resources.GetString("chkFixIndentation.ToolTip"));
            this.chkFixIndentation.UseVisualStyleBackColor = true;
            this.chkFixIndentation.CheckedChanged += new System.EventHandler(this.chkFixIndentation_CheckedChanged);
            // 
            // lblStoryProcessing
            // 
            this.lblStoryProcessing.AutoSize = true;
            this.lblStoryProcessing.Location = new System.Drawing.Point(6, 3);
            this.lblStoryProcessing.Name = "lblStoryProcessing";
            this.lblStoryProcessing.Size = new System.Drawing.Size(168, 13);
            this.lblStoryProcessing.TabIndex = 1;
            this.lblStoryProcessing.Text = "Story fetching/processing options:";
            // 
            // lblFixAtLeast
            // 
            this.lblFixAtLeast.AutoSize = true;
            this.lblFixAtLeast.Location = new System.Drawing.Point(22, 44);
            this.lblFixAtLeast.Name = "lblFixAtLeast";
            this.lblFixAtLeast.Size = new System.Drawing.Size(65, 13);
            this.lblFixAtLeast.TabIndex = 3;
            this.lblFixAtLeast.Text = "Fix if at least";
            // 
            // lblStartingSpaces
            // 
            this.lblStartingSpaces.AutoSize = true;
            this.lblStartingSpaces.Location = new System.Drawing.Point(130, 44);
            this.lblStartingSpaces.Name = "lblStartingSpaces";
            this.lblStartingSpaces.Size = new System.Drawing.Size(126, 13);
            this.lblStartingSpaces.TabIndex = 5;
            this.lblStartingSpaces.Text = "starting spaces are found";
            // 
            // chkFixDoubleSpaces
            // 
            this.chkFixDoubleSpaces.AutoSize = true;
            this.chkFixDoubleSpaces.Location = new System.Drawing.Point(6, 68);
            this.chkFixDoubleSpaces.Name = "chkFixDoubleSpaces";
            this.chkFixDoubleSpaces.Size = new System.Drawing.Size(160, 17);
            this.chkFixDoubleSpaces.TabIndex = 6;
            this.chkFixDoubleSpaces.Text = "Fix double spaces in the text";
            this.ttOptionsInfo.SetToolTip(this.chkFixDoubleSpaces, "Double spaces are an error, plain and simple,\r\neven between sentences. This optio" +
        "n fixes them.");
            this.chkFixDoubleSpaces.UseVisualStyleBackColor = true;
            // 
            // chkAddMlpCategories
            // 
            this.chkAddMlpCategories.AutoSize = true;
            this.chkAddMlpCategories.Location = new System.Drawing.Point(6, 114);
            this.chkAddMlpCategories.Name = "chkAddMlpCategories";
            this.chkAddMlpCategories.Size = new System.Drawing.Size(437, 17);
            this.chkAddMlpCategories.TabIndex = 8;
            this.chkAddMlpCategories.Text = "Automatically add \"My Little Pony\" and \"My Little Pony: Friendship is Magic\" to t" +
    "he tags";
            this.ttOptionsInfo.SetToolTip(this.chkAddMlpCategories, "Adds content categories about the overall MLP theme to the epub tags.\r\nThese can" +
        " still be freely edited in the story information.");
            this.chkAddMlpCategories.UseVisualStyleBackColor = true;
            // 
            // chkAddIndex
            // 
            this.chkAddIndex.AutoSize = true;
            this.chkAddIndex.Location = new System.Drawing.Point(6, 70);
            this.chkAddIndex.Name = "chkAddIndex";
            this.chkAddIndex.Size = new System.Drawing.Size(218, 17);
            this.chkAddIndex.TabIndex = 102;
            this.chkAddIndex.Text = "Add Table of Contents page in EPUB file";
            this.ttOptionsInfo.SetToolTip(this.chkAddIndex, "Adds an explicit Table of Contents page to the epub\'s story pages.\r\nThis is indep" +
        "endent from the epub chapter indexing, which is always created.");
            this.chkAddIndex.UseVisualStyleBackColor = true;
            this.chkAddIndex.CheckedChanged += new System.EventHandler(this.chkAddIndex_CheckedChanged);
            // 
            // chkAddSynopsis
            // 
            this.chkAddSynopsis.AutoSize = true;
            this.chkAddSynopsis.Location = new System.Drawing.Point(6, 139);
            this.chkAddSynopsis.Name = "chkAddSynopsis";
            this.chkAddSynopsis.Size = new System.Drawing.Size(174, 17);
            this.chkAddSynopsis.TabIndex = 105;
            this.chkAddSynopsis.Text = "Add synopsis page in EPUB file";
            this.ttOptionsInfo.SetToolTip(this.chkAddSynopsis, "Adds an extra page with the story\'s long description from FimFiction.");
            this.chkAddSynopsis.UseVisualStyleBackColor = true;
            this.chkAddSynopsis.CheckedChanged += new System.EventHandler(this.chkAddSynopsis_CheckedChanged);
            // 
            // chkOptimizeImages
            // 
            this.chkOptimizeImages.AutoSize = true;
            this.chkOptimizeImages.Location = new System.Drawing.Point(6, 231);
            this.chkOptimizeImages.Name = "chkOptimizeImages";
            this.chkOptimizeImages.Size = new System.Drawing.Size(209, 17);
            this.chkOptimizeImages.TabIndex = 109;
            this.chkOptimizeImages.Text = "Optimize images for lower epub file size";
            this.ttOptionsInfo.SetToolTip(this.chkOptimizeImages, "Saves images in lower quality JPEG compression to save space on the final epub fi" +
        "le.\r\nIf the re-saved image\'s file size is larger than the original, the origina" +
        "l will still be used.");
            this.chkOptimizeImages.UseVisualStyleBackColor = true;
            this.chkOptimizeImages.CheckedChanged += new System.EventHandler(this.chkOptimizeImages_CheckedChanged);
            // 
            // chkUseStandardQuotes
            // 
            this.chkUseStandardQuotes.AutoSize = true;
            this.chkUseStandardQuotes.Location = new System.Drawing.Point(6, 91);
            this.chkUseStandardQuotes.Name = "chkUseStandardQuotes";
            this.chkUseStandardQuotes.Size = new System.Drawing.Size(271, 17);
            this.chkUseStandardQuotes.TabIndex = 7;
            this.chkUseStandardQuotes.Text = "Use standard non-curly quotation marks everywhere";
            this.ttOptionsInfo.SetToolTip(this.chkUseStandardQuotes, resources.GetString("chkUseStandardQuotes.ToolTip"));
            this.chkUseStandardQuotes.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "EPUB writing options:";
            // 
            // lblBackColor
            // 
            this.lblBackColor.BackColor = System.Drawing.SystemColors.Control;
            this.lblBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblBackColor.Location = new System.Drawing.Point(196, 345);
            this.lblBackColor.Name = "lblBackColor";
            this.lblBackColor.Size = new System.Drawing.Size(15, 15);
            this.lblBackColor.TabIndex = 116;
            this.ttOptionsInfo.SetToolTip(this.lblBackColor, "Click to edit");
            this.lblBackColor.Click += new System.EventHandler(this.lblBackColor_Click);
            // 
            // lblOptimizeImageBackColor
            // 
            this.lblOptimizeImageBackColor.AutoSize = true;
            this.lblOptimizeImageBackColor.Location = new System.Drawing.Point(6, 346);
            this.lblOptimizeImageBackColor.Name = "lblOptimizeImageBackColor";
            this.lblOptimizeImageBackColor.Size = new System.Drawing.Size(184, 13);
            this.lblOptimizeImageBackColor.TabIndex = 115;
            this.lblOptimizeImageBackColor.Text = "Background color for opaque images:";
            this.ttOptionsInfo.SetToolTip(this.lblOptimizeImageBackColor, "Background color used for making images opaque.");
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(310, 427);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(81, 23);
            this.btnOk.TabIndex = 30;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(397, 427);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(81, 23);
            this.btnCancel.TabIndex = 31;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // numFixIndentSpaces
            // 
            this.numFixIndentSpaces.Enabled = false;
            this.numFixIndentSpaces.EnteredValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFixIndentSpaces.Location = new System.Drawing.Point(93, 42);
            this.numFixIndentSpaces.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.numFixIndentSpaces.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFixIndentSpaces.Name = "numFixIndentSpaces";
            this.numFixIndentSpaces.Size = new System.Drawing.Size(31, 20);
            this.numFixIndentSpaces.TabIndex = 4;
            this.numFixIndentSpaces.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // chkAddCommentsLink
            // 
            this.chkAddCommentsLink.AutoSize = true;
            this.chkAddCommentsLink.Location = new System.Drawing.Point(6, 369);
            this.chkAddCommentsLink.Name = "chkAddCommentsLink";
            this.chkAddCommentsLink.Size = new System.Drawing.Size(353, 17);
            this.chkAddCommentsLink.TabIndex = 15;
            this.chkAddCommentsLink.Text = "Add a link to the chapter comments online to the end of each chapter";
            this.ttOptionsInfo.SetToolTip(this.chkAddCommentsLink, "Adds a link at the end of the chapter, allowing you to go to the chapter\'s commen" +
        "ts\r\nand add your own. Authors love comments, y\'know. Give them some love.");
            this.chkAddCommentsLink.UseVisualStyleBackColor = true;
            // 
            // lblJpegCompression
            // 
            this.lblJpegCompression.AutoSize = true;
            this.lblJpegCompression.Location = new System.Drawing.Point(22, 254);
            this.lblJpegCompression.Name = "lblJpegCompression";
            this.lblJpegCompression.Size = new System.Drawing.Size(128, 13);
            this.lblJpegCompression.TabIndex = 110;
            this.lblJpegCompression.Text = "Jpeg compression quality:";
            this.ttOptionsInfo.SetToolTip(this.lblJpegCompression, "Quality of the JPEG images. 30% is probably the lowest\r\nyou can go without complet" +
        "ely destroying the image.");
            // 
            // numJpegCompression
            // 
            this.numJpegCompression.EnteredValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numJpegCompression.Location = new System.Drawing.Point(156, 252);
            this.numJpegCompression.Name = "numJpegCompression";
            this.numJpegCompression.Size = new System.Drawing.Size(59, 20);
            this.numJpegCompression.TabIndex = 111;
            // 
            // chkResaveJpeg
            // 
            this.chkResaveJpeg.AutoSize = true;
            this.chkResaveJpeg.Location = new System.Drawing.Point(25, 277);
            this.chkResaveJpeg.Name = "chkResaveJpeg";
            this.chkResaveJpeg.Size = new System.Drawing.Size(332, 17);
            this.chkResaveJpeg.TabIndex = 112;
            this.chkResaveJpeg.Text = "Re-save images which are already JPEG using this quality setting";
            this.ttOptionsInfo.SetToolTip(this.chkResaveJpeg, "Reduce the quality of files which are already in JPEG format.");
            this.chkResaveJpeg.UseVisualStyleBackColor = true;
            // 
            // chkUseSmallCover
            // 
            this.chkUseSmallCover.AutoSize = true;
            this.chkUseSmallCover.Location = new System.Drawing.Point(25, 300);
            this.chkUseSmallCover.Name = "chkUseSmallCover";
            this.chkUseSmallCover.Size = new System.Drawing.Size(213, 17);
            this.chkUseSmallCover.TabIndex = 113;
            this.chkUseSmallCover.Text = "Use small cover image in optimize mode";
            this.ttOptionsInfo.SetToolTip(this.chkUseSmallCover, "Use the smaller cover retrieved from  fimfiction\r\nas story cover image in optimiz" +
        "e mode. The URLs\r\ncan be freely edited in the story info.");
            this.chkUseSmallCover.UseVisualStyleBackColor = true;
            // 
            // chkAddAuthor
            // 
            this.chkAddAuthor.AutoSize = true;
            this.chkAddAuthor.Location = new System.Drawing.Point(6, 24);
            this.chkAddAuthor.Name = "chkAddAuthor";
            this.chkAddAuthor.Size = new System.Drawing.Size(376, 17);
            this.chkAddAuthor.TabIndex = 100;
            this.chkAddAuthor.Text = "Add author to the suggested EPUB file name (\"TITLE by AUTHOR.epub\")";
            this.ttOptionsInfo.SetToolTip(this.chkAddAuthor, "For example, \"Sunrise Over Meadows by Quill Feather.epub\"");
            this.chkAddAuthor.UseVisualStyleBackColor = true;
            // 
            // chkColonToDash
            // 
            this.chkColonToDash.AutoSize = true;
            this.chkColonToDash.Location = new System.Drawing.Point(6, 47);
            this.chkColonToDash.Name = "chkColonToDash";
            this.chkColonToDash.Size = new System.Drawing.Size(278, 17);
            this.chkColonToDash.TabIndex = 101;
            this.chkColonToDash.Text = "In the suggested EPUB file name, replace \": \" by \" - \"";
            this.ttOptionsInfo.SetToolTip(this.chkColonToDash, "This makes \"story title: subtitle\" change to \"story title - subtitle\" instead of " +
        "\"story title subtitle\"\r\nOnly necessary on Windows systems, where the \':\' gets s" +
        "tripped out as illegal character.");
            this.chkColonToDash.UseVisualStyleBackColor = true;
            // 
            // chkAddCharacterTags
            // 
            this.chkAddCharacterTags.AutoSize = true;
            this.chkAddCharacterTags.Location = new System.Drawing.Point(6, 137);
            this.chkAddCharacterTags.Name = "chkAddCharacterTags";
            this.chkAddCharacterTags.Size = new System.Drawing.Size(165, 17);
            this.chkAddCharacterTags.TabIndex = 9;
            this.chkAddCharacterTags.Text = "Read and add character tags";
            this.ttOptionsInfo.SetToolTip(this.chkAddCharacterTags, "Character tags aren\'t part of the normally-offered information in the fimfic API." +
        "\r\nThis will do an extra read of the actual story index page to scan for them.");
            this.chkAddCharacterTags.UseVisualStyleBackColor = true;
            // 
            // chkAddStoryStatus
            // 
            this.chkAddStoryStatus.AutoSize = true;
            this.chkAddStoryStatus.Location = new System.Drawing.Point(25, 162);
            this.chkAddStoryStatus.Name = "chkAddStoryStatus";
            this.chkAddStoryStatus.Size = new System.Drawing.Size(291, 17);
            this.chkAddStoryStatus.TabIndex = 106;
            this.chkAddStoryStatus.Text = "Add story status (finished, unfinished...) to synopsis page";
            this.ttOptionsInfo.SetToolTip(this.chkAddStoryStatus, "Finished stories will get a \"finished date\" added to this status info.");
            this.chkAddStoryStatus.UseVisualStyleBackColor = true;
            // 
            // ttOptionsInfo
            // 
            this.ttOptionsInfo.AutoPopDelay = 32767;
            this.ttOptionsInfo.InitialDelay = 500;
            this.ttOptionsInfo.ReshowDelay = 100;
            // 
            // chkAddIndexDates
            // 
            this.chkAddIndexDates.AutoSize = true;
            this.chkAddIndexDates.Location = new System.Drawing.Point(25, 93);
            this.chkAddIndexDates.Name = "chkAddIndexDates";
            this.chkAddIndexDates.Size = new System.Drawing.Size(230, 17);
            this.chkAddIndexDates.TabIndex = 103;
            this.chkAddIndexDates.Text = "Add chapter dates to the Table of Contents";
            this.ttOptionsInfo.SetToolTip(this.chkAddIndexDates, resources.GetString("chkAddIndexDates.ToolTip"));
            this.chkAddIndexDates.UseVisualStyleBackColor = true;
            // 
            // chkAddIndexCalcWordcount
            // 
            this.chkAddIndexCalcWordcount.AutoSize = true;
            this.chkAddIndexCalcWordcount.Location = new System.Drawing.Point(6, 208);
            this.chkAddIndexCalcWordcount.Name = "chkAddIndexCalcWordcount";
            this.chkAddIndexCalcWordcount.Size = new System.Drawing.Size(158, 17);
            this.chkAddIndexCalcWordcount.TabIndex = 108;
            this.chkAddIndexCalcWordcount.Text = "Use calculated word counts";
            this.ttOptionsInfo.SetToolTip(this.chkAddIndexCalcWordcount, resources.GetString("chkAddIndexCalcWordcount.ToolTip"));
            this.chkAddIndexCalcWordcount.UseVisualStyleBackColor = true;
            // 
            // chkAddIndexWordcount
            // 
            this.chkAddIndexWordcount.AutoSize = true;
            this.chkAddIndexWordcount.Location = new System.Drawing.Point(25, 116);
            this.chkAddIndexWordcount.Name = "chkAddIndexWordcount";
            this.chkAddIndexWordcount.Size = new System.Drawing.Size(262, 17);
            this.chkAddIndexWordcount.TabIndex = 104;
            this.chkAddIndexWordcount.Text = "Add chapter word counts to the Table of Contents";
            this.ttOptionsInfo.SetToolTip(this.chkAddIndexWordcount, "Adds word counts to give some indication of chapter lengths.");
            this.chkAddIndexWordcount.UseVisualStyleBackColor = true;
            // 
            // chkAddNotesToWords
            // 
            this.chkAddNotesToWords.AutoSize = true;
            this.chkAddNotesToWords.Location = new System.Drawing.Point(6, 160);
            this.chkAddNotesToWords.Name = "chkAddNotesToWords";
            this.chkAddNotesToWords.Size = new System.Drawing.Size(291, 17);
            this.chkAddNotesToWords.TabIndex = 10;
            this.chkAddNotesToWords.Text = "Include Author\'s Notes in calculated chapter word count";
            this.ttOptionsInfo.SetToolTip(this.chkAddNotesToWords, "When enabled, the function to calculate word count will not only\r\nprocess the act" +
        "ual chapter content, but the author\'s notes as well.");
            this.chkAddNotesToWords.UseVisualStyleBackColor = true;
            // 
            // chkAddStoryWordCount
            // 
            this.chkAddStoryWordCount.AutoSize = true;
            this.chkAddStoryWordCount.Location = new System.Drawing.Point(25, 185);
            this.chkAddStoryWordCount.Name = "chkAddStoryWordCount";
            this.chkAddStoryWordCount.Size = new System.Drawing.Size(208, 17);
            this.chkAddStoryWordCount.TabIndex = 107;
            this.chkAddStoryWordCount.Text = "Add story word count to synopsis page";
            this.ttOptionsInfo.SetToolTip(this.chkAddStoryWordCount, "To give some indication of story length.");
            this.chkAddStoryWordCount.UseVisualStyleBackColor = true;
            // 
            // chkMakeOpaque
            // 
            this.chkMakeOpaque.AutoSize = true;
            this.chkMakeOpaque.Location = new System.Drawing.Point(6, 323);
            this.chkMakeOpaque.Name = "chkMakeOpaque";
            this.chkMakeOpaque.Size = new System.Drawing.Size(204, 17);
            this.chkMakeOpaque.TabIndex = 114;
            this.chkMakeOpaque.Text = "Make any transparent images opaque";
            this.ttOptionsInfo.SetToolTip(this.chkMakeOpaque, "Re-saves all PNG and GIF images to remove transparency. JPEG\r\noptimizing makes thi" +
        "s happen anyway on non-emoticon images.\r\nMay be useful for E-readers that don\'t h" +
        "andle transparency well.");
            this.chkMakeOpaque.UseVisualStyleBackColor = true;
            this.chkMakeOpaque.CheckedChanged += new System.EventHandler(this.chkMakeOpaque_CheckedChanged);
            // 
            // tabOptions
            // 
            this.tabOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabOptions.Controls.Add(this.tabProcessing);
            this.tabOptions.Controls.Add(this.tabEpub);
            this.tabOptions.Location = new System.Drawing.Point(1, 1);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.SelectedIndex = 0;
            this.tabOptions.Size = new System.Drawing.Size(483, 420);
            this.tabOptions.TabIndex = 40;
            // 
            // tabProcessing
            // 
            this.tabProcessing.Controls.Add(this.lblSessionTimeout2);
            this.tabProcessing.Controls.Add(this.numTimeoutSeconds);
            this.tabProcessing.Controls.Add(this.lblSessionTimeout1);
            this.tabProcessing.Controls.Add(this.chkFixIndentation);
            this.tabProcessing.Controls.Add(this.numFixIndentSpaces);
            this.tabProcessing.Controls.Add(this.lblFixAtLeast);
            this.tabProcessing.Controls.Add(this.lblStoryProcessing);
            this.tabProcessing.Controls.Add(this.lblStartingSpaces);
            this.tabProcessing.Controls.Add(this.chkFixDoubleSpaces);
            this.tabProcessing.Controls.Add(this.chkAddMlpCategories);
            this.tabProcessing.Controls.Add(this.chkAddCharacterTags);
            this.tabProcessing.Controls.Add(this.chkAddNotesToWords);
            this.tabProcessing.Controls.Add(this.chkUseStandardQuotes);
            this.tabProcessing.Location = new System.Drawing.Point(4, 22);
            this.tabProcessing.Name = "tabProcessing";
            this.tabProcessing.Padding = new System.Windows.Forms.Padding(3);
            this.tabProcessing.Size = new System.Drawing.Size(475, 394);
            this.tabProcessing.TabIndex = 0;
            this.tabProcessing.Text = "Fetching / processing";
            this.tabProcessing.UseVisualStyleBackColor = true;
            // 
            // lblSessionTimeout2
            // 
            this.lblSessionTimeout2.AutoSize = true;
            this.lblSessionTimeout2.Location = new System.Drawing.Point(173, 183);
            this.lblSessionTimeout2.Name = "lblSessionTimeout2";
            this.lblSessionTimeout2.Size = new System.Drawing.Size(47, 13);
            this.lblSessionTimeout2.TabIndex = 13;
            this.lblSessionTimeout2.Text = "seconds";
            // 
            // numTimeoutSeconds
            // 
            this.numTimeoutSeconds.EnteredValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numTimeoutSeconds.Location = new System.Drawing.Point(112, 181);
            this.numTimeoutSeconds.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.numTimeoutSeconds.Name = "numTimeoutSeconds";
            this.numTimeoutSeconds.Size = new System.Drawing.Size(55, 20);
            this.numTimeoutSeconds.TabIndex = 12;
            this.numTimeoutSeconds.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // lblSessionTimeout1
            // 
            this.lblSessionTimeout1.AutoSize = true;
            this.lblSessionTimeout1.Location = new System.Drawing.Point(7, 183);
            this.lblSessionTimeout1.Name = "lblSessionTimeout1";
            this.lblSessionTimeout1.Size = new System.Drawing.Size(101, 13);
            this.lblSessionTimeout1.TabIndex = 11;
            this.lblSessionTimeout1.Text = "Connection timeout:";
            // 
            // tabEpub
            // 
            this.tabEpub.Controls.Add(this.chkMakeOpaque);
            this.tabEpub.Controls.Add(this.chkAddAuthor);
            this.tabEpub.Controls.Add(this.chkAddIndexDates);
            this.tabEpub.Controls.Add(this.chkAddIndex);
            this.tabEpub.Controls.Add(this.label2);
            this.tabEpub.Controls.Add(this.chkAddIndexCalcWordcount);
            this.tabEpub.Controls.Add(this.chkAddSynopsis);
            this.tabEpub.Controls.Add(this.chkAddIndexWordcount);
            this.tabEpub.Controls.Add(this.chkOptimizeImages);
            this.tabEpub.Controls.Add(this.chkColonToDash);
            this.tabEpub.Controls.Add(this.lblBackColor);
            this.tabEpub.Controls.Add(this.lblOptimizeImageBackColor);
            this.tabEpub.Controls.Add(this.chkUseSmallCover);
            this.tabEpub.Controls.Add(this.chkAddCommentsLink);
            this.tabEpub.Controls.Add(this.chkResaveJpeg);
            this.tabEpub.Controls.Add(this.chkAddStoryWordCount);
            this.tabEpub.Controls.Add(this.chkAddStoryStatus);
            this.tabEpub.Controls.Add(this.numJpegCompression);
            this.tabEpub.Controls.Add(this.lblJpegCompression);
            this.tabEpub.Location = new System.Drawing.Point(4, 22);
            this.tabEpub.Name = "tabEpub";
            this.tabEpub.Padding = new System.Windows.Forms.Padding(3);
            this.tabEpub.Size = new System.Drawing.Size(475, 394);
            this.tabEpub.TabIndex = 1;
            this.tabEpub.Text = "Epub creation";
            this.tabEpub.UseVisualStyleBackColor = true;
            // 
            // FrmOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 461);
            this.Controls.Add(this.tabOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = global::FimFictionConverter.Properties.Resources.fimfic2epub;
            this.Name = "FrmOptions";
            this.Text = "Options";
            ((System.ComponentModel.ISupportInitialize)(this.numFixIndentSpaces)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numJpegCompression)).EndInit();
            this.tabOptions.ResumeLayout(false);
            this.tabProcessing.ResumeLayout(false);
            this.tabProcessing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTimeoutSeconds)).EndInit();
            this.tabEpub.ResumeLayout(false);
            this.tabEpub.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

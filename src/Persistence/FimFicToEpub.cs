/*
 * Turns the story held by a FimFicDownloader into an EPUB 2 file. ConvertToEpub runs every step in
 * order: it clones the story, downloads images and rewrites the img tags in the copy's HTML to
 * local paths, writes the stylesheet, mimetype, title, synopsis and contents pages, container.xml,
 * the OPF package and the NCX, then one page per chapter, and finally zips the folder. The steps
 * share state through fields: the cloned story, the two temp paths, the image cache keyed by URL,
 * and the abort flag that is checked after each step. The image pass has to come before WriteOPF,
 * because the OPF manifest is built from the image cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Ionic.Zip;
using FimFictionConverter.Domain;
using FimFictionConverter.Tools;
using Galvavel.Util.UI;

namespace FimFictionConverter.Persistence
{
    public class FimFicToEpub
    {
        #region Consts

        /// <summary>
        /// Name prefix of the temp folder; ConvertToEpub clears folders with this prefix before it
        /// starts and again in its finally block.
        /// </summary>
        private const string PREFIX_TEMP_FOLDER = "FimFicToolset_";
        /// <summary>
        /// Subfolder of the base temp folder that holds everything except the mimetype file; its
        /// contents become the root of the zip, so every path inside the book is relative to it.
        /// </summary>
        private const string CONTENT_TEMP_FOLDER = "content";

        private const string FOLDER_CONTAINER = "META-INF";
        private const string FILENAME_CONTAINER = "container.xml";
        private const string NAMESPACE_CONTAINER = "urn:oasis:names:tc:opendocument:xmlns:container";

        private const string FILENAME_ROOT = "book.opf";
        private const string FILENAME_INDEX = "book.ncx";
        private const string FILENAME_MIME = "mimetype";

        private const string FILENAME_STYLE = "style.css";
        private const string BASENAME_STYLE = "style";

        private const string FILENAME_TITLE_HTML = "title.html";
        private const string BASENAME_TITLE_HTML = "title";
        private const string BASENAME_TITLE_IMG = "title_img";

        private const string FILENAME_SYNOP_HTML = "synopsis.html";
        private const string BASENAME_SYNOP_HTML = "synopsis";

        private const string FILENAME_TOC_HTML = "toc.html";
        private const string BASENAME_TOC_HTML = "toc";

        /// <summary>
        /// Chapter page file name from the 1-based position and the chapter id: position 0 with id
        /// 12345 gives "ch0001_12345.html". GetChapterFileName fills it.
        /// </summary>
        private const string FILENAME_CHAPTER_HTML = "ch{0:D4}_{1}.html";
        /// <summary>
        /// Manifest and NCX id of a chapter page, e.g. "ch0001"; it carries only the position, so
        /// it stays distinct from image ids such as "ch0001pic0001".
        /// </summary>
        private const string FILENAME_CHAPTER_ID = "ch{0:D4}";

        private const string FOLDER_IMAGES = "images";
        /// <summary>
        /// Base file name and manifest id of a non-emoticon image: the second image of chapter 3
        /// gives "ch0003pic0002"; description images use chapter 0.
        /// </summary>
        private const string BASENAME_CHAPTER_IMGS = "ch{0:D4}pic{1:D4}";
        /// <summary>
        /// Prefix for emoticon images; DownloadImage and WriteOPF recognise smileys by it.
        /// </summary>
        private const string BASENAME_SMILEYS = "smiley_";

        /// <summary>
        /// The same argument fills both the date part and the time part, with six fractional digits
        /// and a fixed +00:00 offset, which matches the UTC stamp WriteOPF passes in.
        /// </summary>
        private const string OPF_TIME_FORMAT = "{0:yyyy-MM-dd}T{0:HH:mm:ss.ffffff}+00:00";
        private const string OPF_NAMESPACE = "http://www.idpf.org/2007/opf";
        /// <summary>
        /// {0} takes the author name and {1:yyyy} the year of the latest modification date found in
        /// WriteOPF.
        /// </summary>
        private const string OPF_COPYRIGHT = "The original characters and plot of this story are " +
                                             "the property of the author. No infringement of pre-existing " +
                                             "copyright is intended. This story is copyright (c){1:yyyy}, {0}. " +
                                             "All rights reserved.";

        private const string XHTML_NAMESPACE = "http://www.w3.org/1999/xhtml";
        private const string XHTML_MIMETYPE = "text/html; charset=utf-8";

        private const string PROGRESS_CONTENTS = "Creating EPUB contents";
        private const string PROGRESS_IMAGES = "Downloading and processing images";
        private const string PROGRESS_CHAPTERS = "Creating chapter pages";
        private const string PROGRESS_ZIP = "Writing EPUB file";
        private const string PROGRESS_DONE = "Done";

        #endregion //Consts

        #region Fields

        /// <summary>
        /// Extension table loaded on first use in DownloadImage, and only when content sniffing
        /// can't tell an image's type.
        /// </summary>
        protected Dictionary<string, string[]> m_MimeExtensions;
        protected FimFicDownloader m_StoryManager;
        protected FimFictionStory m_Story;
        protected FimFictionConverterSettings m_Settings;
        protected ProgressBarFeedbackProvider m_FeedbackProvider;
        /// <summary>
        /// Images already handled in this run, keyed by absolute URL; a URL that appears several
        /// times is downloaded once, keeps the RefCode of its first use and gets one manifest
        /// entry.
        /// </summary>
        protected Dictionary<string, ImageInfo> m_ImagesByUrl;

        /// <summary>
        /// Per-run temp folder; it holds the mimetype file, the content subfolder and the zip while
        /// it is being saved.
        /// </summary>
        protected string m_BaseTempPath;
        protected string m_TempPath;
        /// <summary>
        /// Set to UtcNow once per ConvertToEpub call and written as dc:date in the OPF.
        /// </summary>
        protected DateTime m_GeneratingDateStamp;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// True while ConvertToEpub runs; its finally block resets it even when a step throws.
        /// </summary>
        public bool Working { get; set; }

        #endregion //Properties

        #region Fields

        /// <summary>
        /// Set by AbortAll and cleared at the start of ConvertToEpub; the steps and the zip save
        /// progress handler check it and stop early.
        /// </summary>
        protected bool m_AbortAll;

        #endregion //Fields

        #region Methods

        public void AbortAll()
        {
            this.m_AbortAll = true;
        }
        #endregion //Methods

        #region Methods (public)

        /// <summary>
        /// UTF-8 without a byte order mark, used for every text file written here; the mimetype
        /// file has to hold exactly its text and nothing before it.
        /// </summary>
        protected Encoding m_UTF8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Needs a manager whose Story is set, otherwise it throws. The story is copied into
        /// m_Story only when ConvertToEpub runs, so m_Story stays null until then.
        /// </summary>
        public FimFicToEpub(FimFicDownloader storyManager, ProgressBarFeedbackProvider feedbackProvider)
        {
            if (storyManager.Story == null)
                throw new ArgumentNullException("storyManager", "Story inside storyManager is null!");
            m_StoryManager = storyManager;
            m_Settings = storyManager.Settings;
            m_FeedbackProvider = feedbackProvider;
            m_ImagesByUrl = new Dictionary<string, ImageInfo>();
        }

        /// <summary>
        /// Decides whether chapter titles carry a "Chapter ..." prefix. It reads m_Story, so
        /// ConvertToEpub has to have run first. With zero chapters the fraction is 0/0, which is
        /// NaN for doubles; NaN compares false, so the result is false.
        /// </summary>
        public bool HasChapterTitles()
        {
            int nrOfChapters = this.m_Story.Chapters.Length;
            // special case: a complete story with only one chapter counts as having a chapter title.
            if (nrOfChapters == 1 && m_Story.Status == FimFictionStoryStatus.Complete)
                return true;

            double chTitleFraction = this.DetectChapterTitles();
            // a single chapter without prefix should result in FALSE
            if (nrOfChapters <= 1)
                nrOfChapters = 2;
            // For 5 chapters 5/4 = 1.25, so the threshold is 0.8, and 4 matching titles out of 5
            // just pass; n/(n-1) is above 1 for every n of 2 or more, so the minimum picks 0.8.
            double chTitleRequired = Math.Min((double)nrOfChapters / (nrOfChapters - 1), 0.8);
            return (chTitleFraction >= chTitleRequired);
        }

        /// <summary>
        /// Returns the share of chapters whose title, after quote variants are normalised, has a
        /// part before its first colon that starts with "chapter" in any case: "Chapter 3: Storm"
        /// counts, while "Storm" and "Prologue: Storm" do not.
        /// </summary>
        protected double DetectChapterTitles()
        {
            double nrOfMatches = 0.0;
            double nrOfChapters = m_Story.Chapters.Length;
            // Curly and accent-like single quotes all become ' and curly double quotes become ",
            // so titles compare the same whatever quote style the author typed.
            Regex quoteReplace = new Regex("[`´‘’]");
            Regex dblQuoteReplace = new Regex("[“”]");
            foreach (FimFictionStoryChapter chapter in m_Story.Chapters)
            {
                // get the first five paragraphs
                string chContents = this.GetFirstHtmlParagraphs(chapter.ChapterContents, 5, 500);
                chContents = FimFicDownloader.FlattenHtmlText(chContents);
                // There's a lot of variation in some similar characters. Standardize them.
                chContents = quoteReplace.Replace(chContents, "'");
                chContents = dblQuoteReplace.Replace(chContents, "\"");

                String title = chapter.Title;
                title = quoteReplace.Replace(title, "'");
                title = dblQuoteReplace.Replace(title, "\"");
                if (title.Contains(':'))
                {
                    if (title.Split(':')[0].StartsWith("chapter", StringComparison.InvariantCultureIgnoreCase))
                        nrOfMatches++;
                }
            }
            return nrOfMatches / nrOfChapters;
        }

        /// <summary>
        /// Returns chaptertext cut after a closing &lt;/p&gt;, stopping at the paragraphs-th one or
        /// earlier once a running total reaches charCutOff. The total adds each match's end offset,
        /// not the paragraph's length: with &lt;/p&gt; ending at 100, 250 and 400 the totals are
        /// 100, 350 and 750, so the loop stops at the third and the first 400 characters are
        /// returned.
        /// </summary>
        private string GetFirstHtmlParagraphs(string chaptertext, int paragraphs, int charCutOff)
        {
            Regex endp = new Regex("</p>");
            Match res = endp.Match(chaptertext);
            Match prev = res;
            int curp = 1;
            int totlen = res.Success ? res.Index + res.Length : 0;
            // The loop ends on reaching the paragraph count, on reaching the cut-off, or when
            // NextMatch finds nothing; prev always holds the last match that succeeded.
            while (curp < paragraphs && totlen < charCutOff && res.Success)
            {
                prev = res;
                curp++;
                res = res.NextMatch();
                totlen += res.Success ? res.Index + res.Length : 0;
            }
            if (!res.Success) // last match invalid; fall back to the previous one
                res = prev;
            if (!res.Success) // no paragraphs found at all
                return string.Empty;
            return chaptertext.Substring(0, res.Index + res.Length);
        }

        /// <summary>
        /// Builds the EPUB at outputfileName and returns true, or false when AbortAll was called
        /// during the run. An exception from any step propagates, but the finally block still
        /// deletes the temp folders and clears Working.
        /// </summary>
        public bool ConvertToEpub(string outputfileName)
        {
            try
            {
                this.m_AbortAll = false;
                this.Working = true;
                m_GeneratingDateStamp = DateTime.UtcNow;

                // Clears folders left by earlier runs with the same prefix before a fresh one is
                // made.
                Toolset.RemoveAllTempFiles(PREFIX_TEMP_FOLDER);

                this.m_ImagesByUrl.Clear();
                this.m_BaseTempPath = Toolset.GetTemporaryDirectory(PREFIX_TEMP_FOLDER, true);
                this.m_TempPath = Path.Combine(this.m_BaseTempPath, CONTENT_TEMP_FOLDER);
                Directory.CreateDirectory(this.m_TempPath);

                // DownloadImages rewrites the images in the HTML of this clone, and all later
                // pages are built from the clone rather than from the manager's story.
                this.m_Story = this.m_StoryManager.Story.Clone();
                if (this.m_AbortAll)
                    return false;

                // Must run before the pages and the OPF: it rewrites the img tags the pages embed
                // and fills m_ImagesByUrl, which WriteOPF lists in the manifest. It returns the
                // cover's info, or null when there is no cover or the cover failed to download.
                ImageInfo cover = this.DownloadImages();
                if (this.m_AbortAll)
                    return false;

                // A title page is written when there is a cover, or when there is no synopsis
                // page, so the title and author still appear somewhere in the book.
                bool hasTitlePage = cover != null || !this.m_Settings.AddSynopsisPage;

                // Progress total for this stage: the three EPUB files plus each optional page.
                // StartProgress shows the stylesheet step as the first item, and each later
                // IncrementProgress advances by one file.
                int totFiles = 3; // container / opf / ncx
                if (hasTitlePage)
                    totFiles++;
                if (this.m_Settings.AddSynopsisPage)
                    totFiles++;
                if (this.m_Settings.AddTOCPage)
                    totFiles++;
                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.StartProgress(PROGRESS_CONTENTS, totFiles, true, "Style sheet and MIME type");

                this.WriteCssAndMimeFile();
                if (this.m_AbortAll)
                    return false;
                if (hasTitlePage)
                {
                    if (this.m_FeedbackProvider != null)
                        this.m_FeedbackProvider.IncrementProgress("Title page");
                    this.WriteTitlePage(cover);
                    if (this.m_AbortAll)
                        return false;
                }
                if (this.m_Settings.AddSynopsisPage)
                {
                    if (this.m_FeedbackProvider != null)
                        this.m_FeedbackProvider.IncrementProgress("Synopsis page");
                    this.WriteSynopsisPage();
                    if (this.m_AbortAll)
                        return false;
                }
                if (this.m_Settings.AddTOCPage)
                {
                    if (this.m_FeedbackProvider != null)
                        this.m_FeedbackProvider.IncrementProgress("Table of Contents");
                    this.WriteIndexPage();
                    if (this.m_AbortAll)
                        return false;
                }

                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.IncrementProgress("Internal EPUB xml files");
                this.WriteContainer();
                if (this.m_AbortAll)
                    return false;
                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.IncrementProgress();
                this.WriteOPF(hasTitlePage, cover);
                if (this.m_AbortAll)
                    return false;
                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.IncrementProgress();
                this.WriteNCX(hasTitlePage, cover != null);
                if (this.m_AbortAll)
                    return false;

                // This stage ends here; WriteChapterPages and WriteEpubFile each start their own
                // progress.
                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.FinishProgress(PROGRESS_DONE);

                this.WriteChapterPages();
                if (this.m_AbortAll)
                    return false;

                this.WriteEpubFile(outputfileName);
                if (this.m_AbortAll)
                    return false;
            }
            finally
            {
                // Runs on success, abort and exception alike.
                Toolset.RemoveAllTempFiles(PREFIX_TEMP_FOLDER);
                this.Working = false;
            }
            return true;
        }

        /// <summary>
        /// Downloads the cover and every image referenced in the chapter contents, in the author's
        /// notes, and in the description when the synopsis page is on. Each img tag in the cloned
        /// story is replaced with one that points at the local copy.
        /// </summary>
        private ImageInfo DownloadImages()
        {
            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.StartProgress(PROGRESS_IMAGES, 20, true);
            this.m_ImagesByUrl.Clear();

            string cover = this.m_Settings.GetCover(this.m_Story);
            ImageInfo coverInfo = null;
            // Counts the cover plus the img tags for the progress bar; ReplaceImages advances it
            // once per tag, including tags whose download fails.
            int fileCount = cover == null ? 0 : 1;

            Regex imgRegex = new Regex("<img([^>]*)>",RegexOptions.IgnoreCase);
            if (this.m_Settings.AddSynopsisPage)
                fileCount += imgRegex.Matches(this.m_Story.HtmlDescription).Count;
            foreach (FimFictionStoryChapter chapter in this.m_Story.Chapters)
            {
                fileCount += imgRegex.Matches(chapter.ChapterContents).Count;
                if (!string.IsNullOrEmpty(chapter.AuthorsNotes))
                    fileCount += imgRegex.Matches(chapter.AuthorsNotes).Count;
            }

            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.StartProgress(PROGRESS_IMAGES, fileCount, true, cover != null ? "Cover" : null);

            if (cover != null)
                coverInfo = this.DownloadImage(cover, BASENAME_TITLE_IMG, "Cover");

            if (this.m_Settings.AddSynopsisPage)
            {
                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.SetNewInfo("Description");
                int nextImageNumber = 1;
                // Description images use chapter number 0, so they are named "ch0000pic0001" and
                // up.
                this.m_Story.HtmlDescription = this.ReplaceImages(this.m_Story.HtmlDescription, 0, ref nextImageNumber);
            }

            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.SetNewInfo("Chapters");
            for (int i = 0; i < this.m_Story.Chapters.Length; i++)
            {
                // Returning null on abort is enough, because ConvertToEpub checks the flag right
                // after this call.
                if (this.m_AbortAll)
                    return null;

                FimFictionStoryChapter chapter = this.m_Story.Chapters[i];
                int chapterNumber = i + 1;//1-n instead of 0-n
                // Reset counter for every file
                int nextImageNumber = 1;
                chapter.ChapterContents = this.ReplaceImages(chapter.ChapterContents, chapterNumber, ref nextImageNumber);
                // The author's notes go on from the counter the contents left, so a chapter with 3
                // newly downloaded content images names its first notes image "pic0004" and
                // doesn't clash with "pic0001".
                chapter.AuthorsNotes = this.ReplaceImages(chapter.AuthorsNotes, chapterNumber, ref nextImageNumber);
            }
            return coverInfo;
        }

        /// <summary>
        /// A negative id becomes "x" plus its absolute value: position 0 with id -7 gives
        /// "ch0001_x7.html". The TOC page, OPF, NCX and chapter pages all call this, so their links
        /// and file names agree.
        /// </summary>
        private string GetChapterFileName(int index, int chapterId)
        {
            string mappedId = chapterId >= 0
                                  ? chapterId.ToString()
                                  : ("x" + (chapterId*(-1)));
            return string.Format(FILENAME_CHAPTER_HTML, index + 1, mappedId);
        }

        /// <summary>
        /// The stylesheet comes from resources and is skipped if none is found. The mimetype file
        /// goes in the base folder, not the content folder, so WriteEpubFile can add it on its own
        /// as the first, uncompressed entry.
        /// </summary>
        private void WriteCssAndMimeFile()
        {
            string resourceFile = Toolset.GetResourceStringByName(BASENAME_STYLE);
            if (resourceFile != null)
                File.WriteAllText(Path.Combine(this.m_TempPath, FILENAME_STYLE), resourceFile, this.m_UTF8Encoding);
            // MIME type file for the EPUB container
            File.WriteAllText(Path.Combine(this.m_BaseTempPath, FILENAME_MIME), "application/epub+zip", m_UTF8Encoding);
        }

        protected void WriteTitlePage(ImageInfo cover)
        {
            StringBuilder contents = new StringBuilder();
            // The heading goes in when AddTitleToCover is set, or when there is neither a cover
            // nor a synopsis page (&& binds before ||), so a title page written by ConvertToEpub
            // always has a heading or a cover.
            if (this.m_Settings.AddTitleToCover || cover == null && !this.m_Settings.AddSynopsisPage)
                contents.Append("<h1>").Append(HttpUtility.HtmlEncode(this.m_Story.Title)).AppendLine("</h1>")
                        .Append("\t<h2>by ").Append(HttpUtility.HtmlEncode(this.m_Story.Author.Name)).AppendLine("</h2>");
            // DownloadLocation is relative to the content folder, and this page sits in that
            // folder, so "images/..." resolves inside the book.
            if (cover != null)
            {
                contents.Append("<p class=\"double\" style=\"text-align:center;\">")
                        .Append("<img src=\"").Append(cover.DownloadLocation).Append("\" alt=\"Story cover image\" />")
                        .AppendLine("</p>");

                // The cover source link goes here only when there is no synopsis page, since that
                // page shows the link itself.
                if (!this.m_Settings.AddSynopsisPage && !string.IsNullOrEmpty(this.m_Story.ImageSource))
                    contents.AppendLine("<p><a href=\"" + this.m_Story.ImageSource + "\">[Cover source]</a></p>");
            }

            this.WriteToHtmlPage(FILENAME_TITLE_HTML, m_Story.Title, contents.ToString());
        }

        /// <summary>
        /// Builds the synopsis page from the title, author, URL, optional cover source, status and
        /// word count, followed by the description HTML, whose img tags DownloadImages has already
        /// rewritten.
        /// </summary>
        private void WriteSynopsisPage()
        {
            string descr = this.m_Story.HtmlDescription;
            StringBuilder contents = new StringBuilder();
            contents.Append("<h1>").Append(HttpUtility.HtmlEncode(this.m_Story.Title)).AppendLine("</h1>")
                    .Append("\t<h2>by ").Append(HttpUtility.HtmlEncode(this.m_Story.Author.Name)).AppendLine("</h2>")
                    .Append("<p class=\"double2\"><b>Source URL:</b><br /><a href=\"").Append(this.m_Story.Url).Append("\">")
                    .Append(this.m_Story.Url).AppendLine("</a></p>");
            if (!string.IsNullOrEmpty(m_Story.ImageSource))
                contents.AppendLine("<p class=\"double2\"><b>Cover source:</b><br /><a href=\"" + this.m_Story.ImageSource + "\">" + this.m_Story.ImageSource + "</a></p>");
            // Status 0 and Unknown are both left out.
            if (this.m_Settings.AddStoryStatus && this.m_Story.Status != FimFictionStoryStatus.Unknown && this.m_Story.Status != 0)
            {
                contents.Append("<p class=\"double2\"><b>Status:</b> ").Append(this.m_Story.StatusStr);

                // For a complete story the completion date is the latest chapter publish date;
                // with no chapters it stays MinValue and no date is shown.
                if (this.m_Story.Status == FimFictionStoryStatus.Complete)
                {
                    DateTime lastDate = DateTime.MinValue;
                    foreach (FimFictionStoryChapter chapter in this.m_Story.Chapters)
                        if (lastDate < chapter.DatePublished)
                            lastDate = chapter.DatePublished;
                    if (lastDate != DateTime.MinValue)
                        contents.AppendFormat(" (on {0})", lastDate.ToString("dd MMM yyyy"));
                }

                contents.AppendLine("</p>");
            }

            if (this.m_Settings.AddStoryWordCount)
            {
                contents.Append("<p class=\"double2\"><b>Words:</b> ");
                // The site's word count is used unless UseCalculatedWords is set or that count is
                // 0. "{0:#,0}" groups digits by the current culture, e.g. 12345 shows as "12,345"
                // under an English culture.
                contents.AppendFormat("{0:#,0}",
                                      this.m_Settings.UseCalculatedWords || this.m_Story.Words == 0
                                          ? this.m_Story.CalculatedWords
                                          : this.m_Story.Words);
                contents.Append("</p>");
            }
            contents.AppendLine("<p class=\"double2\"><b>Synopsis:</b></p>")
                    .AppendLine(descr);

            this.WriteToHtmlPage(FILENAME_SYNOP_HTML, this.m_Story.Title, contents.ToString());
        }

        /// <summary>
        /// Lists each chapter in story order, linking to the same file names WriteChapterPages
        /// writes.
        /// </summary>
        private void WriteIndexPage()
        {
            StringBuilder contents = new StringBuilder();
            contents.AppendLine("<div style=\"text-align:center\"><h3>Table of Contents</h3></div>");

            FimFictionStoryChapter[] chapters = this.m_Story.Chapters;
            for (int index = 0; index < chapters.Length; index++)
            {
                FimFictionStoryChapter chapter = chapters[index];
                string relUrl = this.GetChapterFileName(index, chapter.Id);

                this.WriteIndexEntry(contents, index == 0, relUrl, chapter);
            }

            this.WriteToHtmlPage(FILENAME_TOC_HTML, this.m_Story.Title, contents.ToString());
        }

        /// <summary>
        /// Writes one TOC paragraph; only the first gets class "double". Dates and word counts are
        /// appended as the settings ask, with the same word-count choice as the synopsis page.
        /// </summary>
        protected void WriteIndexEntry(StringBuilder contents, bool isFirst, string url , FimFictionStoryChapter chapter)
        {
            contents.Append("<p");
            if (isFirst)
                contents.Append(" class=\"double\"");
            contents.Append(">");
            contents.Append("<a href=\"").Append(url).Append("\">").Append(HttpUtility.HtmlEncode(chapter.Title)).AppendLine("</a>");
            if (this.m_Settings.AddTOCDates)
                contents.AppendFormat(" ({0})", chapter.DatePublished.ToString("dd MMM yyyy")).AppendLine();
            if (this.m_Settings.AddTOCWords)
                contents.AppendFormat(" - {0:#,0} words",
                                      this.m_Settings.UseCalculatedWords || chapter.Words == 0
                                          ? chapter.CalculatedWords
                                          : chapter.Words).AppendLine();
            contents.AppendLine("</p>");
        }

        /// <summary>
        /// Writes one page per chapter into the content folder. Progress advances before the abort
        /// check, so an aborted run still counts the chapter it stopped on.
        /// </summary>
        private void WriteChapterPages()
        {
            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.StartProgress(PROGRESS_CHAPTERS, this.m_Story.Chapters.Length, true);

            for (int i = 0; i < this.m_Story.Chapters.Length; i++)
            {
                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.IncrementProgress();
                if (this.m_AbortAll)
                    return;

                FimFictionStoryChapter chapter = this.m_Story.Chapters[i];
                string fileName = this.GetChapterFileName(i, chapter.Id);

                StringBuilder contents = new StringBuilder();
                contents.AppendLine();
                // Each chapter's notes go either before its body or after it, never both.
                if (chapter.AuthorsNotesOnTop)
                    this.AddAuthorsNote(chapter, contents);

                contents.Append("<div>");
                if (this.m_Settings.AddTitlesToChapters)
                    contents.AppendLine("<h3>" + HttpUtility.HtmlEncode(chapter.Title) + "</h3>")
                       .AppendLine("<p><br /></p>");
                contents.AppendLine(chapter.ChapterContents);
                contents.AppendLine("</div>");

                // Don't show the authors note twice on the chapter webpage
                if (!chapter.AuthorsNotesOnTop)
                    this.AddAuthorsNote(chapter, contents);

                // Chapters with an id of 0 or below get no comments link. The link is the site
                // base URL, plus the chapter page path with the id, plus the "#comment_list"
                // anchor.
                if (this.m_Settings.AddCommentsLink && chapter.Id > 0)
                    contents.AppendLine("<hr />")
                        .AppendLine("<div>")
                        .AppendLine("<p class=\"double\"><a href=\"" + this.m_Settings.GetUrlBase() +
                                    string.Format(m_Settings.UrlFetchFicChapterPage, chapter.Id) + "#comment_list" + "\">Go to the chapter&#039;s comments online</a></p>")
                        .AppendLine("</div>");

                this.WriteToHtmlPage(fileName, this.m_Story.Title, contents.ToString());
            }

            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.FinishProgress(PROGRESS_DONE);
        }

        private void AddAuthorsNote(FimFictionStoryChapter chapter, StringBuilder contents)
        {
            if (!string.IsNullOrEmpty(chapter.AuthorsNotes))
                contents.AppendLine("<div class=\"authors-note\">")
                    .AppendLine("<p><b>Author&#039;s Note:</b></p>")
                    .AppendLine(chapter.AuthorsNotes)
                    .AppendLine("</div>");
        }

        /// <summary>
        /// GetBasicHtmlPage returns a skeleton whose body holds the text "{0}", and string.Format
        /// puts contents there. Contents is a format argument, so braces in chapter HTML need no
        /// doubling, and its markup goes in raw instead of being escaped by XmlWriter.
        /// </summary>
        protected void WriteToHtmlPage(string relativePath, string pageTitle, string contents)
        {
            // Braces in the title are doubled, so that string.Format gives them back as they were.
            string htmlText = GetBasicHtmlPage(pageTitle.Replace("{", "{{").Replace("}", "}}"));
            htmlText = string.Format(htmlText, contents);

            File.WriteAllText(Path.Combine(this.m_TempPath, relativePath), htmlText, m_UTF8Encoding);
        }

        /// <summary>
        /// Builds the XHTML page skeleton with XmlWriter so that the title is XML-escaped.
        /// </summary>
        private string GetBasicHtmlPage(string title)
        {
            string result;
            Encoding encoding = m_UTF8Encoding;
            XmlWriterSettings settings = this.GetXmlSettings();

            // The XmlWriter writes through a StreamWriter into memory. Because it is created over
            // a TextWriter, the StreamWriter's encoding (UTF-8 without BOM) is what counts, not
            // the one in settings.
            using (MemoryStream stream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(stream, encoding))
            using (var xml = XmlWriter.Create(writer, settings))
            {
                xml.WriteStartElement("html", XHTML_NAMESPACE);
                xml.WriteStartElement("head");
                xml.WriteStartElement("meta");
                xml.WriteAttributeString("http-equiv","Content-Type");
                xml.WriteAttributeString("content", XHTML_MIMETYPE);
                xml.WriteEndElement();
                xml.WriteElementString("title", title);
                xml.WriteStartElement("link");
                xml.WriteAttributeString("rel","stylesheet");
                xml.WriteAttributeString("type","text/css");
                xml.WriteAttributeString("href", FILENAME_STYLE);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteStartElement("body");
                // Written as a text node, so "{0}" comes out unchanged and WriteToHtmlPage can
                // replace it.
                xml.WriteString("{0}");
                xml.WriteEndElement();
                xml.WriteEndElement();
                // Flushing pushes the buffered markup through the StreamWriter into the stream
                // before its bytes are read.
                xml.Flush();
                stream.Flush();
                // GetBuffer returns the whole internal array, which can be longer than the data,
                // so decoding stops at stream.Length.
                result = encoding.GetString(stream.GetBuffer(), 0, (int)stream.Length);
            }
            return result;
        }

        /// <summary>
        /// Copies input, replacing each img tag with one that points at the local image, or with
        /// "[X]" when the download fails; attributes other than src are dropped and the alt text is
        /// replaced. Null or empty input comes back unchanged. nextImageNumber is shared across
        /// calls through ref, so the caller decides when numbering restarts.
        /// </summary>
        private string ReplaceImages(string input, int chapterNumber, ref int nextImageNumber)
        {
            if (string.IsNullOrEmpty(input))
                return input;
            StringBuilder result = new StringBuilder();
            int resultStartIndex = 0;

            Regex r = new Regex("<img(.*?)>", RegexOptions.IgnoreCase);
            for (Match m = r.Match(input); m.Success; m = m.NextMatch())
            {
                string imageparam = m.Groups[1].Value;
                Match smiley = Regex.Match(imageparam, "src=\"(.*?)\"");
                string imageUrl = smiley.Groups[1].Value;
                // if emoticon: use the filename without path and extension, to make it more readable
                string refCode;
                string smileyCode = null;
                // Emoticons are named by their file name: src "a/b/happy.png" gives refCode
                // "smiley_happy" and alt text ":happy:". The bounds checks leave the name whole
                // when there is no slash, when it ends in a slash, or when its only dot is at the
                // start.
                if (imageparam.Contains(" class=\"emoticon\""))
                {
                    refCode = imageUrl;
                    int indexStart = refCode.LastIndexOf('/') + 1;
                    if (indexStart > 0 && indexStart < refCode.Length)
                        refCode = refCode.Substring(indexStart);
                    int indexDotSep = refCode.LastIndexOf('.');
                    if (indexDotSep > 0 && indexDotSep < refCode.Length)
                        refCode = refCode.Substring(0, indexDotSep);
                    smileyCode = refCode;
                    refCode = BASENAME_SMILEYS + refCode;
                }
                else
                {
                    // Other images are numbered within their chapter, e.g. the second new image of
                    // chapter 3 is "ch0003pic0002".
                    refCode = string.Format(BASENAME_CHAPTER_IMGS, chapterNumber, nextImageNumber);
                }
                
                // Copies the text between the previous tag's end and this tag, then moves the
                // start past this tag; the text after the last tag is appended once the loop ends.
                result.Append(input.Substring(resultStartIndex, m.Index - resultStartIndex));
                resultStartIndex = m.Index + m.Length;

                if (this.m_FeedbackProvider != null)
                    this.m_FeedbackProvider.IncrementProgress();

                ImageInfo newInfo = this.DownloadImage(imageUrl, refCode, smileyCode==null?refCode:":" + smileyCode + ":");
                if (newInfo != null)
                {
                    // A number is used up only when DownloadImage made a new file under this
                    // refCode. A cached URL returns its first RefCode and a failed download
                    // returns null, and neither uses up a number.
                    if (smileyCode == null && refCode.Equals(newInfo.RefCode))
                        nextImageNumber++;
                    result.Append("<img src=\"").Append(newInfo.DownloadLocation).Append("\" alt=\"").Append(newInfo.AltText).Append("\" />");
                }
                else
                    result.Append("[X]");
            }
            result.Append(input.Substring(resultStartIndex));
            return result.ToString();
        }


        /// <summary>
        /// Downloads one image into the images folder as refCode plus an extension, may re-encode
        /// it, then caches and returns its ImageInfo. It returns null on empty arguments, a name
        /// resolution failure, a refused download or a failed re-encode. A URL already in
        /// m_ImagesByUrl gets its cached info back with no download.
        /// </summary>
        protected ImageInfo DownloadImage( string imageUrl, string refCode, string alt)
        {
            if (string.IsNullOrEmpty(imageUrl) || string.IsNullOrEmpty(refCode))
                return null;
            if (this.m_ImagesByUrl == null)
                this.m_ImagesByUrl = new Dictionary<string, ImageInfo>();

            // Folder is created here, since it's only needed when there is an actual image.
            string imagesFolder = Path.Combine(this.m_TempPath, FOLDER_IMAGES);
            if (!Directory.Exists(imagesFolder))
                Directory.CreateDirectory(imagesFolder);
            // A URL with no "://" after its first character gets the settings' protocol:
            // "//host/a.png" loses its leading slashes and gets GetProtocol() put in front. The
            // cache lookup comes after this, so both forms of the URL share one entry.
            if (imageUrl.IndexOf(Uri.SchemeDelimiter, StringComparison.Ordinal) < 1)
                imageUrl = this.m_Settings.GetProtocol() + imageUrl.TrimStart(new char[] { '/', ':' });
            ImageInfo info;
            if (this.m_ImagesByUrl.TryGetValue(imageUrl, out info))
                return info;

            syvarix.httpcommunication.HttpSession session = this.m_StoryManager.CreateSession();
            session.RequestUrl = imageUrl;
            session.ReferrerUrl = this.m_Story.Url;
            // The download goes to a ".image" file first, since the real extension is known only
            // after the content is inspected.
            string tempFile = Path.Combine(imagesFolder, refCode + ".image");
            session.SendGETrequestForDownload(tempFile, true);
            // Retry without referrer on certain error codes, though. This mostly fixes needlessly hotlink-protected images.
            while (session.ErrorOccurred)
            {
                // If the host name could not be resolved, retrying is pointless.
                if (session.SpecificErrorStatus == WebExceptionStatus.NameResolutionFailure)
                    return null;
                // only retry on a "Forbidden" response.
                if (session.SpecificErrorStatus != WebExceptionStatus.ProtocolError || session.TransferStatus != HttpStatusCode.Forbidden)
                    break;
                // A second 403 finds the referrer already cleared and gives up, so there is at
                // most one retry. Any other error leaves the loop, and the File.Exists check below
                // decides.
                if (string.IsNullOrEmpty(session.ReferrerUrl))
                    return null;
                session.RequestUrl = imageUrl;
                session.ReferrerUrl = null;
                session.SendGETrequestForDownload(tempFile, true);
            }
            if (!File.Exists(tempFile))
                return null;
            // The result is used as a pair: [0] is the file extension and [1] the MIME type
            // written to the manifest.
            string[] mimetypeDetected = MimeTypeDetector.GetMimeType(tempFile);
            // "dat" means the content wasn't recognised. The extension is then looked up from the
            // response's content type when the table knows it, and that content type becomes the
            // MIME type either way.
            if ("dat".Equals(mimetypeDetected[0]))
            {
                // choose MIME type from the response content type
                if (this.m_MimeExtensions == null)
                    this.m_MimeExtensions = syvarix.httpcommunication.MimeExtensions.GetMimeExtensions();
                if (m_MimeExtensions.ContainsKey(session.ResponseContentType))
                    mimetypeDetected[0] = m_MimeExtensions[session.ResponseContentType][0];
                mimetypeDetected[1] = session.ResponseContentType;
            }
            string newName = null;
            bool reSaved = false;
            // Smileys are never optimized
            if (this.m_Settings.OptimizeImages && !refCode.StartsWith(BASENAME_SMILEYS))
            {
                // Jpeg optimization
                if (!"jpg".Equals(mimetypeDetected[0]) || this.m_Settings.ResaveJpeg)
                {
                    reSaved = true;
                    // we can gain major space by saving JPGs as JPGs with a fill color, and then comparing with alpha PNGs.
                    newName = refCode + ".jpg";
                    string newFile = Path.Combine(imagesFolder, newName);
                    try
                    {
                        GraphicsUtils.ReSaveImage(tempFile, newFile, m_Settings.BgFillColor, m_Settings.JpegQuality);
                    }
                    catch (OutOfMemoryException)
                    {
                        // Can occur with GIF reencoding with some GIF's.
                        return null;
                    }
                    // Outcomes: with no output file the original is kept; a smaller JPEG wins;
                    // otherwise, with OpaqueImages, a flattened PNG is compared with the JPEG and
                    // the smaller is kept (the PNG on a tie), and without OpaqueImages the JPEG is
                    // deleted and the original kept.
                    FileInfo newFileInfo = new FileInfo(newFile);
                    if (!newFileInfo.Exists)
                    {
                        newName = null;
                    }
                    else if (newFileInfo.Length < new FileInfo(tempFile).Length)
                    {
                        mimetypeDetected = MimeTypeDetector.GetMimeTypeFromExtension("jpg");
                    }
                    else
                    {
                        if (m_Settings.OpaqueImages)
                        {
                            string reOpaqed = this.MakeOpaque(tempFile, imagesFolder, refCode);
                            // MakeOpaque also returns null for an image with no transparency; the
                            // JPEG is then dropped and the original kept.
                            if (reOpaqed == null)
                            {
                                newName = null;
                                newFileInfo.Delete();
                            }
                            else
                            {
                                FileInfo opaqueFI = new FileInfo(Path.Combine(imagesFolder, reOpaqed));
                                if (opaqueFI.Exists && opaqueFI.Length <= newFileInfo.Length)
                                {
                                    mimetypeDetected = MimeTypeDetector.GetMimeTypeFromExtension("png");
                                    newName = reOpaqed;
                                    newFileInfo.Delete();
                                }
                                else
                                {
                                    mimetypeDetected = MimeTypeDetector.GetMimeTypeFromExtension("jpg");
                                    opaqueFI.Delete();
                                }
                            }
                        }
                        else
                        {
                            newName = null;
                            newFileInfo.Delete();
                        }
                    }
                }
            }
            // Runs for images that skipped re-encoding: smileys, JPEGs without ResaveJpeg, or any
            // image when OptimizeImages is off. Only PNG and GIF are flattened, and the original
            // is kept when MakeOpaque returns null.
            if (!reSaved && this.m_Settings.OpaqueImages)
            {
                if ("png".Equals(mimetypeDetected[0]) || "gif".Equals(mimetypeDetected[0]))
                {
                    newName = this.MakeOpaque(tempFile, imagesFolder, refCode);
                    if (newName != null)
                        mimetypeDetected = MimeTypeDetector.GetMimeTypeFromExtension("png");
                }
            }
            // With no new file, the download itself is renamed to its final name; otherwise the
            // new file already exists and the download is deleted.
            if (newName == null)
            {
                newName = refCode + "." + mimetypeDetected[0];
                string imageFile = Path.Combine(imagesFolder, newName);
                File.Move(tempFile, imageFile);
            }
            else
            {
                File.Delete(tempFile);
            }
            info = new ImageInfo();
            info.Url = imageUrl;
            info.AltText = alt;
            // Relative to the content folder, so the pages in that folder and the OPF manifest can
            // both use it as an href.
            info.DownloadLocation = FOLDER_IMAGES + "/" + newName;
            info.MimeType = mimetypeDetected[1];
            info.RefCode = refCode;
            // The cache check above means this URL is not in the dictionary yet, so Add does not
            // throw for it here.
            this.m_ImagesByUrl.Add(imageUrl, info);
            return info;
        }

        /// <summary>
        /// Writes a PNG of the image flattened onto BgFillColor and returns its file name. It
        /// returns null when the image has no transparency, when re-encoding runs out of memory, or
        /// when no file appears. 100 is passed as the quality argument.
        /// </summary>
        protected string MakeOpaque(string sourcePath, string imagesFolder, string refCode)
        {
            if (!GraphicsUtils.HasTransparency(sourcePath))
                return null;
            string newName = refCode + ".png";
            string newFile = Path.Combine(imagesFolder, newName);
            try
            {
                GraphicsUtils.ReSaveImage(sourcePath, newFile, m_Settings.BgFillColor, 100);
            }
            catch (OutOfMemoryException)
            {
                // Can occur with GIF reencoding with some GIF's.
                return null;
            }
            if (!new FileInfo(newFile).Exists)
                return null;
            return newName;
        }

        protected void WriteContainer()
        {
            // Writes META-INF/container.xml pointing at book.opf. The content folder becomes the
            // zip root, so full-path "book.opf" resolves to the file WriteOPF writes there.
            DirectoryInfo container = Directory.CreateDirectory(Path.Combine(this.m_TempPath, FOLDER_CONTAINER));
            XmlWriterSettings settings = this.GetXmlSettings();
            using (XmlWriter xml = XmlWriter.Create(Path.Combine(container.FullName, FILENAME_CONTAINER),settings))
            {
                xml.WriteStartElement("container", NAMESPACE_CONTAINER);
                xml.WriteAttributeString("version", "1.0");
                xml.WriteStartElement("rootfiles");
                xml.WriteStartElement("rootfile");
                xml.WriteAttributeString("full-path", FILENAME_ROOT);
                xml.WriteAttributeString("media-type", "application/oebps-package+xml");
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.Flush();
            }
        }

        /// <summary>
        /// Writes book.opf: Dublin Core metadata, a manifest of every file in the book, and the
        /// spine that gives reading order. The spine order must match the playOrder sequence
        /// WriteNCX builds.
        /// </summary>
        protected void WriteOPF(bool hasTitlePage, ImageInfo cover)
        {
            // The latest of the story's and the chapters' modification dates; only its year goes
            // into the rights text.
            DateTime modified = this.m_Story.DateModified;
            foreach (FimFictionStoryChapter chapter in this.m_Story.Chapters)
                if (chapter.DateModified > modified)
                    modified = chapter.DateModified;

            List<ImageInfo> smileys = new List<ImageInfo>();
            List<ImageInfo> others = new List<ImageInfo>();
            // Chapter and description images (prefix "ch") and smileys are gathered in separate
            // lists so the manifest groups them. The cover, with RefCode "title_img", is in
            // neither list and is written once on its own.
            foreach (var img in this.m_ImagesByUrl.Values)
            {
                if (img.RefCode.StartsWith("ch"))
                    others.Add(img);
                else if (img.RefCode.StartsWith(BASENAME_SMILEYS))
                    smileys.Add(img);
            }
            List<string> categoryList = new List<string>();
            categoryList.AddRange(this.m_Story.GetCategoriesList());

            XmlWriterSettings settings = this.GetXmlSettings();
            using (XmlWriter xml = XmlWriter.Create(Path.Combine(this.m_TempPath, FILENAME_ROOT),settings))
            {
                xml.WriteStartElement("package", OPF_NAMESPACE);
                xml.WriteAttributeString("version", "2.0");
                xml.WriteAttributeString("unique-identifier", "BookId");

                xml.WriteStartElement("metadata");
                // Declaring the prefixes on metadata lets the dc: and opf: elements and attributes
                // below use them.
                xml.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
                xml.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                xml.WriteAttributeString("xmlns", "opf", null, OPF_NAMESPACE);
                xml.WriteElementString("dc", "title", "http://purl.org/dc/elements/1.1/", this.m_Story.Title);
                xml.WriteElementString("dc", "language", "http://purl.org/dc/elements/1.1/", "en");
                xml.WriteStartElement("dc", "identifier", "http://purl.org/dc/elements/1.1/");
                // The id matches the package's unique-identifier "BookId". The story URL is the
                // book's identifier, and WriteNCX uses the same URL as dtb:uid.
                xml.WriteAttributeString("id", "BookId");
                xml.WriteAttributeString("opf", "scheme", OPF_NAMESPACE, "URI");
                xml.WriteString(this.m_Story.Url);
                xml.WriteEndElement();
                xml.WriteElementString("dc", "description", "http://purl.org/dc/elements/1.1/", this.m_Story.ShortDescription);
                xml.WriteElementString("dc", "publisher", "http://purl.org/dc/elements/1.1/", "Fimfiction");
                xml.WriteElementString("dc", "relation", "http://purl.org/dc/elements/1.1/", this.m_Settings.GetUrlBase());
                xml.WriteStartElement("dc", "creator", "http://purl.org/dc/elements/1.1/");
                xml.WriteAttributeString("opf", "file-as", OPF_NAMESPACE, this.m_Story.Author.Name);
                xml.WriteAttributeString("opf", "role", OPF_NAMESPACE, "aut");
                xml.WriteString(this.m_Story.Author.Name);
                xml.WriteEndElement();
                xml.WriteElementString("dc", "date", "http://purl.org/dc/elements/1.1/", string.Format(OPF_TIME_FORMAT, m_GeneratingDateStamp));
                xml.WriteElementString("dc", "rights", "http://purl.org/dc/elements/1.1/", string.Format(OPF_COPYRIGHT, this.m_Story.Author.Name, modified));
                xml.WriteElementString("dc", "source", "http://purl.org/dc/elements/1.1/", this.m_Story.Url);
                xml.WriteElementString("dc", "subject", "http://purl.org/dc/elements/1.1/", string.Join(", ", categoryList.ToArray()));
                if (cover != null)
                {
                    // content names the cover's manifest id, which is BASENAME_TITLE_IMG because
                    // DownloadImages passes that as the cover's refCode.
                    xml.WriteStartElement("meta");
                    xml.WriteAttributeString("name", "cover");
                    xml.WriteAttributeString("content", BASENAME_TITLE_IMG);
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteStartElement("manifest");
                // The spine's toc attribute points at the item id "ncx".
                this.WriteOpfItem(xml, "ncx", FILENAME_INDEX, "application/x-dtbncx+xml");
                this.WriteOpfItem(xml, BASENAME_STYLE, FILENAME_STYLE, "text/css");
                if (hasTitlePage)
                    this.WriteOpfItem(xml, BASENAME_TITLE_HTML, FILENAME_TITLE_HTML, "application/xhtml+xml");
                if (this.m_Settings.AddSynopsisPage)
                    this.WriteOpfItem(xml, BASENAME_SYNOP_HTML, FILENAME_SYNOP_HTML, "application/xhtml+xml");
                if (this.m_Settings.AddTOCPage)
                    this.WriteOpfItem(xml, BASENAME_TOC_HTML, FILENAME_TOC_HTML, "application/xhtml+xml");
                // Chapter items use "ch0001"-style ids and the same file names as the chapter
                // pages.
                for (int i = 0; i < this.m_Story.Chapters.Length; i++)
                    this.WriteOpfItem(xml, string.Format(FILENAME_CHAPTER_ID, i + 1),
                        this.GetChapterFileName(i, this.m_Story.Chapters[i].Id), "application/xhtml+xml");
                if (cover != null)
                    this.WriteOpfItem(xml, cover.RefCode, cover.DownloadLocation, cover.MimeType);
                foreach (ImageInfo info in others)
                    this.WriteOpfItem(xml, info.RefCode, info.DownloadLocation, info.MimeType);
                foreach (ImageInfo info in smileys)
                    this.WriteOpfItem(xml, info.RefCode, info.DownloadLocation, info.MimeType);
                xml.WriteEndElement();

                // Only pages go in the spine; the stylesheet, NCX and images appear in the
                // manifest only.
                xml.WriteStartElement("spine");
                xml.WriteAttributeString("toc", "ncx");
                if (hasTitlePage)
                    this.WriteOpfItemRef(xml, BASENAME_TITLE_HTML);
                if (this.m_Settings.AddSynopsisPage)
                    this.WriteOpfItemRef(xml, BASENAME_SYNOP_HTML);
                if (this.m_Settings.AddTOCPage)
                    this.WriteOpfItemRef(xml, BASENAME_TOC_HTML);
                for (int i = 0; i < this.m_Story.Chapters.Length; i++)
                    this.WriteOpfItemRef(xml, String.Format(FILENAME_CHAPTER_ID, i + 1));
                xml.WriteEndElement();

                xml.WriteEndElement();

                xml.Flush();
            }
        }

        protected void WriteOpfItem(XmlWriter xmlWriter, string id, string href, string mediaType)
        {
            xmlWriter.WriteStartElement("item");
            xmlWriter.WriteAttributeString("id", id);
            xmlWriter.WriteAttributeString("href", href);
            xmlWriter.WriteAttributeString("media-type", mediaType);
            xmlWriter.WriteEndElement();
        }

        protected void WriteOpfItemRef(XmlWriter xmlWriter, string id)
        {
            xmlWriter.WriteStartElement("itemref");
            xmlWriter.WriteAttributeString("idref", id);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes book.ncx with a flat navMap (depth 1): the title, synopsis and contents pages
        /// when present, then each chapter. playOrder counts up from 1 through the same sequence as
        /// the OPF spine, and the ids match the manifest ids. The title entry is labelled "Cover"
        /// when a cover exists.
        /// </summary>
        protected void WriteNCX(bool hasTitlePage, bool hasCover)
        {
            XmlWriterSettings settings = this.GetXmlSettings();
            using (XmlWriter xml = XmlWriter.Create(Path.Combine(this.m_TempPath, FILENAME_INDEX), settings))
            {
                xml.WriteDocType("ncx", "-//NISO//DTD ncx 2005-1//EN", "http://www.daisy.org/z3986/2005/ncx-2005-1.dtd", null);
                xml.WriteStartElement("ncx", "http://www.daisy.org/z3986/2005/ncx/");
                xml.WriteAttributeString("version", "2005-1");
                xml.WriteAttributeString("xml", "lang", null, "en");

                xml.WriteStartElement("head");
                xml.WriteStartElement("meta");
                xml.WriteAttributeString("name", "dtb:uid");
                xml.WriteAttributeString("content", this.m_Story.Url);
                xml.WriteEndElement();
                xml.WriteStartElement("meta");
                xml.WriteAttributeString("name", "dtb:depth");
                xml.WriteAttributeString("content", "1");
                xml.WriteEndElement();
                xml.WriteStartElement("meta");
                // Page counts are 0 because the NCX written here has no page list.
                xml.WriteAttributeString("name", "dtb:totalPageCount");
                xml.WriteAttributeString("content", "0");
                xml.WriteEndElement();
                xml.WriteStartElement("meta");
                xml.WriteAttributeString("name", "dtb:maxPageNumber");
                xml.WriteAttributeString("content", "0");
                xml.WriteEndElement();
                xml.WriteStartElement("meta");
                xml.WriteAttributeString("name", "dtb:generator");
                xml.WriteAttributeString("content", FimFictionConverterSettings.PROGRAM_TITLE_FULL);
                xml.WriteEndElement();
                xml.WriteEndElement();

                xml.WriteStartElement("docTitle");
                xml.WriteElementString("text", this.m_Story.Title);
                xml.WriteEndElement();
                xml.WriteStartElement("docAuthor");
                xml.WriteElementString("text", this.m_Story.Author.Name);
                xml.WriteEndElement();

                xml.WriteStartElement("navMap");
                int pos = 0;
                if (hasTitlePage)
                    this.WriteNcxNavPoint(xml, BASENAME_TITLE_HTML, ++pos, hasCover ? "Cover" : "Title", FILENAME_TITLE_HTML);
                if (this.m_Settings.AddSynopsisPage)
                    this.WriteNcxNavPoint(xml, BASENAME_SYNOP_HTML, ++pos, "Synopsis", FILENAME_SYNOP_HTML);
                if (this.m_Settings.AddTOCPage)
                    this.WriteNcxNavPoint(xml, BASENAME_TOC_HTML, ++pos, "Table of Contents", FILENAME_TOC_HTML);
                for (int i = 0; i < this.m_Story.Chapters.Length; i++)
                {
                    FimFictionStoryChapter chapter = this.m_Story.Chapters[i];

                    this.WriteNcxNavPoint(xml, String.Format(FILENAME_CHAPTER_ID, i + 1), ++pos, chapter.Title,
                                     this.GetChapterFileName(i, chapter.Id));
                }
                xml.WriteEndElement();

                xml.WriteEndElement();

                xml.Flush();
            }
        }

        /// <summary>
        /// Writes one navPoint whose label is the given text and whose content points at the page
        /// file.
        /// </summary>
        protected void WriteNcxNavPoint(XmlWriter xmlWriter, string id, int playOrder, string label, string contentSrc)
        {
            xmlWriter.WriteStartElement("navPoint");
            xmlWriter.WriteAttributeString("id", id);
            xmlWriter.WriteAttributeString("playOrder", playOrder.ToString());

            xmlWriter.WriteStartElement("navLabel");
            xmlWriter.WriteElementString("text", label);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("content");
            xmlWriter.WriteAttributeString("src", contentSrc);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Used by every XmlWriter here: UTF-8 without BOM, four-space indent, CRLF line ends. The
        /// encoding applies to writers created on a file path; the writer in GetBasicHtmlPage uses
        /// its StreamWriter's encoding.
        /// </summary>
        protected XmlWriterSettings GetXmlSettings()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            settings.IndentChars = "    ";
            settings.NewLineChars = "\r\n";
            return settings;
        }

        /// <summary>
        /// Zips the content folder plus the mimetype file into the EPUB. A relative output name is
        /// resolved against the application's base directory.
        /// </summary>
        private void WriteEpubFile(string outputfileName)
        {
            outputfileName = Toolset.GetAbsolutePath(outputfileName, AppDomain.CurrentDomain.BaseDirectory);
            // An images folder with no files is removed, so the zip gets no empty directory entry.
            DirectoryInfo di = new DirectoryInfo(Path.Combine(this.m_TempPath, FOLDER_IMAGES));
            if (di.Exists && di.GetFiles().Length == 0)
                di.Delete();
            string[] files = Directory.GetFiles(m_TempPath, "*", SearchOption.AllDirectories);
            // Total bytes of all files, for a progress bar that the save handler advances by each
            // entry's uncompressed size.
            long totalSize = new FileInfo(Path.Combine(this.m_BaseTempPath, FILENAME_MIME)).Length;
            foreach (string file in files)
                totalSize += new FileInfo(file).Length;
            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.StartProgress(PROGRESS_ZIP, totalSize, false);

            // The zip is saved in the base temp folder under the output's file name, outside the
            // content folder being zipped. It moves to the destination only when the save wasn't
            // aborted, so an aborted run leaves any existing output file in place.
            string tempFile = Path.Combine(this.m_BaseTempPath, new FileInfo(outputfileName).Name);
            using (ZipFile epubFile = new ZipFile())
            {
                // No Windows-format timestamps are written into the entries' extra fields.
                epubFile.EmitTimesInWindowsFormatWhenSaving = false;
                epubFile.SaveProgress += epubFile_SaveProgress;
                // Add mimetype, which is specifically required NOT to be compressed.
                epubFile.AddFile(Path.Combine(this.m_BaseTempPath, FILENAME_MIME), String.Empty).CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                // Other files
                epubFile.AddDirectory(this.m_TempPath);
                epubFile.Save(tempFile);
            }
            if (this.m_AbortAll)
                return;
            // This is basically a "Move with overwrite", which is not possible in .NET 3.5
            if (File.Exists(outputfileName))
                File.Delete(outputfileName);
            File.Move(tempFile,outputfileName);

            if (this.m_FeedbackProvider != null)
                this.m_FeedbackProvider.FinishProgress(PROGRESS_DONE);
        }

        /// <summary>
        /// Cancels the save as soon as AbortAll is set. Otherwise it shows each file's name before
        /// the file is written and adds its uncompressed size after; directory entries are skipped.
        /// </summary>
        void epubFile_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (this.m_AbortAll)
               e.Cancel = true;
            if (this.m_FeedbackProvider == null)
                return;
            if (e.EventType == ZipProgressEventType.Saving_BeforeWriteEntry)
            {
                if (!e.CurrentEntry.IsDirectory)
                    this.m_FeedbackProvider.SetExtraInfo(Path.GetFileName(e.CurrentEntry.FileName));
            }
            else if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
            {
                if (!e.CurrentEntry.IsDirectory)
                    this.m_FeedbackProvider.IncrementProgress(e.CurrentEntry.UncompressedSize);
            }
        }

        #endregion //Methods

        #region Nested type: ImageInfo

        /// <summary>
        /// One downloaded image. Url is the normalised absolute source, DownloadLocation the
        /// "images/..." path used in pages and the manifest, and MimeType the manifest media type.
        /// RefCode is both the manifest id and the file base name, and AltText fills the img tag's
        /// alt attribute.
        /// </summary>
        protected class ImageInfo
        {
            public string Url;
            public string DownloadLocation;
            public string MimeType;
            public string RefCode;
            public string AltText;
        }

        #endregion //ImageInfo
    }
}

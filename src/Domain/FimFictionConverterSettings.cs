/*
 * Loads the converter's options and site-access parameters from an ini file into public fields,
 * and also supplies the program version, the title strings and the regular expressions used to
 * pull parts out of story and chapter HTML. The constructor opens the file and calls ReadSettings.
 * ReadSettings reads each key with its DEF_ fallback and normalises the URL pieces. If any read
 * reported failure, or an outdated section was found, it calls WriteSettings to rewrite the whole
 * file. GetUrlBase and GetProtocol assemble URL prefixes from the trimmed URL fields, and GetCover
 * picks a story's cover image according to the image options.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using FimFictionConverter.Tools;
using Galvavel.Ini;
using syvarix.httpcommunication;

namespace FimFictionConverter.Domain {
    public class FimFictionConverterSettings {

        #region Constants

        // version strings
        public const String PROGRAM_AUTHOR = "Galvavel";
        /// <summary>
        /// Static readonly fields initialise in declaration order, so this must stay above
        /// PROGRAM_TITLE_FULL, which concatenates it; if it were moved below, the title would be
        /// built before the version string exists and would lack it.
        /// </summary>
        public static readonly String PROGRAM_VERSION = ProgramVersion();
        public const String PROGRAM_TITLE = "Fimfic to Epub Converter";
        public static readonly String PROGRAM_TITLE_FULL = PROGRAM_AUTHOR + "'s " + PROGRAM_TITLE + " " + PROGRAM_VERSION;

        // Saving dialog filter
        public const String FILTER_EPUB_SAVE = "Epub books (*.epub)|*.epub|All Files|*.*";

        // Settings file structure
        protected const String HEADER_OPTIONS = "Options";
        /// <summary>
        /// Ini key names under the Options section. ReadSettings and WriteSettings use the same
        /// constant for each field, so after renaming a key, a value saved under the old name is no
        /// longer read.
        /// </summary>
        protected const String KEY_SESSION_TIMEOUT = "SessionTimeout";
        protected const String KEY_FIX_INDENT = "FixIndent";
        protected const String KEY_FIX_DOUBLE_SPACING = "FixDoubleSpacing";
        protected const String KEY_USE_STANDARD_QUOTES = "UseStandardQuotes";
        protected const String KEY_ADD_MLP_CATEGORIES = "AddMLPCategories";
        protected const String KEY_ADD_CHAR_TAGS = "AddCharacterTags";
        protected const String KEY_ADD_NOTES_TO_WORDS = "AddNotesToWords";
        protected const String KEY_OPTIMIZE_IMAGES = "OptimizeImages";
        protected const String KEY_JPEG_QUALITY = "JpegQuality";
        protected const String KEY_RESAVE_JPEG = "ResaveJpeg";
        protected const String KEY_OPAQUE_IMAGES = "OpaqueImages";
        protected const String KEY_USE_SMALL_COVER = "UseSmallCover";
        protected const String KEY_BG_FILL_COLOR = "BgFillColor";
        protected const String KEY_FILENAME_COLON_TO_DASH = "FilenameColonToDash";
        protected const String KEY_FILENAME_ADD_AUTHOR = "FilenameAddAuthor";
        protected const String KEY_ADD_TOC = "AddTOCPage";
        protected const String KEY_ADD_TOC_DATES = "AddTOCDates";
        protected const String KEY_ADD_TOC_WORDS = "AddTOCWords";
            protected const String KEY_USE_CALCULATED_WORDS = "UseCalculatedWords";
        protected const String KEY_ADD_SYNOPSIS = "AddSynopsisPage";
        protected const String KEY_ADD_STORY_STATUS = "AddStoryStatus";
        protected const String KEY_ADD_STORY_WORD_COUNT = "AddStoryWordCount";
        protected const String KEY_ADD_COMMENTS = "AddCommentsLink";
        protected const String KEY_UNPROTECT_STORY_VITALS = "UnprotectStoryVitals";

        // Defaults for program settings
        protected const int DEF_SESSION_TIMEOUT = 30;
        /// <summary>
        /// Fallbacks passed to the ini reader for each Options key; DEF_BG_FILL_COLOR is a hex
        /// string that goes through GetColor just like a value read from the file.
        /// </summary>
        protected const int DEF_FIX_INDENT = 2;
        protected const bool DEF_FIX_DOUBLE_SPACING = true;
        protected const bool DEF_USE_STANDARD_QUOTES = false;
        protected const bool DEF_ADD_MLP_CATEGORIES = true;
        protected const bool DEF_ADD_CHAR_TAGS = true;
        protected const bool DEF_ADD_NOTES_TO_WORDS = true;
        protected const bool DEF_OPTIMIZE_IMAGES = false;
        protected const int DEF_JPEG_QUALITY = 30;
        protected const bool DEF_RESAVE_JPEG = false;
        protected const bool DEF_OPAQUE_IMAGES = false;
        protected const bool DEF_USE_SMALL_COVER = true;
        protected const String DEF_BG_FILL_COLOR = "#FFFFFF";
        protected const bool DEF_FILENAME_COLON_TO_DASH = false;
        protected const bool DEF_FILENAME_ADD_AUTHOR = true;
        protected const bool DEF_ADD_TOC = true;
        protected const bool DEF_ADD_TOC_DATES = false;
        protected const bool DEF_ADD_TOC_WORDS = false;
            protected const bool DEF_USE_CALCULATED_WORDS = true;
        protected const bool DEF_ADD_SYNOPSIS = true;
        protected const bool DEF_ADD_STORY_STATUS = true;
        protected const bool DEF_ADD_STORY_WORD_COUNT = true;
        protected const bool DEF_ADD_COMMENTS = true;
        protected const bool DEF_UNPROTECT_STORY_VITALS = false;

        // KEYS: overridable in the settings file for maintainability.
        // Program process values. Overridable in the ini file.
        protected const String HEADER_PROCESS_OLD = "Processing";
        /// <summary>
        /// Process keys live in this section. ReadSettings deletes the older section named by
        /// HEADER_PROCESS_OLD and then forces a rewrite, so the current section gets written out
        /// with its values.
        /// </summary>
        protected const String HEADER_PROCESS = "Processing_v2";
        protected const String KEY_URL_SCHEME = "UrlScheme";
        protected const String KEY_URL_SUBDOMAIN = "UrlSubDomain";
        protected const String KEY_URL_DOMAIN = "UrlDomain";
        protected const String KEY_URL_PATH = "UrlPath";
        protected const String KEY_URL_FETCH_FIC_INFO_JSON = "UrlFetchFicInfoJson";
        protected const String KEY_URL_FETCH_FIC_INDEX_HTML = "UrlFetchFicIndexHtml";
        protected const String KEY_URL_FETCH_FIC_CHAPTER_PAGE = "UrlFetchFicChapterPage";
        protected const String KEY_COOKIE_MATURE_NAME = "MatureCookieName";
        protected const String KEY_COOKIE_MATURE_VALUE = "MatureCookieValue";
        protected const String KEY_COOKIE_MATURE_DOMAIN = "MatureCookieDomain";

        // DEFAULTS: can be overridden in the settings file for maintainability.
        protected const String DEF_URL_SCHEME = "https";
        /// <summary>
        /// Each of the three fetch templates carries one {0} placeholder for String.Format, and
        /// ReadSettings strips any leading slash from them when loading.
        /// </summary>
        protected const String DEF_URL_SUBDOMAIN = "www";
        protected const String DEF_URL_DOMAIN = "fimfiction.net";
        protected const String DEF_URL_PATH = "/";
        protected const String DEF_URL_FETCH_FIC_INFO_JSON = "api/story.php?story={0}";
        protected const String DEF_URL_FETCH_FIC_INDEX_HTML = @"story/{0}";
        protected const String DEF_URL_FETCH_FIC_CHAPTER_PAGE = @"chapter/{0}";
        protected const String DEF_COOKIE_MATURE_NAME = "view_mature";
        protected const String DEF_COOKIE_MATURE_VALUE = "true";
        protected const String DEF_COOKIE_MATURE_DOMAIN = "www.fimfiction.net";

        // RegEx expressions: not overridable for now unless I find actual reason to put them in the ini.
        // Fic description isn't the only thing that ended with </b></u></i></span></center></blockquote></p>, so this regex makes sure it captures the end of the description.
        public const String REGEX_HTML_FIC_DESCR = "<div[^>]*\\s+class=\"description\"[^>]*>(.*?)<hr />(.*?</b></u></i></span></center></blockquote></p>)\\s*</div>";
        /// <summary>
        /// Group 1 is the href of an anchor whose class is source and whose text is Source; the
        /// match also requires a closing div right after that anchor.
        /// </summary>
        public const String REGEX_HTML_PIC_SOURCE = "<a\\b[^>]*\\bhref=\"([^\"]+)\"[^>]+\\bclass=\"source\"[^>]*>Source</a>\\s*</div>";
        /// <summary>
        /// Group 1 is the inner HTML of the anchor carrying id chapter_title; the lazy group stops
        /// at the first closing anchor tag.
        /// </summary>
        public const String REGEX_HTML_CHAPTER_TITLE = "<a\\s+[^>]*id=\"chapter_title\"[^>]*>(.*?)</a>";
        /// <summary>
        /// As in the description pattern, group 1 runs through the closing-tag run that ends in
        /// &lt;/p&gt; and is followed by the div's closing tag, so that run stays inside the
        /// captured content.
        /// </summary>
        public const String REGEX_HTML_CHAPTER_CONTENT = "<div id=\"chapter_container\">(.*?</b></u></i></span></center></blockquote></p>)\\s*</div>";
        /// <summary>
        /// Group 1 is the note body after the bold Author's Note label, again ending at the
        /// closing-tag run just before the div closes.
        /// </summary>
        public const String REGEX_HTML_CHAPTER_AUTHNOTE = "<div[^>]*\\s+class=\"authors-note\"[^>]*>\\s*<b>Author's Note:<\\/b>\\s*(.*?</b></u></i></span></center></blockquote></p>)\\s*</div>";
        #endregion

        #region Fields

        // values set up for bidirectional (string)property <--> UI <--> file Access
        // Session timeout in secs
        public int SessionTimeout;

        /// <summary>
        /// Each public option mirrors one KEY_/DEF_ pair and is loaded by ReadSettings and saved by
        /// WriteSettings. No range checks are applied, so JpegQuality, for example, keeps whatever
        /// integer the file holds.
        /// </summary>
        public int FixIndent;
        public bool FixDoubleSpacing;
        public bool UseStandardQuotes;
        public bool AddMLPCategories;
        public bool AddCharacterTags;
            
            public bool AddNotesToWords;
        public bool OptimizeImages;
        public int JpegQuality;
        public bool ResaveJpeg;
        public bool OpaqueImages;
        public bool UseSmallCover;
        /// <summary>
        /// Raw colour text read from the file, while BgFillColor holds the parsed value.
        /// WriteSettings saves from BgFillColor, so the file receives the hex string GraphicsUtils
        /// produces rather than this raw text.
        /// </summary>
        protected String m_BgFillColor;
        public Color BgFillColor;
        public bool FilenameColonToDash;
        public bool FilenameAddAuthor;
        public bool AddTOCPage;
        public bool AddTOCDates;
        public bool AddTOCWords;
            public bool UseCalculatedWords;
        public bool AddSynopsisPage;
        public bool AddStoryStatus;
        public bool AddStoryWordCount;
        public bool AddCommentsLink;
        /// <summary>
        /// AddTitleToCover and AddTitlesToChapters are neither read nor written by this class, so
        /// after construction they hold false until some code sets them.
        /// </summary>
        public bool AddTitleToCover;
        public bool UnprotectStoryVitals;

        // advanced settings that can't be set from the UI
        public bool AddTitlesToChapters;
            
        /// <summary>
        /// After ReadSettings these hold trimmed pieces: the scheme without colons or slashes, the
        /// subdomain without a trailing dot, the domain without leading or trailing separators, and
        /// the path without slashes at either end.
        /// </summary>
        public String UrlScheme;
        public String UrlSubDomain;
        public String UrlDomain;
        public String UrlPath;
        public String UrlFetchFicInfoJson;
        public String UrlFetchFicIndexHtml;
        public String UrlFetchFicChapterPage;
        public String MatureCookieName;
        public String MatureCookieValue;
        public String MatureCookieDomain;
            
            /// <summary>
            /// The open ini file shared by ReadSettings and WriteSettings; WriteSettings fills it
            /// with Set calls and then calls WriteIni.
            /// </summary>
            protected IniFile m_settings;
            
        #endregion

        #region Engine
        // get the SemVer program version number.
        public static String ProgramVersion() {
            FileVersionInfo exeVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            String versionNr = String.Format("v{0}.{1}", exeVersion.FileMajorPart, exeVersion.FileMinorPart);
            if (exeVersion.FileBuildPart > 0)
                versionNr = versionNr + "." + exeVersion.FileBuildPart;
            if (exeVersion.FilePrivatePart > 0)
                versionNr = versionNr + "." + exeVersion.FilePrivatePart;
            return versionNr;
        }

        // used to build base URL
        public String GetProtocol() { return UrlScheme + Uri.SchemeDelimiter; }

        // get URL to use in the HttpSession
        public String GetUrlBase() {
            return HttpSession.BuildUrl(UrlScheme, UrlSubDomain, UrlDomain, UrlPath, true);
        }

        #endregion

        #region Constructor

        // Constructor
        public FimFictionConverterSettings(String settingsPath) {
            // The file is opened as UTF-8 without a byte order mark and read immediately, so a new
            // instance already holds loaded values and may already have rewritten the file.
            m_settings = new IniFile(settingsPath, new UTF8Encoding(false));
            ReadSettings();
        }

        /// <summary>
        /// Reads every option in a fixed sequence and tracks in cleanRun whether all reads reported
        /// success; it is public so it can be called again to reload the fields.
        /// </summary>
        public void ReadSettings() {
            bool cleanRun = true;
            // A leftover section from the old layout is removed, and the run is marked unclean so
            // that the file is rewritten at the end without it.
            if (m_settings.GetSectionNames().Contains(HEADER_PROCESS_OLD)) {
                m_settings.RemoveSection(HEADER_PROCESS_OLD);
                cleanRun = false;
            }
            bool success;
            // Every read below follows the same pattern: the DEF_ value is passed as the fallback,
            // and the success flag is ANDed into cleanRun, so a single failed read is enough to
            // trigger a full rewrite.
            SessionTimeout = m_settings.GetIntValue(HEADER_OPTIONS, KEY_SESSION_TIMEOUT, DEF_SESSION_TIMEOUT, out success);
            cleanRun = cleanRun && success;
            FixIndent = m_settings.GetIntValue(HEADER_OPTIONS, KEY_FIX_INDENT, DEF_FIX_INDENT, out success);
            cleanRun = cleanRun && success;
            FixDoubleSpacing = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_FIX_DOUBLE_SPACING, DEF_FIX_DOUBLE_SPACING, out success);
            cleanRun = cleanRun && success;
            UseStandardQuotes = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_USE_STANDARD_QUOTES, DEF_USE_STANDARD_QUOTES, out success);
            cleanRun = cleanRun && success;
            AddMLPCategories = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_MLP_CATEGORIES, DEF_ADD_MLP_CATEGORIES, out success);
            cleanRun = cleanRun && success;
            AddCharacterTags = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_CHAR_TAGS, DEF_ADD_CHAR_TAGS, out success);
            cleanRun = cleanRun && success;
            AddNotesToWords = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_NOTES_TO_WORDS, DEF_ADD_NOTES_TO_WORDS, out success);
            cleanRun = cleanRun && success;
            OptimizeImages = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_OPTIMIZE_IMAGES, DEF_OPTIMIZE_IMAGES, out success);
            cleanRun = cleanRun && success;
            JpegQuality = m_settings.GetIntValue(HEADER_OPTIONS, KEY_JPEG_QUALITY, DEF_JPEG_QUALITY, out success);
            cleanRun = cleanRun && success;
            ResaveJpeg = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_RESAVE_JPEG, DEF_RESAVE_JPEG, out success);
            cleanRun = cleanRun && success;
            OpaqueImages = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_OPAQUE_IMAGES, DEF_OPAQUE_IMAGES, out success);
            cleanRun = cleanRun && success;
            UseSmallCover = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_USE_SMALL_COVER, DEF_USE_SMALL_COVER, out success);
            cleanRun = cleanRun && success;
            m_BgFillColor = m_settings.GetStringValue(HEADER_OPTIONS, KEY_BG_FILL_COLOR, DEF_BG_FILL_COLOR, out success);
            cleanRun = cleanRun && success;
            // The colour text is parsed separately. Text that GetColor rejects sets success to
            // false and yields white, and the rewrite then saves white's hex code over the bad
            // text.
            BgFillColor = GetColor(m_BgFillColor, out success);
            cleanRun = cleanRun && success;
            FilenameAddAuthor = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_FILENAME_ADD_AUTHOR, DEF_FILENAME_ADD_AUTHOR, out success);
            cleanRun = cleanRun && success;
            FilenameColonToDash = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_FILENAME_COLON_TO_DASH, DEF_FILENAME_COLON_TO_DASH, out success);
            cleanRun = cleanRun && success;
            AddTOCPage = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_TOC, DEF_ADD_TOC, out success);
            cleanRun = cleanRun && success;
            AddTOCDates = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_TOC_DATES, DEF_ADD_TOC_DATES, out success);
            cleanRun = cleanRun && success;
            AddTOCWords = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_TOC_WORDS, DEF_ADD_TOC_WORDS, out success);
            cleanRun = cleanRun && success;
            UseCalculatedWords = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_USE_CALCULATED_WORDS, DEF_USE_CALCULATED_WORDS, out success);
            cleanRun = cleanRun && success;
            AddSynopsisPage = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_SYNOPSIS, DEF_ADD_SYNOPSIS, out success);
            cleanRun = cleanRun && success;
            AddStoryStatus = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_STORY_STATUS, DEF_ADD_STORY_STATUS, out success);
            cleanRun = cleanRun && success;
            AddStoryWordCount = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_STORY_WORD_COUNT, DEF_ADD_STORY_WORD_COUNT, out success);
            cleanRun = cleanRun && success;
            AddCommentsLink = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_ADD_COMMENTS, DEF_ADD_COMMENTS, out success);
            cleanRun = cleanRun && success;
            UnprotectStoryVitals = m_settings.GetBoolValue(HEADER_OPTIONS, KEY_UNPROTECT_STORY_VITALS, DEF_UNPROTECT_STORY_VITALS, out success);
            cleanRun = cleanRun && success;
            UrlScheme = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_SCHEME, DEF_URL_SCHEME, out success).TrimEnd(':','/');
            cleanRun = cleanRun && success;
            UrlSubDomain = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_SUBDOMAIN, DEF_URL_SUBDOMAIN, out success).TrimEnd('.');
            cleanRun = cleanRun && success;
            // A domain entered as ://example.net/ becomes example.net, since leading dots, colons
            // and slashes and trailing slashes are removed.
            UrlDomain = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_DOMAIN, DEF_URL_DOMAIN, out success).TrimStart('.',':','/').TrimEnd('/');
            cleanRun = cleanRun && success;
            // The default path / trims to an empty string.
            UrlPath = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_PATH, DEF_URL_PATH, out success).Trim('/');
            cleanRun = cleanRun && success;
            // Only leading slashes are dropped from the fetch templates, so /story/{0} is stored
            // as story/{0}.
            UrlFetchFicInfoJson = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_FETCH_FIC_INFO_JSON, DEF_URL_FETCH_FIC_INFO_JSON, out success).TrimStart('/');
            cleanRun = cleanRun && success;
            UrlFetchFicIndexHtml = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_FETCH_FIC_INDEX_HTML, DEF_URL_FETCH_FIC_INDEX_HTML, out success).TrimStart('/');
            cleanRun = cleanRun && success;
            UrlFetchFicChapterPage = m_settings.GetStringValue(HEADER_PROCESS, KEY_URL_FETCH_FIC_CHAPTER_PAGE, DEF_URL_FETCH_FIC_CHAPTER_PAGE, out success).TrimStart('/');
            cleanRun = cleanRun && success;
            MatureCookieName = m_settings.GetStringValue(HEADER_PROCESS, KEY_COOKIE_MATURE_NAME, DEF_COOKIE_MATURE_NAME, out success);
            cleanRun = cleanRun && success;
            MatureCookieValue = m_settings.GetStringValue(HEADER_PROCESS, KEY_COOKIE_MATURE_VALUE, DEF_COOKIE_MATURE_VALUE, out success);
            cleanRun = cleanRun && success;
            MatureCookieDomain = m_settings.GetStringValue(HEADER_PROCESS, KEY_COOKIE_MATURE_DOMAIN, DEF_COOKIE_MATURE_DOMAIN, out success);
            int protInd = MatureCookieDomain.IndexOf(Uri.SchemeDelimiter, StringComparison.Ordinal);
            if (protInd > -1) {
                MatureCookieDomain = MatureCookieDomain.Substring(protInd + Uri.SchemeDelimiter.Length);
            }
            cleanRun = cleanRun && success;

            // Because WriteSettings saves the normalised field values, the rewrite also replaces
            // the file's text with the trimmed URL pieces and the parsed colour.
            if (!cleanRun)
                WriteSettings();
        }

        /// <summary>
        /// Any parsed colour with an alpha of zero counts as a failure and is replaced by white, so
        /// a fully transparent fill colour is never kept.
        /// </summary>
        protected Color GetColor(string col, out bool success) {
            Color infoColor = GraphicsUtils.GetColorFromHexString(col);
            success = infoColor.A != 0;
            if (!success) {
                infoColor = Color.White;
            }
            return infoColor;
        }

        /// <summary>
        /// Copies every field back into m_settings under the same keys ReadSettings uses and then
        /// writes the file; the two methods must be kept in step whenever an option is added.
        /// </summary>
        public void WriteSettings() {
            m_settings.SetIntValue(HEADER_OPTIONS, KEY_SESSION_TIMEOUT, SessionTimeout);
            m_settings.SetIntValue(HEADER_OPTIONS, KEY_FIX_INDENT, FixIndent);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_FIX_DOUBLE_SPACING, FixDoubleSpacing);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_USE_STANDARD_QUOTES, UseStandardQuotes);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_MLP_CATEGORIES, AddMLPCategories);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_CHAR_TAGS, AddCharacterTags);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_NOTES_TO_WORDS, AddNotesToWords);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_OPTIMIZE_IMAGES, OptimizeImages);
            m_settings.SetIntValue(HEADER_OPTIONS, KEY_JPEG_QUALITY, JpegQuality);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_RESAVE_JPEG, ResaveJpeg);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_OPAQUE_IMAGES, OpaqueImages);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_USE_SMALL_COVER, UseSmallCover);
            // The colour is saved from the parsed BgFillColor, not from m_BgFillColor, so changes
            // made to BgFillColor are what persist.
            m_settings.SetStringValue(HEADER_OPTIONS, KEY_BG_FILL_COLOR, GraphicsUtils.GetColorHexString(BgFillColor));
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_FILENAME_ADD_AUTHOR, FilenameAddAuthor);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_FILENAME_COLON_TO_DASH, FilenameColonToDash);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_TOC, AddTOCPage);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_TOC_DATES, AddTOCDates);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_TOC_WORDS, AddTOCWords);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_USE_CALCULATED_WORDS, UseCalculatedWords);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_SYNOPSIS, AddSynopsisPage);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_STORY_STATUS, AddStoryStatus);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_STORY_WORD_COUNT, AddStoryWordCount);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_ADD_COMMENTS, AddCommentsLink);
            m_settings.SetBoolValue(HEADER_OPTIONS, KEY_UNPROTECT_STORY_VITALS, UnprotectStoryVitals);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_SCHEME, UrlScheme);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_SUBDOMAIN, UrlSubDomain);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_DOMAIN, UrlDomain);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_PATH, UrlPath);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_FETCH_FIC_INFO_JSON, UrlFetchFicInfoJson);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_FETCH_FIC_INDEX_HTML, UrlFetchFicIndexHtml);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_URL_FETCH_FIC_CHAPTER_PAGE, UrlFetchFicChapterPage);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_COOKIE_MATURE_NAME, MatureCookieName);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_COOKIE_MATURE_VALUE, MatureCookieValue);
            m_settings.SetStringValue(HEADER_PROCESS, KEY_COOKIE_MATURE_DOMAIN, MatureCookieDomain);
            m_settings.WriteIni();
        }

        /// <summary>
        /// Each candidate falls back to the other when empty, so a story with only one image URL
        /// yields that URL either way. The small Image is chosen only when both OptimizeImages and
        /// UseSmallCover are set, FullImage otherwise, and null is returned when the story has
        /// neither.
        /// </summary>
        public String GetCover(FimFictionStory story) {
            String image = story.Image;
            if (String.IsNullOrEmpty(image)) {
                image = story.FullImage;
            }
            String fullImage = story.FullImage;
            if (String.IsNullOrEmpty(fullImage)) {
                fullImage = story.Image;
            }
            if (OptimizeImages && UseSmallCover) {
                if (!String.IsNullOrEmpty(image)) {
                    return image;
                } else {
                    return null;
                }
            } else {
                if (!String.IsNullOrEmpty(fullImage)) {
                    return fullImage;
                } else {
                    return null;
                }
            }
        }
        #endregion
    }
}

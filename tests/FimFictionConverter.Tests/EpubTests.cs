/*
 * Checks the EPUB the converter writes. One test drives the build from the main window, through
 * the save dialog and then the options dialog. The other tests load a story with a
 * FimFicDownloader, change its chapters or settings, call FimFicToEpub.ConvertToEpub, and then
 * open the archive with Ionic.Zip to check its entries, XML and pixels. Each test gets its own
 * TestSite, and the output book path sits inside that site's directory. The Xml and Text helpers
 * read an archive entry by name, and Pixel decodes a PNG entry to sample its top row.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FimFictionConverter.Domain;
using FimFictionConverter.Persistence;
using FimFictionConverter.Tools;
using FimFictionConverter.UI;
using Ionic.Zip;
using Xunit;

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// Building the book, from the main window and through FimFicToEpub, against the site stand-in.
	/// </summary>
	public class EpubTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test has its own served directory
		/// and port.
		/// </summary>
		private readonly TestSite m_Site = new TestSite();
		private readonly string m_Book;

		public EpubTests()
		{
			// The book goes in an out folder under the site's directory, so TestSite.Dispose
			// deletes it. The folder must exist before the converter writes the file.
			m_Book = Path.Combine(m_Site.Dir, "out", "book.epub");
			Directory.CreateDirectory(Path.GetDirectoryName(m_Book));
		}

		public void Dispose()
		{
			m_Site.Dispose();
		}

		private FimFicDownloader Load(int storyId)
		{
			FimFicDownloader downloader = m_Site.Downloader(null);
			// The load must report success here, so a failed download stops the test before any
			// EPUB checks run.
			Assert.True(downloader.LoadStoryFull(storyId));
			return downloader;
		}

		private static XmlDocument Xml(ZipFile zip, string name)
		{
			// With XmlResolver set to null, Load does not fetch any DTD named in a doctype, so
			// parsing stays offline and only checks well-formedness.
			XmlDocument xml = new XmlDocument { XmlResolver = null };
			using (Stream stream = zip[name].OpenReader())
				xml.Load(stream);
			return xml;
		}

		private static string Text(ZipFile zip, string name)
		{
			using (StreamReader reader = new StreamReader(zip[name].OpenReader()))
				return reader.ReadToEnd();
		}

		/// <summary>Starts "Build EPUB" in the main window: the save dialog, then the options.</summary>
		private static void StartBuild(MainWindow window, string path)
		{
			// Ui.Click does not return while a modal dialog is open, so both answers are
			// registered before the click that opens them.
			window.Ui.OnDialog(dialog => dialog.Text == "Save As", dialog =>
			{
				// The combo box whose current text ends in .epub is taken as the file name box,
				// and its text is replaced with the target path.
				dialog.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".epub")).Text = path;
				dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
			});
			// The options dialog is accepted unchanged, so the build uses the settings the window
			// already loaded.
			window.Ui.OnDialog<FrmConvertToEpub>(convert => Ui.Click(convert, "btnOk"));
			Ui.Click(window.Form, "btnMakeEpub");
		}

		[Fact]
		public void BookIsBuiltFromTheMainWindow()
		{
			string host;
			using (MainWindow window = new MainWindow())
			{
				host = window.Site.Host;
				window.Load("1234");
				StartBuild(window, Path.Combine(window.Site.Dir, "book.epub"));
				// The build runs on after the click returns, so the test waits for both the
				// finishing message and the enabled go-to button.
				Ui.PumpUntil(() => window.Ui.Messages.Count > 0 && window.Button("btnGoToEpubFile").Enabled);

				Assert.Equal(new[] { "Finished creating EPUB file!" }, window.Ui.Messages);
				// The book is copied out before the window is disposed, because disposing the
				// window's own TestSite deletes its directory.
				File.Copy(Path.Combine(window.Site.Dir, "book.epub"), m_Book);
			}

			using (ZipFile zip = ZipFile.Read(m_Book))
			{
				// EPUB requires mimetype to be the first entry and stored uncompressed;
				// compression method 0 means stored.
				ZipEntry mimetype = zip.Entries.First();
				Assert.Equal("mimetype", mimetype.FileName);
				Assert.Equal(0, (int)mimetype.CompressionMethod);
				Assert.Equal("application/epub+zip", Text(zip, "mimetype"));
				Assert.Equal("book.opf", Xml(zip, "META-INF/container.xml").GetElementsByTagName("rootfile")[0].Attributes["full-path"].Value);

				XmlDocument opf = Xml(zip, "book.opf");
				XmlNamespaceManager ns = new XmlNamespaceManager(opf.NameTable);
				ns.AddNamespace("o", "http://www.idpf.org/2007/opf");
				ns.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
				Assert.Equal("A Day in the Meadow", opf.SelectSingleNode("//dc:title", ns).InnerText);
				Assert.Equal("title_img", opf.SelectSingleNode("//o:meta[@name='cover']/@content", ns).Value);
				XmlNodeList items = opf.SelectNodes("//o:manifest/o:item", ns);
				// Every manifest href must exist in the archive, and each HTML item must also
				// parse as XML.
				foreach (XmlNode item in items)
				{
					Assert.NotNull(zip[item.Attributes["href"].Value]);
					if (item.Attributes["href"].Value.EndsWith(".html"))
						Xml(zip, item.Attributes["href"].Value);
				}
				// The PNG items are listed in manifest order: cover, the first chapter's picture,
				// then the emoticon. All three stay PNG under the settings this window loads.
				Assert.Equal(new[] { "images/title_img.png", "images/ch0001pic0001.png", "images/smiley_smile.png" },
					items.Cast<XmlNode>().Where(i => i.Attributes["media-type"].Value == "image/png").Select(i => i.Attributes["href"].Value));
				string[] spine = opf.SelectNodes("//o:spine/o:itemref/@idref", ns).Cast<XmlNode>().Select(n => n.Value).ToArray();
				Assert.Equal(new[] { "title", "synopsis", "toc", "ch0001", "ch0002" }, spine);

				XmlDocument ncx = Xml(zip, "book.ncx");
				XmlNodeList points = ncx.GetElementsByTagName("navPoint");
				// The NCX navPoints mirror the spine one for one, with playOrder counting up from
				// 1.
				Assert.Equal(spine, points.Cast<XmlNode>().Select(p => p.Attributes["id"].Value));
				Assert.Equal(new[] { "1", "2", "3", "4", "5" }, points.Cast<XmlNode>().Select(p => p.Attributes["playOrder"].Value));

				Assert.Contains("p.indented", Text(zip, "style.css"));
				Assert.Contains("<img src=\"images/title_img.png\"", Text(zip, "title.html"));
				string synopsis = Text(zip, "synopsis.html");
				Assert.Contains("http://" + host + "/story/1234/a-day-in-the-meadow", synopsis);
				Assert.Contains("http://artist.example/meadow-cover", synopsis);
				Assert.Contains("<b>Status:</b> Complete (on 12 Jun 2014)", synopsis);
				Assert.Contains("<b>Words:</b> 38", synopsis);
				Assert.Contains("<a href=\"ch0002_5002.html\">Chapter 2: Evening</a>", Text(zip, "toc.html"));
				string chapter = Text(zip, "ch0001_5001.html");
				// The first chapter has author's notes on top, so the notes text must come before
				// the chapter's opening words.
				Assert.True(chapter.IndexOf("Thanks for reading!") < chapter.IndexOf("The sun rose"));
				Assert.Contains("<img src=\"images/smiley_smile.png\" alt=\":smile:\" />", chapter);
				Assert.Contains("http://" + host + "/chapter/5001#comment_list", chapter);
			}
		}

		[Fact]
		public void CancelDuringTheBuildLeavesNoBook()
		{
			using (MainWindow window = new MainWindow())
			{
				window.Load("1234");
				StartBuild(window, m_Book);
				// The build waits on the window for each step it shows, so it is still writing.
				Ui.PumpUntil(() => window.Text("lblFicProgress").StartsWith("Writing EPUB file"));
				// The abort comes while the book is being written. Afterwards there is no message,
				// the go-to button stays disabled, and no file is left behind.
				Ui.Click(window.Form, "btnAbort");
				window.WaitUntilIdle();

				Assert.Empty(window.Ui.Messages);
				Assert.False(window.Button("btnGoToEpubFile").Enabled);
			}
			// m_Book lies in this test's own TestSite directory, not the window's, so it can be
			// checked after the window is gone.
			Assert.False(File.Exists(m_Book));
		}

		[Fact]
		public void FailedImageIsReplacedByAMark()
		{
			FimFicDownloader downloader = Load(1234);
			// Chapters[1] is the second chapter, written as ch0002_5002.html. The appended image
			// is meant to fail to download.
			downloader.Story.Chapters[1].ChapterContents += "<p><img src=\"http://" + m_Site.Host + "/images/missing.png\" /></p>";

			// The build still succeeds, with the failed image replaced by the [X] mark.
			Assert.True(new FimFicToEpub(downloader, null).ConvertToEpub(m_Book));

			using (ZipFile zip = ZipFile.Read(m_Book))
				Assert.Contains("<p>[X]</p>", Text(zip, "ch0002_5002.html"));
		}

		[Fact]
		public void TitleWithBracesIsWrittenAsItIs()
		{
			FimFicDownloader downloader = Load(1234);
			// Braces in the title must reach each chapter's title element unchanged.
			downloader.Story.Title = "A {Day} in the Meadow";

			Assert.True(new FimFicToEpub(downloader, null).ConvertToEpub(m_Book));

			using (ZipFile zip = ZipFile.Read(m_Book))
				Assert.Contains("<title>A {Day} in the Meadow</title>", Text(zip, "ch0001_5001.html"));
		}

		[Fact]
		public void IndexedImagesWithTransparencyAreMadeOpaque()
		{
			FimFicDownloader downloader = Load(1234);
			// Images are numbered by their order within chapter 2, so these two become
			// ch0002pic0001 and ch0002pic0002.
			downloader.Story.Chapters[1].ChapterContents += "<p><img src=\"http://" + m_Site.Host + "/images/indexed4.png\" /><img src=\"http://" + m_Site.Host + "/images/indexed8.png\" /></p>";
			downloader.Settings.OpaqueImages = true;
			// The fill is opaque red, so any filled pixel compares equal to Color.Red.
			downloader.Settings.BgFillColor = Color.FromArgb(255, 255, 0, 0);

			Assert.True(new FimFicToEpub(downloader, null).ConvertToEpub(m_Book));

			using (ZipFile zip = ZipFile.Read(m_Book))
			{
				// The transparent pixel: the last of an odd 4-bit row, and one using the second
				// transparent entry of an 8-bit palette.
				Assert.Equal(Color.Red.ToArgb(), Pixel(zip, "images/ch0002pic0001.png", 2).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), Pixel(zip, "images/ch0002pic0002.png", 0).ToArgb());
			}
		}

		/// <summary>
		/// The entry is copied into memory because Bitmap needs its stream kept open while the
		/// image is in use. The pixel is read before both are disposed, and only row 0 is sampled.
		/// </summary>
		private static Color Pixel(ZipFile zip, string name, int x)
		{
			using (MemoryStream png = new MemoryStream())
			{
				zip[name].Extract(png);
				using (Bitmap image = new Bitmap(png))
					return image.GetPixel(x, 0);
			}
		}

		/// <summary>
		/// With optimize on, the cover and the picture become JPEG while the emoticon stays PNG.
		/// With opaque on, all stay PNG but transparent pixels are filled with red.
		/// </summary>
		[Theory]
		[InlineData(true, false, "title_img.jpg", "ch0001pic0001.jpg", "smiley_smile.png")]
		[InlineData(false, true, "title_img.png", "ch0001pic0001.png", "smiley_smile.png")]
		public void ImagesAreOptimisedAndMadeOpaque(bool optimize, bool opaque, string cover, string picture, string smiley)
		{
			FimFicDownloader downloader = Load(1234);
			downloader.Settings.OptimizeImages = optimize;
			downloader.Settings.OpaqueImages = opaque;
			downloader.Settings.BgFillColor = Color.FromArgb(255, 255, 0, 0);

			Assert.True(new FimFicToEpub(downloader, null).ConvertToEpub(m_Book));

			using (ZipFile zip = ZipFile.Read(m_Book))
			{
				// Names are compared sorted, skipping the images/ directory entry itself.
				Assert.Equal(new[] { cover, picture, smiley }.Select(n => "images/" + n).OrderBy(n => n),
					zip.EntryFileNames.Where(n => n.StartsWith("images/") && n != "images/").OrderBy(n => n));
				// The emoticon's transparent corner: kept, or filled with the fill colour.
				Color corner = Pixel(zip, "images/" + smiley, 0);
				// When opaque, the whole ARGB value must equal red; otherwise only the alpha is
				// checked, and it must be 0.
				Assert.Equal(opaque ? Color.Red.ToArgb() : 0, opaque ? corner.ToArgb() : corner.A);
			}
		}

		[Theory]
		[InlineData(1234, true)]
		[InlineData(77, false)]
		public void ChapterTitlesAreDetectedFromTheirNames(int storyId, bool titled)
		{
			FimFicDownloader downloader = Load(storyId);
			FimFicToEpub builder = new FimFicToEpub(downloader, null);
			// The build result is not checked; only HasChapterTitles is queried afterwards.
			builder.ConvertToEpub(m_Book);

			Assert.Equal(titled, builder.HasChapterTitles());
		}
	
		[Theory]
		[InlineData(true, true, "small")]
		[InlineData(true, false, "full")]
		[InlineData(false, true, "full")]
		public void SmallCoverIsUsedOnlyWhenOptimising(bool optimize, bool smallCover, string cover)
		{
			FimFictionConverterSettings settings = m_Site.Downloader(null).Settings;
			settings.OptimizeImages = optimize;
			settings.UseSmallCover = smallCover;

			Assert.Equal(cover, settings.GetCover(new FimFictionStory { Image = "small", FullImage = "full" }));
		}
	}
}

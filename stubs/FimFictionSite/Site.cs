// Stand-in for the fimfiction.net site, which cannot be reached from here. It serves, from a data
// folder (one JSON file a story, and an images folder), only what the converter asks for: the story
// API, the story page, chapter pages (with the password form) and images, in the site's markup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;

namespace FimFictionSite
{
	public class Site
	{
		// Every category the site has, as the site spells them.
		private static readonly string[] CATEGORIES = {
			"2nd Person", "Adventure", "Alternate Universe", "Anthro", "Comedy", "Crossover", "Dark", "Drama",
			"Equestria Girls", "Horror", "Human", "Mystery", "Random", "Romance", "Sad", "Sci-Fi",
			"Slice of Life", "Thriller", "Tragedy"
		};
		// The site closes descriptions, chapters and notes with this run of end tags.
		private const string CLOSING_RUN = "</b></u></i></span></center></blockquote></p>";
		private const string MATURE_COOKIE = "view_mature";

		private readonly string m_DataDir;
		private readonly Dictionary<int, Dictionary<string, object>> m_Stories = new Dictionary<int, Dictionary<string, object>>();
		private readonly JavaScriptSerializer m_Json = new JavaScriptSerializer();
		private HttpListener m_Listener;

		public Site(string dataDir)
		{
			m_DataDir = dataDir;
			foreach (string file in Directory.GetFiles(dataDir, "*.json"))
			{
				Dictionary<string, object> story = m_Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(file, Encoding.UTF8));
				m_Stories[Convert.ToInt32(story["id"])] = story;
			}
		}

		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("Usage: FimFictionSite DATA_DIR PORT");
				return 1;
			}
			Site site = new Site(args[0]);
			site.Start(Int32.Parse(args[1]));
			Console.WriteLine("Listening on http://127.0.0.1:" + args[1] + "/");
			site.Serve();
			return 0;
		}

		public void Start(int port)
		{
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_Listener.Start();
		}

		/// <summary>Answers requests until the listener is stopped.</summary>
		public void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_Listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		public void Stop()
		{
			m_Listener.Close();
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string host = request.Url.Authority;
			Match match;
			if (path == "/api/story.php")
			{
				int id;
				Int32.TryParse(request.QueryString["story"], out id);
				Reply(context, 200, "application/json", StoryJson(id, host));
			}
			else if ((match = Regex.Match(path, "^/story/(\\d+)(/.*)?$")).Success && m_Stories.ContainsKey(Int32.Parse(match.Groups[1].Value)))
			{
				Dictionary<string, object> story = m_Stories[Int32.Parse(match.Groups[1].Value)];
				Reply(context, 200, "text/html", MatureAllowed(story, request) ? StoryPage(story, host) : MatureWarningPage());
			}
			else if ((match = Regex.Match(path, "^/chapter/(\\d+)$")).Success && FindChapter(Int32.Parse(match.Groups[1].Value)) != null)
			{
				object[] found = FindChapter(Int32.Parse(match.Groups[1].Value));
				Dictionary<string, object> story = (Dictionary<string, object>)found[0];
				if (!MatureAllowed(story, request))
					Reply(context, 200, "text/html", MatureWarningPage());
				else
					Reply(context, 200, "text/html", ChapterPage(story, (Dictionary<string, object>)found[1], request, host));
			}
			else if ((match = Regex.Match(path, "^/images/([^/]+)$")).Success && File.Exists(Path.Combine(m_DataDir, "images", match.Groups[1].Value)))
			{
				string file = Path.Combine(m_DataDir, "images", match.Groups[1].Value);
				byte[] image = File.ReadAllBytes(file);
				context.Response.StatusCode = 200;
				context.Response.ContentType = ImageType(file);
				context.Response.OutputStream.Write(image, 0, image.Length);
			}
			else
				Reply(context, 404, "text/html", Page("Not found", "<p>The page you were looking for does not exist.</p>"));
		}

		private string StoryJson(int id, string host)
		{
			Dictionary<string, object> story;
			if (!m_Stories.TryGetValue(id, out story))
				return m_Json.Serialize(new Dictionary<string, object> { { "error", "Invalid story id" } });

			string url = "http://" + host + "/story/" + id + "/" + Slug((string)story["title"]);
			List<object> chapters = new List<object>();
			int storyWords = 0, storyViews = 0;
			long modified = 0;
			object[] chapterData = Chapters(story);
			for (int i = 0; i < chapterData.Length; i++)
			{
				Dictionary<string, object> chapter = (Dictionary<string, object>)chapterData[i];
				int words = CountWords((string)chapter["content"]);
				long published = UnixTime((string)chapter["published"]);
				storyWords += words;
				storyViews += Get(chapter, "views", 0);
				modified = Math.Max(modified, published);
				chapters.Add(new Dictionary<string, object> {
					{ "id", chapter["id"] },
					{ "title", chapter["title"] },
					{ "words", words },
					{ "views", Get(chapter, "views", 0) },
					{ "link", "http://" + host + "/story/" + id + "/" + (i + 1) + "/" + Slug((string)story["title"]) + "/" + Slug((string)chapter["title"]) },
					{ "date_modified", published }
				});
			}
			Dictionary<string, object> categories = new Dictionary<string, object>();
			IEnumerable checkedCategories = (IEnumerable)story["categories"];
			foreach (string category in CATEGORIES)
				categories[category] = checkedCategories.Cast<string>().Contains(category);
			string image = story.ContainsKey("cover") ? "//" + host + "/images/" + story["cover"] : "";
			Dictionary<string, object> json = new Dictionary<string, object> {
				{ "id", id },
				{ "title", story["title"] },
				{ "url", url },
				{ "description", PlainText((string)story["description"]) },
				{ "short_description", story["short_description"] },
				{ "date_modified", modified },
				{ "image", image },
				{ "full_image", image },
				{ "views", Get(story, "views", 0) },
				{ "total_views", storyViews },
				{ "words", storyWords },
				{ "chapter_count", chapterData.Length },
				{ "comments", Get(story, "comments", 0) },
				{ "author", story["author"] },
				{ "status", story["status"] },
				{ "content_rating_text", story["content_rating_text"] },
				{ "content_rating", story["content_rating"] },
				{ "categories", categories },
				{ "likes", Get(story, "likes", 0) },
				{ "dislikes", Get(story, "dislikes", 0) },
				{ "chapters", chapters }
			};
			return m_Json.Serialize(new Dictionary<string, object> { { "story", json } });
		}

		private string StoryPage(Dictionary<string, object> story, string host)
		{
			StringBuilder page = new StringBuilder();
			page.Append("<div class=\"story_content_box\">\n<div class=\"description\" id=\"description\">\n");
			foreach (string tag in (IEnumerable)story["tags"])
				page.Append("<a href=\"/stories?tags[]=").Append(Slug(tag)).Append("\" class=\"tag\">").Append(HttpUtility.HtmlEncode(tag)).Append("</a>\n");
			page.Append("<hr />\n").Append(Fill((string)story["description"], host)).Append(CLOSING_RUN).Append("\n</div>\n");
			if (story.ContainsKey("cover_source"))
				page.Append("<div class=\"image_source\"><a href=\"").Append(story["cover_source"]).Append("\" target=\"_blank\" class=\"source\">Source</a></div>\n");
			page.Append("</div>\n<ul class=\"chapters\">\n");
			foreach (Dictionary<string, object> chapter in Chapters(story))
			{
				DateTime published = DateTime.ParseExact((string)chapter["published"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
				page.Append("<div class=\"chapter_container chapter_container_visible\">\n")
					.Append("<a href=\"/chapter/").Append(chapter["id"]).Append("\" class=\"chapter_link\">").Append(HttpUtility.HtmlEncode((string)chapter["title"])).Append("</a>\n")
					.Append("<span class=\"date\"><b>&#xb7;</b> ").Append(published.Day).Append(Ordinal(published.Day)).Append(' ')
					.Append(published.ToString("MMM yyyy", CultureInfo.InvariantCulture)).Append("</span>\n")
					.Append("<div class=\"download_container\">\n<div><a href=\"/download_chapter.php?chapter=").Append(chapter["id"]).Append("\">Download</a></div>\n</div>\n</div>\n");
			}
			page.Append("</ul>\n<div class=\"extra_story_data\">\n");
			foreach (string character in (IEnumerable)story["characters"])
				page.Append("<a href=\"/tag/").Append(Slug(character)).Append("\" title=\"").Append(HttpUtility.HtmlAttributeEncode(character))
					.Append("\"><img src=\"//").Append(host).Append("/images/character.png\" class=\"character_icon\" /></a>\n");
			page.Append("</div>\n<div id=\"story_comments\"></div>\n");
			return Page((string)story["title"], page.ToString());
		}

		private string ChapterPage(Dictionary<string, object> story, Dictionary<string, object> chapter, HttpListenerRequest request, string host)
		{
			string password = chapter.ContainsKey("password") ? (string)chapter["password"] : null;
			if (password != null)
			{
				Dictionary<string, string> form = ReadForm(request);
				string given;
				if (!(request.HttpMethod == "POST" && form.ContainsKey("submit") && "password_form".Equals(Value(form, "id"))
					&& form.TryGetValue("password", out given) && password.Equals(given)))
					return Page("Password protected", "<form method=\"post\"><input type=\"hidden\" name=\"id\" value=\"password_form\" />"
						+ "<p>This chapter is password protected.</p><input type=\"password\" name=\"password\" />"
						+ "<input type=\"submit\" name=\"submit\" value=\"OK\" /></form>");
			}
			StringBuilder page = new StringBuilder();
			page.Append("<h1><a href=\"/chapter/").Append(chapter["id"]).Append("\" id=\"chapter_title\">")
				.Append(HttpUtility.HtmlEncode((string)chapter["title"])).Append("</a></h1>\n");
			Dictionary<string, object> note = chapter.ContainsKey("authors_note") ? (Dictionary<string, object>)chapter["authors_note"] : null;
			string noteHtml = note == null ? String.Empty : "<div class=\"authors-note\" id=\"authors_note\">\n<b>Author's Note:</b>\n"
				+ Fill((string)note["text"], host) + CLOSING_RUN + "\n</div>\n";
			bool noteOnTop = note != null && Get(note, "top", false);
			if (noteOnTop)
				page.Append(noteHtml);
			page.Append("<div id=\"chapter_container\">").Append(Fill((string)chapter["content"], host)).Append(CLOSING_RUN).Append("\n</div>\n");
			if (!noteOnTop)
				page.Append(noteHtml);
			return Page((string)chapter["title"] + " - " + story["title"], page.ToString());
		}

		private static string MatureWarningPage()
		{
			return Page("Mature content", "<p>This story is rated Mature. You must choose to view mature content to read it.</p>");
		}

		private static bool MatureAllowed(Dictionary<string, object> story, HttpListenerRequest request)
		{
			Cookie cookie = request.Cookies[MATURE_COOKIE];
			return Convert.ToInt32(story["content_rating"]) != 2 || (cookie != null && cookie.Value == "true");
		}

		private object[] FindChapter(int chapterId)
		{
			foreach (Dictionary<string, object> story in m_Stories.Values)
				foreach (Dictionary<string, object> chapter in Chapters(story))
					if (Convert.ToInt32(chapter["id"]) == chapterId)
						return new object[] { story, chapter };
			return null;
		}

		private static object[] Chapters(Dictionary<string, object> story)
		{
			return ((ArrayList)story["chapters"]).ToArray();
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			if (!request.HasEntityBody)
				return form;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			foreach (string pair in body.Split('&'))
			{
				string[] parts = pair.Split(new[] { '=' }, 2);
				form[HttpUtility.UrlDecode(parts[0])] = parts.Length > 1 ? HttpUtility.UrlDecode(parts[1]) : String.Empty;
			}
			return form;
		}

		private static string Value(Dictionary<string, string> form, string key)
		{
			string value;
			return form.TryGetValue(key, out value) ? value : null;
		}

		private static T Get<T>(Dictionary<string, object> data, string key, T defaultValue)
		{
			object value;
			return data.TryGetValue(key, out value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
		}

		/// <summary>Content in the data names this site's own address as {host}.</summary>
		private static string Fill(string html, string host)
		{
			return html.Replace("{host}", host);
		}

		private static string Page(string title, string body)
		{
			return "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\" /><title>" + HttpUtility.HtmlEncode(title) + "</title></head>\n<body>\n"
				+ body + "</body>\n</html>\n";
		}

		private static void Reply(HttpListenerContext context, int status, string type, string text)
		{
			byte[] body = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = type + "; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		private static string PlainText(string html)
		{
			return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "</p>|<br\\s*/?>", "\n"), "<[^>]*>", String.Empty)).Trim();
		}

		private static int CountWords(string html)
		{
			return Regex.Matches(PlainText(html), "\\S+").Count;
		}

		private static long UnixTime(string date)
		{
			return (long)(DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		private static string Slug(string text)
		{
			return Regex.Replace(text.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
		}

		private static string Ordinal(int day)
		{
			if (day % 100 >= 11 && day % 100 <= 13)
				return "th";
			return day % 10 == 1 ? "st" : day % 10 == 2 ? "nd" : day % 10 == 3 ? "rd" : "th";
		}

		private static string ImageType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": return "image/png";
				case ".gif": return "image/gif";
				case ".jpg":
				case ".jpeg": return "image/jpeg";
				case ".bmp": return "image/bmp";
				case ".svg": return "image/svg+xml";
				default: return "application/octet-stream";
			}
		}
	}
}

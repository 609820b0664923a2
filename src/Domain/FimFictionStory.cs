using FimFictionConverter.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Collection type that matches FimFiction's JSON response formatting for retreived stories (without the enclosing root tag).
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionStory
	{
		/// <summary>
		/// Cached time when the story was last modified.
		/// </summary>
		protected DateTime m_dateModified = DateTime.MinValue;

		/// <summary>
		/// Stores the status of the story in a more easily accessible way than as a string.
		/// </summary>
		protected FimFictionStoryStatus m_Status;



		/// <summary>
		/// FimFiction's ID for the story.
		/// </summary>
		[DataMember(Name = "id")]
		public int Id { get; set; }

		/// <summary>
		/// Title of the story.
		/// </summary>
		[DataMember(Name = "title")]
		public string Title { get; set; }

		/// <summary>
		/// FimFiction URL extension for the story.<para/>
		/// (URL extension is the part of URL that comes after "https://www.fimfiction.net/story/")
		/// </summary>
		[DataMember(Name = "url")]
		public string Url { get; set; }

		/// <summary>
		/// Short text description of the story.<para/>
		/// (FimFiction converts any input text into plain, unstyled text).
		/// </summary>
		[DataMember(Name = "short_description")]
		public string ShortDescription { get; set; }

		/// <summary>
		/// Long text description of the story.<para/>
		/// (FimFiction converts any input text into plain, unstyled text).
		/// </summary>
		[DataMember(Name = "description")]
		public string Description { get; set; }

		/// <summary>
		/// Long description of the story, stored as HTML input.
		/// </summary>
		public string HtmlDescription { get; set; }

		/// <summary>
		/// Time when the story was last modified, stored as FimFiction's seconds-from-date(1/1/1970) format.
		/// </summary>
		[DataMember(Name = "date_modified")]
		public string DateModifiedString { get; set; }

		/// <summary>
		/// Time when the story was last modified.
		/// </summary>
		public DateTime DateModified
		{
			get
			{
				// Tally up the seconds since the DefaultDate that we stored and return the result.
				if (m_dateModified == DateTime.MinValue)
				{   // (FimFiction's time is measured in seconds from 1/1/1970 by C# standards, and so this conversion is required.)
					// The value is counted as seconds after 1970-01-01 in a Kind-unspecified
					// DateTime; for example "86400" gives 1970-01-02. A null string converts to 0,
					// so the result is the epoch itself and the cache is filled with it. A
					// non-numeric string throws FormatException.
					m_dateModified = new DateTime(1970,1,1).AddSeconds(Convert.ToInt64(DateModifiedString));
				}
				return m_dateModified;
			}
			set
			{
				m_dateModified = value;
			}
		}

		/// <summary>
		/// Image for the story's cover art.
		/// </summary>
		[DataMember(Name = "image")]
		public string Image { get; set; }

		/// <summary>
		/// Large image for the story's cover art.
		/// </summary>
		[DataMember(Name = "full_image")]
		public string FullImage { get; set; }

		/// <summary>
		/// The cover art image string, in Base64 format, as found on the webpage.
		/// </summary>
		public string ImageSource { get; set; }

		/// <summary>
		/// Number of times people have viewed the story.
		/// </summary>
		[DataMember(Name = "views")]
		public int Views { get; set; }

		/// <summary>
		/// Number of times people have viewed all of the story's chapters totalled.
		/// </summary>
		[DataMember(Name = "total_views")]
		public int TotalViews { get; set; }

		/// <summary>
		/// Number of words that the story contains, or at least, that FimFiction says it contains.
		/// </summary>
		[DataMember(Name = "words")]
		public int Words { get; set; }

		/// <summary>
		/// Number of words this converter calculated as existing in the downloaded story.
		/// </summary>
		public int CalculatedWords { get; set; }

		/// <summary>
		/// Number of chapters that the story contains.
		/// </summary>
		[DataMember(Name = "chapter_count")]
		public int ChapterCount { get; set; }

		/// <summary>
		/// Number of comments the story contains.
		/// </summary>
		[DataMember(Name = "comments")]
		public int Comments { get; set; }

		/// <summary>
		/// The story's author.
		/// </summary>
		[DataMember(Name = "author")]
		public FimFictionAuthor Author { get; set; }
		
		/// <summary>
		/// Current status of the story.
		/// </summary>
		/// <remarks>Stored as human-readable text, but more easily accessible as an enum.</remarks>
		[DataMember(Name = "status")]
		public string StatusStr { get; set; }

		/// <summary>
		/// Current status of the story (in enum-format).
		/// </summary>
		public FimFictionStoryStatus Status
		{
			get
			{
				// Unknown is not assumed to be the enum default. A status that parses to the
				// default value is parsed again on every read.
				if (m_Status == default(FimFictionStoryStatus) && !string.IsNullOrEmpty(StatusStr))
				{   // Parse our story status enum based on the string we found...
					// Spaces become underscores to match the enum member names, so "On Hiatus" is
					// looked up as On_Hiatus. Text that does not match falls back to Unknown.
					m_Status = Toolset.TryParseEnum(StatusStr.Replace(' ', '_'), FimFictionStoryStatus.Unknown);
				}

				return m_Status;
			}
			set
			{
				m_Status = value;
				// The reverse of the getter's mapping keeps StatusStr in step with the enum for
				// serialization.
				StatusStr = value.ToString().Replace('_', ' ');
			}
		}

		/// <summary>
		/// Content rating of the story. May contain Everyone, Everyone 10+, Teen, Mature.
		/// </summary>
		[DataMember(Name = "content_rating_text")]
		public string ContentRatingText { get; set; }

		/// <summary>
		/// Enum-version of the content rating of the story.
		/// </summary>
		[DataMember(Name = "content_rating")]
		public ContentRating ContentRating { get; set; }



		/// <summary>
		/// Dictionary of the check-boxes and whether or not they were checked.
		/// </summary>
		public virtual Dictionary<string, bool> Categories { get; set; }

		/// <summary>
		/// Gets a sorted list of the names of the categories that are checked.
		/// </summary>
		/// <returns>Sorted list of checked category names.</returns>
		public List<string> GetCategoriesList()
		{
			List<string> checkedCats = new List<string>();

			if (Categories != null)
			{
				foreach (KeyValuePair<string, bool> pair in Categories)
				{
					if (pair.Value)
					{
						checkedCats.Add(pair.Key);
					}
				}
				// Sorting uses the current culture's string comparison, so the order does not
				// depend on the dictionary's order.
				checkedCats.Sort();
			}

			return checkedCats;
		}



		/// <summary>
		/// Number of likes the story has received.
		/// </summary>
		[DataMember(Name = "likes")]
		public int Likes { get; set; }

		/// <summary>
		/// Number of dislikes the story has received.
		/// </summary>
		[DataMember(Name = "dislikes")]
		public int Dislikes { get; set; }

		/// <summary>
		/// Array of chapters that the story contains.
		/// The only data that is retrieved with this array is:
		/// <list type="bullet">
		/// <item>Chapter ID</item>
		/// <item>Chapter title</item>
		/// <item>Chapter words</item>
		/// <item>Chapter views</item>
		/// <item>Chapter URL</item>
		/// <item>Chapter time modified</item>
		/// </list>
		/// </summary>
		[DataMember(Name = "chapters")]
		public FimFictionStoryChapter[] Chapters { get; set; }



		/// <summary>
		/// Constructor that also calls the deserializer to ensure defaults.<para/>
		/// StreamingContext = the state that is associated with a live or future streaming operation; <see href="https://msdn.microsoft.com/en-us/library/system.runtime.serialization.streamingcontext.aspx"/>
		/// </summary>
		public FimFictionStory()
		{
			// The same defaults are applied to objects created with new and to deserialized ones.
			// DataContract deserialization skips constructors, which is why OnDeserialized is
			// needed.
			OnDeserialized(new StreamingContext());
		}

		/// <summary>
		/// A Method that is called immediately after deserialization of an object.
		/// The method is invoked after the object’s fields are populated with new data;
		/// therefore, its primary task is to recompute all the secondary or dependent data and make other last-minute corrections after the deserialization.
		/// StreamingContext = the state that is associated with a live or future streaming operation; <see href="https://msdn.microsoft.com/en-us/library/system.runtime.serialization.streamingcontext.aspx"/>
		/// </summary>
		/// <param name="c">StreamingContext - The state that is associated with a live or future streaming operation.</param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext c)
		{
			// -1 marks the word count as not yet calculated; 0 would mean an empty story.
			CalculatedWords = -1;
		}


		public FimFictionStory Clone()
		{
			return Clone(true);
		}
		/// <summary>
		/// MemberwiseClone shares Author and every reference field with the original. Only
		/// Categories and, optionally, Chapters get copies of their own.
		/// </summary>
		public FimFictionStory Clone(bool cloneChapters)
		{
			FimFictionStory clone = (FimFictionStory)MemberwiseClone();
			clone.Categories = CloneCategories();

			if (cloneChapters)
			{   // These objects can get quite deep in memory, so we can actually optimize by not cloning them in certain scenarios.
				clone.Chapters = CloneChapters();
			}
			else
			{
				// The clone and the original share the same chapter array, so changing a chapter
				// through either one changes both.
				clone.Chapters = Chapters;
			}

			return clone;
		}
		public Dictionary<string, bool> CloneCategories()
		{
			if (Categories == null)
			{
				return null;
			}

			Dictionary<string, bool> cats = new Dictionary<string, bool>();

			foreach (KeyValuePair<string, bool> pair in Categories)
			{
				// Keys and bool values are immutable, so this shallow copy is fully independent of
				// the original.
				cats.Add(pair.Key, pair.Value);
			}

			return cats;
		}
		public FimFictionStoryChapter[] CloneChapters()
		{
			if (Chapters == null)
			{
				return null;
			}

			FimFictionStoryChapter[] chapters = new FimFictionStoryChapter[Chapters.Length];

			for (int i = 0; i < Chapters.Length; i++)
			{
				// A null element in the array would throw NullReferenceException here.
				chapters[i] = Chapters[i].Clone();
			}
			
			return chapters;
		}
	}
}

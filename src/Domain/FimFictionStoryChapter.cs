using FimFictionConverter.Tools;
using System;
using System.Runtime.Serialization;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Collection type that matches FimFiction's JSON response formatting for a chapter of a story.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionStoryChapter
	{
		/// <summary>
		/// Cached time when the chapter was last modified.
		/// </summary>
		public DateTime m_dateModified = DateTime.MinValue;


		/// <summary>
		/// The chapter's ID on FimFiction.
		/// </summary>
		[DataMember(Name = "id")]
		public int Id { get; set; }
		
		/// <summary>
		/// The chapter's title.
		/// </summary>
		[DataMember(Name = "title")]
		public string Title { get; set; }

		/// <summary>
		/// Number of words, per FimFiction's calculation, that the chapter contains.
		/// </summary>
		[DataMember(Name = "words")]
		public int Words { get; set; }

		/// <summary>
		/// Number of words, per my calculation, that the chapter contains.
		/// </summary>
		public int CalculatedWords { get; set; }

		/// <summary>
		/// Number of views that the chapter has had.
		/// </summary>
		[DataMember(Name = "views")]
		public int Views { get; set; }

		/// <summary>
		/// The chapter's URL extension on FimFiction.<para/>
		/// (URL extension is the part of URL that comes after "https://www.fimfiction.net/story/")
		/// </summary>
		[DataMember(Name = "link")]
		public string Link { get; set; }
		
		/// <summary>
		/// Time when the chapter was last modified.
		/// </summary>
		[DataMember(Name = "date_modified")]
		public string DateModifiedString { get; set; }
		
		/// <summary>
		/// Time when the chapter was actually published.
		/// </summary>
		public DateTime DatePublished { get; set; }

		/// <summary>
		/// Time when the chapter was last modified.
		/// </summary>
		public DateTime DateModified
		{
			get
			{
				// Tally up the seconds since the DefaultDate that we stored and return the result.
				if (m_dateModified == DateTime.MinValue && DateModifiedString != null)
				{   // (IF we have a date to work with, and don't have an early userDate.)
					// Unlike the story's getter, a null string leaves the date at MinValue instead
					// of converting to the epoch. A non-numeric string still throws
					// FormatException.
					m_dateModified = new DateTime(1970, 1, 1).AddSeconds(Convert.ToInt64(DateModifiedString));
				}
				return m_dateModified;
			}
			set
			{
				m_dateModified = value;
			}
		}

		/// <summary>
		/// The chapter's actual contents.
		/// </summary>
		public string ChapterContents { get; set; }

		/// <summary>
		/// The contents of the author's notes, if any.
		/// </summary>
		public string AuthorsNotes { get; set; }

		/// <summary>
		/// Whether the author's notes are at the TOP of the page (true) or the BOTTOM of the page (false).
		/// </summary>
		public bool AuthorsNotesOnTop { get; set; }



		/// <summary>
		/// Constructor that also calls the deserializer to ensure defaults.<para/>
		/// StreamingContext = the state that is associated with a live or future streaming operation; <see href="https://msdn.microsoft.com/en-us/library/system.runtime.serialization.streamingcontext.aspx"/>
		/// </summary>
		public FimFictionStoryChapter()
		{
			// Without this call, new chapters would have null contents and notes, while
			// deserialized ones would get empty strings.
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
			CalculatedWords = -1;
			// Nothing here or in the chapter's Clone gives a date other than MinValue; MinValue
			// means no publish date is known.
			DatePublished = DateTime.MinValue;
			ChapterContents = string.Empty;
			AuthorsNotes = string.Empty;
			AuthorsNotesOnTop = false;
		}


		/// <summary>
		/// Converts this object to its string equivalent (displays the chapter's title).
		/// </summary>
		/// <returns>Chapter's title.</returns>
		public override string ToString()
		{
			return this.Title;
		}

		public FimFictionStoryChapter Clone()
		{
			return new FimFictionStoryChapter
			{
				Id = this.Id,
				Title = this.Title,
				Words = this.Words,
				CalculatedWords = this.CalculatedWords,
				Views = this.Views,
				Link = this.Link,
				DatePublished = this.DatePublished,
				DateModifiedString = this.DateModifiedString,
				DateModified = this.DateModified,
				ChapterContents = this.ChapterContents,
				AuthorsNotes = this.AuthorsNotes,
				AuthorsNotesOnTop = this.AuthorsNotesOnTop
			};
		}
	}
}

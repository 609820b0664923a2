using System.Collections.Generic;
using System.Runtime.Serialization;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Class that derives FimFictionStory and stores the story information, but is only usable for basic stories; certain things like subgenres are not supported.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionStoryHardcoded : FimFictionStory
	{
		/// <summary>
		/// Container class for all of the FimFiction fictions' checkbox values by the same name.
		/// </summary>
		[DataMember(Name = "categories")]
		public FimFictionCategories cats { get; set; }

		/// <summary>
		/// Converts the FimFictionCategories object into the Dictionary-type that is compatible with the interface.<para/>
		/// FimFiction inelligently returns this in an array where the index value is the name of the checkbox (starting with 0).
		/// For example,<br/>
		/// <![CDATA["categories":{ "0":true, "5":false, ...}]]>
		/// </summary>
		public override Dictionary<string, bool> Categories
		{   // Categories is an object instead of a Dictionary...
			get
			{
				// Once converted, the cached dictionary wins. Whenever cats is null, _categories
				// is returned even if it is null.
				if (cats == null || _categories != null)
				{
					return _categories;
				}

				// _categories is a Dictionary though, so we'll convert it when we request it...
				_categories = cats.GetCategories();
				// After this, later changes to cats are never seen again unless cats is assigned
				// after the first read.
				cats = null;    // And we can also free it up now (hopefully)
				return _categories;
			}
			set
			{

				// cats is cleared so the getter never converts the old cats object over the value
				// just set.
				cats = null;
				_categories = value;
			}
		}

		/// <summary>
		/// The category list as a Dictionary<string, bool>  (CategoryName, Checked)
		/// </summary>
		private Dictionary<string, bool> _categories;
	}
}

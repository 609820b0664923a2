using System.Collections.Generic;
using System.Runtime.Serialization;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Class that derives FimFictionStory and stores the story information, but is capable of parsing dynamic categories, such as subgenres.
	/// </summary>
	/// <remarks>Stores the data in a more billy-goat-esque way, but is still able to handle unknown information.</remarks>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionStoryDynamic : FimFictionStory
	{
		/// <summary>
		/// Tags converted into a KeyValuePair of the checkbox name with its checked value.<para/>
		/// FimFiction inelligently returns this in an array where the index value is the name of the checkbox (starting in 0).
		/// For example,<br/>
		/// <![CDATA["categories":{ "0":true, "5":false, ...}]]>
		/// </summary>
		[DataMember(Name = "categories")]
		public override Dictionary<string, bool> Categories { get; set; }
	}
}

using FimFictionConverter.Tools;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Collection type that matches FimFiction's JSON response formatting for a story retrieval request.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionResponse
	{
		/// <summary>
		/// Regex that matches the JSON variable names that have been fixed to contain spaces.
		/// </summary>
		private const string JSON_NAMES_WITH_SPACES = @"(""[a-zA-Z0-9]+ [a-zA-Z0-9 ]*[a-zA-Z0-9]"")(\s*:)";


		/// <summary>
		/// The fetched response's story.
		/// </summary>
		[DataMember(Name = "story")]
		public FimFictionStoryHardcoded Story { get; set; }

		/// <summary>
		/// Error that FimFiction returned.
		/// </summary>
		[DataMember(Name = "error")]
		public string Error { get; set; }



		/// <summary>
		/// Uses a JSON string to create a FimFictionResponse object that stores a story retrieved from the website.
		/// </summary>
		/// <param name="jsonString">JSON-formatted string.</param>
		/// <returns>New FimFictionResponse object based on the JSON-formatted string that was passed in.</returns>
		public static FimFictionResponse GetResponse(string jsonString)
		{
			// The null test is already covered by IsNullOrEmpty; both null and "" end here as
			// ArgumentNullException, not ArgumentException.
			if (jsonString == null || string.IsNullOrEmpty(jsonString))
			{
				throw new ArgumentNullException("jsonString", "Parmeter is empty");
			}

			// Fix our variable names that end with spaces. We do this by replacing all spaces in a variable name with underscores, or else the JSON parser will fail.
			// We use underscores because FimFiction does not allow tags with underscores, only dashes.
			jsonString = Regex.Replace(jsonString, JSON_NAMES_WITH_SPACES, ReplaceSpaces);

			// Names with spaces have already been rewritten with underscores, so the data
			// contract's "2nd_Person" and "Slice_of_Life" members can match the keys.
			FimFictionResponse ffResponse = JsonSurrogate.Deserialize<FimFictionResponse>(jsonString, new UTF8Encoding(false));

			// Since we are using a hardcoded story information container, and FimFiction stores category names with spaces in them...
			// (e.g. 2nd_Person, Slice_of_Life, Alternate_Universe, etc), we'll need to replace those underscores with spaces now that we have the information.
			if (ffResponse.Story != null && ffResponse.Story.Categories != null && ffResponse.Story.Categories.Count > 0)
			{
				// Rebuilt rather than edited in place, because a dictionary cannot be changed
				// while it is being enumerated. Two keys that differ only by underscore versus
				// space would make Add throw.
				Dictionary<string, bool> newCats = new Dictionary<string, bool>();
				foreach (KeyValuePair<string, bool> cat in ffResponse.Story.Categories)
				{   // Create a new collection...
					newCats.Add(cat.Key.Replace("_", " "), cat.Value);
				}
				// On FimFictionStoryHardcoded this setter also drops cats, so the converted
				// dictionary is the only copy kept.
				ffResponse.Story.Categories = newCats;  // ...and set that as the new categories.
			}

			return ffResponse;
		}

		/// <summary>
		/// Replaces all spaces in a MatchCollection with underscores.
		/// This function is used as a callback form of the Regex static class Repalace() function.
		/// </summary>
		/// <param name="match">Regex match that was captured from a string object.</param>
		/// <returns>New string containing the fixed value of the first Group followed by the second Group.</returns>
		private static string ReplaceSpaces(Match match)
		{
			// Only group 1, the quoted name, is altered; group 2 keeps the colon and any
			// whitespace before it. For example "Slice of Life" : becomes "Slice_of_Life" :.
			return match.Groups[1].Value.Replace(" ", "_") + match.Groups[2];
		}
	}
}

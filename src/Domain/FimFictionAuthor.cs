using FimFictionConverter.Tools;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Collection type that matches FimFiction's JSON response formatting for a story's author.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionAuthor
	{
		/// <summary>
		/// The author's user ID on FimFiction.
		/// </summary>
		[DataMember(Name = "id")]
		public int Id { get; set; }

		/// <summary>
		/// The author's display name on FimFiction.
		/// </summary>
		[DataMember(Name = "name")]
		public string Name { get; set; }


		/// <summary>
		/// Converts this object to its string equivalent (displays the author's name).
		/// </summary>
		/// <returns>Author's name.</returns>
		public override string ToString()
		{
			// Returns null when the author has no name.
			return Name;
		}
		public FimFictionAuthor Clone()
		{
			// Both fields are an int and an immutable string, so this copy shares nothing that can
			// be changed.
			return new FimFictionAuthor
			{
				Id = this.Id,
				Name = this.Name
			};
		}
	}
}

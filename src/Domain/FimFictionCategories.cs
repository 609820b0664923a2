using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;


namespace FimFictionConverter.Domain
{
	/// <summary>
	/// Collection type that matches FimFiction's JSON response formatting for a retreived story's categories.<para/>
	/// This is not an object type, but an array-list encapsulated in an object wrapper to make our lives easier.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class FimFictionCategories
	{
		/// <summary>
		/// Second Person category.
		/// </summary>
		[DataMember(Name = "2nd_Person")]
		public bool SecondPerson { get; set; }
		
		/// <summary>
		/// Adventure category.
		/// </summary>
		[DataMember(Name = "Adventure")]
		public bool Adventure { get; set; }
		
		/// <summary>
		/// Alternate_Universe category.
		/// </summary>
		[DataMember(Name = "Alternate_Universe")]
		public bool AlternateUniverse { get; set; }
		
		/// <summary>
		/// Anthro category.
		/// </summary>
		[DataMember(Name = "Anthro")]
		public bool Anthro { get; set; }
		
		/// <summary>
		/// Comedy category.
		/// </summary>
		[DataMember(Name = "Comedy")]
		public bool Comedy { get; set; }
		
		/// <summary>
		/// Crossover category.
		/// </summary>
		[DataMember(Name = "Crossover")]
		public bool Crossover { get; set; }
		
		/// <summary>
		/// Dark category.
		/// </summary>
		[DataMember(Name = "Dark")]
		public bool Dark { get; set; }
		
		/// <summary>
		/// Drama category.
		/// </summary>
		[DataMember(Name = "Drama")]
		public bool Drama { get; set; }
		
		/// <summary>
		/// Equestria_Girls category.
		/// </summary>
		[DataMember(Name = "Equestria_Girls")]
		public bool EquestriaGirls { get; set; }
		
		/// <summary>
		/// Horror category.
		/// </summary>
		[DataMember(Name = "Horror")]
		public bool Horror { get; set; }
		
		/// <summary>
		/// Human category.
		/// </summary>
		[DataMember(Name = "Human")]
		public bool Human { get; set; }
		
		/// <summary>
		/// Mystery category.
		/// </summary>
		[DataMember(Name = "Mystery")]
		public bool Mystery { get; set; }
		
		/// <summary>
		/// Random category.
		/// </summary>
		[DataMember(Name = "Random")]
		public bool Random { get; set; }
		
		/// <summary>
		/// Romance category.
		/// </summary>
		[DataMember(Name = "Romance")]
		public bool Romance { get; set; }
		
		/// <summary>
		/// Sad category.
		/// </summary>
		[DataMember(Name = "Sad")]
		public bool Sad { get; set; }
		
		/// <summary>
		/// Sci_Fi category.
		/// </summary>
		[DataMember(Name = "Sci-Fi")]
		public bool SciFi { get; set; }
		
		/// <summary>
		/// Slice of Life category.
		/// </summary>
		[DataMember(Name = "Slice_of_Life")]
		public bool SliceOfLife { get; set; }
		
		/// <summary>
		/// Thriller category.
		/// </summary>
		[DataMember(Name = "Thriller")]
		public bool Thriller { get; set; }
		
		/// <summary>
		/// Tragedy category.
		/// </summary>
		[DataMember(Name = "Tragedy")]
		public bool Tragedy { get; set; }


		/// <summary>
		/// Gets a Dictionary-type list of categories present in this object.<para/>
		/// This method uses reflection in order to ensure correct information; the object is meant to be easily extensible without updates to this function.
		/// </summary>
		/// <returns>A Dictionary-type list of categories (key) and whether they are selected (value).</returns>
		public Dictionary<string, bool> GetCategories()
		{
			// Keys are the DataMember names, such as "2nd_Person" and "Sci-Fi", not the property
			// names. FimFictionResponse later turns their underscores into spaces.
			Dictionary<string, bool> cats = new Dictionary<string, bool>();
			// Reflect upon our class to get us a list of not-completely-hardcoded category names.
			foreach (PropertyInfo property in this.GetType().GetProperties())
			{
				// Now get the attribute values and check to see if any of their values match known categories.
				// If they do, then set that entry in the dictionary to the property value!
				foreach (object attribute in property.GetCustomAttributes(true))
				{
					// Every property must carry a DataMember and be a bool; any other type makes
					// the cast throw InvalidCastException.
					if (attribute is DataMemberAttribute)
					{
						DataMemberAttribute dataMem = (DataMemberAttribute)attribute;
						// Duplicate DataMember names would make Add throw. GetProperties gives no
						// guaranteed order, which is why GetCategoriesList sorts.
						cats.Add(dataMem.Name, (bool)property.GetValue(this, null));
						// Now go to the next property! ...we've done all we need to do in this loop.
						break;
					}
				}
			}

			return cats;
		}
	}
}

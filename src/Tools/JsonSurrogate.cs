/*
 * Deserializes JSON into a caller-chosen type with DataContractJsonSerializer, using this class as
 * the surrogate so that Dictionary<String, String> and Dictionary<String, bool> members can be
 * read from JSON objects. GetDataContractType swaps those two dictionary types for ISerializable
 * surrogate classes. The serializer builds a surrogate from the SerializationInfo entries it
 * reads. GetDeserializedObject then unwraps the surrogate, so the target member receives the plain
 * inner Dictionary. The serialization, import and export hooks are not used here and throw
 * InvalidOperationException.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace FimFictionConverter.Tools
{
	public class JsonSurrogate : IDataContractSurrogate
	{
		#region Surrogate Dictionary

		[Serializable]
		public abstract class SurrogateDictionary<T> : ISerializable, JsonSurrogateObject
		{
			/// <summary>
			/// Holds the decoded pairs. DeserializedObject hands out this same instance, so it
			/// becomes the value stored in the target member.
			/// </summary>
			private Dictionary<String, T> dict;

			#region JsonSurrogateObject API
			public object DeserializedObject
			{
				get { return this.dict; }
			}
			#endregion JsonSurrogateObject API

			protected SurrogateDictionary()
			{
				this.dict = new Dictionary<string, T>();
			}

			/// <summary>
			/// Deserialization constructor: each entry the serializer collected becomes one
			/// key/value pair, with the value cast to T. For example, an entry named "a" with value
			/// "x" gives dict["a"] = "x". A value of another type throws InvalidCastException, and
			/// a repeated name makes Add throw.
			/// </summary>
			protected SurrogateDictionary(SerializationInfo info, StreamingContext context)
			{
				this.dict = new Dictionary<string, T>();
				var enumerator = info.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var e = enumerator.Current;
					this.dict.Add(e.Name, (T)e.Value);
				}
			}

			#region ISerializable API
			/// <summary>
			/// Reverse of the deserialization constructor: each key/value pair is written back as
			/// one named entry.
			/// </summary>
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				foreach (var key in this.dict.Keys)
					info.AddValue(key, this.dict[key]);
			}
			#endregion ISerializable API
		}

		/// <summary>
		/// Closed subclasses give the serializer concrete, constructible types for the abstract
		/// base. Each protected (info, context) constructor forwards to the base so the
		/// ISerializable path can build it.
		/// </summary>
		[Serializable]
		public class SSDictionary : SurrogateDictionary<String>
		{
			public SSDictionary()
			{
			}

			protected SSDictionary(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
			}
		}


		[Serializable]
		public class SBDictionary : SurrogateDictionary<bool>
		{
			public SBDictionary()
			{
			}

			protected SBDictionary(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
			}
		}

		public interface JsonSurrogateObject
		{
			object DeserializedObject { get; }
		}

		#endregion Surrogate Dictionary

		/// <summary>
		/// A null encoding falls back to UTF-8 without a byte-order mark. The json string is
		/// encoded to bytes and read from memory. The serializer gets no extra known types, the
		/// largest item limit, ignored extension data, this surrogate, and no object-reference
		/// preservation.
		/// </summary>
		public static T Deserialize<T>(string json, Encoding encoding)
		{
			if (encoding == null) encoding = new UTF8Encoding(false);

			var serializer = new DataContractJsonSerializer(
				typeof(T), new Type[0], Int32.MaxValue, true,
				new JsonSurrogate(), false);

			using (var stream = new MemoryStream(encoding.GetBytes(json)))
			{
				var value = (T)serializer.ReadObject(stream);
				return value;
			}
		}

		/// <summary>
		/// Lookup is by exact type, so only these two closed dictionary types are replaced. Any
		/// other type, such as Dictionary&lt;String, int&gt;, is left unchanged.
		/// </summary>
		private static Dictionary<Type, Type> KnownTypes = new Dictionary<Type, Type>()
		{
			{ typeof(Dictionary<String, String>), typeof(SSDictionary) },
			{ typeof(Dictionary<String, bool>), typeof(SBDictionary) },
		};

		#region IDataContractSurrogate API

		/// <summary>
		/// Example: a Dictionary&lt;String, bool&gt; member is read as an SBDictionary. Types not
		/// in KnownTypes keep their own contract.
		/// </summary>
		public Type GetDataContractType(Type type)
		{
			Type dataContractType;
			if (KnownTypes.TryGetValue(type, out dataContractType))
				return dataContractType;

			return type;
		}

		public object GetObjectToSerialize(object obj, Type targetType)
		{
			// never called
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Replaces a surrogate with its inner Dictionary; every other object passes through
		/// untouched.
		/// </summary>
		public object GetDeserializedObject(object obj, Type targetType)
		{
			var serializationSurrogateObject = obj as JsonSurrogateObject;
			if (serializationSurrogateObject != null)
				return serializationSurrogateObject.DeserializedObject;

			return obj;
		}

		public Type GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData)
		{
			return null;
		}

		public object GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType)
		{
			// not called for Json
			throw new InvalidOperationException();
		}

		public object GetCustomDataToExport(Type clrType, Type dataContractType)
		{
			// not called for Json
			throw new InvalidOperationException();
		}
		public void GetKnownCustomDataTypes(Collection<Type> customDataTypes)
		{
			// not called for Json
			throw new InvalidOperationException();
		}

		public CodeTypeDeclaration ProcessImportedType(CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit)
		{
			// never called
			throw new InvalidOperationException();
		}

		#endregion IDataContractSurrogate API
	}
}

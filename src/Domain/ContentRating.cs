using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace FimFictionConverter.Domain
{
    /// <summary>
    /// Rating of the content of the story.
    /// </summary>
    [DataContract]
    public enum ContentRating
    {
        /// <summary>
        /// Nothing objectionable.
        /// </summary>
        Everyone = 0,
        /// <summary>
        /// Anthropomorphic violence, mild swearing, alcohol, and/or implied adult themes.
        /// </summary>
        Teen = 1,
        /// <summary>
        /// Excessive swearing, sexual content, and/or graphic violence. Not suitable for minors.
        /// </summary>
        Mature = 2
    }
}

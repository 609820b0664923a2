namespace FimFictionConverter.Domain
{
    /// <summary>
    /// The status of the story.
    /// </summary>
    public enum FimFictionStoryStatus
    {
        /// <summary>(Not set)</summary>
        Not_Set = 0,
        /// <summary>(Unknown)</summary>
        Unknown = 1,
        /// <summary>(Complete)</summary>
        Complete = 2,
        /// <summary>(Incomplete)</summary>
        Incomplete = 3,
        /// <summary>(On Hiatus)</summary>
        On_Hiatus = 4,
        /// <summary>(Cancelled)</summary>
        Cancelled = 5
    }
}

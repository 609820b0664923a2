namespace Galvavel.Util.UI
{
    /// <summary>Tests whether the work tracked by a progress bar should be aborted.</summary>
    public delegate bool ProgressBarExitTester();

    /// <summary>
    /// Progress bar feedback interface. Also includes an error mode (which you'll need a native progress bar for).
    /// Also, is a GUI interface you should only use from the GUI thread.
    /// </summary>
    public interface ProgressBarFeedbackProvider
    {
        /// <summary>
        /// Starts tracking toward total; showNumericProgress decides whether counts are shown. Like
        /// every member here, call only from the GUI thread.
        /// </summary>
        string StartProgress(string feedbackString, long total, bool showNumericProgress);
        /// <summary>
        /// Same as the overload above, with extra text shown alongside from the start.
        /// </summary>
        string StartProgress(string feedbackString, long total, bool showNumericProgress, string extraInfo);
        /// <summary>
        /// Returns nothing, unlike SetExtraInfo, which returns a string.
        /// </summary>
        void SetNewInfo(string extraInfo);
        string SetExtraInfo(string extraInfo);
        string IncrementProgress();
        string IncrementProgress(string extraInfo);
        /// <summary>
        /// Advances by a given step instead of one, for work done in batches.
        /// </summary>
        string IncrementProgress(long increment);
        string IncrementProgress(long increment, string extraInfo);
        string FinishProgress();
        string FinishProgress(string extraInfo);
        /// <summary>
        /// Error display depends on a native progress bar; other bars may not show it.
        /// </summary>
        void SetErrorStatus();
        /// <summary>
        /// Resets the bar itself; ClearProgressLabel handles only the text.
        /// </summary>
        void ClearProgress();
        void ClearProgressLabel();
    }

    /// <summary>Translates to "TaskbarItemProgressState"</summary>
    public enum ProgressBarState
    {
        /// <summary>The progress indicator grows from left to right in proportion to the estimated amount of the operation that has been completed.</summary>
        Normal = 0x00000001,
        /// <summary>The progress indicator turns red to show that an error has occurred in one of the windows that is broadcasting progress. This is a determinate state. If the progress indicator is in the indeterminate state, it switches to a red determinate display of a generic percentage not indicative of actual progress.</summary>
        Error = 0x00000002,
        /// <summary>The progress indicator turns yellow to show that progress is currently stopped in one of the windows but can be resumed by the user. No error condition has occurred, and the system could theoretically continue working. This is a determinate state. If the progress indicator is in the indeterminate state, it switches to a yellow determinate display of a generic percentage not indicative of actual progress.</summary>
        Warning = 0x00000003
    }
}

using FimFictionConverter.Domain;

namespace FimFictionConverter.Persistence
{
    /// <summary>
    /// Delegate class for outputting feedback from the downloader to the main application window.
    /// </summary>
    public interface FimFicDownloaderFeedbackProvider
    {
        /// <summary>
        /// Informational text for the main window, kept apart from warnings so they can be shown
        /// differently.
        /// </summary>
        void ShowInfoMessage(string message);
        void ShowWarningMessage(string message);
        /// <summary>
        /// Receives the whole story object, so the main window can refresh every displayed detail
        /// in one call.
        /// </summary>
        void UpdateStoryInfo(FimFictionStory story);
    }
}

using System;
using System.Windows.Forms;

namespace Galvavel.Util.UI
{
    /// <summary>Class to simplify updating a progress bar.</summary>
    public class ProgressBarUpdater : ProgressBarFeedbackProvider
    {
        protected delegate void ProgressBarStateUpdate(ProgressBar prb, ProgressBarState state);
        protected delegate void ProgressBarUpdate(ProgressBar prb, long value, long max);
        protected delegate void ProgressLabelUpdate(Label lbl, string text);

        protected const string PROGRESS_COUNT = " ({0} / {1})";
        protected const string PROGRESS_ADDED = " - {0}";

        protected long m_ProgressTotal;
        protected long m_ProgressCurrent;
        protected string m_ProgressMessage;
        protected string m_ProgressAddedMessage;
        protected bool m_ShowNumericProgress;
        protected Label m_ProgressLabel;
        protected ProgressBar m_ProgressBar;
        protected ProgressBarExitTester m_IsExiting;

        /// <summary>Factory method that returns the right type of updater for the current Windows version.</summary>
        /// <param name="progressBar">The progress bar that will be used.</param>
        /// <param name="progressLabel">The optional label to show progress in.</param>
        /// <param name="abortStatusTester">The delegate that will test whether the process has been aborted.</param>
        public static ProgressBarUpdater GetProgressBarUpdater(ProgressBar progressBar, Label progressLabel, ProgressBarExitTester abortStatusTester)
        {
            // Requires version 6.1 or higher, so a version 7.0 or 10.0 also gets the Aero updater.
            if (Environment.OSVersion.Version >= new Version(6, 1))
                return new ProgressBarUpdaterAero(progressBar, progressLabel, abortStatusTester);
            else
                return new ProgressBarUpdater(progressBar, progressLabel, abortStatusTester);
        }

        /// <summary>
        /// Creates an object to update a progress bar.
        /// </summary>
        /// <param name="progressBar">The progress bar that will be used.</param>
        /// <param name="progressLabel">The optional label to show progress in.</param>
        /// <param name="abortStatusTester">The delegate that will test whether the process has been aborted.</param>
        public ProgressBarUpdater(ProgressBar progressBar, Label progressLabel, ProgressBarExitTester abortStatusTester)
        {
            // The label may be null, but the bar and the abort tester are used on every update
            // without further checks.
            if (progressBar == null)
                throw new ArgumentNullException("progressBar");
            if (abortStatusTester == null)
                throw new ArgumentNullException("abortStatusTester");
            m_ProgressLabel = progressLabel;
            m_ProgressBar = progressBar;
            m_IsExiting = abortStatusTester;
            // Starts empty rather than null, so the added-message comparison in
            // BuildProgressString works before any info is set.
            m_ProgressAddedMessage = string.Empty;
        }

        /// <summary>
        /// Starts a new progress update.
        /// </summary>
        /// <param name="feedbackString">The text displayed above the progress bar containing the current action.</param>
        /// <param name="total">Total amount of steps of the whole process.</param>
        /// <param name="showNumericProgress">Show amount of processed steps vs total steps.</param>
        /// <returns>The progress string.</returns>
        public virtual string StartProgress(string feedbackString, long total, bool showNumericProgress)
        {
            return StartProgress(feedbackString, total, showNumericProgress, string.Empty);
        }

        /// <summary>
        /// Starts a new progress update.
        /// </summary>
        /// <param name="feedbackString">The text displayed above the progress bar containing the current action.</param>
        /// <param name="total">Total amount of steps of the whole process.</param>
        /// <param name="showNumericProgress">Show amount of processed steps vs total steps.</param>
        /// <param name="extraInfo">Added info to show in the label during the operation.</param>
        /// <returns>The progress string.</returns>
        public virtual string StartProgress(string feedbackString, long total, bool showNumericProgress, string extraInfo)
        {
            m_ProgressTotal = total;
            m_ProgressCurrent = 0;
            m_ProgressMessage = feedbackString;
            m_ShowNumericProgress = showNumericProgress;
            // Null is turned into empty here, so StartProgress always clears any previous added
            // info instead of keeping it.
            if (extraInfo == null)
                extraInfo = string.Empty;
            return SetProgress(extraInfo);
        }

        /// <summary>
        /// Sets a new set of info to display, without updating the actual progress.
        /// </summary>
        /// <param name="extraInfo">The text to add behind the progress info.</param>
        public virtual void SetNewInfo(string extraInfo)
        {
            if (extraInfo == null)
                extraInfo = string.Empty;
            // Only stores the text; it appears on the next call that rebuilds the progress string.
            m_ProgressAddedMessage = extraInfo;
        }

        /// <summary>
        /// Updates the added info text in the progress label.
        /// </summary>
        /// <param name="extraInfo">The new new added info text.</param>
        /// <returns>The progress string.</returns>
        public virtual string SetExtraInfo(string extraInfo)
        {
            if (extraInfo == null)
                extraInfo = string.Empty;
            // Redraws only the label; the bar position is left unchanged.
            return SetLabelProgress(BuildProgressString(extraInfo));
        }

        /// <summary>
        /// Updates the current progress bar position by 1 position.
        /// </summary>
        /// <returns>The progress string.</returns>
        public virtual string IncrementProgress()
        {
            // Passing null keeps the previously stored added info in the label.
            return IncrementProgress(1, null);
        }

        /// <summary>
        /// Updates the current progress bar position by 1 position.
        /// </summary>
        /// <param name="extraInfo">The new new added info text.</param>
        /// <returns>The progress string.</returns>
        public virtual string IncrementProgress(string extraInfo)
        {
            return IncrementProgress(1, extraInfo);
        }

        /// <summary>
        /// Updates the current progress bar position.
        /// </summary>
        /// <param name="increment">Amount to increment current position by.</param>
        /// <returns>The progress string.</returns>
        public virtual string IncrementProgress(long increment)
        {
            return IncrementProgress(increment, null);
        }

        /// <summary>
        /// Updates the current progress bar position.
        /// </summary>
        /// <param name="increment">Amount to increment current position by.</param>
        /// <param name="extraInfo">The new new added info text.</param>
        /// <returns>The progress string.</returns>
        public virtual string IncrementProgress(long increment, string extraInfo)
        {
            m_ProgressCurrent += increment;
            // Clamps at the total, so extra increments never push the position past the end.
            if (m_ProgressTotal < m_ProgressCurrent)
                m_ProgressCurrent = m_ProgressTotal;
            return SetProgress(extraInfo);
        }

        /// <summary>
        /// Updates the progress bar to show progress has fully completed.
        /// This has a slight delay before it appears, to make sure the user can see it reach the end.
        /// </summary>
        /// <returns>The progress string.</returns>
        public virtual string FinishProgress()
        {
            return FinishProgress(null);
        }

        /// <summary>
        /// Turns the bar to the error state; the next bar update resets it to normal.
        /// </summary>
        public virtual void SetErrorStatus()
        {
            // Skipped while exiting, because Invoke on a form that is closing can fail or block.
            if (!m_IsExiting())
                m_ProgressBar.Invoke(new ProgressBarStateUpdate(UpdateProgressBarColor), m_ProgressBar, ProgressBarState.Error);
        }

        /// <summary>
        /// Updates the progress bar to show progress has fully completed.
        /// This has a slight delay before it appears, to make sure the user can see it reach the end.
        /// </summary>
        /// <param name="extraInfo">The new new added info text.</param>
        /// <returns>The progress string.</returns>
        public virtual string FinishProgress(string extraInfo)
        {
            m_ProgressCurrent = m_ProgressTotal;
            String progress = SetProgress(extraInfo);
            // Brief pause so the full bar is visible before the caller moves on or clears it.
            System.Threading.Thread.Sleep(20);
            return progress;
        }

        /// <summary>
        /// Clears and resets the progress bar, so a new process can start displaying anew.
        /// </summary>
        public virtual void ClearProgress()
        {
            // A total of 1 rather than 0 avoids a zero maximum; UpdateProgressBar also clamps it.
            m_ProgressTotal = 1;
            m_ProgressCurrent = 0;
            m_ProgressMessage = string.Empty;
            m_ShowNumericProgress = false;
            // Passes empty rather than null, so the stored added info is cleared too.
            this.SetProgress(string.Empty);
        }

        /// <summary>
        /// Clears and resets the label under the progress bar.
        /// </summary>
        public virtual void ClearProgressLabel()
        {
            SetLabelProgress(string.Empty);
        }

        protected virtual string SetProgress(string addedMessage)
        {
            return SetProgress(m_ProgressTotal, m_ProgressCurrent, BuildProgressString(addedMessage));
        }

        protected virtual string BuildProgressString(string addedMessage)
        {
            // Null means "keep the last added info"; any non-null value, including empty, replaces
            // it.
            if (addedMessage != null)
                m_ProgressAddedMessage = addedMessage;
            string progress = string.Empty;
            if (m_ShowNumericProgress)
            {
                // Shows the step being worked on, one past the completed count, capped at the
                // total. With 3 of 10 done this gives " (4 / 10)".
                progress += string.Format(PROGRESS_COUNT, Math.Min(m_ProgressTotal, m_ProgressCurrent + 1), m_ProgressTotal);
            }
            if (!string.Empty.Equals(m_ProgressAddedMessage))
            {
                progress += string.Format(PROGRESS_ADDED, m_ProgressAddedMessage);
            }
            return m_ProgressMessage + progress;
        }

        /// <summary>
        /// The label is updated even when the bar update is skipped; the label call does its own
        /// exit check.
        /// </summary>
        protected virtual string SetProgress(long total, long fraction, string currentAction)
        {
            SetLabelProgress(currentAction);
            if (!m_IsExiting())
                m_ProgressBar.Invoke(new ProgressBarUpdate(UpdateProgressBar), m_ProgressBar, fraction, total);
            return currentAction;
        }

        protected virtual string SetLabelProgress(string currentAction)
        {
            // A null action string leaves the label as it is.
            if (currentAction != null &&
                m_ProgressLabel != null &&
                !m_IsExiting())
            {
                m_ProgressLabel.Invoke(new ProgressLabelUpdate(UpdateProgressLabel), m_ProgressLabel, currentAction);
            }
            return currentAction;
        }

        protected virtual void UpdateProgressBar(ProgressBar prb, long value, long max)
        {
            // Any bar update clears a previous error state.
            UpdateProgressBarColor(prb, ProgressBarState.Normal);
            // There's gotta be another easy way to do this, but this works for now.
            if (max < 1)
                max = 1;
            if (value > max)
                value = max;
            // These defaults leave the bar empty when value is 0 or below.
            Int32 maxi = 1;
            Int32 vali = 0;
            if (value > 0)
            {
                // Large totals are divided by powers of 16 until they fit in 32768. For example,
                // 1,000,000 / 65,536 gives a scaled maximum of 15.
                if (max > 32768)
                {
                    long fact = 1;
                    while (max / fact > 32768)
                        fact *= 16;
                    maxi = (int)(max / fact);
                    vali = (int)(value / fact);
                }
                else
                {
                    // Small totals are multiplied by powers of 16 until they reach at least 2048,
                    // so one step still moves the bar visibly. A total of 10 becomes 2560.
                    long fact = 1;
                    while (max * fact < 2048)
                        fact *= 16;
                    maxi = (int)(max * fact);
                    vali = (int)(value * fact);
                }
            }
            // Scaling down can round a small value to 0. In that case the bar just shows empty
            // against the real maximum, capped at Int32.MaxValue.
            if (vali <= 0)
            {
                prb.Maximum = (int)Math.Min(Int32.MaxValue, max);
                prb.Value = 0;
                return;
            }
            // Sets a position first and then lowers the maximum so that value/maximum equals
            // vali/maxi. The first value uses maxi + 1, capped at the maximum, so the final
            // assignment of maxi is always a change, which makes the bar redraw without animating
            // from the old position. Example: maxi 2560 and vali 256 give a maximum of 25600 with
            // value 2560, which is 10%.
            prb.Maximum = maxi * maxi;
            prb.Value = Math.Min(prb.Maximum, maxi + 1);
            prb.Maximum = maxi * maxi / vali;
            prb.Value = maxi;
        }

        protected void UpdateProgressLabel(Label lbl, string text)
        {
            lbl.Text = text;
        }

        protected virtual void UpdateProgressBarColor(ProgressBar prb, ProgressBarState state)
        {
            // Failures to set the state are ignored, because the colour is cosmetic and must not
            // stop progress reporting.
            try
            {
                ModifyProgressBarColor.SetState(prb, state);
            }
            catch 
            { 
                return;
            }
        }
    }
}

/*
 * Extends ProgressBarUpdater so the Windows taskbar button mirrors the form's progress bar: each
 * override runs the base behaviour first and then sets the matching taskbar state through the
 * shared TaskbarManager instance.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Taskbar;

namespace Galvavel.Util.UI {
    public class ProgressBarUpdaterAero : ProgressBarUpdater {

        TaskbarManager m_Manager;

        public ProgressBarUpdaterAero(ProgressBar progressBar, Label progressLabel, ProgressBarExitTester abortStatusTester)
            : base(progressBar, progressLabel, abortStatusTester) {
            m_Manager = TaskbarManager.Instance;
        }

        public override void ClearProgress() {
            base.ClearProgress();
            try {
                // Exceptions of these two types from the taskbar calls are swallowed, so a failed
                // taskbar update never interrupts the form's own progress display.
                m_Manager.SetProgressState(TaskbarProgressBarState.NoProgress);
            } catch (InvalidOperationException) {
            } catch (System.Reflection.TargetInvocationException) {}
        }

        public override void SetErrorStatus() {
            base.SetErrorStatus();
            try {
                m_Manager.SetProgressState(TaskbarProgressBarState.Error);
            } catch (InvalidOperationException) {
            } catch (System.Reflection.TargetInvocationException) {}
        }

        protected override void UpdateProgressBar(ProgressBar prb, long value, long max) {
            base.UpdateProgressBar(prb, value, max);
            try {
                m_Manager.SetProgressState(TaskbarProgressBarState.Normal);
                // Passes the bar's Value and Maximum as they stand after the base update, so the
                // taskbar shows exactly what the form bar shows.
                m_Manager.SetProgressValue(prb.Value, prb.Maximum);
            } catch (InvalidOperationException) {
            } catch (System.Reflection.TargetInvocationException) {}
        }
    }
}

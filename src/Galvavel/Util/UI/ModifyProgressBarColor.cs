using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Galvavel.Util.UI
{
    /// <summary>
    /// Sets the state (and so the colour) of a native Windows progress bar.
    /// </summary>
    public static class ModifyProgressBarColor
    {
        /// <summary>PBM_SETSTATE: WM_USER + 16.</summary>
        private const int PBM_SETSTATE = 0x410;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr w, IntPtr l);

        /// <summary>
        /// Throws where there is no native progress bar (no user32); callers ignore that.
        /// </summary>
        public static void SetState(ProgressBar pBar, ProgressBarState state)
        {
            SendMessage(pBar.Handle, PBM_SETSTATE, (IntPtr)state, IntPtr.Zero);
        }
    }
}

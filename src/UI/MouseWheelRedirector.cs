using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace FimFictionConverter.UI
{
	/// <summary>
	/// Lets the mouse wheel scroll an attached control under the pointer, even while another
	/// control has focus. A message filter hands the wheel message to that control's own message
	/// handling, so no native window functions are needed.
	/// </summary>
	public class MouseWheelRedirector : IMessageFilter
	{
		private const int WM_MOUSEWHEEL = 0x020A;

		private static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
		private static readonly List<Control> attached = new List<Control>();
		private static MouseWheelRedirector instance;

		public static void Attach(Control control)
		{
			if (instance == null)
			{
				instance = new MouseWheelRedirector();
				Application.AddMessageFilter(instance);
			}
			attached.Add(control);
			control.Disposed += (sender, e) => attached.Remove(control);
		}

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg != WM_MOUSEWHEEL)
				return false;
			// Only a control in the window the wheel was sent to, never one of a window behind it.
			Control target = Control.FromHandle(m.HWnd);
			if (target == null)
				return false;
			Form form = target.FindForm();
			foreach (Control control in attached)
			{
				if (!control.IsHandleCreated || !control.Visible || control.Focused || control.Handle == m.HWnd || control.FindForm() != form)
					continue;
				if (!control.RectangleToScreen(control.ClientRectangle).Contains(Cursor.Position))
					continue;
				Message redirected = Message.Create(control.Handle, m.Msg, m.WParam, m.LParam);
				wndProc.Invoke(control, new object[] { redirected });
				return true;
			}
			return false;
		}
	}
}

/*
 * Test parallelization is off for the assembly, since every test drives WinForms forms on its own
 * thread. A 50 ms Forms timer ticks whenever messages are pumped, including inside modal dialogs.
 * On each tick, AnswerDialogs looks at each visible open form once: message boxes are recorded and
 * clicked, and other forms go to the first registered handler that matches them. PumpUntil spins
 * the message loop until its condition holds and fails after 20 seconds; Pump waits for a fixed
 * time the same way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// Drives forms on the test's thread: pumps messages, finds controls by name, and answers the
	/// dialogs the program opens (message boxes are recorded and answered with a chosen button).
	/// </summary>
	public sealed class Ui : IDisposable
	{
		public readonly List<string> Messages = new List<string>();
		public string MessageAnswer = "OK";
		/// <summary>
		/// Handlers are kept in registration order, and each is removed after its first use.
		/// </summary>
		private readonly List<KeyValuePair<Func<Form, bool>, Action<Form>>> m_Handlers = new List<KeyValuePair<Func<Form, bool>, Action<Form>>>();
		/// <summary>
		/// Forms already answered are remembered, so a dialog still open at the next tick is not
		/// handled again.
		/// </summary>
		private readonly HashSet<Form> m_Handled = new HashSet<Form>();
		private readonly Timer m_Timer = new Timer { Interval = 50 };

		public Ui()
		{
			m_Timer.Tick += AnswerDialogs;
			m_Timer.Start();
		}

		/// <summary>Runs the action once, on the next open dialog of type T.</summary>
		public void OnDialog<T>(Action<T> action) where T : Form
		{
			OnDialog(form => form is T, form => action((T)form));
		}

		public void OnDialog(Func<Form, bool> match, Action<Form> action)
		{
			m_Handlers.Add(new KeyValuePair<Func<Form, bool>, Action<Form>>(match, action));
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			// Single throws when no control or more than one control has the name.
			return (T)parent.Controls.Find(name, true).Single();
		}

		public static void Click(Control parent, string name)
		{
			Find<Button>(parent, name).PerformClick();
		}

		public static void PumpUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		public static void Pump(int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			PumpUntil(() => watch.ElapsedMilliseconds >= milliseconds);
		}

		private void AnswerDialogs(object sender, EventArgs e)
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (!form.Visible || m_Handled.Contains(form))
					continue;
				if (form.GetType().Name == "MessageBoxForm")
				{
					m_Handled.Add(form);
					// The message text is read by reflection from the form's private msgbox_text
					// field.
					Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
					Button[] buttons = form.Controls.OfType<Button>().ToArray();
					// Button texts are compared with the & accelerator marks removed, and the
					// first button is used when none matches MessageAnswer.
					Button answer = buttons.FirstOrDefault(b => b.Text.Replace("&", "") == MessageAnswer) ?? buttons[0];
					// BeginInvoke runs the click after this tick handler returns, outside the loop
					// over open forms.
					form.BeginInvoke(new Action(answer.PerformClick));
					continue;
				}
				int index = m_Handlers.FindIndex(h => h.Key(form));
				if (index < 0)
					continue;
				Action<Form> handler = m_Handlers[index].Value;
				m_Handlers.RemoveAt(index);
				m_Handled.Add(form);
				form.BeginInvoke(new Action(() =>
				{
					try
					{
						handler(form);
					}
					catch (Exception failure)
					{
						// A failing handler closes its dialog, so the test fails instead of waiting.
						Messages.Add(failure.ToString());
						form.Close();
					}
				}));
			}
		}

		public void Dispose()
		{
			m_Timer.Dispose();
		}
	}
}

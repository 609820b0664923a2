using System;
using System.Windows.Forms;
using FimFictionConverter.Tools;
using FimFictionConverter.UI;

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// The program's main window, started as the program starts it, against the site stand-in.
	/// </summary>
	public class MainWindow : IDisposable
	{
		public readonly TestSite Site = new TestSite();
		public readonly Ui Ui = new Ui();
		public readonly FrmFetchStory Form;

		public MainWindow() : this(String.Empty)
		{
		}

		/// <param name="options">Extra lines for the settings file's [Options] section.</param>
		public MainWindow(string options)
		{
			System.IO.File.AppendAllText(Site.WriteSettings(Toolset.GetSettingsPath()), "[Options]\n" + options);
			Form = new FrmFetchStory();
			Form.Show();
			Ui.PumpUntil(() => Button("btnLoadStory").Enabled);
		}

		public virtual void Dispose()
		{
			Form.Close();
			Form.Dispose();
			Ui.Dispose();
			Site.Dispose();
		}

		public Button Button(string name) { return Ui.Find<Button>(Form, name); }
		public string Text(string name) { return Ui.Find<Control>(Form, name).Text; }
		public ListBox Chapters { get { return Ui.Find<ListBox>(Form, "lstChapters"); } }

		public ToolStripItem MenuItem(string menu, string item)
		{
			return ((ToolStripMenuItem)Ui.Find<MenuStrip>(Form, "mnsTopMenu").Items[menu]).DropDownItems[item];
		}

		/// <summary>Loads through the box and button, and waits until the load has run.</summary>
		public void Load(string input)
		{
			Ui.Find<TextBox>(Form, "txtIdVal").Text = input;
			Ui.Click(Form, "btnLoadStory");
			WaitUntilIdle();
		}

		/// <summary>Waits for the work just started (if it starts) to end.</summary>
		public void WaitUntilIdle()
		{
			// The options menu item is the last control that busy work disables and enables again.
			ToolStripItem options = MenuItem("tsmiGeneralMenu", "tsmiOptions");
			System.Diagnostics.Stopwatch started = System.Diagnostics.Stopwatch.StartNew();
			Ui.PumpUntil(() => !options.Enabled || started.ElapsedMilliseconds > 500);
			Ui.PumpUntil(() => options.Enabled);
		}
	}
}

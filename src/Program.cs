using FimFictionConverter.Domain;
using FimFictionConverter.Tools;
using FimFictionConverter.UI;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;


namespace FimFictionConverter
{
	/// <summary>
	/// Contains the main bits to start the program.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Description of the VCR++ 2010 x86 runtime.
		/// </summary>
		private const string MSVCR10_DES = "Microsoft Visual C++ 2010 Redistributable Package";

		/// <summary>
		/// URL to the VCR++ 2010 x86 runtime download page.
		/// </summary>
		private const string MSVCR10_URL =
			"https://www.microsoft.com/en-us/download/details.aspx?id=5555";


		/// <summary>
		/// Main function that (re)starts the program.
		/// </summary>
		/// <param name="args"></param>
		[STAThread]
		public static int Main(string[] args)
		{
            // Check for dependencies before we start with anything...
			if (!CheckDependencies())
			{
				// Returns before any resolver or form is set up, so nothing else runs without the
				// runtime.
				return 1;
			}

			// When there is an assembly error, the app will try to resolve it (i.e. resolves requirement for our better-structured EXE + DLL resources).
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Blocks until the main form closes, after which Main returns 0.
			Application.Run(new FrmFetchStory());

			return 0;
		}


        /// <summary>
        /// Function that makes sure the user had the required dependencies (i.e. the Microsoft C++ 2010 x86 Redistributable).
        /// </summary>
        /// <returns>Whether or not the dependencies were met.</returns>
		private static bool CheckDependencies()
		{ 
			bool VC10Exists = false;
			//HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\10.0\VC\VCRedist\x86
			string subkeyPath = @"SOFTWARE\Microsoft\VisualStudio\10.0\VC\VCRedist\x86";
			// On 64-bit Windows a 32-bit process is redirected to the WOW6432Node view of this
			// key. A missing key means the runtime is not installed.
			Microsoft.Win32.RegistryKey subkey =
				Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkeyPath);

			if (subkey != null)
			{
				object isInstalled = subkey.GetValue("Installed");
				subkey.Close();
				// Only a DWORD of exactly 1 counts; a string "1" or a missing value fails the
				// check.
				VC10Exists = (isInstalled is int && (int)isInstalled == 1);
			}

			// Show our error diaog (this will not need to be localized as it is a certainty that
			//  our localization will fail if dependencies are not met).
			if (!VC10Exists)
			{
				DialogResult result =
					MessageBox.Show(
						"This tool requires the " +
						MSVCR10_DES +
						" to be installed. The package was not found on your system." +
						"\n\n" +
						"Would you like to open the website to download it from?",
						FimFictionConverterSettings.PROGRAM_TITLE_FULL,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button1
					);

				// Did the user want us to take them to the download page for the C++ runtime?
				if (result == DialogResult.Yes)
				{
					// Then open a web browser to that page...
					bool browserOpened;

					browserOpened = Toolset.OpenInDefaultBrowser(MSVCR10_URL);

					// ...and make a fuss if it's not successful.
					if (!browserOpened)
					{
						MessageBox.Show(
							"Error: Could not open default browser!" +
							"\n\n" +
							"The " + MSVCR10_DES + " can be found at" + "\n" + MSVCR10_URL,
							FimFictionConverterSettings.PROGRAM_TITLE_FULL,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error
						);
					}
				}

				// The check fails even when the browser opens. The user has to install the runtime
				// and start the tool again.
				return false;
			}

			return true;
		}
        
        /// <summary>
        /// Event handler that attempts to resolve issues with application assemblies.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">An System.ResolveEventArgs that contains the event data.</param>
        /// <returns>Reference to an assembly that subscribes to this event.</returns>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{   // Used with our resources embed code to allow us to include our dependency "assemblies" as resource files.

			// A full display name such as "Ionic.Zip, Version=..." is cut to its simple name. A
			// bare name just loses ".dll".
			string fileName =
				args.Name.Contains(',') ?
					args.Name.Substring(0, args.Name.IndexOf(',')) :
					args.Name.Replace(".dll", "");

			// Dots become underscores to match the resource naming, for example "Ionic.Zip" is
			// looked up as "Ionic_Zip".
			fileName = fileName.Replace(".", "_");

			// Satellite resource lookups end up here; returning null avoids looking them up and
			// recursing into the resource manager.
			if (fileName.EndsWith("_resources"))
			{
				return null;
			}

			ResourceManager rm = new ResourceManager(typeof(Program).Namespace + ".Properties.Resources", Assembly.GetExecutingAssembly());
			byte[] bytes = rm.GetObject(fileName) as byte[];

			if (bytes != null)
			{
				// The assembly is loaded from a byte array, so it has no location on disk. Each
				// call builds a new ResourceManager and loads the assembly again.
				return Assembly.Load(bytes);
			}

			return null;
		}
    }
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FimFictionConverter.Persistence;

namespace FimFictionConverter.Tests
{
	/// <summary>
	/// The site stand-in, serving the sample story and the test stories on a free loopback port,
	/// and a converter settings file pointing at it.
	/// </summary>
	public sealed class TestSite : IDisposable
	{
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "ffc_site_" + Guid.NewGuid().ToString("N"));
		public readonly int Port;
		public readonly string Host;
		private readonly FimFictionSite.Site m_Site;

		public TestSite()
		{
			string tests = AppDomain.CurrentDomain.BaseDirectory;
			CopyFolder(Path.Combine(tests, "sample"), Dir);
			CopyFolder(Path.Combine(tests, "data"), Dir);
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Host = "127.0.0.1:" + Port;
			m_Site = new FimFictionSite.Site(Dir);
			m_Site.Start(Port);
			new Thread(m_Site.Serve) { IsBackground = true }.Start();
		}

		/// <summary>Writes the [Processing_v2] settings that point the converter at this site.</summary>
		public string WriteSettings(string iniPath)
		{
			File.WriteAllText(iniPath, "[Processing_v2]\nUrlScheme=http\nUrlSubDomain=\nUrlDomain=" + Host + "\nMatureCookieDomain=127.0.0.1\n");
			return iniPath;
		}

		public FimFicDownloader Downloader(FimFicDownloaderFeedbackProvider feedback)
		{
			return new FimFicDownloader(WriteSettings(Path.Combine(Dir, "converter.ini")), feedback, null);
		}

		public void Dispose()
		{
			m_Site.Stop();
			if (Directory.Exists(Dir))
				Directory.Delete(Dir, true);
		}

		private static void CopyFolder(string from, string to)
		{
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, file.Substring(from.Length + 1));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target, true);
			}
		}
	}
}

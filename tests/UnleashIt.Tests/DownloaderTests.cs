using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using UnleashIt.Downloader;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>The update downloader's window, with the download host pointed at this machine when it is served.</summary>
	public class DownloaderTests : TempFolderTest
	{
		private const string Host = "downloads.example";

		private frmDownload m_download;

		public override void Dispose()
		{
			Gui.CloseAll();
			base.Dispose();
		}

		/// <summary>Opens the window, which starts the download; the update goes to the machine's temp folder.</summary>
		private void Start()
		{
			m_download = Gui.Show(() => new frmDownload());
		}

		/// <summary>A setup program that only leaves the marker file behind when it runs.</summary>
		private byte[] MarkerSetup(string marker)
		{
			string exe = Path.Combine(Root, "setup.exe");
			CompilerResults built = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
				"class Setup { static void Main() { System.IO.File.WriteAllText(@\"" + marker + "\", \"\"); } }");
			Assert.Empty(built.Errors);
			return File.ReadAllBytes(exe);
		}

		[Fact]
		public void AnUnreachableServerIsReportedAndTheWindowCloses()
		{
			Start();

			Assert.StartsWith("There was a problem retrieving the setup file.", Gui.Answer());
			Gui.WaitFor(() => !m_download.Visible, "the window to close");
		}

		[Fact]
		public void TheUpdateIsDownloadedUnzippedAndItsSetupStarted()
		{
			string served = Path.Combine(Root, "served");
			Directory.CreateDirectory(served);
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(served, "UnleashIt.zip"))))
			{
				zip.PutNextEntry(new ZipEntry("UnleashItSetup.exe"));
				byte[] setupBytes = MarkerSetup(Path.Combine(Root, "setup.started"));
				zip.Write(setupBytes, 0, setupBytes.Length);
			}
			string hosts = File.ReadAllText("/etc/hosts");
			File.AppendAllText("/etc/hosts", "\n127.0.0.1 " + Host + "\n");
			// the download thread must leave the window's controls to the UI thread
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				using (FtpServer server = new FtpServer(served, 21, "downloaduser", "<ftp-password>"))
				{
					Start();
					Gui.WaitFor(() => !m_download.Visible, "the download to end");
				}
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
				File.WriteAllText("/etc/hosts", hosts);
			}

			string setup = Path.Combine(Path.GetTempPath(), "UnleashItSetup.exe");
			try
			{
				Assert.True(File.Exists(setup));
				Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "UnleashIt.zip")));
				Assert.Equal("Launching setup file...", Gui.Ui(() => Gui.Field<Label>(m_download, "lblMessage").Text));
				Assert.Equal(100, Gui.Ui(() => Gui.Field<ProgressBar>(m_download, "pbStatus").Value));
				Gui.WaitFor(() => File.Exists(Path.Combine(Root, "setup.started")), "the setup to start");
			}
			finally
			{
				File.Delete(setup);
			}
		}
	}
}

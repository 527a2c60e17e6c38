/*
 * Tests the WebDeploy transfer classes, aliased from their own namespace. Each one is driven by
 * Traverse passes in a fixed order: ForSize gathers the matched files, then ForCopy writes them,
 * with a ForFolders pass first where the overload takes a Config. Extensions holds the masks. One
 * Traverse overload takes two flags; the other takes a progress bar, a panel and a Config. The
 * tests also cover deleting copied files, Reset, and a Config that reads its file from
 * config/WebDeploy under XDG_CONFIG_HOME.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using WebDeploy = pelbeDex.Apps.WebDeploy.Common;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>WebDeploy's transfer methods, as its unattended Traverse runs them.</summary>
	public class WebDeployTests : SiteTest
	{
		// a mask with an underscore is taken as it is written
		private static readonly string[] SiteMasks = { "*.aspx", "*.gif", "*_old.aspx" };
		/// <summary>
		/// No .cs mask, so the project's Default.aspx.cs is not sent.
		/// </summary>
		private static readonly string[] ProjectMasks = { "*.aspx", "*.css", "*.dll" };

		[Fact]
		public void SystemMethodsCopyAFolderAndDeleteWhatTheyCopied()
		{
			string site = MakeSite();
			Directory.CreateDirectory(Path.Combine(site, "empty"));
			string dest = Path.Combine(Root, "dest");
			WebDeploy.SystemMethods system = new WebDeploy.SystemMethods();
			system.Extensions = SiteMasks;
			system.Traverse(site, dest, WebDeploy.TraverseType.ForSize, false, false, WebDeploy.SourceType.Directory, "");
			// Only this pass sets the second flag, and the empty folder is created.
			system.Traverse(site, dest, WebDeploy.TraverseType.ForCopy, false, true, WebDeploy.SourceType.Directory, "");

			Assert.Equal("gif", File.ReadAllText(Path.Combine(dest, "images", "logo.gif")));
			Assert.False(File.Exists(Path.Combine(dest, "Default.aspx.cs")));
			Assert.True(Directory.Exists(Path.Combine(dest, "empty")));

			// Only files are removed; the test checks no folders.
			system.DeleteCopiedFiles();
			Assert.False(File.Exists(Path.Combine(dest, "Default.aspx")));
			Assert.False(File.Exists(Path.Combine(dest, "images", "logo.gif")));

			// Reset clears both the gathered list and the copied-file count.
			system.Reset();
			Assert.Equal(0, system.FilesToCopy.Count);
			Assert.Equal(0, system.FilesCopied);
		}

		[Fact]
		public void SystemMethodsCopyWithTheProfilesSettingsWhereNoProgressBarOrPanelIsGiven()
		{
			string site = MakeSite();
			Directory.CreateDirectory(Path.Combine(site, "empty"));
			string dest = Path.Combine(Root, "dest");
			WebDeploy.Config config = new WebDeploy.Config();
			// With this overload the profile's CopyEmpty takes the place of the empty-folder flag,
			// and the null bar and panel must not stop the copy.
			config.ActiveProfile.CopyEmpty = true;
			WebDeploy.SystemMethods system = new WebDeploy.SystemMethods();
			system.Extensions = SiteMasks;
			system.Traverse(site, dest, WebDeploy.TraverseType.ForFolders, null, null, config, WebDeploy.SourceType.Directory, "");
			system.Traverse(site, dest, WebDeploy.TraverseType.ForSize, null, null, config, WebDeploy.SourceType.Directory, "");
			system.Traverse(site, dest, WebDeploy.TraverseType.ForCopy, null, null, config, WebDeploy.SourceType.Directory, "");

			Assert.Empty(system.FailedFiles);
			Assert.Equal("gif", File.ReadAllText(Path.Combine(dest, "images", "logo.gif")));
			Assert.True(Directory.Exists(Path.Combine(dest, "empty")));
		}

		[Fact]
		public void ZipMethodsWriteTheMatchedFiles()
		{
			string site = MakeSite();
			string zip = Path.Combine(Root, "site.zip");
			WebDeploy.ZipMethods methods = new WebDeploy.ZipMethods();
			methods.Extensions = SiteMasks;
			methods.Traverse(site, zip, WebDeploy.TraverseType.ForSize, false, false, WebDeploy.SourceType.Directory, "");
			methods.Traverse(site, zip, WebDeploy.TraverseType.ForCopy, false, false, WebDeploy.SourceType.Directory, "");

			using (ZipFile file = new ZipFile(zip))
				Assert.Contains("images/logo.gif", file.Cast<ZipEntry>().Select(e => e.Name.TrimStart('/')));

		}

		[Fact]
		public void FtpMethodsSendAFolderToTheServerAndDeleteWhatTheySent()
		{
			string site = MakeSite();
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				// The remote www folder is made here, before anything is sent to it.
				Directory.CreateDirectory(Path.Combine(server.Folder, "www"));
				WebDeploy.FtpProfile profile = new WebDeploy.FtpProfile("127.0.0.1", FtpServer.User, FtpServer.Password, "www", server.Port);
				WebDeploy.FtpMethods ftp = new WebDeploy.FtpMethods();
				ftp.Extensions = SiteMasks;
				ftp.Traverse(site, "", WebDeploy.TraverseType.ForSize, false, false, profile, WebDeploy.SourceType.Directory, "");
				ftp.Traverse(site, "", WebDeploy.TraverseType.ForCopy, false, false, profile, WebDeploy.SourceType.Directory, "");

				Assert.Equal("gif", File.ReadAllText(Path.Combine(server.Folder, "www", "images", "logo.gif")));
				Assert.Equal("page", File.ReadAllText(Path.Combine(server.Folder, "www", "Default.aspx")));

				ftp.DeleteCopiedFiles(profile);
				Assert.False(File.Exists(Path.Combine(server.Folder, "www", "Default.aspx")));
			}
		}

		[Fact]
		public void FtpMethodsSendTheFilesOfAProjectsFolderIntoTheRemoteFolder()
		{
			string project = MakeProject();
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				WebDeploy.Config config = new WebDeploy.Config();
				// Both overloads send the project to separate remote folders, so each result is
				// checked on its own.
				foreach (string folder in new[] { "unattended", "attended" })
				{
					Directory.CreateDirectory(Path.Combine(server.Folder, folder));
					WebDeploy.FtpProfile profile = new WebDeploy.FtpProfile("127.0.0.1", FtpServer.User, FtpServer.Password, folder, server.Port);
					WebDeploy.FtpMethods ftp = new WebDeploy.FtpMethods();
					ftp.Extensions = ProjectMasks;
					if (folder == "unattended")
					{
						// The configuration is given as release, while the project names it
						// Release.
						ftp.Traverse(project, "", WebDeploy.TraverseType.ForSize, false, false, profile, WebDeploy.SourceType.VisualStudioProject, "release");
						ftp.Traverse(project, "", WebDeploy.TraverseType.ForCopy, false, false, profile, WebDeploy.SourceType.VisualStudioProject, "release");
					}
					else
					{
						ftp.Traverse(project, "", WebDeploy.TraverseType.ForSize, new ProgressBar(), new StatusBarPanel(), config, profile, WebDeploy.SourceType.VisualStudioProject, "release");
						ftp.Traverse(project, "", WebDeploy.TraverseType.ForCopy, new ProgressBar(), new StatusBarPanel(), config, profile, WebDeploy.SourceType.VisualStudioProject, "release");
					}

					Assert.Equal("page", File.ReadAllText(Path.Combine(server.Folder, folder, "Default.aspx")));
				}
			}
		}

		[Fact]
		public void ConfigReadsItsSettingsBeforeItSavesTheQuickDeployProfile()
		{
			// Written before the Config is constructed, so the constructor reads it.
			Write("config/WebDeploy/WebDeployConfig.xml", "<WebDeploy><StartMinimized>True</StartMinimized><SendUsageInfo>False</SendUsageInfo></WebDeploy>");

			WebDeploy.Config config = new WebDeploy.Config();

			Assert.Equal("Quick Deploy Profile", config.ActiveProfile.ProfileName);
			Assert.True(config.StartMinimized);
			// A second Config still reads False, so the first one's save of the quick deploy
			// profile kept the settings it had read.
			Assert.False(new WebDeploy.Config().SendUsageInformation);
		}
	}
}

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
		private static readonly string[] SiteMasks = { "*.aspx", "*.gif" };

		[Fact]
		public void SystemMethodsCopyAFolderAndDeleteWhatTheyCopied()
		{
			string site = MakeSite();
			string dest = Path.Combine(Root, "dest");
			WebDeploy.SystemMethods system = new WebDeploy.SystemMethods();
			system.Extensions = SiteMasks;
			system.Traverse(site, dest, WebDeploy.TraverseType.ForSize, false, false, WebDeploy.SourceType.Directory, "");
			system.Traverse(site, dest, WebDeploy.TraverseType.ForCopy, false, false, WebDeploy.SourceType.Directory, "");

			Assert.Equal("gif", File.ReadAllText(Path.Combine(dest, "images", "logo.gif")));
			Assert.False(File.Exists(Path.Combine(dest, "Default.aspx.cs")));

			system.DeleteCopiedFiles();
			Assert.False(File.Exists(Path.Combine(dest, "Default.aspx")));
			Assert.False(File.Exists(Path.Combine(dest, "images", "logo.gif")));

			system.Reset();
			Assert.Equal(0, system.FilesToCopy.Count);
			Assert.Equal(0, system.FilesCopied);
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
	}
}

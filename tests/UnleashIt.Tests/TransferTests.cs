/*
 * Tests FileSystemTransfer and FtpTransfer on the site and project that SiteTest builds. Each
 * transfer retrieves folders first and files second, using include masks and the _vti_* exclude,
 * and then Transfer copies the matched files. As the tests show, Transfer's first flag skips any
 * target that is not older than its source, and the second creates empty folders. Backup is called
 * before Transfer and Restore after it.
 */
using System;
using System.IO;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	public class TransferTests : SiteTest
	{
		private FileSystemTransfer Retrieved(string site, params string[] masks)
		{
			// The _vti_* exclude drops the site's _vti_cnf folder.
			FileSystemTransfer transfer = new FileSystemTransfer(Masks(masks), Masks("_vti_*"));
			transfer.RetrieveFolders(site);
			transfer.RetrieveFiles(site);
			return transfer;
		}

		[Fact]
		public void DirectoryToDirectoryCopiesMatchedFilesAndMakesEmptyFoldersOnlyWhenAsked()
		{
			string site = MakeSite();
			Directory.CreateDirectory(Path.Combine(site, "empty"));
			string dest = Path.Combine(Root, "dest");

			// *.aspx does not match Default.aspx.cs, which ends in .cs, and with the second flag
			// false the empty folder is not created.
			Retrieved(site, "*.aspx", "*.gif").Transfer(site, dest, false, false);
			Assert.Equal("gif", File.ReadAllText(Path.Combine(dest, "images", "logo.gif")));
			Assert.False(File.Exists(Path.Combine(dest, "Default.aspx.cs")));
			Assert.False(Directory.Exists(Path.Combine(dest, "_vti_cnf")));
			Assert.False(Directory.Exists(Path.Combine(dest, "empty")));

			// The same copy with the second flag true now creates the empty folder.
			Retrieved(site, "*.aspx").Transfer(site, dest, false, true);
			Assert.True(Directory.Exists(Path.Combine(dest, "empty")));
		}

		[Fact]
		public void OverwriteOlderOnlySkipsATargetThatIsNotOlder()
		{
			string site = MakeSite();
			string dest = Path.Combine(Root, "dest");
			Write("dest/Default.aspx", "newer");
			// The source is set an hour back and the target was just written, so the target is
			// newer.
			File.SetLastWriteTimeUtc(Path.Combine(site, "Default.aspx"), DateTime.UtcNow.AddHours(-1));

			FileSystemTransfer transfer = Retrieved(site, "*.aspx");
			// With overwrite-older on, the newer target is kept and nothing counts as copied.
			transfer.Transfer(site, dest, true, false);
			Assert.Equal("newer", File.ReadAllText(Path.Combine(dest, "Default.aspx")));
			Assert.Equal(0, transfer.CopiedFiles.Count);

			// With the flag off, the target is replaced whatever its age.
			Retrieved(site, "*.aspx").Transfer(site, dest, false, false);
			Assert.Equal("page", File.ReadAllText(Path.Combine(dest, "Default.aspx")));
		}

		[Fact]
		public void ProjectToDirectoryCopiesTheProjectFilesAndTheConfigOutput()
		{
			string project = MakeProject();
			string dest = Path.Combine(Root, "dest");
			// No exclude masks are given, and the Release output path bin\ puts Web.dll under
			// dest/bin.
			FileSystemTransfer transfer = new FileSystemTransfer(Masks("*.aspx", "*.css", "*.dll"), Masks());
			transfer.RetrieveFolders(project, "Release");
			transfer.RetrieveFiles(project, "Release");

			transfer.Transfer(project, "Release", dest, false, false);

			Assert.Equal("page", File.ReadAllText(Path.Combine(dest, "Default.aspx")));
			Assert.Equal("css", File.ReadAllText(Path.Combine(dest, "Styles", "site.css")));
			Assert.Equal("dll", File.ReadAllText(Path.Combine(dest, "bin", "Web.dll")));
		}

		[Fact]
		public void RestoreAfterADeployPutsBackupsBackAndRemovesAddedFiles()
		{
			string site = MakeSite();
			string dest = Path.Combine(Root, "dest");
			string backup = Path.Combine(Root, "backup");
			Write("dest/Default.aspx", "live");
			FileSystemTransfer transfer = Retrieved(site, "*.aspx", "*.gif");

			// The backup must be taken before Transfer, while dest still holds the live page.
			transfer.Backup(dest, backup);
			transfer.Transfer(site, dest, false, false);
			Assert.Equal("live", File.ReadAllText(Path.Combine(backup, "Default.aspx")));
			Assert.Equal("page", File.ReadAllText(Path.Combine(dest, "Default.aspx")));

			transfer.Restore(backup, dest);
			Assert.Equal("live", File.ReadAllText(Path.Combine(dest, "Default.aspx")));
			// logo.gif was not in dest before the deploy, so Restore removes it instead of
			// restoring it.
			Assert.False(File.Exists(Path.Combine(dest, "images", "logo.gif")));
			Assert.Equal(0, transfer.FailedFiles.Count);
		}

		[Fact]
		public void AFileThatCannotBeCopiedIsAFailureAndTheRestGoOn()
		{
			string site = MakeSite();
			string dest = Path.Combine(Root, "dest");
			FileSystemTransfer transfer = Retrieved(site, "*.aspx", "*.gif");
			// The file is deleted after retrieval, so the list still names it and the copy of that
			// file fails.
			File.Delete(Path.Combine(site, "Default.aspx"));

			transfer.Transfer(site, dest, false, false);

			Assert.Equal(1, transfer.FailedFiles.Count);
			Assert.Equal("Default.aspx", transfer.FailedFiles[0].FileName);
			Assert.NotEmpty(transfer.FailedFiles[0].Exception);
			Assert.True(File.Exists(Path.Combine(dest, "images", "logo.gif")));
		}

		[Fact]
		public void FtpBackupThenRestoreAfterADeploy()
		{
			string site = MakeSite();
			string backup = Path.Combine(Root, "backup");
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				Write("ftp/www/Default.aspx", "live");
				FtpTransfer transfer = new FtpTransfer(Masks("*.aspx", "*.gif"), Masks("_vti_*"), new FtpProfile("Local", "127.0.0.1", FtpServer.User, FtpServer.Password, "www", server.Port, true));
				transfer.RetrieveFolders(site);
				transfer.RetrieveFiles(site);

				transfer.Backup("", backup);
				transfer.Transfer(site, "", false, false);
				Assert.Equal("live", File.ReadAllText(Path.Combine(backup, "Default.aspx")));
				Assert.Equal("page", File.ReadAllText(Path.Combine(server.Folder, "www", "Default.aspx")));

				transfer.Restore(backup, "");
				Assert.Equal("live", File.ReadAllText(Path.Combine(server.Folder, "www", "Default.aspx")));
				Assert.False(File.Exists(Path.Combine(server.Folder, "www", "images", "logo.gif")));
			}
		}
	}
}

/*
 * Runs the UnleashIt.exe console with command-line switches and checks what lands in a destination
 * folder, the local FTP server's folder or a zip file, plus its error and help text. A run without
 * /u or /h is expected to start the GUI, which the last test detects by the profiles file it
 * writes and then kills.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	public class ConsoleTests : SiteTest
	{
		private static string Console(string arguments)
		{
			// Gives the console's output text, which the tests search for messages.
			return Programs.Run("UnleashIt.exe", arguments);
		}

		[Fact]
		public void DirectoryToDirectory()
		{
			string site = MakeSite();
			string output = Console("/u /s:\"" + site + "\" /d:\"" + Root + "/dest\" /masks:\"*.aspx;*.gif\" /folders:_vti_*");

			Assert.Contains("Finished Deploying Files", output);
			Assert.True(File.Exists(Path.Combine(Root, "dest", "images", "logo.gif")));
			// The folder switch excludes _vti_cnf, so its copy of Default.aspx must not be
			// deployed.
			Assert.False(File.Exists(Path.Combine(Root, "dest", "_vti_cnf", "Default.aspx")));
		}

		[Fact]
		public void ProjectOutputToDirectory()
		{
			string project = MakeProject();
			Console("/u /vs:\"" + project + "\" /vsc:Release /d:\"" + Root + "/dest\" /masks:*.aspx;*.dll");

			Assert.True(File.Exists(Path.Combine(Root, "dest", "Default.aspx")));
			Assert.True(File.Exists(Path.Combine(Root, "dest", "bin", "Web.dll")));
		}

		[Fact]
		public void DirectoryToAnFtpServer()
		{
			string site = MakeSite();
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				Console("/u /s:\"" + site + "\" /f /fs:127.0.0.1 /fp:" + server.Port + " /fd:/www /fu:" + FtpServer.User + " /fpwd:" + FtpServer.Password + " /fpasv /masks:*.aspx");

				Assert.Equal("page", File.ReadAllText(Path.Combine(server.Folder, "www", "Default.aspx")));
			}
		}

		[Fact]
		public void DirectoryToAZipFile()
		{
			string site = MakeSite();
			Console("/u /s:\"" + site + "\" /z:\"" + Root + "/site.zip\" /masks:*.gif");

			using (ZipFile zip = new ZipFile(Path.Combine(Root, "site.zip")))
				Assert.Equal(new[] { "images/logo.gif" }, zip.Cast<ZipEntry>().Select(e => e.Name).ToArray());
		}

		[Fact]
		public void ASavedProfileGivesMasksAndOptionsAndTheCommandLineOverridesThem()
		{
			string site = MakeSite();
			Directory.CreateDirectory(Path.Combine(site, "empty"));
			Write("dest/Default.aspx", "live");
			Config config = new Config();
			// The profile selects *.aspx but not *.gif and excludes the images folder, so the
			// first run copies pages and no images.
			Profile profile = new Profile("Site", false, false, false, false, false, "", false, false, false, false, false, "", "", "", "", "");
			profile.FileMasks.Add(new Mask("*.aspx", true));
			profile.FileMasks.Add(new Mask("*.gif", false));
			profile.FoldersToExcludeMasks.Add(new Mask("images", true));
			config.Profiles.Add(profile);
			config.Save();

			// The profile is named Site but asked for as site, so the lookup must ignore case; /b
			// keeps the old live page in the backup folder and /c brings the empty folder across.
			Console("/u /p:site /s:\"" + site + "\" /d:\"" + Root + "/dest\" /b:\"" + Root + "/backup\" /c");
			Assert.Equal("page", File.ReadAllText(Path.Combine(Root, "dest", "Default.aspx")));
			Assert.Equal("live", File.ReadAllText(Path.Combine(Root, "backup", "Default.aspx")));
			Assert.False(Directory.Exists(Path.Combine(Root, "dest", "images")));
			Assert.True(Directory.Exists(Path.Combine(Root, "dest", "empty")));

			// Masks and folders given on the command line replace the profile's: the gif is now
			// copied and images is no longer excluded.
			Console("/u /p:Site /s:\"" + site + "\" /d:\"" + Root + "/dest2\" /masks:*.gif /folders:_vti_*");
			Assert.True(File.Exists(Path.Combine(Root, "dest2", "images", "logo.gif")));
			Assert.False(File.Exists(Path.Combine(Root, "dest2", "Default.aspx")));
		}

		[Fact]
		public void OverwriteOlderOnlyComesFromSlashO()
		{
			string site = MakeSite();
			Write("dest/Default.aspx", "newer");
			// The source is made an hour older than the destination, so with /o the newer
			// destination file stays.
			File.SetLastWriteTimeUtc(Path.Combine(site, "Default.aspx"), DateTime.UtcNow.AddHours(-1));

			Console("/u /o /s:\"" + site + "\" /d:\"" + Root + "/dest\" /masks:*.aspx");

			Assert.Equal("newer", File.ReadAllText(Path.Combine(Root, "dest", "Default.aspx")));
		}

		[Fact]
		public void MissingOrWrongArgumentsGiveTheirErrorLines()
		{
			Assert.Contains("Error: No deployment type specified.", Console("/u /s:/tmp"));
			Assert.Contains("Error: No source specified.", Console("/u /d:/tmp/x"));
			Assert.Contains("Error: Could not find profile.", Console("/u /s:/tmp /d:/tmp/x /p:Nothing"));
			Assert.Contains("Error: One or more arguments is not correctly specified.", Console("/u /f /fp:abc"));
			Assert.Contains("Error: Incomplete information supplied for FTP Deployment.", Console("/u /s:/tmp /f /fs:127.0.0.1"));
		}

		[Fact]
		public void HelpIsPrintedForSlashHAndSlashQuestionMark()
		{
			Assert.Contains("/vsc:\"Config Name\"", Console("/h"));
			Assert.Contains("/fpasv", Console("/?"));
		}

		[Fact]
		public void WithoutUnattendedOrHelpItStartsTheGuiFromItsOwnFolder()
		{
			using (System.Diagnostics.Process console = Programs.Start("UnleashIt.exe", "/s:/tmp", false))
				Assert.True(console.WaitForExit(60000));
			try
			{
				// the GUI, started with this test's settings folder, makes its profiles there
				System.Threading.SpinWait.SpinUntil(() => File.Exists(Path.Combine(SettingsFolder, "UnleashItProfiles.xml")), 60000);
				Assert.True(File.Exists(Path.Combine(SettingsFolder, "UnleashItProfiles.xml")));
			}
			finally
			{
				foreach (string process in Directory.GetDirectories("/proc"))
				{
					try
					{
						// Matching this test's root in the environment picks only the GUI this
						// test started; processes that exit or cannot be read are skipped by the
						// empty catch.
						if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains("UnleashIt-GUI.exe") && File.ReadAllText(Path.Combine(process, "environ")).Contains(Root))
							System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}
}

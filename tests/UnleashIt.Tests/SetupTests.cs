/*
 * Runs UnleashIt.Setup.exe under Mono with the switches an installer passes, and checks what each
 * run leaves in the test's settings folder: the saved usage choice, the lines of usage.log, the
 * folder's removal, or the file that /detect writes.
 */
using System;
using System.IO;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>The setup helper, run as the installer runs it.</summary>
	public class SetupTests : TempFolderTest
	{
		private string UsageLog
		{
			get { return Path.Combine(SettingsFolder, "usage.log"); }
		}

		[Fact]
		public void InstallSavesTheUsageChoiceAndRecordsTheInstallOnlyWithCollect()
		{
			Programs.Run("UnleashIt.Setup.exe", "/install");
			Assert.False(new Config().SendUsageInformation);
			// Without /collect, the choice is saved as false and no usage line is written.
			Assert.False(File.Exists(UsageLog));

			Programs.Run("UnleashIt.Setup.exe", "/install /collect");
			Assert.True(new Config().SendUsageInformation);
			Assert.StartsWith("CollectInstall(", File.ReadAllText(UsageLog));
		}

		[Fact]
		public void UninstallAndNotifyAreRecorded()
		{
			Programs.Run("UnleashIt.Setup.exe", "/install /collect");
			Programs.Run("UnleashIt.Setup.exe", "/uninstall");
			Programs.Run("UnleashIt.Setup.exe", "/notify 7 Title Info http://vendor.example/7");

			string[] lines = File.ReadAllLines(UsageLog);
			// lines[0] is the install from the first run, so the uninstall is logged even though
			// /uninstall has no /collect.
			Assert.StartsWith("CollectUninstall(", lines[1]);
			Assert.Equal("InsertNotificationDownload(7, Title, Info, http://vendor.example/7, True)", lines[2]);
		}

		[Fact]
		public void RemoveDeletesTheSettingsFolder()
		{
			new Config();
			Assert.True(Directory.Exists(SettingsFolder));

			Programs.Run("UnleashIt.Setup.exe", "/remove");

			Assert.False(Directory.Exists(SettingsFolder));
		}

		[Fact]
		public void DetectWritesTwoWhenTheGuiIsNotRunning()
		{
			string file = Path.Combine(Root, "detect.ini");

			Programs.Run("UnleashIt.Setup.exe", "/detect \"" + file + "\"");

			Assert.Equal(new[] { "[Running]", "Message=2" }, File.ReadAllLines(file));
		}
	}
}

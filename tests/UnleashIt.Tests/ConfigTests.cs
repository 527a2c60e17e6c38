/*
 * Checks Config against its files in the test's settings folder: what a first start creates, that
 * settings already on disk survive the first save, and that a full round trip through Save, a new
 * Config, export and Load keeps every kind of data. Each new Config reads the files again, so it
 * serves as the check of what was saved.
 */
using System;
using System.IO;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	public class ConfigTests : TempFolderTest
	{
		[Fact]
		public void FirstStartCreatesQuickDeployProfileAndWritesBothFiles()
		{
			Config config = new Config();

			Assert.Equal(1, config.Profiles.Count);
			Profile quick = config.ActiveProfile;
			Assert.Equal("Quick Deploy Profile", quick.ProfileName);
			Assert.True(quick.IsDefaultProfile);
			// The default profile has eleven file masks, with *.aspx second, and excludes _vti_*
			// folders first.
			Assert.Equal(11, quick.FileMasks.Count);
			Assert.Equal("*.aspx", quick.FileMasks[1].ItemMask);
			Assert.Equal("_vti_*", quick.FoldersToExcludeMasks[0].ItemMask);
			Assert.True(File.Exists(Path.Combine(SettingsFolder, "UnleashItProfiles.xml")));
			Assert.True(File.Exists(Path.Combine(SettingsFolder, "UnleashItConfig.xml")));
		}

		[Fact]
		public void SettingsSavedBeforeAreReadBeforeTheQuickDeployProfileIsMadeAndSaved()
		{
			// Written before any Config exists, so the constructor must read it rather than
			// replace it when it creates and saves the default profile.
			Write("config/UnleashIt/UnleashItConfig.xml", "<UnleashIt><MinimizeToNotification>True</MinimizeToNotification><EnablePlugins>False</EnablePlugins></UnleashIt>");

			Config config = new Config();

			Assert.Equal("Quick Deploy Profile", config.ActiveProfile.ProfileName);
			Assert.True(config.MinimizeToNotification);
			Assert.False(config.EnablePlugins);
			// A second Config shows that the value on disk is still False after that first save.
			Assert.False(new Config().EnablePlugins);
		}

		[Fact]
		public void SaveThenLoadKeepsProfilesMasksFtpPluginsMultipleProfilesAndOptions()
		{
			Config config = new Config();
			Profile profile = new Profile("Site", false, true, true, false, true, "/backup", true, false, true, true, true, "/log.txt", "pre", "a", "post", "b");
			profile.FileMasks.Add(new Mask("*.aspx", true));
			profile.FileMasks.Add(new Mask("*.cs", false));
			profile.FoldersToExcludeMasks.Add(new Mask("obj", true));
			profile.FtpProfiles.Add(new FtpProfile("Live", "ftp.example.org", "user", "secret", "/www", 2121, true));
			profile.ActivePlugins.Add(new Guid("D483B5F6-707B-46d8-9871-86F358F4C909"));
			profile.LastUsedSource = SourceType.VisualStudioProject;
			profile.LastUsedDestination = DestinationType.ZipFile;
			profile.LastUsedZipFileName = "/out.zip";
			config.Profiles.Add(profile);
			MultipleProfile both = new MultipleProfile("Both");
			both.SelectedProfiles.Add(profile);
			both.SelectedProfiles.Add(config.Profiles[0]);
			config.MultipleProfiles.Add(both);
			config.EnablePlugins = false;
			config.BuildActions = new string[] { "Content", "Compile" };
			config.Save();

			string profilesXml = File.ReadAllText(config.ProfileLocation);
			// Neither the FTP password nor the host name appears as plain text in the profiles
			// file.
			Assert.DoesNotContain("secret", profilesXml);
			Assert.DoesNotContain("ftp.example.org", profilesXml);

			Config reloaded = new Config();
			// IndexOf on the profile collection takes a profile name and gives -1 when none
			// matches.
			Profile site = reloaded.Profiles[reloaded.Profiles.IndexOf("Site")];
			Assert.Equal("/log.txt", site.LogFile);
			Assert.True(site.CopyEmpty);
			Assert.Equal(SourceType.VisualStudioProject, site.LastUsedSource);
			Assert.Equal(DestinationType.ZipFile, site.LastUsedDestination);
			Assert.Equal("/out.zip", site.LastUsedZipFileName);
			Assert.Equal(2, site.FileMasks.Count);
			Assert.False(site.FileMasks[1].IsSelected);
			Assert.Equal("obj", site.FoldersToExcludeMasks[0].ItemMask);
			Assert.Equal("Live", site.FtpProfiles[0].Name);
			Assert.Equal(2121, site.FtpProfiles[0].Port);
			// The test expects reading a reloaded FTP password to throw a SecurityException.
			Assert.Throws<System.Security.SecurityException>(() => site.FtpProfiles[0].Password);
			Assert.Equal(new Guid("D483B5F6-707B-46d8-9871-86F358F4C909"), site.ActivePlugins[0]);
			Assert.Equal("Both", reloaded.MultipleProfiles[0].ToString());
			Assert.Equal(2, reloaded.MultipleProfiles[0].SelectedProfiles.Count);
			Assert.False(reloaded.EnablePlugins);
			Assert.Equal(new string[] { "Content", "Compile" }, reloaded.BuildActions);

			string exported = Path.Combine(Root, "export.uiprofiles");
			string exportedConfig = Path.Combine(Root, "export.xml");
			// Exports profiles and settings to two chosen files; removing Site and saving then
			// proves that Load of those files brings it back and saves it, since a fresh Config
			// sees it.
			reloaded.Save(exported, exportedConfig);
			reloaded.Profiles.RemoveAt(reloaded.Profiles.IndexOf("Site"));
			reloaded.Save();
			Assert.Equal(-1, new Config().Profiles.IndexOf("Site"));

			reloaded.Load(exported, exportedConfig);
			Assert.True(new Config().Profiles.IndexOf("Site") >= 0);
		}
	}
}

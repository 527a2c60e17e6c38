/*
 * Drives the converter window that reads options saved by WebDeploy and either imports them into
 * the current Unleash It settings or writes them to a profile file for a later Load. Each test
 * saves WebDeploy options through its own Config class, opens the window on the UI thread, and
 * answers its message boxes through Gui.Answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UnleashIt.Common;
using WebDeploy = pelbeDex.Apps.WebDeploy.Common;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>The WebDeploy-to-Unleash It converter's window.</summary>
	public class ConverterTests : TempFolderTest
	{
		private UnleashIt.Conversion.frmMain m_converter;

		public override void Dispose()
		{
			if (m_converter != null)
				Gui.Ui(() => m_converter.Dispose());
			Gui.CloseAll();
			base.Dispose();
		}

		/// <summary>Saves WebDeploy options with one profile, its extensions and an FTP profile.</summary>
		private static string SaveWebDeployOptions()
		{
			WebDeploy.Config webDeploy = new WebDeploy.Config();
			WebDeploy.Profile site = new WebDeploy.Profile("Site", true, false, false, false, false, "", true, false, false, false, false, "", "", "");
			site.Extensions.Add(new WebDeploy.Extension("*.aspx"));
			site.Extensions.Add(new WebDeploy.Extension("*.cs"));
			// Only *.aspx is selected, which the import must carry over as the one selected mask.
			site.SelectedExtensions.Add(new WebDeploy.Extension("*.aspx"));
			site.FtpProfiles.Add(new WebDeploy.FtpProfile("ftp.example.org", "deploy", "secret", "www", 21));
			webDeploy.Profiles.Add(site);
			webDeploy.Save();
			return webDeploy.ProfileLocation;
		}

		private void Start()
		{
			m_converter = Gui.Show(() => new UnleashIt.Conversion.frmMain());
		}

		private void Set(string field, string text)
		{
			Gui.Type(m_converter, field, text);
		}

		[Fact]
		public void TheFoundOptionsAreImportedAtOnceAfterYes()
		{
			string options = SaveWebDeployOptions();
			Assert.DoesNotContain("secret", File.ReadAllText(options));
			Start();
			// The window finds the saved options file by itself and shows its path.
			Assert.Equal(options, Gui.Ui(() => Gui.Field<TextBox>(m_converter, "tbWebDeployLocation").Text));

			Gui.Ui(() => Gui.Field<RadioButton>(m_converter, "rbImportImmediately").Checked = true);
			Gui.Click(m_converter, "btnExport");
			// The import asks for confirmation first; answering Yes lets it go ahead.
			Assert.StartsWith("By immediately loading the profile configuration", Gui.Answer(DialogResult.Yes));
			Assert.Equal("Successfully imported WebDeploy configuration.", Gui.Answer());

			Profile site = new Config().Profiles.Cast<Profile>().Single(p => p.ProfileName == "Site");
			Assert.True(site.FileMasks.Cast<Mask>().Single(m => m.ItemMask == "*.aspx").IsSelected);
			Assert.False(site.FileMasks.Cast<Mask>().Single(m => m.ItemMask == "*.cs").IsSelected);
			// The imported profile gets _vti_* as its first excluded folder, though the WebDeploy
			// profile set none.
			Assert.Equal("_vti_*", site.FoldersToExcludeMasks[0].ItemMask);
			Assert.Equal(1, site.FtpProfiles.Count);
		}

		[Fact]
		public void TheOptionsAreSavedToAFileThatLoadProfilesReads()
		{
			SaveWebDeployOptions();
			string target = Path.Combine(Root, "webdeploy.uiprofiles");
			Start();
			Gui.Ui(() => Gui.Field<RadioButton>(m_converter, "rbSaveToLocation").Checked = true);
			Gui.Click(m_converter, "btnExport");
			// An empty target path is refused.
			Assert.Equal("Please select a valid Unleash It Profile File Location.", Gui.Answer());

			Set("tbUnleashItLocation", target);
			Gui.Click(m_converter, "btnExport");
			Assert.StartsWith("Successfully saved WebDeploy configuration.", Gui.Answer());

			Config config = new Config();
			// Saving to a file leaves the current settings without Site until that file is loaded.
			Assert.Equal(-1, config.Profiles.IndexOf("Site"));
			config.Load(target, config.ConfigLocation);
			Assert.True(new Config().Profiles.IndexOf("Site") >= 0);
		}

		[Fact]
		public void AMissingOrInvalidOptionsFileIsReported()
		{
			Start();
			Set("tbWebDeployLocation", "");
			Gui.Click(m_converter, "btnExport");
			Assert.Equal("Please select your WebDeploy Profile Configuration File.", Gui.Answer());

			Set("tbWebDeployLocation", Path.Combine(Root, "missing.xml"));
			Gui.Click(m_converter, "btnExport");
			// An empty path and a path to a missing file give different messages.
			Assert.Equal("Please select a valid WebDeploy Profile Configuration File.", Gui.Answer());
		}
	}
}

/*
 * Finds the deployment plug-ins copied from bin/Plugins by their display names, opens each one's
 * configuration dialog on the UI thread through the Gui helpers, fills it in and saves it, then
 * calls StartDeployment and checks the files it produced. The first three tests configure a
 * profile named Site and then show that a new profile named Other is refused, so saved settings
 * are tied to the profile name, not to the Profile object. The last test starts the whole program
 * instead and turns a plug-in on from the profile dialog. The constructor fills the Plugins folder
 * and Dispose deletes it, so every test loads fresh copies.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UnleashIt.Common;
using UnleashIt.Extensibility;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>
	/// The plug-ins of bin/Plugins, as PluginServices finds them in the Plugins folder beside the program.
	/// </summary>
	public class PluginTests : GuiTest
	{
		private static readonly string PluginFolder = Path.Combine(Application.StartupPath, "Plugins");

		public PluginTests()
		{
			// the program has made the settings folder, where the plug-ins keep theirs, before any plug-in runs
			new Config();
			Directory.CreateDirectory(PluginFolder);
			// Overwrite is true, so a copy left in the folder by a run that never reached Dispose
			// does not make File.Copy throw.
			foreach (string dll in Directory.GetFiles(Path.Combine(Programs.Bin, "Plugins"), "*.dll"))
				File.Copy(dll, Path.Combine(PluginFolder, Path.GetFileName(dll)), true);
		}

		public override void Dispose()
		{
			base.Dispose();
			// This runs after the base cleanup, so the next test's constructor starts with no
			// Plugins folder.
			Directory.Delete(PluginFolder, true);
		}

		private static IDeployment Plugin(string name)
		{
			// Single throws when no plug-in, or more than one, has this name, so a renamed or
			// duplicated plug-in fails the test here.
			return PluginServices.FindDeploymentPlugins().Select(p => p.Plugin).Single(p => p.Name == name);
		}

		private Profile SiteProfile(string name)
		{
			Profile profile = new Profile(name, false, false, false, false, false, "", true, false, false, false, false, "", "", "", "", "");
			// The retrieval plug-ins put their files here, and the tests read them back from
			// Root/source.
			profile.LastUsedSourceDirectory = Path.Combine(Root, "source");
			return profile;
		}

		/// <summary>Opens the plug-in's configuration dialog on the UI thread and returns it once shown.</summary>
		private static T Configure<T>(IDeployment plugin, Profile profile) where T : Form
		{
			// Posting the call leaves the test thread free to wait for the dialog and then drive
			// it.
			Gui.Post(() => plugin.ShowConfiguration(null, profile));
			return Gui.WaitForForm<T>();
		}

		[Fact]
		public void NAntRunsTheSavedBuildFileAndRefusesAnUnconfiguredProfile()
		{
			IDeployment nant = Plugin("NAnt Build");
			string ran = Path.Combine(Root, "nant.txt");
			// The script writes the arguments it gets to nant.txt, so the test can read the
			// command line the plug-in built.
			string fakeNAnt = Script("nant", "echo \"$@\" > \"" + ran + "\"");
			string buildFile = Write("site.build", "<project />");
			Form dialog = Configure<Form>(nant, SiteProfile("Site"));
			Gui.Type(dialog, "tbNAntExe", fakeNAnt);
			Gui.Type(dialog, "tbBuildFile", buildFile);
			Gui.Click(dialog, "btnOK");
			// OK is handled on the UI thread, so the test waits for the settings file before it
			// starts a deployment that reads it.
			Gui.WaitFor(() => File.Exists(Path.Combine(SettingsFolder, "NAntBuild-Plugin.xml")), "the saved settings");

			// The plug-in returns false after it runs the script, and the recorded arguments must
			// hold /f: followed by the saved build file's path.
			Assert.False(nant.StartDeployment(SiteProfile("Site")));
			Assert.Contains("/f:" + buildFile, File.ReadAllText(ran));

			// the same plug-in keeps nothing of the profile before
			Exception refused = Assert.Throws<Exception>(() => nant.StartDeployment(SiteProfile("Other")));
			Assert.Equal("The NAnt Plugin is not properly configured for this profile.", refused.Message);
		}

		[Fact]
		public void VssSavesItsSettingsEncryptedAndGetsTheProjectIntoTheSourceFolder()
		{
			IDeployment vss = Plugin("Visual Source Safe File Retrieval");
			string ini = Write("vss/srcsafe.ini", "Data_Path = data\nUser = builder secret\n");
			Write("vss/Web/Default.aspx", "from vss");
			Write("vss/Web/images/logo.gif", "gif");
			Form dialog = Configure<Form>(vss, SiteProfile("Site"));
			Gui.Click(dialog, "btnOK");
			// OK on an empty dialog is refused with this message before any field is filled in.
			Assert.Equal("Please enter a username.", Gui.Answer());
			Gui.Type(dialog, "tbUsername", "builder");
			Gui.Type(dialog, "tbPassword", "secret");
			Gui.Type(dialog, "tbServer", ini);
			Gui.Type(dialog, "tbFolderPath", "$/Web");
			Gui.Click(dialog, "btnOK");
			Gui.WaitFor(() => File.Exists(Path.Combine(SettingsFolder, "VSS-Plugin.xml")), "the saved settings");
			// The user name typed above must not appear in plain text in the saved settings.
			Assert.DoesNotContain("builder", File.ReadAllText(Path.Combine(SettingsFolder, "VSS-Plugin.xml")));

			vss.StartDeployment(SiteProfile("Site"));

			Assert.Equal("from vss", File.ReadAllText(Path.Combine(Root, "source", "Default.aspx")));
			Assert.True(File.Exists(Path.Combine(Root, "source", "images", "logo.gif")));
			Assert.Equal("Missing Information", Assert.Throws<Exception>(() => vss.StartDeployment(SiteProfile("Other"))).Message);
		}

		[Fact]
		public void VaultListsTheServersRepositoriesAndGetsTheFolderIntoTheSourceFolder()
		{
			string server = Path.Combine(Root, "vault");
			Write("vault/users.txt", "builder secret\n");
			Write("vault/Main/Web/Default.aspx", "from vault");
			Directory.CreateDirectory(Path.Combine(server, "Archive"));
			Environment.SetEnvironmentVariable("UNLEASHIT_VAULT_SERVER", server);
			// the Vault plug-in keeps its settings for all users of the machine
			string settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "UnleashIt", "Vault-Plugin.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(settings));
			// A file left by an earlier run would end the wait below at once, before this run's
			// settings are saved.
			File.Delete(settings);
			try
			{
				IDeployment vault = Plugin("Vault 2.0.x File Retrieval");
				Form dialog = Configure<Form>(vault, SiteProfile("Site"));
				Gui.Type(dialog, "tbUsername", "builder");
				Gui.Type(dialog, "tbPassword", "secret");
				Gui.Type(dialog, "tbServer", "vault.example");
				Gui.Click(dialog, "btnGetRepList");
				Form repositories = Gui.WaitForForm("frmRepositories");
				// Each subfolder of the server folder is listed as a repository, in name order.
				Assert.Equal(new[] { "Archive", "Main" }, Gui.Ui(() => Gui.Field<ListBox>(repositories, "lbRepositories").Items.Cast<string>().ToArray()));
				// Index 1 is Main in the order asserted above.
				Gui.Ui(() => Gui.Field<ListBox>(repositories, "lbRepositories").SelectedIndex = 1);
				Gui.Click(repositories, "btnOK");
				Gui.WaitFor(() => Gui.Field<TextBox>(dialog, "tbRepository").Text == "Main", "the chosen repository");
				Gui.Type(dialog, "tbFolderPath", "$/Web");
				Gui.Click(dialog, "btnOK");
				Gui.WaitFor(() => File.Exists(settings), "the saved settings");

				vault.StartDeployment(SiteProfile("Site"));

				Assert.Equal("from vault", File.ReadAllText(Path.Combine(Root, "source", "Default.aspx")));
				Assert.Equal("Missing Information", Assert.Throws<Exception>(() => vault.StartDeployment(SiteProfile("Other"))).Message);
			}
			finally
			{
				// These settings are stored outside Root, so the base cleanup would not remove
				// them.
				File.Delete(settings);
			}
		}

		[Fact]
		public void AProfileWithExcludeFilesActiveDeploysWithoutTheExcludedFile()
		{
			string site = MakeSite();
			Write("site/Web.config", "config");
			Config config = new Config();
			config.EnablePlugins = true;
			// Saved before Start, so the program reads the setting when it opens.
			config.Save();
			Start();

			// the plug-in is activated and configured from the profile's dialog
			Form configure = EditActiveProfile();
			Tab(configure, "tabPlugins");
			Gui.Ui(delegate
			{
				CheckedListBox plugins = Gui.Field<CheckedListBox>(configure, "clbPlugins");
				// If the plug-in is not listed, IndexOf returns -1 and SetItemChecked throws,
				// failing the test here.
				plugins.SelectedIndex = plugins.Items.IndexOf("Exclude Certain Files");
				plugins.SetItemChecked(plugins.SelectedIndex, true);
			});
			Gui.Click(configure, "btnConfigurePlugin");
			Form exclude = Gui.WaitForForm("frmExcludeConfig");
			// The name is typed in upper case while the file is Web.config, so the test passes
			// only if the match ignores case.
			Gui.Type(exclude, "tbFileName", "WEB.CONFIG");
			Gui.Click(exclude, "btnAddFile");
			Gui.Click(exclude, "btnOK");
			// The profile is saved only once the plug-in's dialog has closed.
			Gui.WaitFor(() => !exclude.Visible, "the plug-in's dialog to close");
			SaveActiveProfile(configure);
			Set("tbSourceDirectory", site);
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			Deploy();

			Assert.True(File.Exists(Path.Combine(Root, "dest", "Default.aspx")));
			Assert.False(File.Exists(Path.Combine(Root, "dest", "Web.config")));
		}
	}
}

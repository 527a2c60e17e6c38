/*
 * GuiTest gives each test the main window on the shared UI thread, plus helpers that set its
 * controls by private field name, click menu items by their text path, save settings before Start
 * and read back what the window saved. GuiMainTests uses them for whole deployments from a folder
 * or a project to a folder, an FTP server or a zip file, and for saving, switching profiles, the
 * tray menu and plug-ins. A deployment starts with a posted click, since some dialogs open on the
 * deploy thread. Its end is awaited on the status text together with the m_isCurrentlyDeploying
 * flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>Starts the main window and works its controls and menus.</summary>
	public abstract class GuiTest : SiteTest
	{
		/// <summary>
		/// Stays null in tests that never call Start, which Dispose checks.
		/// </summary>
		protected frmMain m_main;

		protected frmMain Start()
		{
			m_main = Gui.Show(() => new frmMain());
			return m_main;
		}

		/// <summary>
		/// The main window is disposed on the UI thread before CloseAll, which then frees any
		/// dialog still open and the drawing objects left behind.
		/// </summary>
		public override void Dispose()
		{
			if (m_main != null)
				Gui.Ui(() => m_main.Dispose());
			Gui.CloseAll();
			base.Dispose();
		}

		protected string Status()
		{
			return Gui.Ui(() => Gui.Field<StatusBar>(m_main, "sbInformation").Text);
		}

		protected void Set(string field, string text)
		{
			Gui.Type(m_main, field, text);
		}

		protected void Check(string radio)
		{
			Gui.Ui(() => Gui.Field<RadioButton>(m_main, radio).Checked = true);
		}

		/// <summary>Clicks Deploy and waits for the deployment to end.</summary>
		protected void Deploy()
		{
			// Click returns at once, so the waiting is done in WaitForDeployment.
			Gui.Click(m_main, "btnDeploy");
			WaitForDeployment();
		}

		/// <summary>Waits for a deployment, however it was started, to end.</summary>
		protected void WaitForDeployment()
		{
			// Both conditions must hold: the status alone does not show that the flag is cleared,
			// and a click on Deploy while the flag is set cancels instead of starting a
			// deployment.
			Gui.WaitFor(() => Gui.Field<StatusBar>(m_main, "sbInformation").Text.StartsWith("Finished deployment") && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying"), "the deployment");
		}

		/// <summary>Opens the active profile's dialog from the toolbar.</summary>
		protected frmConfigureProfile EditActiveProfile()
		{
			// The toolbar button is clicked through Post because the dialog it opens is modal, and
			// an Invoke would wait for that dialog to close.
			Gui.Post(() => ((Reflector.UserInterface.CommandBarButton)Gui.Field(m_main, "m_editProfile")).PerformClick());
			return Gui.WaitForForm<frmConfigureProfile>();
		}

		protected static void Tab(Form form, string tab)
		{
			// The dialog's tab control is the field tabProfile; the page is picked by its own
			// field name.
			Gui.Ui(() => Gui.Field<TabControl>(form, "tabProfile").SelectedTab = Gui.Field<TabPage>(form, tab));
		}

		/// <summary>Clicks OK in the active profile's dialog and waits until the main window has reloaded the profile.</summary>
		protected void SaveActiveProfile(Form configure)
		{
			// The current m_profilesConfig object is kept so that the wait can tell, by reference,
			// when the window has replaced it after OK.
			object menu = Gui.Ui(() => Gui.Field(m_main, "m_profilesConfig"));
			Gui.Click(configure, "btnOK");
			Gui.WaitFor(() => Gui.Field(m_main, "m_profilesConfig") != menu, "the reloaded profile");
		}

		/// <summary>Clicks a menu item of the main menu bar, by the texts of its path.</summary>
		protected void Menu(params string[] path)
		{
			Gui.Post(delegate
			{
				// The menu bar is the one MenuStrip among the command bar manager's controls;
				// Single fails if there is none or more than one.
				ToolStripItemCollection items = ((Control)Gui.Field(m_main, "m_cmdBarMngr")).Controls.OfType<MenuStrip>().Single().Items;
				ToolStripMenuItem item = null;
				foreach (string text in path)
				{
					// Accelerator marks are dropped before comparing, so File matches &File; each
					// step then descends into that item's drop-down.
					item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == text);
					items = item.DropDownItems;
				}
				// Only the last item of the path is clicked.
				item.PerformClick();
			});
		}

		/// <summary>Saves the Quick Deploy Profile with an FTP profile and the given last-used destination before the GUI starts.</summary>
		protected Config SaveProfileSettings(Action<Profile> change)
		{
			// A new Config reads the saved settings; the change is applied to the first profile
			// and saved before Start, so the window loads it.
			Config config = new Config();
			change(config.Profiles[0]);
			config.Save();
			return config;
		}

		/// <summary>Saves a profile ready to deploy site/ to the folder named, with the site's masks.</summary>
		protected Profile ReadyProfile(Config config, string name, string destination)
		{
			// The profile is only added to config; the caller saves it.
			Profile profile = new Profile(name, false, false, false, false, false, "", true, false, false, false, false, "", "", "", "", "");
			profile.LastUsedSourceDirectory = Path.Combine(Root, "site");
			profile.LastUsedDestinationDirectory = Path.Combine(Root, destination);
			// *.aspx is the one checked file mask, and folders matching _vti_* are excluded.
			profile.FileMasks.Add(new Mask("*.aspx", true));
			profile.FoldersToExcludeMasks.Add(new Mask("_vti_*", true));
			config.Profiles.Add(profile);
			return profile;
		}

		/// <summary>The settings as the GUI saved them, read on the UI thread, where the GUI writes them.</summary>
		protected static Config Saved()
		{
			// Each call builds a fresh Config, so it reflects the latest save.
			return Gui.Ui(() => new Config());
		}

		/// <summary>Writes an executable shell script under Root.</summary>
		protected string Script(string name, string body)
		{
			string path = Write(name, "#!/bin/sh\n" + body + "\n");
			// The script must be executable for the program to run it as a command; the test waits
			// for chmod to finish before going on.
			System.Diagnostics.Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
			return path;
		}
	}

	public class GuiMainTests : GuiTest
	{
		[Fact]
		public void StartShowsTheMenusToolbarAndTheQuickDeployProfile()
		{
			Start();

			// The menu texts keep their & accelerator marks.
			string[] menus = Gui.Ui(() => ((Control)Gui.Field(m_main, "m_cmdBarMngr")).Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
			Assert.Equal(new[] { "&File", "&View", "&Tools", "&Help" }, menus);
			Assert.Equal("Quick Deploy Profile", Gui.Ui(() => Gui.Field<ComboBox>(m_main, "m_cbProfiles").Text));
		}

		[Fact]
		public void DirectoryToDirectoryDeploysTheCheckedMasks()
		{
			string site = MakeSite();
			Start();
			// Checking each radio picks the source and destination kinds that the text boxes after
			// it feed.
			Check("rbSourceDirectory");
			Set("tbSourceDirectory", site);
			Check("rbDestinationDirectory");
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			Deploy();

			Assert.Equal("Finished deployment", Status());
			Assert.True(File.Exists(Path.Combine(Root, "dest", "images", "logo.gif")));
			// Default.aspx.cs matches none of the default profile's checked masks, so it stays
			// behind.
			Assert.False(File.Exists(Path.Combine(Root, "dest", "Default.aspx.cs")));
		}

		[Fact]
		public void ProjectToDirectoryDeploysTheConfigsOutput()
		{
			string project = MakeProject();
			Start();
			Check("rbVSProject");
			Set("tbVSProject", project);
			// The project's configurations load after its path is set, so the test waits for
			// Release to be chosen before deploying.
			Gui.WaitFor(() => Gui.Field<ComboBox>(m_main, "cbVSConfig").Text == "Release", "the project's configs");
			Check("rbDestinationDirectory");
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			Deploy();

			Assert.True(File.Exists(Path.Combine(Root, "dest", "bin", "Web.dll")));
			Assert.True(File.Exists(Path.Combine(Root, "dest", "Default.aspx")));
		}

		[Fact]
		public void DeployToAnFtpProfile()
		{
			string site = MakeSite();
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				// The FTP profile uses the server's port and the remote folder /www, which lands
				// under server.Folder.
				SaveProfileSettings(p => p.FtpProfiles.Add(new FtpProfile("Local", "127.0.0.1", FtpServer.User, FtpServer.Password, "/www", server.Port, true)));
				Start();
				Set("tbSourceDirectory", site);
				Check("rbDestinationFTP");
				Gui.Ui(() => Gui.Field<ComboBox>(m_main, "cbDestinationFTP").SelectedIndex = 0);

				Deploy();

				Assert.Equal("Finished deployment", Status());
				Assert.True(File.Exists(Path.Combine(server.Folder, "www", "images", "logo.gif")));
			}
		}

		[Fact]
		public void F5DeploysToAZipFile()
		{
			string site = MakeSite();
			Start();
			Set("tbSourceDirectory", site);
			Check("rbDestinationZipFile");
			Set("tbDestinationZipFile", Path.Combine(Root, "site.zip"));

			// ProcessCmdKey is protected, so the F5 key-down is passed to it through reflection on
			// the UI thread.
			Gui.Post(delegate
			{
				Message key = Message.Create(m_main.Handle, 0x100, (IntPtr)Keys.F5, IntPtr.Zero);
				typeof(Form).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(m_main, new object[] { key, Keys.F5 });
			});
			WaitForDeployment();

			// The site yields two zip entries under the default masks.
			using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(Path.Combine(Root, "site.zip")))
				Assert.Equal(2, (int)zip.Count);
		}

		[Fact]
		public void CtrlXIsLeftToTheTextBoxes()
		{
			Start();

			bool handled = Gui.Ui(delegate
			{
				Message key = Message.Create(m_main.Handle, 0x100, (IntPtr)(Keys.Control | Keys.X), IntPtr.Zero);
				return (bool)typeof(Form).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(m_main, new object[] { key, Keys.Control | Keys.X });
			});

			// False means the form leaves Ctrl+X to the focused control, and the window stays
			// open.
			Assert.False(handled);
			Assert.True(Gui.Ui(() => m_main.Visible));
		}

		[Fact]
		public void AnEmptyOrInvalidFieldIsReported()
		{
			Start();
			// The checks come in order: an empty source, then a source that does not exist, then
			// an empty zip file name once the source is valid.
			Set("tbSourceDirectory", "");
			Gui.Click(m_main, "btnDeploy");
			Assert.Equal("Please select a source directory.", Gui.Answer());

			Set("tbSourceDirectory", Path.Combine(Root, "missing"));
			Gui.Click(m_main, "btnDeploy");
			Assert.Equal("Please select a valid source directory.", Gui.Answer());

			Set("tbSourceDirectory", Root);
			Check("rbDestinationZipFile");
			Set("tbDestinationZipFile", "");
			Gui.Click(m_main, "btnDeploy");
			Assert.Equal("Please select a zip file.", Gui.Answer());
		}

		[Fact]
		public void LoggingAndThePreAndPostDeployCommandsRunWithTheDeploy()
		{
			string site = MakeSite();
			// Each script writes a file under Root, and the post script lists dest, so its output
			// shows that it ran after the copy.
			string pre = Script("pre.sh", "echo pre > \"" + Root + "/pre.txt\"");
			string post = Script("post.sh", "ls \"" + Root + "/dest\" > \"" + Root + "/post.txt\"");
			SaveProfileSettings(p => { p.EnableLogging = true; p.LogFile = Path.Combine(Root, "deploy.log"); p.PreDeployCommand = pre; p.PostDeployCommand = post; });
			Start();
			Set("tbSourceDirectory", site);
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			Deploy();

			Assert.True(File.Exists(Path.Combine(Root, "pre.txt")));
			Assert.Contains("Default.aspx", File.ReadAllText(Path.Combine(Root, "post.txt")));
			Assert.Contains("Unleash It Deployment", File.ReadAllText(Path.Combine(Root, "deploy.log")));
			// The progress bar's maximum matches the two files this site deploys.
			Assert.Equal(2, Gui.Ui(() => Gui.Field<ProgressBar>(m_main, "m_progress").Maximum));
		}

		[Fact]
		public void APreOrPostDeployCommandThatCannotStartIsAnErrorAndTheWindowIsFreedAgain()
		{
			string site = MakeSite();
			SaveProfileSettings(p => p.PreDeployCommand = Path.Combine(Root, "missing.sh"));
			Start();
			Set("tbSourceDirectory", site);
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			// The same missing script is tried first as the pre-deploy command, then as the
			// post-deploy one.
			foreach (bool pre in new[] { true, false })
			{
				Gui.Click(m_main, "btnDeploy");

				Assert.NotEmpty(Gui.Answer());
				// The window counts as freed when the status, the flag and the Deploy button's
				// caption are all back.
				Gui.WaitFor(() => Status() == "Finished deployment" && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying") && Gui.Field<Button>(m_main, "btnDeploy").Text == "Deploy", "the window to be freed");
				// A failing pre command stops the copy, while a failing post command comes after
				// it, so Default.aspx exists only on the second pass.
				Assert.Equal(!pre, File.Exists(Path.Combine(Root, "dest", "Default.aspx")));
				// The live profile in m_config is changed on the UI thread, moving the command
				// from pre to post for the next pass.
				Gui.Ui(delegate { Profile profile = Gui.Field<Config>(m_main, "m_config").ActiveProfile; profile.PostDeployCommand = profile.PreDeployCommand; profile.PreDeployCommand = ""; });
			}
		}

		[Fact]
		public void CancelDuringADeployRestoresTheBackup()
		{
			string site = MakeSite();
			//large pages, so that the cancel most often comes while a page is being copied
			for (int i = 0; i < 60; i++)
				Write("site/many/page" + i + ".aspx", new string('p', 8 << 20));
			// Each of the 60 pages holds 8 << 20 = 8,388,608 characters, about 480 MiB in all;
			// dest already holds a Default.aspx reading live, which the restore must bring back.
			Write("dest/Default.aspx", "live");
			SaveProfileSettings(p => { p.BackupFiles = true; p.BackupFilesToTemporary = true; p.OverwriteTarget = false; });
			Start();
			Set("tbSourceDirectory", site);
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));
			Gui.Click(m_main, "btnDeploy");
			// Deploy is clicked again only once a file has been copied, so the cancel comes
			// mid-run and the restore has work to do.
			Gui.WaitFor(() => Gui.Field<TransferBase>(m_main, "m_transfer").CopiedFiles.Count > 0, "the first copied file");

			Gui.Click(m_main, "btnDeploy");

			Gui.WaitFor(() => Status().StartsWith("Cancelled by user"), "the restore");
			Assert.Equal("Cancelled by user, and all files were restored.", Status());
			string dest = Path.Combine(Root, "dest");
			// After the restore, dest holds only the old Default.aspx with its old content, and
			// nothing from the site.
			Assert.Equal(new[] { "Default.aspx: live" }, Directory.GetFiles(dest, "*", SearchOption.AllDirectories).Select(f => f.Substring(dest.Length + 1) + ": " + File.ReadAllText(f)));
		}

		[Fact]
		public void SaveKeepsTheLastUsedPathsAndProfilesSwitchFromTheMenuAndTheCombo()
		{
			Config config = new Config();
			// A second profile, Other, gives the menu and the combo something to switch to.
			config.Profiles.Add(new Profile("Other", false, false, false, false, false, "", true, false, false, false, false, "", "", "", "", ""));
			config.Save();
			Start();
			Set("tbSourceDirectory", "/srv/site");
			Set("tbDestinationDirectory", "/srv/live");
			Gui.Click(m_main, "btnSave");
			// The save is taken as done when the Save button turns disabled.
			Gui.WaitFor(() => !Gui.Field<Button>(m_main, "btnSave").Enabled, "the save");
			Assert.Equal("/srv/site", Saved().Profiles[Saved().Profiles.IndexOf("Quick Deploy Profile")].LastUsedSourceDirectory);

			Menu("File", "Profiles", "Other");
			Gui.WaitFor(() => Gui.Field<ComboBox>(m_main, "m_cbProfiles").Text == "Other", "the switch from the menu");
			// Other has no last-used source, so the box empties on the switch.
			Assert.Equal("", Gui.Ui(() => Gui.Field<TextBox>(m_main, "tbSourceDirectory").Text));

			Gui.Ui(() => Gui.Field<ComboBox>(m_main, "m_cbProfiles").SelectedIndex = Gui.Field<ComboBox>(m_main, "m_cbProfiles").FindStringExact("Quick Deploy Profile"));
			Gui.WaitFor(() => Gui.Field<TextBox>(m_main, "tbSourceDirectory").Text == "/srv/site", "the switch from the combo");
			// Switching through the combo also saves the active profile.
			Assert.Equal("Quick Deploy Profile", Saved().ActiveProfile.ProfileName);
		}

		[Fact]
		public void SaveProfilesAsThenLoadProfiles()
		{
			string file = Path.Combine(Root, "mine.uiprofiles");
			// The first profile's source is saved as /srv/saved before Start, written to the file,
			// then changed, and loading the file brings it back.
			SaveProfileSettings(p => p.LastUsedSourceDirectory = "/srv/saved");
			Start();

			Menu("File", "Save Profiles As...");
			SaveFileDialogAnswer(file);
			Gui.WaitFor(() => File.Exists(file), "the saved profiles");

			Set("tbSourceDirectory", "/srv/changed");
			Gui.Click(m_main, "btnSave");
			Gui.WaitFor(() => Saved().Profiles[0].LastUsedSourceDirectory == "/srv/changed", "the changed profile");
			Menu("File", "Load Profiles...");
			SaveFileDialogAnswer(file);
			// Loading asks for confirmation first, and Yes lets it replace the settings.
			Assert.StartsWith("By loading this configuration file", Gui.Answer(DialogResult.Yes));

			Gui.WaitFor(() => Saved().Profiles[0].LastUsedSourceDirectory == "/srv/saved", "the loaded profiles");
		}

		/// <summary>Types a file name into the open or save file dialog of the main window and clicks its button.</summary>
		private void SaveFileDialogAnswer(string file)
		{
			Form dialog = null;
			// The file dialog is taken as any visible form other than the main window and the
			// splash screen.
			Gui.WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != m_main && f.Visible && f.GetType().Name != "frmSplashScreen")) != null, "the file dialog");
			Gui.Ui(delegate
			{
				// Its title tells which of the window's two dialogs, sfd or ofd, is open; the name
				// is typed into its private combo and its private button is clicked.
				FileDialog fileDialog = (FileDialog)Gui.Field(m_main, dialog.Text.StartsWith("Save") ? "sfd" : "ofd");
				Gui.Field<ComboBox>(fileDialog, "fileNameComboBox").Text = file;
				Gui.Field<Button>(fileDialog, "openSaveButton").PerformClick();
			});
		}

		[Fact]
		public void CheckForUpdateCannotCheckAndAboutShowsTheVersion()
		{
			Start();
			Menu("Help", "Check for Update");
			// The check fails here and says so in a message box.
			Assert.Equal("Unable to check if a new version exists.", Gui.Answer());

			Menu("Help", "About Unleash It");
			frmAbout about = Gui.WaitForForm<frmAbout>();
			Assert.Equal("Unleash It, Version " + Config.ApplicationVersion, Gui.Ui(() => Gui.Field<Label>(about, "lblVersion").Text));
			Gui.Close(about, DialogResult.Cancel);
		}

		[Fact]
		public void AMultipleProfileDeploysEachOfItsProfiles()
		{
			MakeSite();
			Config config = new Config();
			ReadyProfile(config, "First", "one");
			ReadyProfile(config, "Second", "two");
			config.Save();
			Start();
			Menu("View", "Multiple Profile Deployment");
			Gui.Click(m_main, "btnAdd");
			frmNameMultipleProfile name = Gui.WaitForForm<frmNameMultipleProfile>();
			Gui.Ui(() => Gui.Field<TextBox>(name, "tbName").Text = "Both");
			Gui.Click(name, "btnOK");
			// The new multiple profile appears in the combo once the name dialog closes.
			Gui.WaitFor(() => Gui.Field<ComboBox>(m_main, "ddlMultipleProfiles").Items.Count == 1, "the new multiple profile");
			Gui.Ui(() => Gui.Field<ComboBox>(m_main, "ddlMultipleProfiles").SelectedIndex = 0);
			Gui.Ui(delegate
			{
				ListBox canBeDeployed = Gui.Field<ListBox>(m_main, "lbCanBeDeployed");
				// Both profiles are selected by name before being moved to the to-be-deployed
				// list.
				canBeDeployed.SelectedIndices.Add(canBeDeployed.FindStringExact("First"));
				canBeDeployed.SelectedIndices.Add(canBeDeployed.FindStringExact("Second"));
			});
			Gui.Click(m_main, "btnMoveLeft");
			Gui.WaitFor(() => Gui.Field<ListBox>(m_main, "lbToBeDeployed").Items.Count == 2, "the chosen profiles");

			Gui.Click(m_main, "btnDeployMultiple");
			// The end is read from the deploy thread itself: it must exist and have finished.
			Gui.WaitFor(() => Gui.Field<System.Threading.Thread>(m_main, "m_deployThread") != null && !Gui.Field<System.Threading.Thread>(m_main, "m_deployThread").IsAlive, "the multiple deployment");

			Assert.True(File.Exists(Path.Combine(Root, "one", "Default.aspx")));
			Assert.True(File.Exists(Path.Combine(Root, "two", "Default.aspx")));
			// The two chosen profiles are saved with the multiple profile.
			Assert.Equal(2, Saved().MultipleProfiles[0].SelectedProfiles.Count);
		}

		[Fact]
		public void TheTrayMenuDeploysAProfile()
		{
			MakeSite();
			Config config = new Config();
			ReadyProfile(config, "Site", "tray");
			config.Save();
			Start();

			// The tray's Deploy submenu holds items named after profiles; clicking one deploys it
			// and makes it the active profile.
			Gui.Post(() => Gui.Field<MenuItem>(m_main, "mnuDeploy").MenuItems.Cast<MenuItem>().First(i => i.Text == "Site").PerformClick());
			WaitForDeployment();

			Assert.True(File.Exists(Path.Combine(Root, "tray", "Default.aspx")));
			Assert.Equal("Site", Gui.Ui(() => Gui.Field<ComboBox>(m_main, "m_cbProfiles").Text));
		}

		[Fact]
		public void TheTrayDeploysToTheFtpProfileChosenSecondInTheProfileDialog()
		{
			string site = MakeSite();
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				Start();
				frmConfigureProfile configure = EditActiveProfile();
				Tab(configure, "tabFtp");
				// Two FTP profiles on the same server differ only in their remote folder, a and
				// then b.
				foreach (string folder in new[] { "a", "b" })
				{
					Gui.Type(configure, "tbFtpName", "Ftp" + folder);
					Gui.Type(configure, "tbFtpServer", "127.0.0.1");
					Gui.Type(configure, "tbFtpPort", server.Port.ToString());
					Gui.Type(configure, "tbFtpUserName", FtpServer.User);
					Gui.Type(configure, "tbFtpPassword", FtpServer.Password);
					Gui.Type(configure, "tbFtpRemoteFolder", folder);
					Gui.Click(configure, "btnAddFtp");
				}
				SaveActiveProfile(configure);
				Set("tbSourceDirectory", site);
				Check("rbDestinationFTP");
				// Index 1 picks the second profile, b, and Save keeps the choice for the tray to
				// use.
				Gui.Ui(() => Gui.Field<ComboBox>(m_main, "cbDestinationFTP").SelectedIndex = 1);
				Gui.Click(m_main, "btnSave");
				Gui.WaitFor(() => !Gui.Field<Button>(m_main, "btnSave").Enabled, "the save");

				Gui.Post(() => Gui.Field<MenuItem>(m_main, "mnuDeploy").MenuItems.Cast<MenuItem>().First(i => i.Text == "Quick Deploy Profile").PerformClick());
				WaitForDeployment();

				Assert.True(File.Exists(Path.Combine(server.Folder, "b", "Default.aspx")));
				// Nothing may reach folder a.
				Assert.False(Directory.Exists(Path.Combine(server.Folder, "a")));
			}
		}

		/// <summary>Puts a copy of this assembly, with its RecordingPlugin, into the Plugins folder beside the program.</summary>
		private string InstallRecordingPlugin(string cancelAt)
		{
			// The Plugins folder sits beside the program, and the whole test assembly is copied
			// there under a plug-in's file name.
			string plugins = Path.Combine(Application.StartupPath, "Plugins");
			Directory.CreateDirectory(plugins);
			File.Copy(typeof(RecordingPlugin).Assembly.Location, Path.Combine(plugins, "RecordingPlugin.dll"), true);
			string log = Path.Combine(Root, "plugin.log");
			// The log path and the cancel point go through environment variables, which code
			// running in this process, such as the loaded plug-in, can read.
			Environment.SetEnvironmentVariable("UNLEASHIT_TEST_PLUGIN_LOG", log);
			Environment.SetEnvironmentVariable("UNLEASHIT_TEST_PLUGIN_CANCEL", cancelAt);
			return log;
		}

		[Fact]
		public void APluginIsCalledAtItsFourPointsAndCancelsByReturningTrue()
		{
			MakeSite();
			Config config = new Config();
			// The profile lists the plug-in's ID as active, and plug-ins are switched on for the
			// program.
			ReadyProfile(config, "Site", "dest").ActivePlugins.Add(RecordingPlugin.PluginID);
			config.EnablePlugins = true;
			config.SetActiveProfile(config.Profiles[config.Profiles.IndexOf("Site")]);
			string log = InstallRecordingPlugin(null);
			try
			{
				Start();
				Deploy();
				// One line per call point, in this order: start, before the copy, each copied
				// file, after the copy.
				Assert.Equal(new[] { "Start Site", "Pre 1", "File Default.aspx", "Post 1" }, File.ReadAllLines(log));

				File.Delete(log);
				Directory.Delete(Path.Combine(Root, "dest"), true);
				// Cancelling at the pre point must stop the run before any file is copied.
				Environment.SetEnvironmentVariable("UNLEASHIT_TEST_PLUGIN_CANCEL", "Pre");
				Gui.Click(m_main, "btnDeploy");
				Gui.WaitFor(() => Status().StartsWith("Cancelled by user") && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying"), "the cancelled deployment");
				Assert.False(File.Exists(Path.Combine(Root, "dest", "Default.aspx")));
				// the cancel is no error of the plug-in: no message box holds the deploy thread
				Gui.WaitFor(() => !Gui.Field<System.Threading.Thread>(m_main, "m_deployThread").IsAlive, "the deploy thread to end", 5);
			}
			finally
			{
				// The Plugins folder is removed whatever the outcome, so other tests load no
				// plug-in.
				Directory.Delete(Path.Combine(Application.StartupPath, "Plugins"), true);
			}
		}

		[Fact]
		public void ACancelledMultipleDeploymentGivesBackTheActiveProfile()
		{
			MakeSite();
			Config config = new Config();
			// The only profile in the multiple profile carries the plug-in, which cancels at its
			// pre point.
			ReadyProfile(config, "First", "one").ActivePlugins.Add(RecordingPlugin.PluginID);
			MultipleProfile first = new MultipleProfile("Cancelled");
			first.SelectedProfiles.Add(config.Profiles[config.Profiles.IndexOf("First")]);
			config.MultipleProfiles.Add(first);
			config.EnablePlugins = true;
			config.Save();
			InstallRecordingPlugin("Pre");
			try
			{
				Start();
				Menu("View", "Multiple Profile Deployment");
				Gui.Ui(() => Gui.Field<ComboBox>(m_main, "ddlMultipleProfiles").SelectedIndex = 0);
				Gui.WaitFor(() => Gui.Field<ListBox>(m_main, "lbToBeDeployed").Items.Count == 1, "the chosen profile");

				Gui.Click(m_main, "btnDeployMultiple");

				Gui.WaitFor(() => Status().StartsWith("Cancelled by user") && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying"), "the cancelled deployment");
				// After the cancel, the window's active profile is the default one again, not
				// First.
				Assert.Equal("Quick Deploy Profile", Gui.Ui(() => Gui.Field<Config>(m_main, "m_config").ActiveProfile.ProfileName));
			}
			finally
			{
				Directory.Delete(Path.Combine(Application.StartupPath, "Plugins"), true);
			}
		}
	}
}

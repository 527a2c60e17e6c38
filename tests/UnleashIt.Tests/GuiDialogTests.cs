/*
 * Drives the program's dialogs from the test thread: each test starts the main window, opens a
 * dialog through the menu, the toolbar or a button, waits for that form to show, types and clicks
 * on it, and answers each message box it raises with Gui.Answer. Results are checked on the
 * settings that Saved reads back, or on the dialog's own lists. Settings a test needs at start are
 * saved with Config before Start, so the window loads them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	public class GuiDialogTests : GuiTest
	{
		/// <summary>
		/// The menu click is posted rather than invoked because the dialog is modal and would block
		/// the UI call until it closed.
		/// </summary>
		private frmProfiles OpenProfiles()
		{
			Menu("File", "Profiles", "Profile Configuration...");
			return Gui.WaitForForm<frmProfiles>();
		}

		/// <summary>
		/// Setting Checked on the UI thread raises the box's change events as a click would.
		/// </summary>
		private static void Tick(Form form, string field, bool value)
		{
			Gui.Ui(() => Gui.Field<CheckBox>(form, field).Checked = value);
		}

		[Fact]
		public void ANewProfileIsConfiguredWithMasksAndAnFtpProfileAndItsNameIsChecked()
		{
			Start();
			frmProfiles profiles = OpenProfiles();
			Gui.Click(profiles, "btnNew");
			frmConfigureProfile configure = Gui.WaitForForm<frmConfigureProfile>();

			Gui.Click(configure, "btnOK");
			Assert.Equal("Please enter a name for the profile.", Gui.Answer());
			Gui.Type(configure, "tbName", "quick deploy profile");
			// The default profile is named Quick Deploy Profile, so refusing this lower-case name
			// shows that the duplicate check ignores case.
			Gui.Click(configure, "btnOK");
			Assert.Equal("A profile named 'quick deploy profile' already exists.", Gui.Answer());

			Gui.Type(configure, "tbName", "Live");
			Tick(configure, "cbEnableLogging", true);
			Tab(configure, "tabMasks");
			Gui.Type(configure, "tbLogFile", "/tmp/live.log");
			Gui.Type(configure, "tbFileMask", "*.aspx");
			Gui.Click(configure, "btnAddFileMask");
			Gui.Type(configure, "tbFolderMask", "obj");
			Gui.Click(configure, "btnAddFolderMask");
			Tab(configure, "tabFtp");
			Gui.Type(configure, "tbFtpServer", "127.0.0.1");
			// A port of x is not a number, so the FTP profile is refused; the FTP name is also
			// still empty at this point.
			Gui.Type(configure, "tbFtpPort", "x");
			Gui.Click(configure, "btnAddFtp");
			Assert.Equal("Please enter the FTP server and a port number.", Gui.Answer());
			Gui.Type(configure, "tbFtpName", "Live server");
			Gui.Type(configure, "tbFtpPort", "2121");
			Gui.Click(configure, "btnAddFtp");
			Gui.Click(configure, "btnOK");
			Gui.WaitFor(() => !configure.Visible, "the dialog to close");

			// Single also asserts that exactly one saved profile is named Live.
			Profile live = Saved().Profiles.Cast<Profile>().Single(p => p.ProfileName == "Live");
			Assert.True(live.EnableLogging);
			Assert.Equal("/tmp/live.log", live.LogFile);
			// A mask added through the dialog is saved checked.
			Assert.Equal("*.aspx", live.FileMasks[0].ItemMask);
			Assert.True(live.FileMasks[0].IsSelected);
			Assert.Equal("obj", live.FoldersToExcludeMasks[0].ItemMask);
			Assert.Equal("Live server", live.FtpProfiles[0].Name);
			Assert.Equal(2121, live.FtpProfiles[0].Port);
			Gui.Close(profiles, DialogResult.OK);
		}

		[Fact]
		public void TheActiveProfileIsEditedFromTheToolbar()
		{
			Start();
			frmConfigureProfile configure = EditActiveProfile();
			Assert.Equal("Quick Deploy Profile", Gui.Ui(() => Gui.Field<TextBox>(configure, "tbName").Text));
			// The default profile carries 11 file masks; unchecking the first must save it with
			// IsSelected false.
			Assert.Equal(11, Gui.Ui(() => Gui.Field<CheckedListBox>(configure, "clbFileMasks").Items.Count));

			Gui.Ui(() => Gui.Field<CheckedListBox>(configure, "clbFileMasks").SetItemChecked(0, false));
			Tick(configure, "cbCopyEmpty", true);
			Gui.Type(configure, "tbPreDeployCommand", "/bin/true");
			Gui.Click(configure, "btnOK");
			Gui.WaitFor(() => !configure.Visible, "the dialog to close");

			Profile quick = Saved().Profiles[0];
			Assert.True(quick.CopyEmpty);
			Assert.Equal("/bin/true", quick.PreDeployCommand);
			Assert.False(quick.FileMasks[0].IsSelected);
			// Editing saves the profile in place, so the count stays at one.
			Assert.Equal(1, Saved().Profiles.Count);
		}

		[Fact]
		public void ADuplicateIsAddedOnlyOnOk()
		{
			Start();
			frmProfiles profiles = OpenProfiles();
			// Duplicate works on the selected entry, so the first one is selected before the
			// click.
			Gui.Ui(() => Gui.Field<ListBox>(profiles, "lbProfiles").SelectedIndex = 0);
			Gui.Click(profiles, "btnDuplicate");
			frmConfigureProfile configure = Gui.WaitForForm<frmConfigureProfile>();
			Assert.Equal("Copy of Quick Deploy Profile", Gui.Ui(() => Gui.Field<TextBox>(configure, "tbName").Text));
			Gui.Click(configure, "btnOK");
			// The list only grows after OK closes the configure dialog, so the test waits on the
			// count rather than on the dialog.
			Gui.WaitFor(() => Gui.Field<ListBox>(profiles, "lbProfiles").Items.Count == 2, "the duplicate");

			Config config = Saved();
			Assert.Equal(2, config.Profiles.Count);
			// The copy keeps all 11 masks of the profile it came from.
			Assert.Equal(11, config.Profiles[config.Profiles.IndexOf("Copy of Quick Deploy Profile")].FileMasks.Count);
			Gui.Close(profiles, DialogResult.OK);
		}

		[Fact]
		public void OptionsAreSavedAndEmptyBuildActionsRefused()
		{
			Start();
			Menu("Tools", "Configure...");
			frmOptions options = Gui.WaitForForm<frmOptions>();
			// A single space counts as no build action.
			Gui.Type(options, "tbBuildActions", " ");
			Gui.Click(options, "btnOK");
			Assert.Equal("Please enter at least one build action.", Gui.Answer());

			Gui.Type(options, "tbBuildActions", "Content;Compile");
			Tick(options, "cbEnablePlugins", true);
			Tick(options, "cbStartMinimized", true);
			Gui.Click(options, "btnOK");
			Gui.WaitFor(() => !options.Visible, "the dialog to close");

			Config config = Saved();
			// The semicolon-separated text is saved as two actions, in their order.
			Assert.Equal(new[] { "Content", "Compile" }, config.BuildActions);
			Assert.True(config.EnablePlugins);
			Assert.True(config.StartMinimized);
		}

		[Fact]
		public void CopiedFilesAndExceptionsListTheLastDeployment()
		{
			string site = MakeSite();
			Start();
			Set("tbSourceDirectory", site);
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));
			// A file sits where the images folder must go, so images/logo.gif cannot be copied and
			// ends up in the exceptions list, while Default.aspx is copied.
			Write("dest/images", "a file where the images folder goes");
			Deploy();

			Menu("Tools", "Copied Files");
			frmCopiedFiles copied = Gui.WaitForForm<frmCopiedFiles>();
			Assert.Equal(new[] { "Default.aspx" }, Gui.Ui(() => Gui.Field<ListView>(copied, "lvFiles").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
			Gui.Close(copied, DialogResult.OK);

			Menu("Tools", "Exceptions");
			frmExceptions exceptions = Gui.WaitForForm<frmExceptions>();
			Assert.Equal("logo.gif", Gui.Ui(() => Gui.Field<ListView>(exceptions, "lvFiles").Items[0].Text));
			// The third column of the exception row must carry text.
			Assert.NotEmpty(Gui.Ui(() => Gui.Field<ListView>(exceptions, "lvFiles").Items[0].SubItems[2].Text));
			Gui.Close(exceptions, DialogResult.OK);
		}

		[Fact]
		public void TheReviewListsGoOnWithOkAndCancelTheDeployment()
		{
			string site = MakeSite();
			// These two settings make the deployment stop in two review dialogs, first folders and
			// then files, before it copies.
			SaveProfileSettings(p => { p.ShowFoldersToInclude = true; p.ShowFilesToCopy = true; });
			Start();
			Set("tbSourceDirectory", site);
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			Gui.Click(m_main, "btnDeploy");
			frmFoldersToInclude folders = Gui.WaitForForm<frmFoldersToInclude>();
			Assert.Equal(2, Gui.Ui(() => Gui.Field<ListView>(folders, "lvFiles").Items.Count));
			Gui.Click(folders, "btnOK");
			frmFilesToCopy files = Gui.WaitForForm<frmFilesToCopy>();
			Assert.Equal(2, Gui.Ui(() => Gui.Field<ListView>(files, "lvFiles").Items.Count));
			Gui.Click(files, "btnOK");
			// Waiting for the deploying flag as well matters: a click on Deploy while a deployment
			// runs cancels it instead of starting one.
			Gui.WaitFor(() => Status() == "Finished deployment" && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying"), "the deployment");
			Assert.True(File.Exists(Path.Combine(Root, "dest", "Default.aspx")));

			Gui.Click(m_main, "btnDeploy");
			// Cancel in the first review dialog stops the deployment with a Cancelled by user
			// status.
			Gui.Click(Gui.WaitForForm<frmFoldersToInclude>(), "btnCancel");
			Gui.WaitFor(() => Status().StartsWith("Cancelled by user") && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying"), "the cancelled deployment");
		}

		[Fact]
		public void TheLogFileIsShownOrSaidToBeMissing()
		{
			string log = Path.Combine(Root, "deploy.log");
			// Logging points at a file that does not exist yet, so the viewer first shows a notice
			// instead of contents.
			SaveProfileSettings(p => { p.EnableLogging = true; p.LogFile = log; });
			Start();
			Menu("Tools", "View Log File");
			frmLogFile missing = Gui.WaitForForm<frmLogFile>();
			Assert.Contains("does not exist yet", Gui.Ui(() => Gui.Field<TextBox>(missing, "tbLog").Text));
			Gui.Close(missing, DialogResult.Cancel);

			File.WriteAllText(log, "Copied \"a.aspx\"");
			Menu("Tools", "View Log File");
			frmLogFile shown = Gui.WaitForForm<frmLogFile>();
			// Once written, the file's text is shown unchanged.
			Assert.Equal("Copied \"a.aspx\"", Gui.Ui(() => Gui.Field<TextBox>(shown, "tbLog").Text));
			Gui.Close(shown, DialogResult.Cancel);
		}

		[Fact]
		public void ABugReportNeedsADescriptionAndTheUserIsToldWhenNoMailProgramStarts()
		{
			// This machine has no mail program, so the mailto: link cannot start one.
			Start();
			Menu("Help", "Submit Bug");
			frmBug bug = Gui.WaitForForm<frmBug>();
			// Send with an empty summary and description is refused first.
			Gui.Click(bug, "btnSend");
			Assert.Equal("Please describe the bug before sending it.", Gui.Answer());

			Gui.Type(bug, "tbSummary", "Crash");
			Gui.Type(bug, "tbDescription", "It stops.");
			Gui.Click(bug, "btnSend");
			Assert.Equal("No mail program could be started. Please send the report to unleashit@vendor.example.", Gui.Answer());
			Gui.Close(bug, DialogResult.Cancel);
		}

		[Fact]
		public void AMultipleProfileNameMustBeFilledAndFree()
		{
			// The multiple profile Both is saved before Start; the lower-case both is then
			// refused, so the name check ignores case, and Cancel leaves a single multiple
			// profile.
			Config config = new Config();
			config.MultipleProfiles.Add(new MultipleProfile("Both"));
			config.Save();
			Start();
			Menu("View", "Multiple Profile Deployment");
			Gui.Click(m_main, "btnAdd");
			frmNameMultipleProfile name = Gui.WaitForForm<frmNameMultipleProfile>();
			Gui.Click(name, "btnOK");
			Assert.Equal("Please enter a name for the multiple profile.", Gui.Answer());
			Gui.Type(name, "tbName", "both");
			Gui.Click(name, "btnOK");
			Assert.Equal("A multiple profile named 'both' already exists.", Gui.Answer());
			Gui.Close(name, DialogResult.Cancel);
			Assert.Equal(1, Saved().MultipleProfiles.Count);
		}

		[Fact]
		public void AMaskIsAddedToTheCheckedProfilesAndRemovedFromAll()
		{
			Config config = new Config();
			// Other joins the default profile, giving two rows in the profile list, both of which
			// get checked below.
			config.Profiles.Add(new Profile("Other", false, false, false, false, false, "", true, false, false, false, false, "", "", "", "", ""));
			config.Save();
			Start();
			frmProfiles profiles = OpenProfiles();
			// Typed in upper case, the mask is saved as *.txt on each checked profile.
			Gui.Type(profiles, "tbMask", "*.TXT");
			Gui.Click(profiles, "btnAddFile");
			frmAddMaskToProfiles add = Gui.WaitForForm<frmAddMaskToProfiles>();
			Gui.Click(add, "btnOK");
			Assert.Equal("Please check the profiles that get the mask.", Gui.Answer());
			Gui.Ui(() => Gui.Field<CheckedListBox>(add, "clbProfiles").SetItemChecked(0, true));
			Gui.Ui(() => Gui.Field<CheckedListBox>(add, "clbProfiles").SetItemChecked(1, true));
			Gui.Click(add, "btnOK");
			Assert.Equal("Added file mask to the selected profiles successfully!", Gui.Answer());
			Assert.All(Saved().Profiles.Cast<Profile>(), p => Assert.Contains(p.FileMasks.Cast<Mask>(), m => m.ItemMask == "*.txt"));

			// Removal works over the masks of all profiles, and checking *.txt takes it out of
			// both.
			Gui.Click(profiles, "btnRemoveFileMasks");
			frmListOfMasks remove = Gui.WaitForForm<frmListOfMasks>();
			Gui.Click(remove, "btnOK");
			Assert.Equal("Please check the masks to remove.", Gui.Answer());
			Gui.Ui(() => Gui.Field<CheckedListBox>(remove, "clbMasks").SetItemChecked(Gui.Field<CheckedListBox>(remove, "clbMasks").Items.IndexOf("*.txt"), true));
			Gui.Click(remove, "btnOK");
			Assert.Equal("Removed file masks from the selected profiles!", Gui.Answer());
			Assert.All(Saved().Profiles.Cast<Profile>(), p => Assert.DoesNotContain(p.FileMasks.Cast<Mask>(), m => m.ItemMask == "*.txt"));
			Gui.Close(profiles, DialogResult.OK);
		}
	}
}

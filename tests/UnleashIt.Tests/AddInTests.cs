using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;
using UnleashIt.AddIn;
using UnleashIt.AddIn.Commands;
using UnleashIt.AddIn.Gui;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>The add-in, loaded through its Connect class by a stand-in Visual Studio.</summary>
	public class AddInTests : SiteTest
	{
		/// <summary>
		/// The add-in from the latest Load; Status and Exec both use it, so Load must run before
		/// them.
		/// </summary>
		private Connect m_connect;

		public override void Dispose()
		{
			// Exec leaves its dialog open, so any form a test opened is closed here before the
			// base class cleans up.
			Gui.CloseAll();
			base.Dispose();
		}

		private Connect Load(vsWindowType window, string project)
		{
			ArrayList added = new ArrayList();
			m_connect = new Connect();
			Array custom = new object[0];
			m_connect.OnConnection(AddInHost.DteStandIn.Create(window, project, "Release", added), ext_ConnectMode.ext_cm_UISetup, null, ref custom);
			// UI setup must register exactly Configure and then Deploy, in that order.
			Assert.Equal(new[] { CommandIDs.Configure, CommandIDs.Deploy }, added.Cast<string>().ToArray());
			return m_connect;
		}

		private vsCommandStatus Status(string command)
		{
			// Starts as unsupported, so a QueryStatus that leaves the status untouched reads as
			// unsupported.
			vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
			object text = null;
			m_connect.QueryStatus(command, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			return status;
		}

		/// <summary>Runs a command on the UI thread, as Visual Studio does; its dialog stays open.</summary>
		private void Exec(string command)
		{
			Gui.Post(delegate
			{
				object variantIn = null, variantOut = null;
				bool handled = false;
				m_connect.Exec(command, vsCommandExecOption.vsCommandExecOptionDoDefault, ref variantIn, ref variantOut, ref handled);
			});
		}

		private const vsCommandStatus Enabled = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;

		/// <summary>
		/// Traced cases: Solution Explorer with a project enables both commands; Solution Explorer
		/// with no project, or a document window with a project, leaves Deploy only supported,
		/// while Configure stays enabled.
		/// </summary>
		[Fact]
		public void DeployIsEnabledOnlyForAProjectSelectedInSolutionExplorerAndConfigureAlways()
		{
			Load(vsWindowType.vsWindowTypeSolutionExplorer, "/src/Web.csproj");
			Assert.Equal(Enabled, Status(CommandIDs.DeployFullID));
			Assert.Equal(Enabled, Status(CommandIDs.ConfigureFullID));

			Load(vsWindowType.vsWindowTypeSolutionExplorer, null);
			Assert.Equal(vsCommandStatus.vsCommandStatusSupported, Status(CommandIDs.DeployFullID));

			Load(vsWindowType.vsWindowTypeDocument, "/src/Web.csproj");
			Assert.Equal(vsCommandStatus.vsCommandStatusSupported, Status(CommandIDs.DeployFullID));
			Assert.Equal(Enabled, Status(CommandIDs.ConfigureFullID));
		}

		private frmDeploy OpenDeploy()
		{
			Load(vsWindowType.vsWindowTypeSolutionExplorer, MakeProject());
			Exec(CommandIDs.DeployFullID);
			return Gui.WaitForForm<frmDeploy>();
		}

		private static void DeployAndWait(frmDeploy deploy)
		{
			// The thread is read before the click so that a finished thread from an earlier
			// deployment in the same dialog is not taken for this one; the wait ends only once a
			// different thread has appeared and stopped.
			System.Threading.Thread before = Gui.Field<System.Threading.Thread>(deploy, "m_deployThread");
			Gui.Click(deploy, "btnDeploy");
			Gui.WaitFor(() => Gui.Field<System.Threading.Thread>(deploy, "m_deployThread") != before && !Gui.Field<System.Threading.Thread>(deploy, "m_deployThread").IsAlive, "the deployment");
			Assert.Equal("Finished deployment", Gui.Ui(() => Gui.Field<Label>(deploy, "lblInfo").Text));
		}

		[Fact]
		public void DeployTakesTheProjectsOutputToADirectoryAnFtpServerAndAZipFile()
		{
			using (FtpServer server = new FtpServer(Path.Combine(Root, "ftp")))
			{
				Config config = new Config();
				config.Profiles[0].FtpProfiles.Add(new FtpProfile("Local", "127.0.0.1", FtpServer.User, FtpServer.Password, "www", server.Port, true));
				config.Save();
				frmDeploy deploy = OpenDeploy();
				Assert.Equal("Release", Gui.Field<string>(deploy, "m_projectConfig"));

				Gui.Ui(() => Gui.Field<RadioButton>(deploy, "rbDestinationDirectory").Checked = true);
				Gui.Ui(() => Gui.Field<TextBox>(deploy, "tbDestinationDirectory").Text = Path.Combine(Root, "dest"));
				DeployAndWait(deploy);
				Assert.True(File.Exists(Path.Combine(Root, "dest", "bin", "Web.dll")));

				Gui.Ui(() => Gui.Field<RadioButton>(deploy, "rbDestinationFTP").Checked = true);
				Gui.Ui(() => Gui.Field<ComboBox>(deploy, "cbDestinationFTP").SelectedIndex = 0);
				DeployAndWait(deploy);
				Assert.True(File.Exists(Path.Combine(server.Folder, "www", "bin", "Web.dll")));

				Gui.Ui(() => Gui.Field<RadioButton>(deploy, "rbDestinationZipFile").Checked = true);
				Gui.Ui(() => Gui.Field<TextBox>(deploy, "tbDestinationZipFile").Text = Path.Combine(Root, "web.zip"));
				DeployAndWait(deploy);
				Assert.True(File.Exists(Path.Combine(Root, "web.zip")));
			}
		}

		[Fact]
		public void APreOrPostDeployCommandThatCannotStartIsAnErrorAndTheDialogIsFreedAgain()
		{
			Config config = new Config();
			config.Profiles[0].PreDeployCommand = Path.Combine(Root, "missing.sh");
			config.Save();
			frmDeploy deploy = OpenDeploy();
			Gui.Ui(() => Gui.Field<RadioButton>(deploy, "rbDestinationDirectory").Checked = true);
			Gui.Ui(() => Gui.Field<TextBox>(deploy, "tbDestinationDirectory").Text = Path.Combine(Root, "dest"));
			// First pass: the pre-deploy command cannot start, so nothing is copied; second pass:
			// the same command is moved to post-deploy, so the copy happens before the error.
			foreach (bool pre in new[] { true, false })
			{
				Gui.Click(deploy, "btnDeploy");

				Assert.NotEmpty(Gui.Answer());
				// In both passes the dialog must still reach Finished deployment with Close
				// enabled again.
				Gui.WaitFor(() => Gui.Field<Label>(deploy, "lblInfo").Text == "Finished deployment" && Gui.Field<Button>(deploy, "btnClose").Enabled, "the dialog to be freed");
				Assert.Equal(!pre, File.Exists(Path.Combine(Root, "dest", "bin", "Web.dll")));
				Gui.Ui(delegate { Profile profile = Gui.Field<Config>(deploy, "m_config").ActiveProfile; profile.PostDeployCommand = profile.PreDeployCommand; profile.PreDeployCommand = ""; });
			}
		}

		[Fact]
		public void CancelDuringADeployRestoresTheBackup()
		{
			// Many files keep the deployment busy long enough for the second click to land while
			// it is still copying.
			for (int i = 0; i < 2000; i++)
				Write("web/bin/page" + i + ".aspx", "page");
			Write("dest/bin/Web.dll", "live");
			Config config = new Config();
			config.Profiles[0].BackupFiles = true;
			config.Profiles[0].BackupFilesToTemporary = true;
			config.Profiles[0].OverwriteTarget = false;
			config.Save();
			frmDeploy deploy = OpenDeploy();
			Gui.Ui(() => Gui.Field<RadioButton>(deploy, "rbDestinationDirectory").Checked = true);
			Gui.Ui(() => Gui.Field<TextBox>(deploy, "tbDestinationDirectory").Text = Path.Combine(Root, "dest"));
			Gui.Click(deploy, "btnDeploy");
			// Waiting for at least one copied file puts the cancel in the middle of the copy
			// rather than before it starts.
			Gui.WaitFor(() => Gui.Field<TransferBase>(deploy, "m_transfer") != null && Gui.Field<TransferBase>(deploy, "m_transfer").CopiedFiles.Count > 0, "the first copied file");

			// A second click on the same button while a deployment runs cancels it.
			Gui.Click(deploy, "btnDeploy");

			Gui.WaitFor(() => Gui.Field<Label>(deploy, "lblInfo").Text.StartsWith("Cancelled by user"), "the restore");
			Assert.Equal("Cancelled by user, and all files were restored.", Gui.Ui(() => Gui.Field<Label>(deploy, "lblInfo").Text));
			Assert.Equal("live", File.ReadAllText(Path.Combine(Root, "dest", "bin", "Web.dll")));
		}

		[Fact]
		public void ConfigureOpensTheQuickDeployProfileSavesOnOkAndRefusesASecondOpen()
		{
			Load(vsWindowType.vsWindowTypeDocument, null);
			Exec(CommandIDs.ConfigureFullID);
			frmConfigureProfile configure = Gui.WaitForForm<frmConfigureProfile>();
			Assert.Equal("Quick Deploy Profile", Gui.Ui(() => Gui.Field<TextBox>(configure, "tbName").Text));

			Exec(CommandIDs.ConfigureFullID);
			// A second Configure while the first dialog is open only shows a message.
			Assert.StartsWith("The configuration dialog is already open", Gui.Answer());

			Gui.Ui(() => Gui.Field<CheckBox>(configure, "cbCopyEmpty").Checked = true);
			Gui.Click(configure, "btnOK");
			Gui.WaitFor(() => !configure.Visible, "the dialog to close");
			// A freshly loaded Config reads the saved file, so this passes only once OK has
			// written the profile to disk.
			Gui.WaitFor(() => new Config().Profiles[0].CopyEmpty, "the saved profile");
		}
	}
}

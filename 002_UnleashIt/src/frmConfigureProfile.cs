/*
 * Loads one Profile into a five-tab dialog, lets the user edit its values in the controls, and
 * writes them all back only when OK passes validation. While the dialog is open, masks, FTP
 * profiles and plug-in choices live only in the list controls. On OK, each collection of the
 * profile is cleared and rebuilt from them, then the whole Config is saved. No handler writes to
 * m_profile before OK, so Cancel leaves the profile's fields as they were. Plug-ins are found once
 * in the constructor and kept in m_plugins, in the same order as the rows of clbPlugins.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using UnleashIt.Common;
using UnleashIt.Extensibility;

namespace UnleashIt
{
	/// <summary>
	/// Edits every setting of a profile: options, backup and logging, masks, FTP profiles and plug-ins.
	/// </summary>
	public class frmConfigureProfile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl	tabProfile;
		private System.Windows.Forms.TabPage	tabGeneral;
		private System.Windows.Forms.Label	lblName;
		private System.Windows.Forms.TextBox	tbName;
		private System.Windows.Forms.CheckBox	cbDefault;
		private System.Windows.Forms.CheckBox	cbCopyEmpty;
		private System.Windows.Forms.CheckBox	cbAutoFill;
		private System.Windows.Forms.CheckBox	cbOverwriteTarget;
		private System.Windows.Forms.CheckBox	cbShowFilesToCopy;
		private System.Windows.Forms.CheckBox	cbShowFoldersToInclude;
		private System.Windows.Forms.Label	lblPreDeploy;
		private System.Windows.Forms.TextBox	tbPreDeployCommand;
		private System.Windows.Forms.TextBox	tbPreDeployArguments;
		private System.Windows.Forms.Label	lblPostDeploy;
		private System.Windows.Forms.TextBox	tbPostDeployCommand;
		private System.Windows.Forms.TextBox	tbPostDeployArguments;
		private System.Windows.Forms.TabPage	tabBackup;
		private System.Windows.Forms.CheckBox	cbBackupFiles;
		private System.Windows.Forms.CheckBox	cbBackupFilesToTemporary;
		private System.Windows.Forms.CheckBox	cbBackupFilesCreateDirectories;
		private System.Windows.Forms.Label	lblBackupFolder;
		private System.Windows.Forms.TextBox	tbBackupFolder;
		private System.Windows.Forms.CheckBox	cbEnableLogging;
		private System.Windows.Forms.Label	lblLogFile;
		private System.Windows.Forms.TextBox	tbLogFile;
		private System.Windows.Forms.TabPage	tabMasks;
		private System.Windows.Forms.Label	lblFileMasks;
		private System.Windows.Forms.CheckedListBox	clbFileMasks;
		private System.Windows.Forms.TextBox	tbFileMask;
		private System.Windows.Forms.Button	btnAddFileMask;
		private System.Windows.Forms.Button	btnRemoveFileMask;
		private System.Windows.Forms.Label	lblFolderMasks;
		private System.Windows.Forms.CheckedListBox	clbFolderMasks;
		private System.Windows.Forms.TextBox	tbFolderMask;
		private System.Windows.Forms.Button	btnAddFolderMask;
		private System.Windows.Forms.Button	btnRemoveFolderMask;
		private System.Windows.Forms.TabPage	tabFtp;
		private System.Windows.Forms.ListBox	lbFtpProfiles;
		private System.Windows.Forms.Button	btnRemoveFtp;
		private System.Windows.Forms.Label	lblFtpName;
		private System.Windows.Forms.TextBox	tbFtpName;
		private System.Windows.Forms.Label	lblFtpServer;
		private System.Windows.Forms.TextBox	tbFtpServer;
		private System.Windows.Forms.Label	lblFtpPort;
		private System.Windows.Forms.TextBox	tbFtpPort;
		private System.Windows.Forms.Label	lblFtpUserName;
		private System.Windows.Forms.TextBox	tbFtpUserName;
		private System.Windows.Forms.Label	lblFtpPassword;
		private System.Windows.Forms.TextBox	tbFtpPassword;
		private System.Windows.Forms.Label	lblFtpRemoteFolder;
		private System.Windows.Forms.TextBox	tbFtpRemoteFolder;
		private System.Windows.Forms.CheckBox	cbFtpPassive;
		private System.Windows.Forms.Button	btnAddFtp;
		private System.Windows.Forms.TabPage	tabPlugins;
		private System.Windows.Forms.CheckedListBox	clbPlugins;
		private System.Windows.Forms.Label	lblPluginDescription;
		private System.Windows.Forms.Button	btnConfigurePlugin;
		private System.Windows.Forms.Button	btnOK;
		private System.Windows.Forms.Button	btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		/// <summary>
		/// Holds all profiles. It is used for the duplicate-name check, to add a new profile and to
		/// save.
		/// </summary>
		private Config						m_config;
		private Profile						m_profile;
		/// <summary>
		/// True when the constructor got null. Only then does OK add m_profile to
		/// m_config.Profiles.
		/// </summary>
		private bool						m_isNew;
		/// <summary>
		/// Index i matches row i of clbPlugins, because rows are added in this array's order. The
		/// handlers index it with the list's own indices.
		/// </summary>
		private PluginServices.DeployPlugin[]	m_plugins;

		/// <summary>
		/// Edits a profile, or a new one when profile is null; OK saves through the Config and adds a new
		/// profile to its profiles.
		/// </summary>
		public frmConfigureProfile(Config config, Profile profile)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_config = config;
			m_isNew = (profile == null);
			// A new profile exists only in this dialog until OK adds it to m_config.Profiles.
			m_profile = m_isNew ? new Profile("", false, false, false, false, false, "", true, false, false, false, false, "", "", "", "", "") : profile;

			// Every control is filled from the profile here and read back in btnOK_Click, so any
			// new setting needs a line in both places.
			tbName.Text = m_profile.ProfileName;
			cbDefault.Checked = m_profile.IsDefaultProfile;
			cbCopyEmpty.Checked = m_profile.CopyEmpty;
			cbAutoFill.Checked = m_profile.AutoFillDir;
			cbOverwriteTarget.Checked = m_profile.OverwriteTarget;
			cbShowFilesToCopy.Checked = m_profile.ShowFilesToCopy;
			cbShowFoldersToInclude.Checked = m_profile.ShowFoldersToInclude;
			tbPreDeployCommand.Text = m_profile.PreDeployCommand;
			tbPreDeployArguments.Text = m_profile.PreDeployArguments;
			tbPostDeployCommand.Text = m_profile.PostDeployCommand;
			tbPostDeployArguments.Text = m_profile.PostDeployArguments;
			cbBackupFiles.Checked = m_profile.BackupFiles;
			cbBackupFilesToTemporary.Checked = m_profile.BackupFilesToTemporary;
			cbBackupFilesCreateDirectories.Checked = m_profile.BackupFilesCreateDirectories;
			tbBackupFolder.Text = m_profile.BackupFilesDirectory;
			cbEnableLogging.Checked = m_profile.EnableLogging;
			tbLogFile.Text = m_profile.LogFile;

			// The list items are plain mask strings, checked from IsSelected, not Mask objects;
			// btnOK_Click casts them back to string.
			foreach (Mask mask in m_profile.FileMasks)
				clbFileMasks.Items.Add(mask.ItemMask, mask.IsSelected);
			foreach (Mask mask in m_profile.FoldersToExcludeMasks)
				clbFolderMasks.Items.Add(mask.ItemMask, mask.IsSelected);
			// The FtpProfile objects themselves are listed, so each row shows what its ToString
			// returns, and OK copies the same objects back.
			foreach (FtpProfile ftpProfile in m_profile.FtpProfiles)
				lbFtpProfiles.Items.Add(ftpProfile);

			// A plug-in's row is checked when its ID is in the profile's ActivePlugins.
			m_plugins = PluginServices.FindDeploymentPlugins();
			foreach (PluginServices.DeployPlugin plugin in m_plugins)
				clbPlugins.Items.Add(plugin.Plugin.Name, m_profile.ActivePlugins.Contains(plugin.Plugin.ID));
			// The button stays off until a row is selected, because btnConfigurePlugin_Click reads
			// clbPlugins.SelectedIndex.
			btnConfigurePlugin.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabProfile = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.lblName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.cbDefault = new System.Windows.Forms.CheckBox();
			this.cbCopyEmpty = new System.Windows.Forms.CheckBox();
			this.cbAutoFill = new System.Windows.Forms.CheckBox();
			this.cbOverwriteTarget = new System.Windows.Forms.CheckBox();
			this.cbShowFilesToCopy = new System.Windows.Forms.CheckBox();
			this.cbShowFoldersToInclude = new System.Windows.Forms.CheckBox();
			this.lblPreDeploy = new System.Windows.Forms.Label();
			this.tbPreDeployCommand = new System.Windows.Forms.TextBox();
			this.tbPreDeployArguments = new System.Windows.Forms.TextBox();
			this.lblPostDeploy = new System.Windows.Forms.Label();
			this.tbPostDeployCommand = new System.Windows.Forms.TextBox();
			this.tbPostDeployArguments = new System.Windows.Forms.TextBox();
			this.tabBackup = new System.Windows.Forms.TabPage();
			this.cbBackupFiles = new System.Windows.Forms.CheckBox();
			this.cbBackupFilesToTemporary = new System.Windows.Forms.CheckBox();
			this.cbBackupFilesCreateDirectories = new System.Windows.Forms.CheckBox();
			this.lblBackupFolder = new System.Windows.Forms.Label();
			this.tbBackupFolder = new System.Windows.Forms.TextBox();
			this.cbEnableLogging = new System.Windows.Forms.CheckBox();
			this.lblLogFile = new System.Windows.Forms.Label();
			this.tbLogFile = new System.Windows.Forms.TextBox();
			this.tabMasks = new System.Windows.Forms.TabPage();
			this.lblFileMasks = new System.Windows.Forms.Label();
			this.clbFileMasks = new System.Windows.Forms.CheckedListBox();
			this.tbFileMask = new System.Windows.Forms.TextBox();
			this.btnAddFileMask = new System.Windows.Forms.Button();
			this.btnRemoveFileMask = new System.Windows.Forms.Button();
			this.lblFolderMasks = new System.Windows.Forms.Label();
			this.clbFolderMasks = new System.Windows.Forms.CheckedListBox();
			this.tbFolderMask = new System.Windows.Forms.TextBox();
			this.btnAddFolderMask = new System.Windows.Forms.Button();
			this.btnRemoveFolderMask = new System.Windows.Forms.Button();
			this.tabFtp = new System.Windows.Forms.TabPage();
			this.lbFtpProfiles = new System.Windows.Forms.ListBox();
			this.btnRemoveFtp = new System.Windows.Forms.Button();
			this.lblFtpName = new System.Windows.Forms.Label();
			this.tbFtpName = new System.Windows.Forms.TextBox();
			this.lblFtpServer = new System.Windows.Forms.Label();
			this.tbFtpServer = new System.Windows.Forms.TextBox();
			this.lblFtpPort = new System.Windows.Forms.Label();
			this.tbFtpPort = new System.Windows.Forms.TextBox();
			this.lblFtpUserName = new System.Windows.Forms.Label();
			this.tbFtpUserName = new System.Windows.Forms.TextBox();
			this.lblFtpPassword = new System.Windows.Forms.Label();
			this.tbFtpPassword = new System.Windows.Forms.TextBox();
			this.lblFtpRemoteFolder = new System.Windows.Forms.Label();
			this.tbFtpRemoteFolder = new System.Windows.Forms.TextBox();
			this.cbFtpPassive = new System.Windows.Forms.CheckBox();
			this.btnAddFtp = new System.Windows.Forms.Button();
			this.tabPlugins = new System.Windows.Forms.TabPage();
			this.clbPlugins = new System.Windows.Forms.CheckedListBox();
			this.lblPluginDescription = new System.Windows.Forms.Label();
			this.btnConfigurePlugin = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.tabProfile.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.tabBackup.SuspendLayout();
			this.tabMasks.SuspendLayout();
			this.tabFtp.SuspendLayout();
			this.tabPlugins.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabProfile
			// 
			this.tabProfile.Controls.Add(this.tabGeneral);
			this.tabProfile.Controls.Add(this.tabBackup);
			this.tabProfile.Controls.Add(this.tabMasks);
			this.tabProfile.Controls.Add(this.tabFtp);
			this.tabProfile.Controls.Add(this.tabPlugins);
			this.tabProfile.Location = new System.Drawing.Point(8, 8);
			this.tabProfile.Name = "tabProfile";
			this.tabProfile.Size = new System.Drawing.Size(432, 272);
			this.tabProfile.TabIndex = 0;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.Add(this.lblName);
			this.tabGeneral.Controls.Add(this.tbName);
			this.tabGeneral.Controls.Add(this.cbDefault);
			this.tabGeneral.Controls.Add(this.cbCopyEmpty);
			this.tabGeneral.Controls.Add(this.cbAutoFill);
			this.tabGeneral.Controls.Add(this.cbOverwriteTarget);
			this.tabGeneral.Controls.Add(this.cbShowFilesToCopy);
			this.tabGeneral.Controls.Add(this.cbShowFoldersToInclude);
			this.tabGeneral.Controls.Add(this.lblPreDeploy);
			this.tabGeneral.Controls.Add(this.tbPreDeployCommand);
			this.tabGeneral.Controls.Add(this.tbPreDeployArguments);
			this.tabGeneral.Controls.Add(this.lblPostDeploy);
			this.tabGeneral.Controls.Add(this.tbPostDeployCommand);
			this.tabGeneral.Controls.Add(this.tbPostDeployArguments);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Text = "General";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(120, 20);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "&Name:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblName, true);
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(136, 8);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(280, 20);
			this.tbName.TabIndex = 2;
			// 
			// cbDefault
			// 
			this.cbDefault.Location = new System.Drawing.Point(8, 40);
			this.cbDefault.Name = "cbDefault";
			this.cbDefault.Size = new System.Drawing.Size(400, 20);
			this.cbDefault.TabIndex = 3;
			this.cbDefault.Text = "&Default profile";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbDefault, true);
			// 
			// cbCopyEmpty
			// 
			this.cbCopyEmpty.Location = new System.Drawing.Point(8, 64);
			this.cbCopyEmpty.Name = "cbCopyEmpty";
			this.cbCopyEmpty.Size = new System.Drawing.Size(400, 20);
			this.cbCopyEmpty.TabIndex = 4;
			this.cbCopyEmpty.Text = "Copy &empty folders";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbCopyEmpty, true);
			// 
			// cbAutoFill
			// 
			this.cbAutoFill.Location = new System.Drawing.Point(8, 88);
			this.cbAutoFill.Name = "cbAutoFill";
			this.cbAutoFill.Size = new System.Drawing.Size(400, 20);
			this.cbAutoFill.TabIndex = 5;
			this.cbAutoFill.Text = "&Fill in the last used source and destination";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbAutoFill, true);
			// 
			// cbOverwriteTarget
			// 
			this.cbOverwriteTarget.Location = new System.Drawing.Point(8, 112);
			this.cbOverwriteTarget.Name = "cbOverwriteTarget";
			this.cbOverwriteTarget.Size = new System.Drawing.Size(400, 20);
			this.cbOverwriteTarget.TabIndex = 6;
			this.cbOverwriteTarget.Text = "&Overwrite only target files that are older";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbOverwriteTarget, true);
			// 
			// cbShowFilesToCopy
			// 
			this.cbShowFilesToCopy.Location = new System.Drawing.Point(8, 136);
			this.cbShowFilesToCopy.Name = "cbShowFilesToCopy";
			this.cbShowFilesToCopy.Size = new System.Drawing.Size(400, 20);
			this.cbShowFilesToCopy.TabIndex = 7;
			this.cbShowFilesToCopy.Text = "Show the files to &copy before deploying";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbShowFilesToCopy, true);
			// 
			// cbShowFoldersToInclude
			// 
			this.cbShowFoldersToInclude.Location = new System.Drawing.Point(8, 160);
			this.cbShowFoldersToInclude.Name = "cbShowFoldersToInclude";
			this.cbShowFoldersToInclude.Size = new System.Drawing.Size(400, 20);
			this.cbShowFoldersToInclude.TabIndex = 8;
			this.cbShowFoldersToInclude.Text = "Show the folders to &include before deploying";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbShowFoldersToInclude, true);
			// 
			// lblPreDeploy
			// 
			this.lblPreDeploy.Location = new System.Drawing.Point(8, 196);
			this.lblPreDeploy.Name = "lblPreDeploy";
			this.lblPreDeploy.Size = new System.Drawing.Size(120, 20);
			this.lblPreDeploy.TabIndex = 9;
			this.lblPreDeploy.Text = "Pre-deploy command:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblPreDeploy, true);
			// 
			// tbPreDeployCommand
			// 
			this.tbPreDeployCommand.Location = new System.Drawing.Point(136, 192);
			this.tbPreDeployCommand.Name = "tbPreDeployCommand";
			this.tbPreDeployCommand.Size = new System.Drawing.Size(160, 20);
			this.tbPreDeployCommand.TabIndex = 10;
			// 
			// tbPreDeployArguments
			// 
			this.tbPreDeployArguments.Location = new System.Drawing.Point(304, 192);
			this.tbPreDeployArguments.Name = "tbPreDeployArguments";
			this.tbPreDeployArguments.Size = new System.Drawing.Size(112, 20);
			this.tbPreDeployArguments.TabIndex = 11;
			// 
			// lblPostDeploy
			// 
			this.lblPostDeploy.Location = new System.Drawing.Point(8, 224);
			this.lblPostDeploy.Name = "lblPostDeploy";
			this.lblPostDeploy.Size = new System.Drawing.Size(120, 20);
			this.lblPostDeploy.TabIndex = 12;
			this.lblPostDeploy.Text = "Post-deploy command:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblPostDeploy, true);
			// 
			// tbPostDeployCommand
			// 
			this.tbPostDeployCommand.Location = new System.Drawing.Point(136, 220);
			this.tbPostDeployCommand.Name = "tbPostDeployCommand";
			this.tbPostDeployCommand.Size = new System.Drawing.Size(160, 20);
			this.tbPostDeployCommand.TabIndex = 13;
			// 
			// tbPostDeployArguments
			// 
			this.tbPostDeployArguments.Location = new System.Drawing.Point(304, 220);
			this.tbPostDeployArguments.Name = "tbPostDeployArguments";
			this.tbPostDeployArguments.Size = new System.Drawing.Size(112, 20);
			this.tbPostDeployArguments.TabIndex = 14;
			// 
			// tabBackup
			// 
			this.tabBackup.Controls.Add(this.cbBackupFiles);
			this.tabBackup.Controls.Add(this.cbBackupFilesToTemporary);
			this.tabBackup.Controls.Add(this.cbBackupFilesCreateDirectories);
			this.tabBackup.Controls.Add(this.lblBackupFolder);
			this.tabBackup.Controls.Add(this.tbBackupFolder);
			this.tabBackup.Controls.Add(this.cbEnableLogging);
			this.tabBackup.Controls.Add(this.lblLogFile);
			this.tabBackup.Controls.Add(this.tbLogFile);
			this.tabBackup.Name = "tabBackup";
			this.tabBackup.Text = "Backup and Logging";
			// 
			// cbBackupFiles
			// 
			this.cbBackupFiles.Location = new System.Drawing.Point(8, 8);
			this.cbBackupFiles.Name = "cbBackupFiles";
			this.cbBackupFiles.Size = new System.Drawing.Size(400, 20);
			this.cbBackupFiles.TabIndex = 15;
			this.cbBackupFiles.Text = "&Back up the files a deployment overwrites";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbBackupFiles, true);
			// 
			// cbBackupFilesToTemporary
			// 
			this.cbBackupFilesToTemporary.Location = new System.Drawing.Point(24, 32);
			this.cbBackupFilesToTemporary.Name = "cbBackupFilesToTemporary";
			this.cbBackupFilesToTemporary.Size = new System.Drawing.Size(400, 20);
			this.cbBackupFilesToTemporary.TabIndex = 16;
			this.cbBackupFilesToTemporary.Text = "to a &temporary folder";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbBackupFilesToTemporary, true);
			// 
			// cbBackupFilesCreateDirectories
			// 
			this.cbBackupFilesCreateDirectories.Location = new System.Drawing.Point(24, 56);
			this.cbBackupFilesCreateDirectories.Name = "cbBackupFilesCreateDirectories";
			this.cbBackupFilesCreateDirectories.Size = new System.Drawing.Size(400, 20);
			this.cbBackupFilesCreateDirectories.TabIndex = 17;
			this.cbBackupFilesCreateDirectories.Text = "into &dated folders";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbBackupFilesCreateDirectories, true);
			// 
			// lblBackupFolder
			// 
			this.lblBackupFolder.Location = new System.Drawing.Point(24, 84);
			this.lblBackupFolder.Name = "lblBackupFolder";
			this.lblBackupFolder.Size = new System.Drawing.Size(104, 20);
			this.lblBackupFolder.TabIndex = 18;
			this.lblBackupFolder.Text = "Backup folder:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblBackupFolder, true);
			// 
			// tbBackupFolder
			// 
			this.tbBackupFolder.Location = new System.Drawing.Point(136, 80);
			this.tbBackupFolder.Name = "tbBackupFolder";
			this.tbBackupFolder.Size = new System.Drawing.Size(280, 20);
			this.tbBackupFolder.TabIndex = 19;
			// 
			// cbEnableLogging
			// 
			this.cbEnableLogging.Location = new System.Drawing.Point(8, 120);
			this.cbEnableLogging.Name = "cbEnableLogging";
			this.cbEnableLogging.Size = new System.Drawing.Size(400, 20);
			this.cbEnableLogging.TabIndex = 20;
			this.cbEnableLogging.Text = "&Log deployments";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbEnableLogging, true);
			// 
			// lblLogFile
			// 
			this.lblLogFile.Location = new System.Drawing.Point(24, 148);
			this.lblLogFile.Name = "lblLogFile";
			this.lblLogFile.Size = new System.Drawing.Size(104, 20);
			this.lblLogFile.TabIndex = 21;
			this.lblLogFile.Text = "Log file:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblLogFile, true);
			// 
			// tbLogFile
			// 
			this.tbLogFile.Location = new System.Drawing.Point(136, 144);
			this.tbLogFile.Name = "tbLogFile";
			this.tbLogFile.Size = new System.Drawing.Size(280, 20);
			this.tbLogFile.TabIndex = 22;
			// 
			// tabMasks
			// 
			this.tabMasks.Controls.Add(this.lblFileMasks);
			this.tabMasks.Controls.Add(this.clbFileMasks);
			this.tabMasks.Controls.Add(this.tbFileMask);
			this.tabMasks.Controls.Add(this.btnAddFileMask);
			this.tabMasks.Controls.Add(this.btnRemoveFileMask);
			this.tabMasks.Controls.Add(this.lblFolderMasks);
			this.tabMasks.Controls.Add(this.clbFolderMasks);
			this.tabMasks.Controls.Add(this.tbFolderMask);
			this.tabMasks.Controls.Add(this.btnAddFolderMask);
			this.tabMasks.Controls.Add(this.btnRemoveFolderMask);
			this.tabMasks.Name = "tabMasks";
			this.tabMasks.Text = "Masks";
			// 
			// lblFileMasks
			// 
			this.lblFileMasks.Location = new System.Drawing.Point(8, 8);
			this.lblFileMasks.Name = "lblFileMasks";
			this.lblFileMasks.Size = new System.Drawing.Size(200, 20);
			this.lblFileMasks.TabIndex = 23;
			this.lblFileMasks.Text = "File masks:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFileMasks, true);
			// 
			// clbFileMasks
			// 
			this.clbFileMasks.Location = new System.Drawing.Point(8, 28);
			this.clbFileMasks.Name = "clbFileMasks";
			this.clbFileMasks.Size = new System.Drawing.Size(200, 154);
			this.clbFileMasks.TabIndex = 24;
			// 
			// tbFileMask
			// 
			this.tbFileMask.Location = new System.Drawing.Point(8, 188);
			this.tbFileMask.Name = "tbFileMask";
			this.tbFileMask.Size = new System.Drawing.Size(200, 20);
			this.tbFileMask.TabIndex = 25;
			// 
			// btnAddFileMask
			// 
			this.btnAddFileMask.Location = new System.Drawing.Point(8, 214);
			this.btnAddFileMask.Name = "btnAddFileMask";
			this.btnAddFileMask.Size = new System.Drawing.Size(75, 23);
			this.btnAddFileMask.TabIndex = 26;
			this.btnAddFileMask.Text = "&Add";
			this.btnAddFileMask.Click += new System.EventHandler(this.btnAddFileMask_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnAddFileMask, true);
			// 
			// btnRemoveFileMask
			// 
			this.btnRemoveFileMask.Location = new System.Drawing.Point(92, 214);
			this.btnRemoveFileMask.Name = "btnRemoveFileMask";
			this.btnRemoveFileMask.Size = new System.Drawing.Size(75, 23);
			this.btnRemoveFileMask.TabIndex = 27;
			this.btnRemoveFileMask.Text = "&Remove";
			this.btnRemoveFileMask.Click += new System.EventHandler(this.btnRemoveFileMask_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnRemoveFileMask, true);
			// 
			// lblFolderMasks
			// 
			this.lblFolderMasks.Location = new System.Drawing.Point(216, 8);
			this.lblFolderMasks.Name = "lblFolderMasks";
			this.lblFolderMasks.Size = new System.Drawing.Size(200, 20);
			this.lblFolderMasks.TabIndex = 28;
			this.lblFolderMasks.Text = "Folders to exclude masks:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFolderMasks, true);
			// 
			// clbFolderMasks
			// 
			this.clbFolderMasks.Location = new System.Drawing.Point(216, 28);
			this.clbFolderMasks.Name = "clbFolderMasks";
			this.clbFolderMasks.Size = new System.Drawing.Size(200, 154);
			this.clbFolderMasks.TabIndex = 29;
			// 
			// tbFolderMask
			// 
			this.tbFolderMask.Location = new System.Drawing.Point(216, 188);
			this.tbFolderMask.Name = "tbFolderMask";
			this.tbFolderMask.Size = new System.Drawing.Size(200, 20);
			this.tbFolderMask.TabIndex = 30;
			// 
			// btnAddFolderMask
			// 
			this.btnAddFolderMask.Location = new System.Drawing.Point(216, 214);
			this.btnAddFolderMask.Name = "btnAddFolderMask";
			this.btnAddFolderMask.Size = new System.Drawing.Size(75, 23);
			this.btnAddFolderMask.TabIndex = 31;
			this.btnAddFolderMask.Text = "A&dd";
			this.btnAddFolderMask.Click += new System.EventHandler(this.btnAddFolderMask_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnAddFolderMask, true);
			// 
			// btnRemoveFolderMask
			// 
			this.btnRemoveFolderMask.Location = new System.Drawing.Point(300, 214);
			this.btnRemoveFolderMask.Name = "btnRemoveFolderMask";
			this.btnRemoveFolderMask.Size = new System.Drawing.Size(75, 23);
			this.btnRemoveFolderMask.TabIndex = 32;
			this.btnRemoveFolderMask.Text = "Re&move";
			this.btnRemoveFolderMask.Click += new System.EventHandler(this.btnRemoveFolderMask_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnRemoveFolderMask, true);
			// 
			// tabFtp
			// 
			this.tabFtp.Controls.Add(this.lbFtpProfiles);
			this.tabFtp.Controls.Add(this.btnRemoveFtp);
			this.tabFtp.Controls.Add(this.lblFtpName);
			this.tabFtp.Controls.Add(this.tbFtpName);
			this.tabFtp.Controls.Add(this.lblFtpServer);
			this.tabFtp.Controls.Add(this.tbFtpServer);
			this.tabFtp.Controls.Add(this.lblFtpPort);
			this.tabFtp.Controls.Add(this.tbFtpPort);
			this.tabFtp.Controls.Add(this.lblFtpUserName);
			this.tabFtp.Controls.Add(this.tbFtpUserName);
			this.tabFtp.Controls.Add(this.lblFtpPassword);
			this.tabFtp.Controls.Add(this.tbFtpPassword);
			this.tabFtp.Controls.Add(this.lblFtpRemoteFolder);
			this.tabFtp.Controls.Add(this.tbFtpRemoteFolder);
			this.tabFtp.Controls.Add(this.cbFtpPassive);
			this.tabFtp.Controls.Add(this.btnAddFtp);
			this.tabFtp.Name = "tabFtp";
			this.tabFtp.Text = "FTP Profiles";
			// 
			// lbFtpProfiles
			// 
			this.lbFtpProfiles.Location = new System.Drawing.Point(8, 8);
			this.lbFtpProfiles.Name = "lbFtpProfiles";
			this.lbFtpProfiles.Size = new System.Drawing.Size(160, 200);
			this.lbFtpProfiles.TabIndex = 33;
			// 
			// btnRemoveFtp
			// 
			this.btnRemoveFtp.Location = new System.Drawing.Point(8, 214);
			this.btnRemoveFtp.Name = "btnRemoveFtp";
			this.btnRemoveFtp.Size = new System.Drawing.Size(75, 23);
			this.btnRemoveFtp.TabIndex = 34;
			this.btnRemoveFtp.Text = "&Remove";
			this.btnRemoveFtp.Click += new System.EventHandler(this.btnRemoveFtp_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnRemoveFtp, true);
			// 
			// lblFtpName
			// 
			this.lblFtpName.Location = new System.Drawing.Point(176, 12);
			this.lblFtpName.Name = "lblFtpName";
			this.lblFtpName.Size = new System.Drawing.Size(88, 20);
			this.lblFtpName.TabIndex = 35;
			this.lblFtpName.Text = "Name:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFtpName, true);
			// 
			// tbFtpName
			// 
			this.tbFtpName.Location = new System.Drawing.Point(264, 8);
			this.tbFtpName.Name = "tbFtpName";
			this.tbFtpName.Size = new System.Drawing.Size(152, 20);
			this.tbFtpName.TabIndex = 36;
			// 
			// lblFtpServer
			// 
			this.lblFtpServer.Location = new System.Drawing.Point(176, 36);
			this.lblFtpServer.Name = "lblFtpServer";
			this.lblFtpServer.Size = new System.Drawing.Size(88, 20);
			this.lblFtpServer.TabIndex = 37;
			this.lblFtpServer.Text = "Server:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFtpServer, true);
			// 
			// tbFtpServer
			// 
			this.tbFtpServer.Location = new System.Drawing.Point(264, 32);
			this.tbFtpServer.Name = "tbFtpServer";
			this.tbFtpServer.Size = new System.Drawing.Size(152, 20);
			this.tbFtpServer.TabIndex = 38;
			// 
			// lblFtpPort
			// 
			this.lblFtpPort.Location = new System.Drawing.Point(176, 60);
			this.lblFtpPort.Name = "lblFtpPort";
			this.lblFtpPort.Size = new System.Drawing.Size(88, 20);
			this.lblFtpPort.TabIndex = 39;
			this.lblFtpPort.Text = "Port:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFtpPort, true);
			// 
			// tbFtpPort
			// 
			this.tbFtpPort.Location = new System.Drawing.Point(264, 56);
			this.tbFtpPort.Name = "tbFtpPort";
			this.tbFtpPort.Size = new System.Drawing.Size(152, 20);
			this.tbFtpPort.TabIndex = 40;
			this.tbFtpPort.Text = "21";
			// 
			// lblFtpUserName
			// 
			this.lblFtpUserName.Location = new System.Drawing.Point(176, 84);
			this.lblFtpUserName.Name = "lblFtpUserName";
			this.lblFtpUserName.Size = new System.Drawing.Size(88, 20);
			this.lblFtpUserName.TabIndex = 41;
			this.lblFtpUserName.Text = "User name:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFtpUserName, true);
			// 
			// tbFtpUserName
			// 
			this.tbFtpUserName.Location = new System.Drawing.Point(264, 80);
			this.tbFtpUserName.Name = "tbFtpUserName";
			this.tbFtpUserName.Size = new System.Drawing.Size(152, 20);
			this.tbFtpUserName.TabIndex = 42;
			// 
			// lblFtpPassword
			// 
			this.lblFtpPassword.Location = new System.Drawing.Point(176, 108);
			this.lblFtpPassword.Name = "lblFtpPassword";
			this.lblFtpPassword.Size = new System.Drawing.Size(88, 20);
			this.lblFtpPassword.TabIndex = 43;
			this.lblFtpPassword.Text = "Password:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFtpPassword, true);
			// 
			// tbFtpPassword
			// 
			this.tbFtpPassword.Location = new System.Drawing.Point(264, 104);
			this.tbFtpPassword.Name = "tbFtpPassword";
			this.tbFtpPassword.Size = new System.Drawing.Size(152, 20);
			this.tbFtpPassword.TabIndex = 44;
			this.tbFtpPassword.PasswordChar = '*';
			// 
			// lblFtpRemoteFolder
			// 
			this.lblFtpRemoteFolder.Location = new System.Drawing.Point(176, 132);
			this.lblFtpRemoteFolder.Name = "lblFtpRemoteFolder";
			this.lblFtpRemoteFolder.Size = new System.Drawing.Size(88, 20);
			this.lblFtpRemoteFolder.TabIndex = 45;
			this.lblFtpRemoteFolder.Text = "Remote folder:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblFtpRemoteFolder, true);
			// 
			// tbFtpRemoteFolder
			// 
			this.tbFtpRemoteFolder.Location = new System.Drawing.Point(264, 128);
			this.tbFtpRemoteFolder.Name = "tbFtpRemoteFolder";
			this.tbFtpRemoteFolder.Size = new System.Drawing.Size(152, 20);
			this.tbFtpRemoteFolder.TabIndex = 46;
			// 
			// cbFtpPassive
			// 
			this.cbFtpPassive.Location = new System.Drawing.Point(264, 156);
			this.cbFtpPassive.Name = "cbFtpPassive";
			this.cbFtpPassive.Size = new System.Drawing.Size(152, 20);
			this.cbFtpPassive.TabIndex = 47;
			this.cbFtpPassive.Text = "&Passive transfer";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbFtpPassive, true);
			// 
			// btnAddFtp
			// 
			this.btnAddFtp.Location = new System.Drawing.Point(340, 184);
			this.btnAddFtp.Name = "btnAddFtp";
			this.btnAddFtp.Size = new System.Drawing.Size(75, 23);
			this.btnAddFtp.TabIndex = 48;
			this.btnAddFtp.Text = "&Add";
			this.btnAddFtp.Click += new System.EventHandler(this.btnAddFtp_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnAddFtp, true);
			// 
			// tabPlugins
			// 
			this.tabPlugins.Controls.Add(this.clbPlugins);
			this.tabPlugins.Controls.Add(this.lblPluginDescription);
			this.tabPlugins.Controls.Add(this.btnConfigurePlugin);
			this.tabPlugins.Name = "tabPlugins";
			this.tabPlugins.Text = "Plug-ins";
			// 
			// clbPlugins
			// 
			this.clbPlugins.Location = new System.Drawing.Point(8, 8);
			this.clbPlugins.Name = "clbPlugins";
			this.clbPlugins.Size = new System.Drawing.Size(408, 154);
			this.clbPlugins.TabIndex = 49;
			this.clbPlugins.SelectedIndexChanged += new System.EventHandler(this.clbPlugins_SelectedIndexChanged);
			// 
			// lblPluginDescription
			// 
			this.lblPluginDescription.Location = new System.Drawing.Point(8, 168);
			this.lblPluginDescription.Name = "lblPluginDescription";
			this.lblPluginDescription.Size = new System.Drawing.Size(320, 40);
			this.lblPluginDescription.TabIndex = 50;
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblPluginDescription, true);
			// 
			// btnConfigurePlugin
			// 
			this.btnConfigurePlugin.Location = new System.Drawing.Point(340, 214);
			this.btnConfigurePlugin.Name = "btnConfigurePlugin";
			this.btnConfigurePlugin.Size = new System.Drawing.Size(75, 23);
			this.btnConfigurePlugin.TabIndex = 51;
			this.btnConfigurePlugin.Text = "Con&figure...";
			this.btnConfigurePlugin.Click += new System.EventHandler(this.btnConfigurePlugin_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnConfigurePlugin, true);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(284, 288);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 52;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(368, 288);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 53;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// frmConfigureProfile
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(448, 320);
			this.Text = "Unleash It - Configure Profile";
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabProfile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmConfigureProfile";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.tabProfile.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabBackup.ResumeLayout(false);
			this.tabMasks.ResumeLayout(false);
			this.tabFtp.ResumeLayout(false);
			this.tabPlugins.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Trimming first means a name of only spaces counts as empty.
			string name = tbName.Text.Trim();
			if (name.Length == 0)
			{
				MessageBox.Show(this, "Please enter a name for the profile.", "Configure Profile", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (Profile profile in m_config.Profiles)
			{
				// The edited profile is skipped by reference. Renaming 'Live' to 'LIVE' is
				// therefore allowed, while another profile already called 'live' blocks it.
				if (profile != m_profile && profile.ProfileName.ToLower() == name.ToLower())
				{
					MessageBox.Show(this, "A profile named '" + name + "' already exists.", "Configure Profile", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}

			// All checks run before any field is set, so a rejected OK leaves the profile
			// unchanged.
			m_profile.ProfileName = name;
			m_profile.IsDefaultProfile = cbDefault.Checked;
			m_profile.CopyEmpty = cbCopyEmpty.Checked;
			m_profile.AutoFillDir = cbAutoFill.Checked;
			m_profile.OverwriteTarget = cbOverwriteTarget.Checked;
			m_profile.ShowFilesToCopy = cbShowFilesToCopy.Checked;
			m_profile.ShowFoldersToInclude = cbShowFoldersToInclude.Checked;
			m_profile.PreDeployCommand = tbPreDeployCommand.Text;
			m_profile.PreDeployArguments = tbPreDeployArguments.Text;
			m_profile.PostDeployCommand = tbPostDeployCommand.Text;
			m_profile.PostDeployArguments = tbPostDeployArguments.Text;
			m_profile.BackupFiles = cbBackupFiles.Checked;
			m_profile.BackupFilesToTemporary = cbBackupFilesToTemporary.Checked;
			m_profile.BackupFilesCreateDirectories = cbBackupFilesCreateDirectories.Checked;
			m_profile.BackupFilesDirectory = tbBackupFolder.Text;
			m_profile.EnableLogging = cbEnableLogging.Checked;
			m_profile.LogFile = tbLogFile.Text;

			// Clear-then-rebuild makes the list the only source. Removed rows drop out, order
			// follows the list, and each new Mask takes its row's check mark.
			m_profile.FileMasks.Clear();
			for (int i = 0; i < clbFileMasks.Items.Count; i++)
				m_profile.FileMasks.Add(new Mask((string)clbFileMasks.Items[i], clbFileMasks.GetItemChecked(i)));

			m_profile.FoldersToExcludeMasks.Clear();
			for (int i = 0; i < clbFolderMasks.Items.Count; i++)
				m_profile.FoldersToExcludeMasks.Add(new Mask((string)clbFolderMasks.Items[i], clbFolderMasks.GetItemChecked(i)));

			// The same FtpProfile objects go back in, so the entries the user kept keep their
			// stored values.
			m_profile.FtpProfiles.Clear();
			foreach (FtpProfile ftpProfile in lbFtpProfiles.Items)
				m_profile.FtpProfiles.Add(ftpProfile);

			m_profile.ActivePlugins.Clear();
			// CheckedIndices are positions in clbPlugins, mapped through m_plugins to IDs. An ID
			// whose plug-in was not found this time is dropped from ActivePlugins.
			foreach (int index in clbPlugins.CheckedIndices)
				m_profile.ActivePlugins.Add(m_plugins[index].Plugin.ID);

			if (m_isNew)
				m_config.Profiles.Add(m_profile);
			// The Config is saved whether the profile is new or edited.
			m_config.Save();

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnAddFileMask_Click(object sender, System.EventArgs e)
		{
			AddMask(clbFileMasks, tbFileMask);
		}

		private void btnRemoveFileMask_Click(object sender, System.EventArgs e)
		{
			// With no selection, SelectedIndex is -1 and nothing is removed.
			if (clbFileMasks.SelectedIndex >= 0)
				clbFileMasks.Items.RemoveAt(clbFileMasks.SelectedIndex);
		}

		private void btnAddFolderMask_Click(object sender, System.EventArgs e)
		{
			AddMask(clbFolderMasks, tbFolderMask);
		}

		private void btnRemoveFolderMask_Click(object sender, System.EventArgs e)
		{
			if (clbFolderMasks.SelectedIndex >= 0)
				clbFolderMasks.Items.RemoveAt(clbFolderMasks.SelectedIndex);
		}

		private void btnAddFtp_Click(object sender, System.EventArgs e)
		{
			int port;
			// The server must not be blank, and the port must parse as a positive integer: '21'
			// passes, while '0', '-5', 'abc' and an empty box fail.
			if (tbFtpServer.Text.Trim().Length == 0 || !int.TryParse(tbFtpPort.Text, out port) || port <= 0)
			{
				MessageBox.Show(this, "Please enter the FTP server and a port number.", "Configure Profile", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			// The values are encrypted as they are stored, and FtpProfile does not hand them back:
			// a profile is entered whole, or removed.
			lbFtpProfiles.Items.Add(new FtpProfile(tbFtpName.Text.Trim(), tbFtpServer.Text.Trim(), tbFtpUserName.Text, tbFtpPassword.Text, tbFtpRemoteFolder.Text.Trim(), port, cbFtpPassive.Checked));
			// The fields are emptied and the port is reset to 21, the value the designer sets,
			// ready for the next entry.
			tbFtpName.Text = tbFtpServer.Text = tbFtpUserName.Text = tbFtpPassword.Text = tbFtpRemoteFolder.Text = "";
			tbFtpPort.Text = "21";
		}

		private void btnRemoveFtp_Click(object sender, System.EventArgs e)
		{
			if (lbFtpProfiles.SelectedIndex >= 0)
				lbFtpProfiles.Items.RemoveAt(lbFtpProfiles.SelectedIndex);
		}

		private void clbPlugins_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = clbPlugins.SelectedIndex;
			// Configure is enabled only for a selected plug-in that reports HasConfiguration. With
			// no selection the description is blanked.
			btnConfigurePlugin.Enabled = index >= 0 && m_plugins[index].Plugin.HasConfiguration;
			lblPluginDescription.Text = index >= 0 ? m_plugins[index].Plugin.Description : "";
		}

		private void btnConfigurePlugin_Click(object sender, System.EventArgs e)
		{
			// The plug-in keeps its settings under the profile's name, as it stands in the dialog.
			Profile profile = m_profile.Copy();
			// Renaming the copy rather than m_profile leaves the profile itself untouched if the
			// dialog is then cancelled.
			profile.ProfileName = tbName.Text.Trim();
			// SelectedIndex is valid here, because the button is enabled only while a row with
			// configuration is selected.
			m_plugins[clbPlugins.SelectedIndex].Plugin.ShowConfiguration(this, profile);
		}

		#endregion

		/// <summary>
		/// Shared by both mask lists. It trims the text, ignores blank text and text already in the
		/// list by exact match, adds new masks checked, and always empties the box. For example, '
		/// *.bak ' is added as '*.bak', and a second '*.bak' only clears the box.
		/// </summary>
		private void AddMask(CheckedListBox masks, TextBox mask)
		{
			if (mask.Text.Trim().Length > 0 && !masks.Items.Contains(mask.Text.Trim()))
				masks.Items.Add(mask.Text.Trim(), true);
			mask.Text = "";
		}
	}
}

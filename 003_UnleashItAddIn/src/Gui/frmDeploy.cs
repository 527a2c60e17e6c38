/*
 * Runs a one-off deployment of the current project, using the profile named "quick deploy
 * profile", to a directory, an FTP profile or a zip file. On load it makes that profile active,
 * fills the mask lists and FTP combo from it, and restores the last-used destination. A Deploy
 * click validates the inputs and builds a transfer object from the checked masks. It writes the
 * choices into the active profile, hooks the transfer's progress events, and runs StartDeployment
 * on a worker thread, which reaches the UI only through Invoke. A second click cancels: a restore
 * thread waits for the aborted deploy thread, restores backed-up files and reports.
 * m_isCurrentlyDeploying is shared by all three threads and blocks closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Xml.Xsl;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using static UnleashIt.Extensibility.PluginServices;

namespace UnleashIt.AddIn.Gui
{
	/// <summary>
	/// Summary description for frmDeploy.
	/// </summary>
	public class frmDeploy : System.Windows.Forms.Form
	{
		/// <summary>
		/// Config passed in by the caller; LoadActiveProfile picks its active profile, and the
		/// deploy click writes the last-used source and destination values into that profile.
		/// </summary>
		private UnleashIt.Common.Config m_config;
		/// <summary>
		/// Copied into the profile's LastUsedSourceProject by LoadActiveProfile; the worker threads
		/// read it from the profile, not from this field.
		/// </summary>
		private string m_projectFile;
		private string m_projectConfig;
		/// <summary>
		/// True from a Deploy click until a worker thread finishes. It decides whether the Deploy
		/// button deploys or cancels, and whether the form may close. It is written from the UI
		/// thread and both worker threads.
		/// </summary>
		private bool m_isCurrentlyDeploying;
		/// <summary>
		/// Transfer built for the current run and shared by the deploy and restore threads; its
		/// CopiedFiles and FailedFiles choose the final cancel message.
		/// </summary>
		private UnleashIt.Common.TransferBase m_transfer;
		/// <summary>
		/// Set by StartDeployment when backing up, then read by StartRestore to restore from and,
		/// for temporary backups, to delete.
		/// </summary>
		private string m_backupPath;
		/// <summary>
		/// Checked for IsAlive and state by CancelCopy and StartRestore, so it must be assigned
		/// before any cancel can run.
		/// </summary>
		private Thread m_deployThread;
		private Thread m_restoreThread;
		private DeployPlugin[] m_plugins;

		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.Windows.Forms.PictureBox pbSingleImage;
		private System.Windows.Forms.GroupBox grpDestination;
		private System.Windows.Forms.ComboBox cbDestinationFTP;
		private System.Windows.Forms.Button btnDestinationZipFile;
		private System.Windows.Forms.TextBox tbDestinationZipFile;
		private System.Windows.Forms.RadioButton rbDestinationZipFile;
		private System.Windows.Forms.Button btnDestinationDirectory;
		private System.Windows.Forms.TextBox tbDestinationDirectory;
		private System.Windows.Forms.RadioButton rbDestinationFTP;
		private System.Windows.Forms.RadioButton rbDestinationDirectory;
		private System.Windows.Forms.TabControl tabCtrlMasks;
		private System.Windows.Forms.TabPage tabFileMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbSelectAll;
		private System.Windows.Forms.CheckedListBox clbFileMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbUnselectAll;
		private System.Windows.Forms.TabPage tabFolderMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbFolderSelectAll;
		private System.Windows.Forms.CheckedListBox clbFolderMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbFolderUnselectAll;
		private System.Windows.Forms.Button btnDeploy;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.ProgressBar pbProgress;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.FolderBrowserDialog fbd;
		private System.Windows.Forms.SaveFileDialog sfd;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Delegate types for Invoke, which runs form methods on the UI thread from the worker
		/// threads; DeploymentDelegate matches StartDeployment.
		/// </summary>
		private delegate void DeploymentDelegate(SourceType s, DestinationType d);
		private delegate void InformationTextDelegate(string s);
		private delegate void ProgressBarDelegate(int i);
		private delegate void FileDeployingDelegate(FileCopyInfo file);
		private delegate void EnableDisableDelegate(bool b);
		private delegate void MultipleDeployDelegate();

		/// <summary>
		/// Only stores the arguments; the profile and lists are loaded later by the Load event.
		/// </summary>
		public frmDeploy(UnleashIt.Common.Config config, string projectFile, string projectConfig)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_config = config;
			m_projectFile = projectFile;
			m_projectConfig = projectConfig;
			m_isCurrentlyDeploying = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases the designer's component container only on explicit disposal, then lets the
			// base form release its controls.
			if( disposing )
			{
				if(components != null)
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmDeploy));
      this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
      this.pbSingleImage = new System.Windows.Forms.PictureBox();
      this.grpDestination = new System.Windows.Forms.GroupBox();
      this.cbDestinationFTP = new System.Windows.Forms.ComboBox();
      this.btnDestinationZipFile = new System.Windows.Forms.Button();
      this.tbDestinationZipFile = new System.Windows.Forms.TextBox();
      this.rbDestinationZipFile = new System.Windows.Forms.RadioButton();
      this.btnDestinationDirectory = new System.Windows.Forms.Button();
      this.tbDestinationDirectory = new System.Windows.Forms.TextBox();
      this.rbDestinationFTP = new System.Windows.Forms.RadioButton();
      this.rbDestinationDirectory = new System.Windows.Forms.RadioButton();
      this.tabFileMasks = new System.Windows.Forms.TabPage();
      this.lkbSelectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
      this.clbFileMasks = new System.Windows.Forms.CheckedListBox();
      this.lkbUnselectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
      this.tabFolderMasks = new System.Windows.Forms.TabPage();
      this.lkbFolderSelectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
      this.clbFolderMasks = new System.Windows.Forms.CheckedListBox();
      this.lkbFolderUnselectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
      this.btnDeploy = new System.Windows.Forms.Button();
      this.lblInfo = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.btnClose = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.pbProgress = new System.Windows.Forms.ProgressBar();
      this.tabCtrlMasks = new System.Windows.Forms.TabControl();
      this.fbd = new System.Windows.Forms.FolderBrowserDialog();
      this.sfd = new System.Windows.Forms.SaveFileDialog();
      this.grpDestination.SuspendLayout();
      this.tabFileMasks.SuspendLayout();
      this.tabFolderMasks.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.tabCtrlMasks.SuspendLayout();
      this.SuspendLayout();
      // 
      // pbSingleImage
      // 
      this.pbSingleImage.Image = ((System.Drawing.Image)(resources.GetObject("pbSingleImage.Image")));
      this.pbSingleImage.Location = new System.Drawing.Point(408, 8);
      this.pbSingleImage.Name = "pbSingleImage";
      this.pbSingleImage.Size = new System.Drawing.Size(188, 40);
      this.pbSingleImage.TabIndex = 10;
      this.pbSingleImage.TabStop = false;
      this.visualStyleProvider1.SetVisualStyleSupport(this.pbSingleImage, true);
      // 
      // grpDestination
      // 
      this.grpDestination.Controls.Add(this.cbDestinationFTP);
      this.grpDestination.Controls.Add(this.btnDestinationZipFile);
      this.grpDestination.Controls.Add(this.tbDestinationZipFile);
      this.grpDestination.Controls.Add(this.rbDestinationZipFile);
      this.grpDestination.Controls.Add(this.btnDestinationDirectory);
      this.grpDestination.Controls.Add(this.tbDestinationDirectory);
      this.grpDestination.Controls.Add(this.rbDestinationFTP);
      this.grpDestination.Controls.Add(this.rbDestinationDirectory);
      this.grpDestination.Location = new System.Drawing.Point(8, 64);
      this.grpDestination.Name = "grpDestination";
      this.grpDestination.Size = new System.Drawing.Size(392, 104);
      this.grpDestination.TabIndex = 8;
      this.grpDestination.TabStop = false;
      this.grpDestination.Text = "Destination Selection:";
      this.visualStyleProvider1.SetVisualStyleSupport(this.grpDestination, true);
      // 
      // cbDestinationFTP
      // 
      this.cbDestinationFTP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbDestinationFTP.Location = new System.Drawing.Point(88, 48);
      this.cbDestinationFTP.Name = "cbDestinationFTP";
      this.cbDestinationFTP.Size = new System.Drawing.Size(296, 21);
      this.cbDestinationFTP.TabIndex = 4;
      // 
      // btnDestinationZipFile
      // 
      this.btnDestinationZipFile.Image = ((System.Drawing.Image)(resources.GetObject("btnDestinationZipFile.Image")));
      this.btnDestinationZipFile.Location = new System.Drawing.Point(360, 71);
      this.btnDestinationZipFile.Name = "btnDestinationZipFile";
      this.btnDestinationZipFile.Size = new System.Drawing.Size(24, 22);
      this.btnDestinationZipFile.TabIndex = 7;
      this.visualStyleProvider1.SetVisualStyleSupport(this.btnDestinationZipFile, true);
      this.btnDestinationZipFile.Click += new System.EventHandler(this.btnDestinationZipFile_Click);
      // 
      // tbDestinationZipFile
      // 
      this.tbDestinationZipFile.Location = new System.Drawing.Point(88, 72);
      this.tbDestinationZipFile.Name = "tbDestinationZipFile";
      this.tbDestinationZipFile.Size = new System.Drawing.Size(272, 19);
      this.tbDestinationZipFile.TabIndex = 6;
      this.tbDestinationZipFile.Text = "";
      this.visualStyleProvider1.SetVisualStyleSupport(this.tbDestinationZipFile, true);
      // 
      // rbDestinationZipFile
      // 
      this.rbDestinationZipFile.Location = new System.Drawing.Point(16, 72);
      this.rbDestinationZipFile.Name = "rbDestinationZipFile";
      this.rbDestinationZipFile.TabIndex = 5;
      this.rbDestinationZipFile.Text = "Zip File:";
      this.visualStyleProvider1.SetVisualStyleSupport(this.rbDestinationZipFile, true);
      this.rbDestinationZipFile.CheckedChanged += new System.EventHandler(this.rbDestinationZipFile_CheckedChanged);
      // 
      // btnDestinationDirectory
      // 
      this.btnDestinationDirectory.Image = ((System.Drawing.Image)(resources.GetObject("btnDestinationDirectory.Image")));
      this.btnDestinationDirectory.Location = new System.Drawing.Point(360, 23);
      this.btnDestinationDirectory.Name = "btnDestinationDirectory";
      this.btnDestinationDirectory.Size = new System.Drawing.Size(24, 22);
      this.btnDestinationDirectory.TabIndex = 2;
      this.visualStyleProvider1.SetVisualStyleSupport(this.btnDestinationDirectory, true);
      this.btnDestinationDirectory.Click += new System.EventHandler(this.btnDestinationDirectory_Click);
      // 
      // tbDestinationDirectory
      // 
      this.tbDestinationDirectory.Location = new System.Drawing.Point(88, 24);
      this.tbDestinationDirectory.Name = "tbDestinationDirectory";
      this.tbDestinationDirectory.Size = new System.Drawing.Size(272, 19);
      this.tbDestinationDirectory.TabIndex = 1;
      this.tbDestinationDirectory.Text = "";
      this.visualStyleProvider1.SetVisualStyleSupport(this.tbDestinationDirectory, true);
      // 
      // rbDestinationFTP
      // 
      this.rbDestinationFTP.Location = new System.Drawing.Point(16, 48);
      this.rbDestinationFTP.Name = "rbDestinationFTP";
      this.rbDestinationFTP.TabIndex = 3;
      this.rbDestinationFTP.Text = "FTP Profile:";
      this.visualStyleProvider1.SetVisualStyleSupport(this.rbDestinationFTP, true);
      this.rbDestinationFTP.CheckedChanged += new System.EventHandler(this.rbDestinationFTP_CheckedChanged);
      // 
      // rbDestinationDirectory
      // 
      this.rbDestinationDirectory.Location = new System.Drawing.Point(16, 24);
      this.rbDestinationDirectory.Name = "rbDestinationDirectory";
      this.rbDestinationDirectory.Size = new System.Drawing.Size(80, 24);
      this.rbDestinationDirectory.TabIndex = 0;
      this.rbDestinationDirectory.Text = "Directory:";
      this.visualStyleProvider1.SetVisualStyleSupport(this.rbDestinationDirectory, true);
      this.rbDestinationDirectory.CheckedChanged += new System.EventHandler(this.rbDestinationDirectory_CheckedChanged);
      // 
      // tabFileMasks
      // 
      this.tabFileMasks.Controls.Add(this.lkbSelectAll);
      this.tabFileMasks.Controls.Add(this.clbFileMasks);
      this.tabFileMasks.Controls.Add(this.lkbUnselectAll);
      this.tabFileMasks.Location = new System.Drawing.Point(4, 22);
      this.tabFileMasks.Name = "tabFileMasks";
      this.tabFileMasks.Size = new System.Drawing.Size(176, 177);
      this.tabFileMasks.TabIndex = 0;
      this.tabFileMasks.Text = "File Masks";
      this.visualStyleProvider1.SetVisualStyleSupport(this.tabFileMasks, true);
      // 
      // lkbSelectAll
      // 
      this.lkbSelectAll.Location = new System.Drawing.Point(24, 152);
      this.lkbSelectAll.Name = "lkbSelectAll";
      this.lkbSelectAll.Size = new System.Drawing.Size(56, 16);
      this.lkbSelectAll.TabIndex = 1;
      this.lkbSelectAll.TabStop = true;
      this.lkbSelectAll.Text = "Select All";
      this.lkbSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbSelectAll_LinkClicked);
      // 
      // clbFileMasks
      // 
      this.clbFileMasks.CheckOnClick = true;
      this.clbFileMasks.Location = new System.Drawing.Point(8, 8);
      this.clbFileMasks.Name = "clbFileMasks";
      this.clbFileMasks.Size = new System.Drawing.Size(160, 130);
      this.clbFileMasks.Sorted = true;
      this.clbFileMasks.TabIndex = 0;
      this.visualStyleProvider1.SetVisualStyleSupport(this.clbFileMasks, true);
      this.clbFileMasks.SelectedIndexChanged += new System.EventHandler(this.clbFileMasks_SelectedIndexChanged);
      // 
      // lkbUnselectAll
      // 
      this.lkbUnselectAll.Location = new System.Drawing.Point(88, 152);
      this.lkbUnselectAll.Name = "lkbUnselectAll";
      this.lkbUnselectAll.Size = new System.Drawing.Size(64, 16);
      this.lkbUnselectAll.TabIndex = 2;
      this.lkbUnselectAll.TabStop = true;
      this.lkbUnselectAll.Text = "Unselect All";
      this.lkbUnselectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbUnselectAll_LinkClicked);
      // 
      // tabFolderMasks
      // 
      this.tabFolderMasks.Controls.Add(this.lkbFolderSelectAll);
      this.tabFolderMasks.Controls.Add(this.clbFolderMasks);
      this.tabFolderMasks.Controls.Add(this.lkbFolderUnselectAll);
      this.tabFolderMasks.Location = new System.Drawing.Point(4, 22);
      this.tabFolderMasks.Name = "tabFolderMasks";
      this.tabFolderMasks.Size = new System.Drawing.Size(176, 177);
      this.tabFolderMasks.TabIndex = 1;
      this.tabFolderMasks.Text = "Excluded Folder Masks";
      this.tabFolderMasks.Visible = false;
      this.visualStyleProvider1.SetVisualStyleSupport(this.tabFolderMasks, true);
      // 
      // lkbFolderSelectAll
      // 
      this.lkbFolderSelectAll.Location = new System.Drawing.Point(24, 152);
      this.lkbFolderSelectAll.Name = "lkbFolderSelectAll";
      this.lkbFolderSelectAll.Size = new System.Drawing.Size(56, 16);
      this.lkbFolderSelectAll.TabIndex = 4;
      this.lkbFolderSelectAll.TabStop = true;
      this.lkbFolderSelectAll.Text = "Select All";
      this.lkbFolderSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbFolderSelectAll_LinkClicked);
      // 
      // clbFolderMasks
      // 
      this.clbFolderMasks.CheckOnClick = true;
      this.clbFolderMasks.Location = new System.Drawing.Point(8, 8);
      this.clbFolderMasks.Name = "clbFolderMasks";
      this.clbFolderMasks.Size = new System.Drawing.Size(160, 130);
      this.clbFolderMasks.Sorted = true;
      this.clbFolderMasks.TabIndex = 3;
      this.visualStyleProvider1.SetVisualStyleSupport(this.clbFolderMasks, true);
      // 
      // lkbFolderUnselectAll
      // 
      this.lkbFolderUnselectAll.Location = new System.Drawing.Point(88, 152);
      this.lkbFolderUnselectAll.Name = "lkbFolderUnselectAll";
      this.lkbFolderUnselectAll.Size = new System.Drawing.Size(64, 16);
      this.lkbFolderUnselectAll.TabIndex = 5;
      this.lkbFolderUnselectAll.TabStop = true;
      this.lkbFolderUnselectAll.Text = "Unselect All";
      this.lkbFolderUnselectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbFolderUnselectAll_LinkClicked);
      // 
      // btnDeploy
      // 
      this.btnDeploy.Image = ((System.Drawing.Image)(resources.GetObject("btnDeploy.Image")));
      this.btnDeploy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnDeploy.Location = new System.Drawing.Point(248, 232);
      this.btnDeploy.Name = "btnDeploy";
      this.btnDeploy.Size = new System.Drawing.Size(72, 28);
      this.btnDeploy.TabIndex = 11;
      this.btnDeploy.Text = "&Deploy";
      this.btnDeploy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.visualStyleProvider1.SetVisualStyleSupport(this.btnDeploy, true);
      this.btnDeploy.Click += new System.EventHandler(this.btnDeploy_Click);
      // 
      // lblInfo
      // 
      this.lblInfo.Location = new System.Drawing.Point(16, 24);
      this.lblInfo.Name = "lblInfo";
      this.lblInfo.Size = new System.Drawing.Size(232, 16);
      this.lblInfo.TabIndex = 12;
      this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.visualStyleProvider1.SetVisualStyleSupport(this.lblInfo, true);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(16, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(384, 56);
      this.label1.TabIndex = 14;
      this.label1.Text = "The Unleash It Add-In makes it easy to deploy your projects straight from Visual " +
        "Studio .NET. The Add-In will always use your \"Quick Deploy Profile\" as it\'s defau" +
        "lt settings, and will not save your information as you deploy. If you wish to co" +
        "nfigure this profile, you can choose \"Tools -> Unleash It -> Configure Unleash I" +
        "t\"";
      this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
      // 
      // btnClose
      // 
      this.btnClose.Location = new System.Drawing.Point(328, 232);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(72, 28);
      this.btnClose.TabIndex = 15;
      this.btnClose.Text = "&Close";
      this.visualStyleProvider1.SetVisualStyleSupport(this.btnClose, true);
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.lblInfo);
      this.groupBox1.Controls.Add(this.pbProgress);
      this.groupBox1.Location = new System.Drawing.Point(8, 176);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(392, 48);
      this.groupBox1.TabIndex = 16;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Current Status:";
      this.visualStyleProvider1.SetVisualStyleSupport(this.groupBox1, true);
      // 
      // pbProgress
      // 
      this.pbProgress.Location = new System.Drawing.Point(248, 24);
      this.pbProgress.Name = "pbProgress";
      this.pbProgress.Size = new System.Drawing.Size(136, 16);
      this.pbProgress.TabIndex = 13;
      // 
      // tabCtrlMasks
      // 
      this.tabCtrlMasks.Controls.Add(this.tabFileMasks);
      this.tabCtrlMasks.Controls.Add(this.tabFolderMasks);
      this.tabCtrlMasks.Location = new System.Drawing.Point(408, 56);
      this.tabCtrlMasks.Name = "tabCtrlMasks";
      this.tabCtrlMasks.SelectedIndex = 0;
      this.tabCtrlMasks.Size = new System.Drawing.Size(184, 203);
      this.tabCtrlMasks.TabIndex = 9;
      // 
      // frmDeploy
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
      this.ClientSize = new System.Drawing.Size(602, 269);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnDeploy);
      this.Controls.Add(this.pbSingleImage);
      this.Controls.Add(this.grpDestination);
      this.Controls.Add(this.tabCtrlMasks);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmDeploy";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Unleash It - Deploy";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDeploy_Closing);
      this.Load += new System.EventHandler(this.frmDeploy_Load);
      this.grpDestination.ResumeLayout(false);
      this.tabFileMasks.ResumeLayout(false);
      this.tabFolderMasks.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.tabCtrlMasks.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion


		#region Form Init Events

		/// <summary>
		/// The three radio handlers ignore the Checked value, so each runs on both checking and
		/// unchecking; the enabled controls end up matching whichever handler runs last.
		/// LoadActiveProfile therefore sets Enabled explicitly after setting Checked.
		/// </summary>
		private void rbDestinationDirectory_CheckedChanged(object sender, System.EventArgs e)
		{
			//Enable/Disable important stuff
			this.tbDestinationDirectory.Enabled = true;
			this.btnDestinationDirectory.Enabled = true;
			this.cbDestinationFTP.Enabled = false;
			this.tbDestinationZipFile.Enabled = false;
			this.btnDestinationZipFile.Enabled = false;
		}

		private void rbDestinationFTP_CheckedChanged(object sender, System.EventArgs e)
		{
			//Enable/Disable important stuff
			this.tbDestinationDirectory.Enabled = false;
			this.btnDestinationDirectory.Enabled = false;
			this.cbDestinationFTP.Enabled = true;
			this.tbDestinationZipFile.Enabled = false;
			this.btnDestinationZipFile.Enabled = false;
		}

		private void rbDestinationZipFile_CheckedChanged(object sender, System.EventArgs e)
		{
			//Enable/Disable important stuff
			this.tbDestinationDirectory.Enabled = false;
			this.btnDestinationDirectory.Enabled = false;
			this.cbDestinationFTP.Enabled = false;
			this.tbDestinationZipFile.Enabled = true;
			this.btnDestinationZipFile.Enabled = true;
		}

		private void btnDestinationDirectory_Click(object sender, System.EventArgs e)
		{
			// Opens the folder dialog at the typed path; the text box changes only when the dialog
			// returns OK.
			fbd.SelectedPath = this.tbDestinationDirectory.Text;
			fbd.Description = "Please select the destination directory for which you want to copy your release to.";
			if (fbd.ShowDialog() == DialogResult.OK )
			{
				this.tbDestinationDirectory.Text = fbd.SelectedPath;
			}
		}

		private void btnDestinationZipFile_Click(object sender, System.EventArgs e)
		{
			// The filter limits the dialog to .zip names; a cancelled dialog leaves the text box
			// unchanged.
			sfd.Filter = "ZIP files (*.zip)|*.zip";
			if (tbDestinationZipFile.Text != "")
				sfd.InitialDirectory = tbDestinationZipFile.Text;
			if (sfd.ShowDialog() == DialogResult.OK)
			{
				this.tbDestinationZipFile.Text = sfd.FileName;
			}
		}

		private void lkbSelectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			for (int i=0; i<this.clbFileMasks.Items.Count; i++)
			{
				this.clbFileMasks.SetItemChecked(i, true);
			}

			// Re-evaluates the Deploy button, because the file-mask count gates deploying; the
			// folder-mask links below skip this since folder masks do not.
			this.DetermineAbleToProcess();
		}

		private void lkbUnselectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			for (int i=0; i<this.clbFileMasks.Items.Count; i++)
			{
				this.clbFileMasks.SetItemChecked(i, false);
			}

			this.DetermineAbleToProcess();
		}

		private void lkbFolderSelectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			for (int i=0; i<this.clbFolderMasks.Items.Count; i++)
			{
				this.clbFolderMasks.SetItemChecked(i, true);
			}
		}

		private void lkbFolderUnselectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			for (int i=0; i<this.clbFolderMasks.Items.Count; i++)
			{
				this.clbFolderMasks.SetItemChecked(i, false);
			}
		}

		/// <summary>
		/// With CheckOnClick set, a click both toggles an item and changes the selection, so the
		/// gate is re-checked here.
		/// </summary>
		private void clbFileMasks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.DetermineAbleToProcess();
		}

		/// <summary>
		/// Enables Deploy only when at least one file mask is checked: zero checked disables it and
		/// shows the hint, while one or more shows "Ready". Folder masks are not counted.
		/// </summary>
		private void DetermineAbleToProcess()
		{
			if (this.clbFileMasks.CheckedItems.Count == 0)
			{
				this.btnDeploy.Enabled = false;
				this.lblInfo.Text = "You must select one or more file masks before processing.";
			}
			else
			{
				this.btnDeploy.Enabled = true;
				this.lblInfo.Text = "Ready";
			}
		}
		#endregion


		#region Deploy Form Events

		private void frmDeploy_Load(object sender, System.EventArgs e)
		{
			//Setup form
			this.pbProgress.Visible = false;
			// The progress bar stays hidden until SetupProgressBar runs at the start of the copy
			// phase.
			this.LoadActiveProfile();
		}

		private void LoadActiveProfile()
		{
			//Clear listboxes
			this.clbFileMasks.Items.Clear();
			// Lists are cleared first so that, if no profile is active, they stay empty and
			// DetermineAbleToProcess at the end disables Deploy.
			this.clbFolderMasks.Items.Clear();
			this.cbDestinationFTP.Items.Clear();

			//Try to find quick deploy profile
			foreach (Profile p in m_config.Profiles)
			{
				// The name is lower-cased, so "Quick Deploy Profile" also matches; the first match
				// wins. With no match, the config's existing active profile, possibly null, is
				// left as it is.
				if (p.ProfileName.ToLower() == "quick deploy profile")
				{
					m_config.SetActiveProfile(p, false);
					break;
				}
			}

			if (m_config.ActiveProfile != null)
			{
				//Setup stuff
				m_config.ActiveProfile.LastUsedSource = SourceType.VisualStudioProject;
				m_config.ActiveProfile.LastUsedSourceProject = m_projectFile;
				m_config.ActiveProfile.LastUsedSourceConfig = m_projectConfig;

				//Fill Masks
				foreach (Mask m in m_config.ActiveProfile.FileMasks)
				{
					// Adds each mask with its saved check state; the list is Sorted, so its order
					// can differ from the profile's.
					this.clbFileMasks.Items.Add(m.ItemMask, m.IsSelected);
				}

				foreach (Mask m in m_config.ActiveProfile.FoldersToExcludeMasks)
				{
					this.clbFolderMasks.Items.Add(m.ItemMask, m.IsSelected);
				}

				//Fill FTP Profiles
				foreach (FtpProfile p in m_config.ActiveProfile.FtpProfiles)
				{
					// The combo holds FtpProfile objects themselves, so SelectedItem can be cast
					// back when deploying.
					this.cbDestinationFTP.Items.Add(p);
				}

				if (m_config.ActiveProfile.AutoFillDir == true)
				{
					this.tbDestinationDirectory.Text = m_config.ActiveProfile.LastUsedDestinationDirectory;
					this.tbDestinationZipFile.Text = m_config.ActiveProfile.LastUsedZipFileName;

					// -1 means no saved FTP profile. The match is by FtpProfileID, not by
					// position, and with no match the combo keeps no selection.
					if (m_config.ActiveProfile.LastUsedFtpProfile != -1)
					{
						for (int i=0; i<this.cbDestinationFTP.Items.Count; i++)
						{
							if (((FtpProfile)this.cbDestinationFTP.Items[i]).FtpProfileID == m_config.ActiveProfile.LastUsedFtpProfile)
							{
								this.cbDestinationFTP.SelectedIndex = i;
								break;
							}
						}
					}

					// Multiple has no radio button here, so it is shown as the directory option.
					// Enabled is set after Checked because the CheckedChanged handlers fire as
					// side effects.
					switch (m_config.ActiveProfile.LastUsedDestination)
					{
						case DestinationType.Directory:
						case DestinationType.Multiple:
							this.rbDestinationDirectory.Checked = true;
							this.tbDestinationDirectory.Enabled = true;
							this.btnDestinationDirectory.Enabled = true;
							this.rbDestinationFTP.Checked = false;
							this.cbDestinationFTP.Enabled = false;
							this.rbDestinationZipFile.Checked = false;
							this.tbDestinationZipFile.Enabled = false;
							this.btnDestinationZipFile.Enabled = false;
							break;
						case DestinationType.Ftp:
							this.rbDestinationDirectory.Checked = false;
							this.tbDestinationDirectory.Enabled = false;
							this.btnDestinationDirectory.Enabled = false;
							this.rbDestinationFTP.Checked = true;
							this.cbDestinationFTP.Enabled = true;
							this.rbDestinationZipFile.Checked = false;
							this.tbDestinationZipFile.Enabled = false;
							this.btnDestinationZipFile.Enabled = false;
							break;
						case DestinationType.ZipFile:
							this.rbDestinationDirectory.Checked = false;
							this.tbDestinationDirectory.Enabled = false;
							this.btnDestinationDirectory.Enabled = false;
							this.rbDestinationFTP.Checked = false;
							this.cbDestinationFTP.Enabled = false;
							this.rbDestinationZipFile.Checked = true;
							this.tbDestinationZipFile.Enabled = true;
							this.btnDestinationZipFile.Enabled = true;
							break;
					}
				}
				else
				{
					// With AutoFillDir off, saved paths are ignored and the form falls back to an
					// empty directory destination.
					this.tbDestinationDirectory.Text = "";
					this.cbDestinationFTP.SelectedIndex = -1;
					this.tbDestinationZipFile.Text = "";
					this.rbDestinationDirectory.Checked = true;
					this.tbDestinationDirectory.Enabled = true;
					this.btnDestinationDirectory.Enabled = true;
					this.rbDestinationFTP.Checked = false;
					this.cbDestinationFTP.Enabled = false;
					this.rbDestinationZipFile.Checked = false;
					this.tbDestinationZipFile.Enabled = false;
					this.btnDestinationZipFile.Enabled = false;
				}

				this.grpDestination.Enabled = true;
				this.tabCtrlMasks.Enabled = true;
			}
			else
			{
				// No active profile: destination and masks are disabled, and the empty file list
				// leaves Deploy disabled.
				this.tbDestinationDirectory.Text = "";
				this.cbDestinationFTP.SelectedIndex = -1;
				this.tbDestinationZipFile.Text = "";
				this.grpDestination.Enabled = false;
				this.tabCtrlMasks.Enabled = false;
			}

			this.DetermineAbleToProcess();
		}

		#endregion


		#region Deployment Methods

		/// <summary>
		/// The same button deploys when idle and cancels while a run is active. Each validation
		/// checks only the destination whose radio is checked, so a blank zip path is ignored when
		/// Directory is chosen.
		/// </summary>
		private void btnDeploy_Click(object sender, System.EventArgs e)
		{
			//Make sure not currently doing stuff
			if (!m_isCurrentlyDeploying)
			{
				//Setup stuff
				MaskCollection fileMasks = new MaskCollection(this.clbFileMasks.Items.Count);
				// Capacity only; the collections are filled below from the checked items alone.
				MaskCollection folderMasks = new MaskCollection(this.clbFolderMasks.Items.Count);
				SourceType sourceType = SourceType.VisualStudioProject;
				DestinationType destType = DestinationType.Directory;

				//Make sure target is set
				if (this.tbDestinationDirectory.Text.Trim().Length <= 0 && this.rbDestinationDirectory.Checked == true)
				{
					MessageBox.Show(this, "Please select a destination directory.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.tbDestinationDirectory.Focus();
					return;
				}

				//Make sure target is not the same as backup
				if ((m_config.ActiveProfile.BackupFiles) && (!m_config.ActiveProfile.BackupFilesToTemporary) && (m_config.ActiveProfile.BackupFilesDirectory.ToLower() == this.tbDestinationDirectory.Text.ToLower()) && (this.rbDestinationDirectory.Checked == true))
				{
					MessageBox.Show(this, "The destination directory and your backup directory cannot be the same.", "Invalid Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.tbDestinationDirectory.Focus();
					return;
				}

				//Make sure Ftp profile is selected
				if (this.cbDestinationFTP.SelectedItem == null && this.rbDestinationFTP.Checked == true)
				{
					MessageBox.Show(this, "Please select a FTP profile.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.cbDestinationFTP.Focus();
					return;
				}

				if (this.tbDestinationZipFile.Text == "" && this.rbDestinationZipFile.Checked == true)
				{
					MessageBox.Show(this, "Please select a zip file.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.tbDestinationZipFile.Focus();
					return;
				}

				foreach (string s in this.clbFileMasks.CheckedItems)
				{
					// Every collected mask is marked selected, since only checked items reach the
					// transfer.
					fileMasks.Add(new Mask(s, true));
				}

				foreach (string s in this.clbFolderMasks.CheckedItems)
				{
					folderMasks.Add(new Mask(s, true));
				}

				if (this.rbDestinationDirectory.Checked == true)
				{
					m_transfer = new FileSystemTransfer(fileMasks, folderMasks);
					destType = DestinationType.Directory;
				}
				else if (this.rbDestinationFTP.Checked == true)
				{
					m_transfer = new FtpTransfer(fileMasks, folderMasks, (FtpProfile)this.cbDestinationFTP.SelectedItem);
					destType = DestinationType.Ftp;
				}
				else if (this.rbDestinationZipFile.Checked == true)
				{
					m_transfer = new ZipTransfer(fileMasks, folderMasks);
					destType = DestinationType.ZipFile;
				}
				else
				{
					// With no destination radio checked, nothing starts and the flag stays false.
					return;
				}

				// The choices go into the profile before the thread starts. StartDeployment and
				// StartRestore read the destination and paths from the profile, never from the
				// controls.
				m_config.ActiveProfile.LastUsedDestination = destType;
				m_config.ActiveProfile.LastUsedDestinationDirectory = this.tbDestinationDirectory.Text;
				if (this.cbDestinationFTP.SelectedItem != null)
					m_config.ActiveProfile.LastUsedFtpProfile = ((FtpProfile)this.cbDestinationFTP.SelectedItem).FtpProfileID;
				else
					m_config.ActiveProfile.LastUsedFtpProfile = -1;
				m_config.ActiveProfile.LastUsedZipFileName = this.tbDestinationZipFile.Text;

				//Attach Progress Events
				m_transfer.FileBackedUp +=new FileTransferEventHandler(m_transfer_FileBackedUp);
				m_transfer.FileStartCopying += new FileTransferEventHandler(m_transfer_FileStartCopying);
				m_transfer.FileCopied +=new FileTransferEventHandler(m_transfer_FileCopied);
				m_transfer.FileRestored +=new FileTransferEventHandler(m_transfer_FileRestored);

				//Start deployment
				DeploymentDelegate d = new DeploymentDelegate(this.StartDeployment);
				// The thread is built from the StartDeployment delegate and its two arguments,
				// source type then destination type.
				m_deployThread = new Thread((ThreadStart)new DelegateAdapter(d, new object[] { sourceType, destType }));
				// Set here as well, so that a second click before the thread runs cancels rather
				// than deploys again.
				m_isCurrentlyDeploying = true;
				m_deployThread.Start();
			}
			else
			{
				this.CancelCopy();
			}
		}

		/// <summary>
		/// Deploy is disabled so cancel cannot be started twice; ReEnableDeploy turns it back on at
		/// the end of StartRestore. The restore thread is started before the abort and polls the
		/// deploy thread's state before restoring.
		/// </summary>
		private void CancelCopy()
		{
			//Update stuff
			this.lblInfo.Text = "Cancelling...";
			this.btnDeploy.Enabled = false;

			//Start the restore thread
			m_restoreThread = new Thread(new ThreadStart(this.StartRestore));
			m_restoreThread.Start();

			//Stop deployment
			if (m_deployThread.IsAlive)
				m_deployThread.Abort();
		}

		/// <summary>
		/// Runs on the worker thread in a fixed order: pre-deploy command, folders, files, optional
		/// backup, transfer, removal of a temporary backup, post-deploy command on success, log
		/// close, then UI re-enable. Each Invoke blocks until the UI thread has run the call.
		/// </summary>
		private void StartDeployment(SourceType sourceType, DestinationType destType)
		{
			string sourceProject = "";
			string targetPath = "";
			bool hasFailed = false;

			//Update stuff
			m_isCurrentlyDeploying = true;
			EnableDisableDelegate d = new EnableDisableDelegate(this.EnableDisableMenuItems);
			// Disables the destination, masks and Close, and turns Deploy into Cancel.
			this.Invoke(d, new object[] { false });

			//Setup logging
			if (m_config.ActiveProfile.EnableLogging)
			{
				if (m_config.ActiveProfile.LogFile.Trim().Length > 0)
				{
					// Clearing first removes any other listener, so with logging on all Trace
					// output of this run goes only to the log file; the listener is closed and
					// cleared near the end.
					Trace.Listeners.Clear();
					Trace.Listeners.Add(new TextWriterTraceListener(m_config.ActiveProfile.LogFile));
				}
			}

			//Do logging
			Trace.WriteLine("");
			Trace.WriteLine("");
			Trace.WriteLine("--------------------------- Unleash It Deployment, " + DateTime.Now.ToString() + " ---------------------------");
			Trace.WriteLine("");
			Trace.WriteLine("");

			try
			{
				//Run pre-deployment command
				if (m_config.ActiveProfile.PreDeployCommand.Trim().Length > 0)
				{
					InformationTextDelegate itdPre = new InformationTextDelegate(this.SetInformationMessage);
					this.Invoke(itdPre, new object[] { "Running pre-deploy command..." });

					Trace.WriteLine("------ Running Pre-Deploy Command ------");
					Trace.WriteLine("");
					ProcessStartInfo startInfo1 = new ProcessStartInfo(m_config.ActiveProfile.PreDeployCommand, m_config.ActiveProfile.PreDeployArguments);
					startInfo1.CreateNoWindow = true;
					// Shell execution lets the command be a program or a file opened by its
					// associated program; output is not captured.
					startInfo1.UseShellExecute = true;
					Process process1 = Process.Start(startInfo1);
					// Blocks the deploy thread until the command exits, so files are retrieved only
					// after the pre-deploy command finishes. A command that cannot be started is an
					// error of the deploy; a document that a running program opens gives no process.
					if (process1 != null)
						process1.WaitForExit();
					Trace.WriteLine("");
					Trace.WriteLine("------ Finish Running Pre-Deploy Command ------");
					Trace.WriteLine("");
				}

				//Retrieve folders
				Trace.WriteLine("------ Retrieving Folder Structure ------");
				Trace.WriteLine("");
				InformationTextDelegate itd1 = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd1, new object[] { "Retrieving folder structure..." });
				// Folder structure is retrieved only for project sources, while files are always
				// retrieved.
				if (sourceType == SourceType.VisualStudioProject)
				{
					m_transfer.RetrieveFolders(m_config.ActiveProfile.LastUsedSourceProject, m_config.ActiveProfile.LastUsedSourceConfig);
				}
				Trace.WriteLine("");
				Trace.WriteLine("------ Finished Retrieving Folder Structure ------");
				Trace.WriteLine("");
				
				//Retrieve files
				InformationTextDelegate itd2 = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd2, new object[] { "Retrieving file structure..." });
				Trace.WriteLine("------ Retrieving Files to be Copied and Size ------");
				Trace.WriteLine("");
				m_transfer.RetrieveFiles(m_config.ActiveProfile.LastUsedSourceProject, m_config.ActiveProfile.LastUsedSourceConfig);
				sourceProject = m_config.ActiveProfile.LastUsedSourceProject;
				Trace.WriteLine("");
				Trace.WriteLine("------ Finished Retrieving Files and their Size ------");
				Trace.WriteLine("");

				//Get target
				if (destType == DestinationType.Directory)
					targetPath = m_config.ActiveProfile.LastUsedDestinationDirectory;
				else if (destType == DestinationType.Ftp)
					targetPath = "";
				else if (destType == DestinationType.ZipFile)
					targetPath = m_config.ActiveProfile.LastUsedZipFileName;

				//Backup if requested					
				if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile)
				{
					InformationTextDelegate itd3 = new InformationTextDelegate(this.SetInformationMessage);
					this.Invoke(itd3, new object[] { "Backing up files..." });

					//Create backup path
					Trace.WriteLine("------ Backing up Files ------");
					Trace.WriteLine("");
					if (m_config.ActiveProfile.BackupFilesToTemporary)
					{
						// Temp path plus a new GUID gives a separate folder per run, removed again
						// after the deploy or in StartRestore.
						m_backupPath = Path.GetTempPath() + Guid.NewGuid().ToString();
						Directory.CreateDirectory(m_backupPath);
					}
					else
					{
						if (!Directory.Exists(m_config.ActiveProfile.BackupFilesDirectory))
						{
							Directory.CreateDirectory(m_config.ActiveProfile.BackupFilesDirectory);
						}

						if (m_config.ActiveProfile.BackupFilesCreateDirectories)
						{
							// Creates a subfolder named month-day-year, a dash, then the long time
							// with its colons turned into dots, because colons are not allowed in
							// Windows folder names.
							m_backupPath = m_config.ActiveProfile.BackupFilesDirectory + @"\" + DateTime.Now.ToString("MM-dd-yyyy") + "-" + DateTime.Now.ToString("T").Replace(":", ".");
							Directory.CreateDirectory(m_backupPath);
						}
						else
						{
							m_backupPath = m_config.ActiveProfile.BackupFilesDirectory;
							if (Directory.Exists(m_backupPath))
							{
								// Without dated subfolders the backup directory is deleted
								// recursively and recreated, so it holds only this run's backup.
								Directory.Delete(m_backupPath, true);
							}
							Directory.CreateDirectory(m_backupPath);
						}
					}

					//Start backing up
					m_transfer.Backup(targetPath, m_backupPath);
					Trace.WriteLine("");
					Trace.WriteLine("------ Finished Backing up Files ------");
					Trace.WriteLine("");
				}

				//Deploy
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "Deploying files..." });
				ProgressBarDelegate i = new ProgressBarDelegate(this.SetupProgressBar);
				// The bar's maximum is the number of files to copy; each FileCopied event adds 1
				// and each FileRestored event subtracts 1.
				this.Invoke(i, new object[] { m_transfer.FilesToCopy.Count });
				Trace.WriteLine("------ Deploying Files ------");
				Trace.WriteLine("");
				// LoadActiveProfile always sets LastUsedSource to VisualStudioProject, so this dialog
				// takes the else branch, which passes the build configuration.
				if (m_config.ActiveProfile.LastUsedSource == SourceType.SourceSolution)
				{
					m_transfer.Transfer(sourceProject, targetPath, m_config.ActiveProfile.OverwriteTarget, m_config.ActiveProfile.CopyEmpty);
				}
				else
				{
					m_transfer.Transfer(sourceProject, m_config.ActiveProfile.LastUsedSourceConfig, targetPath, m_config.ActiveProfile.OverwriteTarget, m_config.ActiveProfile.CopyEmpty);
				}

				Trace.WriteLine("");
				Trace.WriteLine("------ Finished Deploying Files ------");
				Trace.WriteLine("");
			}
			catch (Xceed.Ftp.FtpException ex)
			{
				// Each failure path updates the label, logs the message, shows a box owned by this
				// form from the worker thread, and marks the run failed.
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "There was an error during processing." });
				Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
				MessageBox.Show(this, ex.Message, "FTP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				hasFailed = true;
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "There was an error during processing." });
				Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
				MessageBox.Show(this, ex.Message, "Unable to Connect", MessageBoxButtons.OK, MessageBoxIcon.Error);
				hasFailed = true;
			}
			catch (ThreadAbortException)
			{
				// A cancel is silent here; StartRestore reports it.
				hasFailed = true;
			}
			catch (Exception ex)
			{
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "There was an error during processing." });
				Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
				MessageBox.Show(this, ex.Message, "General Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				hasFailed = true;
			}

			//Remove files backed up if temporary
			if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.BackupFilesToTemporary && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile)
			{
				Trace.WriteLine("");
				Trace.WriteLine("------ Removing backed up files ------");
				Trace.WriteLine("");
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "Removing backed up files..." });
				if (Directory.Exists(m_backupPath))
				{
					Directory.Delete(m_backupPath, true);
				}
				Trace.WriteLine("");
				Trace.WriteLine("------ Finished removing backed up files ------");
				Trace.WriteLine("");
			}

			// The post-deploy command runs only when no exception occurred. Its own try keeps a
			// failure there from skipping the log close and UI re-enable.
			if (hasFailed == false)
			{
				//Run post-deployment command
				if (m_config.ActiveProfile.PostDeployCommand.Trim().Length > 0)
				{
					InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
					this.Invoke(itd, new object[] { "Running post-deploy command..." });

					Trace.WriteLine("------ Running Post-Deploy Command ------");
					Trace.WriteLine("");
					ProcessStartInfo startInfo = new ProcessStartInfo(m_config.ActiveProfile.PostDeployCommand, m_config.ActiveProfile.PostDeployArguments);
					startInfo.CreateNoWindow = true;
					startInfo.UseShellExecute = true;
					try
					{
						Process process = Process.Start(startInfo);
						if (process != null)
							process.WaitForExit();
					}
					catch (Exception ex)
					{
						Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
						MessageBox.Show(this, ex.Message, "General Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					Trace.WriteLine("");
					Trace.WriteLine("------ Finish Running Post-Deploy Command ------");
					Trace.WriteLine("");
				}
			}

			//Close log
			if (m_config.ActiveProfile.EnableLogging)
			{
				if (m_config.ActiveProfile.LogFile.Trim().Length > 0)
				{
					// Close ends the file listener and Clear drops it, so the next run or
					// StartRestore attaches a fresh one.
					Trace.Flush();
					Trace.Close();
					Trace.Listeners.Clear();
				}
			}

			//Update stuff
			EnableDisableDelegate d1 = new EnableDisableDelegate(this.EnableDisableMenuItems);
			this.Invoke(d1, new object[] { true });
			InformationTextDelegate itdFinished = new InformationTextDelegate(this.SetInformationMessage);
			this.Invoke(itdFinished, new object[] { "Finished deployment" });
			// Cleared only after the UI is re-enabled, so closing becomes possible only once the
			// form is usable again.
			m_isCurrentlyDeploying = false;
		}

		private void EnableDisableMenuItems(bool enabled)
		{
			// The old button image is disposed after the swap to release its bitmap.
			Image previousImage = this.btnDeploy.Image;
			//Update user interface
			if (!enabled)
			{
				this.btnDeploy.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("UnleashIt.AddIn.Images.Stop.png"));
				this.btnDeploy.Text = "&Cancel";
			}
			else
			{
				this.btnDeploy.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("UnleashIt.AddIn.Images.Go.png"));
				this.btnDeploy.Text = "&Deploy";
			}
			if (previousImage != null)
				previousImage.Dispose();

			// Close is disabled while running; the Deploy button keeps its own state for non-zip
			// destinations, so it stays clickable as Cancel.
			this.grpDestination.Enabled = enabled;
			this.tabCtrlMasks.Enabled = enabled;
			this.btnClose.Enabled = enabled;

			// For zip destinations the button follows the flag, so it is disabled during a zip
			// deploy and enabled again when the UI is re-enabled.
			if (m_config.ActiveProfile.LastUsedDestination == DestinationType.ZipFile)
			{
				//Can always cancel when doing a zip file, because it doesn't restore
				this.btnDeploy.Enabled = enabled;
			}

			if (enabled)
			{
				this.pbProgress.Visible = false;
			}
		}

		private void SetInformationMessage(string message)
		{
			this.lblInfo.Text = message;
		}

		private void SetupProgressBar(int max)
		{
			// Value is reset to 0 before the new maximum is set; a run with no files gives a
			// maximum of 0.
			this.pbProgress.Value = 0;
			this.pbProgress.Maximum = max;
			this.pbProgress.Visible = true;
		}

		/// <summary>
		/// Clamps to the bar's range: with Value 9, Maximum 10 and amount 3 the value becomes 10,
		/// and with Value 0 and amount -1 it stays at the minimum.
		/// </summary>
		private void IncrementProgressBar(int amount)
		{
			if ((this.pbProgress.Value + amount) > this.pbProgress.Maximum)
			{
				this.pbProgress.Value = this.pbProgress.Maximum;
			}
			else if ((this.pbProgress.Value + amount) < this.pbProgress.Minimum)
			{
				this.pbProgress.Value = this.pbProgress.Minimum;
			}
			else
			{
				this.pbProgress.Value = this.pbProgress.Value + amount;
			}
		}

		private void FileDeploying(FileCopyInfo file)
		{
			// Called through Invoke by m_transfer_FileStartCopying, so it runs on the UI thread.
			this.SetInformationMessage("Deploying '" + file.FileName + "'");
		}

		private void m_transfer_FileStartCopying(object sender, FileTransferEventArgs e)
		{
			FileDeployingDelegate f = new FileDeployingDelegate(this.FileDeploying);
			this.Invoke(f, new object[] { e.File });
		}

		private void m_transfer_FileCopied(object sender, FileTransferEventArgs e)
		{
			// The progress step happens even when e.Copied is false, so skipped files still move
			// the bar toward its maximum.
			if (e.Copied)
			{
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "Deployed '" + e.File.FileName + "'" });
			}

			ProgressBarDelegate i = new ProgressBarDelegate(this.IncrementProgressBar);
			this.Invoke(i, new object[] { 1 });
		}

		private void m_transfer_FileBackedUp(object sender, FileTransferEventArgs e)
		{
			InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
			this.Invoke(itd, new object[] { "Backed Up '" + e.File.FileName + "'" });
		}

		private void m_transfer_FileRestored(object sender, FileTransferEventArgs e)
		{
			InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
			this.Invoke(itd, new object[] { "Restored Up '" + e.File.FileName + "'" });

			ProgressBarDelegate i = new ProgressBarDelegate(this.IncrementProgressBar);
			// A restored file steps the bar back by one, undoing its copy step.
			this.Invoke(i, new object[] { -1 });
		}

		/// <summary>
		/// Runs on its own thread after a cancel. It waits for the deploy thread, restores from the
		/// backup when one was made, removes a temporary backup, and posts the final message.
		/// </summary>
		private void StartRestore()
		{
			int copiedCount = 0;
			string targetPath = "";

			//Update stuff
			m_isCurrentlyDeploying = true;

			//Get target
			if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Directory)
				targetPath = m_config.ActiveProfile.LastUsedDestinationDirectory;
			else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Ftp)
				targetPath = "";
			else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.ZipFile)
				targetPath = m_config.ActiveProfile.LastUsedZipFileName;

			try
			{
				//Wait until the main thread has stopped
				while ((m_deployThread.ThreadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Aborted | System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.AbortRequested)) == 0)
				{
					Thread.Sleep(500);
				}

				//Re-attach logging if its still to be used
				if (m_config.ActiveProfile.EnableLogging == true && m_config.ActiveProfile.LogFile.Trim().Length > 0 && Trace.Listeners.Count == 0)
				{
					Trace.Listeners.Clear();
					Trace.Listeners.Add(new TextWriterTraceListener(m_config.ActiveProfile.LogFile));
				}

				// Taken before Restore runs, and used in the message when no backup was made.
				copiedCount = m_transfer.CopiedFiles.Count;

				if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile)
				{
					//Restore it
					InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
					this.Invoke(itd, new object[] { "Restoring backed up files..." });
					Trace.WriteLine("");
					Trace.WriteLine("------ Deployment Cancelled ------");
					Trace.WriteLine("");
					Trace.WriteLine("");
					Trace.WriteLine("------ Restoring Files ------");
					Trace.WriteLine("");

					//Start restoring
					m_transfer.Restore(m_backupPath, targetPath);
					Trace.WriteLine("");
					Trace.WriteLine("------ Finished Restoring Files ------");
					Trace.WriteLine("");
				}
			}
			catch (Xceed.Ftp.FtpException ex)
			{
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "There was an error during processing." });
				Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
				MessageBox.Show(this, ex.Message, "FTP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "There was an error during processing." });
				Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
				MessageBox.Show(this, ex.Message, "Unable to Connect", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (ThreadAbortException)
			{
				//Don't do anything with this, it was aborted, so it's been canceled
			}
			catch (Exception ex)
			{
				InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
				this.Invoke(itd, new object[] { "There was an error during processing." });
				Trace.WriteLine("****** ERROR: " + ex.Message + " ******");
				MessageBox.Show(this, ex.Message, "General Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Runs even if restoring failed, so a temporary backup folder is always removed.
				if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.BackupFilesToTemporary && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile)
				{
					Trace.WriteLine("");
					Trace.WriteLine("------ Removing backed up files ------");
					Trace.WriteLine("");
					InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
					this.Invoke(itd, new object[] { "Removing backed up files..." });
					if (Directory.Exists(m_backupPath))
					{
						Directory.Delete(m_backupPath, true);
					}
					Trace.WriteLine("");
					Trace.WriteLine("------ Finished removing backed up files ------");
					Trace.WriteLine("");
				}

				// Chooses the message. A zip destination reports that nothing was restored. With
				// backups, any failed files are counted, otherwise all were restored. Without
				// backups, the copied count is shown: for example, 3 copied files give "Cancelled
				// by user, but 3 file(s) were copied."
				if (m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile)
				{
					if (m_transfer.FailedFiles.Count > 0 && m_config.ActiveProfile.BackupFiles)
					{
						InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
						this.Invoke(itd, new object[] { "Cancelled by user, but " + m_transfer.FailedFiles.Count.ToString() + " file(s) were not restored." });
					}
					else if (m_config.ActiveProfile.BackupFiles)
					{
						InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
						this.Invoke(itd, new object[] { "Cancelled by user, and all files were restored." });
					}
					else
					{
						if (m_transfer.CopiedFiles.Count == 0)
						{
							InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
							this.Invoke(itd, new object[] { "Cancelled by user. No files were copied." });
						}
						else
						{
							InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
							this.Invoke(itd, new object[] { "Cancelled by user, but " + copiedCount.ToString() + " file(s) were copied." });
						}
					}
				}
				else
				{
					InformationTextDelegate itd = new InformationTextDelegate(this.SetInformationMessage);
					this.Invoke(itd, new object[] { "Cancelled by user and the zip file was not restored." });
				}

				//Close log
				if (m_config.ActiveProfile.EnableLogging == true && m_config.ActiveProfile.LogFile.Trim().Length > 0)
				{
					Trace.Flush();
					Trace.Close();
					Trace.Listeners.Clear();
				}

				EnableDisableDelegate d1 = new EnableDisableDelegate(this.EnableDisableMenuItems);
				this.Invoke(d1, new object[] { true });
				// ReEnableDeploy is also needed because CancelCopy disabled Deploy, and
				// EnableDisableMenuItems re-enables it only for zip destinations.
				this.Invoke(new MultipleDeployDelegate(this.ReEnableDeploy));
				m_isCurrentlyDeploying = false;
			}
		}

		private void ReEnableDeploy()
		{
			this.btnDeploy.Enabled = true;
			this.btnClose.Enabled = true;
		}

		#endregion


		#region Exit Form Events

		/// <summary>
		/// Closing is refused while the flag is true; the warning box has no owner window.
		/// </summary>
		private void frmDeploy_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//Don't allow to close the form while running
			if (m_isCurrentlyDeploying == false)
			{
				e.Cancel = false;
			}
			else
			{
				MessageBox.Show("Currently deploying files. You cannot close this until this has been finished.", "Exit Application", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.Cancel = true;
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Goes through the Closing handler, which still enforces the running check.
			this.Close();
		}
		#endregion
	}
}

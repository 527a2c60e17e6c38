/*
 * Runs a deployment desktop tool: the user picks a profile, a source (a directory or a Visual
 * Studio project configuration), a destination (a directory, an FTP profile or a zip file) and
 * file and excluded-folder masks, then deploys on a background thread. The constructor builds the
 * menus, toolbar and Config; Load calls SetupProfileReload, whose LoadProfiles sets the profile
 * combo's selection, which runs SwitchProfiles_Click and LoadActiveProfile to fill the form.
 * Deploy_Click checks the form, stores a TransferBase subclass in m_transfer and starts
 * StartDeployment or StartMultipleDeployment on m_deployThread, and worker code reaches controls
 * only through Invoke with the small private delegates. A second click while
 * m_isCurrentlyDeploying is set calls CancelCopy, which starts StartRestore on its own thread and
 * aborts the deploy thread. m_config.ActiveProfile, m_transfer, m_backupPath and the deploying
 * flag are shared by the UI thread and these workers.
 */
namespace UnleashIt {
	using System;
	using System.IO;
	using System.IO.IsolatedStorage;
	using System.Net.Sockets;
	using System.Drawing;
	using System.Collections;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Threading;
	using System.Xml;
	using System.Text;
	using System.Reflection;

	using Xceed.Ftp;
	using Reflector.UserInterface;
	using UnleashIt.Common;
	using UnleashIt.Common.Collections;
	using UnleashIt.Extensibility;

	public class frmMain : System.Windows.Forms.Form {
		/// <summary>
		/// Hosts both the menu bar and the toolbar. ProcessCmdKey passes keys to it first, so the
		/// F4, F5 and F6 shortcuts and menu accelerators reach their items.
		/// </summary>
		private CommandBarManager				m_cmdBarMngr;
		private CommandBar						m_menu;
		private CommandBar						m_toolbar;
		private CommandBarMenu					m_file;
		/// <summary>
		/// Profiles submenu, emptied and refilled by each SetupProfileReload. Its check boxes carry
		/// their Profile in Tag, and the same menu object also sits on the toolbar, so one rebuild
		/// updates both.
		/// </summary>
		private CommandBarMenu					m_fileProfiles;
		private CommandBarButton				m_profilesConfig;
		/// <summary>
		/// Fixed check box for the profile named "Quick Deploy Profile". It is created anew on each
		/// SetupProfileReload, and its Tag is set later in LoadProfiles.
		/// </summary>
		private CommandBarCheckBox				m_profilesQuickDeployProfile;
		/// <summary>
		/// Toolbar wrapper around m_cbProfiles, the sorted drop-down of Profile objects whose
		/// selection picks the active profile.
		/// </summary>
		private CommandBarComboBox				m_profilesCombo;
		private CommandBarButton				m_fileSaveConfigAs;
		private CommandBarButton				m_fileLoadConfig;
		private CommandBarButton				m_fileExit;
		private CommandBarMenu					m_view;
		private CommandBarButton				m_viewSingleDeployment;
		private CommandBarButton				m_viewMultipleDeployment;
		private CommandBarMenu					m_tools;
		private CommandBarButton				m_toolsDeploy;
		private CommandBarButton				m_toolsViewLogFile;
		private CommandBarButton				m_toolsExceptions;
		private CommandBarButton				m_toolsCopiedFiles;
		private CommandBarButton				m_toolsConfigure;
		private CommandBarMenu					m_help;
		private CommandBarButton				m_helpCheckForUpdate;
		private CommandBarButton				m_helpSubmitBug;
		private CommandBarButton				m_helpAbout;
		private CommandBarButton				m_editProfile;
		/// <summary>
		/// Items are Profile objects, so SelectedItem casts straight to Profile in
		/// SwitchProfiles_Click.
		/// </summary>
		private ComboBox						m_cbProfiles;
		private ProgressBar						m_progress;
		private Config							m_config;
		/// <summary>
		/// Set by every explicit exit path (menu, tray icon, update and the message handled in
		/// WndProc) so that frmMain_Closing really closes instead of hiding the window in the tray.
		/// </summary>
		private bool							m_exitRequested = false;
		/// <summary>
		/// Lets ddlMultipleProfiles_SelectedIndexChanged tell a selection caused by
		/// LoadMultipleProfiles from one made by the user. LoadMultipleProfiles clears it before
		/// each Add, and the handler sets it again afterwards.
		/// </summary>
		private bool							m_shouldSave = false;
		/// <summary>
		/// Folder that StartDeployment backed the destination up into. StartRestore reads it to
		/// restore the files and, for a temporary backup, to delete the folder.
		/// </summary>
		private string							m_backupPath;
		/// <summary>
		/// Worker running the current deployment. CancelCopy aborts it, and StartRestore polls its
		/// ThreadState until it has stopped.
		/// </summary>
		private Thread							m_deployThread = null;
		private Thread							m_restoreThread = null;
		/// <summary>
		/// Transfer of the latest deployment. It is kept after the run so the Copied Files and
		/// Exceptions dialogs can show its lists.
		/// </summary>
		private TransferBase					m_transfer;
		/// <summary>
		/// Non-null only while StartMultipleDeployment runs. StartRestore uses it to put the user's
		/// profile back when a multiple deployment is cancelled.
		/// </summary>
		private Profile							m_originalActiveProfile;
		/// <summary>
		/// Chooses whether Deploy_Click starts or cancels. It also blocks closing the window and
		/// reloading the profiles after an outside change.
		/// </summary>
		private bool							m_isCurrentlyDeploying = false;
		/// <summary>
		/// Plugins found by PluginServices.FindDeploymentPlugins. The whole array is replaced when
		/// a dll in the Plugins folder is created or changed.
		/// </summary>
		private PluginServices.DeployPlugin[]	m_plugins;
		/// <summary>
		/// Signatures used with Control.Invoke so the worker threads can update the form on the UI
		/// thread.
		/// </summary>
		private delegate void EnableDisableDelegate(bool b);
		private delegate void InformationTextDelegate(string s);
		private delegate void ProgressBarDelegate(int i);
		private delegate void FileDeployingDelegate(FileCopyInfo file);
		private delegate void DeploymentDelegate(SourceType s, DestinationType d);
		private delegate void MultipleDeployDelegate();
		/// <summary>
		/// Returns the DialogResult, so a worker that shows a review dialog through Invoke gets the
		/// user's answer as the value of Invoke.
		/// </summary>
		private delegate DialogResult ReviewDelegate(Form frm);

		private frmSplashScreen m_splashScreen;
		private Skybound.VisualStyles.VisualStyleProvider styleProvider;
		private System.Windows.Forms.GroupBox grpSource;
		private System.Windows.Forms.TextBox tbSourceDirectory;
		private System.Windows.Forms.Button btnSourceDirectory;
		private System.Windows.Forms.Button btnVSProject;
		private System.Windows.Forms.TextBox tbVSProject;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbVSConfig;
		private System.Windows.Forms.Button btnDestinationDirectory;
		private System.Windows.Forms.TextBox tbDestinationDirectory;
		private System.Windows.Forms.RadioButton rbDestinationFTP;
		private System.Windows.Forms.RadioButton rbDestinationDirectory;
		private System.Windows.Forms.Button btnDestinationZipFile;
		private System.Windows.Forms.TextBox tbDestinationZipFile;
		private System.Windows.Forms.RadioButton rbDestinationZipFile;
		private System.Windows.Forms.ComboBox cbDestinationFTP;
		private System.Windows.Forms.GroupBox grpDestination;
		private System.Windows.Forms.CheckedListBox clbFileMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbSelectAll;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbUnselectAll;
		private System.Windows.Forms.Button btnDeploy;
		private System.Windows.Forms.StatusBar sbInformation;
		private System.Windows.Forms.RadioButton rbVSProject;
		private UnleashIt.CustomControls.NotifyIconXP sysTrayIcon;
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.Windows.Forms.SaveFileDialog sfd;
		private System.Windows.Forms.FolderBrowserDialog fbd;
		private System.Windows.Forms.TabPage tabFileMasks;
		private System.Windows.Forms.TabPage tabFolderMasks;
		private System.Windows.Forms.TabControl tabCtrlMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbFolderSelectAll;
		private System.Windows.Forms.CheckedListBox clbFolderMasks;
		private Skybound.VisualStyles.VisualStyleLinkLabel lkbFolderUnselectAll;
		private System.Windows.Forms.TabPage tabSingle;
		private System.Windows.Forms.TabPage tabMultiple;
		private System.Windows.Forms.PictureBox pbSingleImage;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.GroupBox grpProfileSelection;
		private System.Windows.Forms.Button btnDeployMultiple;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ListBox lbCanBeDeployed;
		private System.Windows.Forms.ListBox lbToBeDeployed;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnMoveLeft;
		private System.Windows.Forms.Button btnMoveRight;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.TabControl tabCtrlDeployment;
		private System.Windows.Forms.RadioButton rbSourceDirectory;
		private System.Windows.Forms.ContextMenu iconMenu;
		private System.Windows.Forms.MenuItem iconOpen;
		private System.Windows.Forms.MenuItem iconExit;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuDeploy;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.ComboBox ddlMultipleProfiles;
		private System.Windows.Forms.ToolTip tip;
		private System.IO.FileSystemWatcher fsw;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Sets the form up in a fixed order: designer controls, splash, command bars, progress
		/// bar, Config, tray state, flags, plugins and the plugin watcher. Profiles are not loaded
		/// here; frmMain_Load does that once the form is loading.
		/// </summary>
		public frmMain() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			//	Show Splash Screen
			//
			m_splashScreen = new frmSplashScreen();
			m_splashScreen.Show();
			
			
			// Pumps pending messages so the splash can paint before the slower setup below.
			Application.DoEvents();

			//
			//	Create the main menu
			//
			m_cmdBarMngr = new CommandBarManager();
			m_menu = new CommandBar(CommandBarStyle.Menu);
			m_toolbar = new CommandBar(CommandBarStyle.ToolBar);

			//
			//	File Menu
			//
			m_file = m_menu.Items.AddMenu("&File");

			// Created with no handler and no entries. SetupProfileReload fills it each time the
			// profiles are loaded.
			m_fileProfiles = m_file.Items.AddMenu(UnleashIt.Images.Image.Users, "&Profiles", null);

			m_file.Items.AddSeparator();

			m_fileSaveConfigAs	= m_file.Items.AddButton(UnleashIt.Images.Image.Save, "Save Profiles &As...", new System.EventHandler(SaveConfiguration));
			m_fileLoadConfig	= m_file.Items.AddButton("&Load Profiles...", new System.EventHandler(LoadConfiguration));

			m_file.Items.AddSeparator();

			m_fileExit = m_file.Items.AddButton("E&xit", new System.EventHandler(ExitApplication));

			//
			//	View Menu
			//
			m_view = m_menu.Items.AddMenu("&View");

			m_viewSingleDeployment = m_view.Items.AddButton("&Single Profile Deployment", new System.EventHandler(ShowSingleDeployment));
			m_viewMultipleDeployment = m_view.Items.AddButton("&Multiple Profile Deployment", new System.EventHandler(ShowMultipleDeployment));

			//
			//	Tools Menu
			//
			m_tools = m_menu.Items.AddMenu("&Tools");

			// Deploy and Cancel share this item. Deploy_Click checks m_isCurrentlyDeploying, and
			// EnableDisableMenuItems swaps its image and text.
			m_toolsDeploy = m_tools.Items.AddButton(UnleashIt.Images.Image.Go, "&Deploy", new System.EventHandler(Deploy_Click), Keys.F5);
			m_toolsViewLogFile = m_tools.Items.AddButton(UnleashIt.Images.Image.ViewLogFile, "View &Log File", new System.EventHandler(ShowLogFile));
			m_tools.Items.AddSeparator();

			m_toolsCopiedFiles = m_tools.Items.AddButton(UnleashIt.Images.Image.CopiedFiles, "Cop&ied Files", new System.EventHandler(ShowCopiedFiles), Keys.F4);
			m_toolsExceptions  = m_tools.Items.AddButton(UnleashIt.Images.Image.Exceptions, "&Exceptions", new System.EventHandler(ShowFileExceptions), Keys.F6);
			m_tools.Items.AddSeparator();

			m_toolsConfigure   = m_tools.Items.AddButton(UnleashIt.Images.Image.Option, "Co&nfigure...", new System.EventHandler(ShowConfigOptions));

			//
			//	Help Menu
			//
			m_help = m_menu.Items.AddMenu("&Help");
			m_helpCheckForUpdate	= m_help.Items.AddButton(UnleashIt.Images.Image.Update, "Check for &Update", new System.EventHandler(CheckForUpdate));
			m_helpSubmitBug = m_help.Items.AddButton(UnleashIt.Images.Image.Bug, "Submit Bug", new System.EventHandler(SubmitBug));
			m_help.Items.AddSeparator();
	
			m_helpAbout = m_help.Items.AddButton("&About Unleash It", new System.EventHandler(ShowAbout));

			//
			//	Profiles combobox
			//
			m_cbProfiles = new ComboBox();
			// DropDownList keeps the user from typing, so the selection is always one of the
			// Profile objects or none.
			m_cbProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cbProfiles.Sorted = true;
			m_cbProfiles.Size = new Size(250, 130);
			// Fires both for user picks and for SelectedIndex or SelectedItem set in code, as
			// LoadProfiles, SwitchProfiles_Click and IconMenuDeploy do. Every change of active
			// profile therefore passes through SwitchProfiles_Click.
			m_cbProfiles.SelectedIndexChanged += new EventHandler(SwitchProfiles_Click);

			//
			//	Toolbar
			//
			m_toolbar.Items.Add(m_fileProfiles);
			m_profilesCombo = m_toolbar.Items.AddComboBox("Profiles", m_cbProfiles);
			m_editProfile = m_toolbar.Items.AddButton(UnleashIt.Images.Image.Edit, "Edit Active Profile", new System.EventHandler(EditActiveProfile));
			m_toolbar.Items.AddSeparator();

			m_toolbar.Items.Add(m_toolsDeploy);
			m_toolbar.Items.Add(m_toolsViewLogFile);
			m_toolbar.Items.AddSeparator();

			m_toolbar.Items.Add(m_toolsCopiedFiles);
			m_toolbar.Items.Add(m_toolsExceptions);

			//
			//	Add main menu to form
			//
			m_cmdBarMngr.CommandBars.Add(m_menu);
			// The manager is added as a control of the form so the bars are laid out on it.
			m_cmdBarMngr.CommandBars.Add(m_toolbar);
			this.Controls.Add(m_cmdBarMngr);

			//
			//	Setup the progress bar
			//
			m_progress = new ProgressBar();
			// Docks the bar inside the status bar at its right edge. With the designer's 624-pixel
			// status bar, x is 624 - 133 = 491 and a width of 130 ends at 621; the height is 22 -
			// 6 = 16 at y 4.
			m_progress.Parent = this.sbInformation;
			m_progress.Width = 130;
			m_progress.Location = new Point(this.sbInformation.Width - 133, 4);
			m_progress.Height = this.sbInformation.Height - 6;
			m_progress.Visible = false;

			//
			//	Create the configuration file if it has not been created
			//
			m_config = new Config();
			// Config raises this when its profile file changes on disk.
			// Configuration_ProfileChanged reloads the profiles unless a deployment is running.
			m_config.ProfileConfigurationChanged += new FileSystemEventHandler(Configuration_ProfileChanged);

			//
			//	Setup the application interface
			//
			sysTrayIcon.Visible = m_config.MinimizeToNotification;
			// Starting hidden applies only when the tray icon is shown, since the icon is then the
			// only way back to the window.
			if (m_config.MinimizeToNotification && m_config.StartMinimized) {
				this.ShowInTaskbar = false;
				this.WindowState = FormWindowState.Minimized;
				this.Visible = false;
			}

			//
			//	Setup flags
			//
			m_exitRequested = false;
			// Both flags are reset before any handler can run a deployment or a close.
			m_isCurrentlyDeploying = false;

			//
			//	Retrieve info for plugins
			//
			RetrievePlugins();

			//
			//	Setup filesystem watcher
			//
			if (Directory.Exists(Application.StartupPath + "\\Plugins")) {
				// The plugin folder is watched only if it exists. The designer set Filter to *.dll
				// and SynchronizingObject to this form, so fsw_Changed runs on the UI thread.
				fsw.Path = Application.StartupPath + "\\Plugins";
				fsw.Changed += new FileSystemEventHandler(fsw_Changed);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Disposes the designer's container only when called from Dispose(), not from a
			// finalizer.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}

			// The splash and the tray icon are not in components, so they are disposed here
			// whether disposing is true or false.
			if (m_splashScreen != null)
				m_splashScreen.Dispose();

			if (sysTrayIcon != null)
				sysTrayIcon.Dispose();
			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.styleProvider = new Skybound.VisualStyles.VisualStyleProvider();
			this.grpSource = new System.Windows.Forms.GroupBox();
			this.btnVSProject = new System.Windows.Forms.Button();
			this.cbVSConfig = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tbVSProject = new System.Windows.Forms.TextBox();
			this.btnSourceDirectory = new System.Windows.Forms.Button();
			this.tbSourceDirectory = new System.Windows.Forms.TextBox();
			this.rbVSProject = new System.Windows.Forms.RadioButton();
			this.rbSourceDirectory = new System.Windows.Forms.RadioButton();
			this.grpDestination = new System.Windows.Forms.GroupBox();
			this.cbDestinationFTP = new System.Windows.Forms.ComboBox();
			this.btnDestinationZipFile = new System.Windows.Forms.Button();
			this.tbDestinationZipFile = new System.Windows.Forms.TextBox();
			this.rbDestinationZipFile = new System.Windows.Forms.RadioButton();
			this.btnDestinationDirectory = new System.Windows.Forms.Button();
			this.tbDestinationDirectory = new System.Windows.Forms.TextBox();
			this.rbDestinationFTP = new System.Windows.Forms.RadioButton();
			this.rbDestinationDirectory = new System.Windows.Forms.RadioButton();
			this.clbFileMasks = new System.Windows.Forms.CheckedListBox();
			this.tabFileMasks = new System.Windows.Forms.TabPage();
			this.lkbSelectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
			this.lkbUnselectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
			this.tabFolderMasks = new System.Windows.Forms.TabPage();
			this.lkbFolderSelectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
			this.clbFolderMasks = new System.Windows.Forms.CheckedListBox();
			this.lkbFolderUnselectAll = new Skybound.VisualStyles.VisualStyleLinkLabel();
			this.tabSingle = new System.Windows.Forms.TabPage();
			this.btnSave = new System.Windows.Forms.Button();
			this.pbSingleImage = new System.Windows.Forms.PictureBox();
			this.tabCtrlMasks = new System.Windows.Forms.TabControl();
			this.btnDeploy = new System.Windows.Forms.Button();
			this.tabMultiple = new System.Windows.Forms.TabPage();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnDeployMultiple = new System.Windows.Forms.Button();
			this.grpProfileSelection = new System.Windows.Forms.GroupBox();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.ddlMultipleProfiles = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.btnMoveRight = new System.Windows.Forms.Button();
			this.btnMoveLeft = new System.Windows.Forms.Button();
			this.lbCanBeDeployed = new System.Windows.Forms.ListBox();
			this.label7 = new System.Windows.Forms.Label();
			this.lbToBeDeployed = new System.Windows.Forms.ListBox();
			this.label6 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tabCtrlDeployment = new System.Windows.Forms.TabControl();
			this.sbInformation = new System.Windows.Forms.StatusBar();
			this.sysTrayIcon = new UnleashIt.CustomControls.NotifyIconXP();
			this.iconMenu = new System.Windows.Forms.ContextMenu();
			this.mnuDeploy = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.iconOpen = new System.Windows.Forms.MenuItem();
			this.iconExit = new System.Windows.Forms.MenuItem();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.sfd = new System.Windows.Forms.SaveFileDialog();
			this.fbd = new System.Windows.Forms.FolderBrowserDialog();
			this.tip = new System.Windows.Forms.ToolTip(this.components);
			this.fsw = new System.IO.FileSystemWatcher();
			this.grpSource.SuspendLayout();
			this.grpDestination.SuspendLayout();
			this.tabFileMasks.SuspendLayout();
			this.tabFolderMasks.SuspendLayout();
			this.tabSingle.SuspendLayout();
			this.tabCtrlMasks.SuspendLayout();
			this.tabMultiple.SuspendLayout();
			this.grpProfileSelection.SuspendLayout();
			this.tabCtrlDeployment.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fsw)).BeginInit();
			this.SuspendLayout();
			// 
			// grpSource
			// 
			this.grpSource.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btnVSProject,
																					this.cbVSConfig,
																					this.label1,
																					this.tbVSProject,
																					this.btnSourceDirectory,
																					this.tbSourceDirectory,
																					this.rbVSProject,
																					this.rbSourceDirectory});
			this.grpSource.Location = new System.Drawing.Point(8, 8);
			this.grpSource.Name = "grpSource";
			this.grpSource.Size = new System.Drawing.Size(392, 104);
			this.grpSource.TabIndex = 0;
			this.grpSource.TabStop = false;
			this.grpSource.Text = "Source Selection:";
			this.styleProvider.SetVisualStyleSupport(this.grpSource, true);
			// 
			// btnVSProject
			// 
			this.btnVSProject.Image = ((System.Drawing.Image)(resources.GetObject("btnVSProject.Image")));
			this.btnVSProject.Location = new System.Drawing.Point(360, 47);
			this.btnVSProject.Name = "btnVSProject";
			this.btnVSProject.TabIndex = 5;
			this.btnVSProject.Size = new System.Drawing.Size(24, 22);
			this.tip.SetToolTip(this.btnVSProject, "Select the source Visual Studio .NET Project to deploy.");
			this.styleProvider.SetVisualStyleSupport(this.btnVSProject, true);
			this.btnVSProject.Click += new System.EventHandler(this.btnVSProject_Click);
			// 
			// cbVSConfig
			// 
			this.cbVSConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVSConfig.Location = new System.Drawing.Point(88, 72);
			this.cbVSConfig.Name = "cbVSConfig";
			this.cbVSConfig.Size = new System.Drawing.Size(296, 21);
			this.cbVSConfig.TabIndex = 7;
			this.tip.SetToolTip(this.cbVSConfig, "Choose a configuration from the VS.NET Project file to deploy.");
			this.cbVSConfig.SelectedIndexChanged += new System.EventHandler(this.cbVSConfig_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 23);
			this.label1.TabIndex = 6;
			this.label1.Text = "Config:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.styleProvider.SetVisualStyleSupport(this.label1, true);
			// 
			// tbVSProject
			// 
			this.tbVSProject.Location = new System.Drawing.Point(88, 48);
			this.tbVSProject.Name = "tbVSProject";
			this.tbVSProject.Size = new System.Drawing.Size(272, 19);
			this.tbVSProject.TabIndex = 4;
			this.tbVSProject.Text = "";
			this.styleProvider.SetVisualStyleSupport(this.tbVSProject, true);
			this.tbVSProject.TextChanged += new System.EventHandler(this.tbVSProject_TextChanged);
			// 
			// btnSourceDirectory
			// 
			this.btnSourceDirectory.Image = ((System.Drawing.Image)(resources.GetObject("btnSourceDirectory.Image")));
			this.btnSourceDirectory.Location = new System.Drawing.Point(360, 23);
			this.btnSourceDirectory.Name = "btnSourceDirectory";
			this.btnSourceDirectory.TabIndex = 2;
			this.btnSourceDirectory.Size = new System.Drawing.Size(24, 22);
			this.tip.SetToolTip(this.btnSourceDirectory, "Select the source directory to deploy.");
			this.styleProvider.SetVisualStyleSupport(this.btnSourceDirectory, true);
			this.btnSourceDirectory.Click += new System.EventHandler(this.btnSourceDirectory_Click);
			// 
			// tbSourceDirectory
			// 
			this.tbSourceDirectory.Location = new System.Drawing.Point(88, 24);
			this.tbSourceDirectory.Name = "tbSourceDirectory";
			this.tbSourceDirectory.Size = new System.Drawing.Size(272, 19);
			this.tbSourceDirectory.TabIndex = 1;
			this.tbSourceDirectory.Text = "";
			this.styleProvider.SetVisualStyleSupport(this.tbSourceDirectory, true);
			this.tbSourceDirectory.TextChanged += new System.EventHandler(this.tbSourceDirectory_TextChanged);
			// 
			// rbVSProject
			// 
			this.rbVSProject.Location = new System.Drawing.Point(16, 48);
			this.rbVSProject.Name = "rbVSProject";
			this.rbVSProject.TabIndex = 3;
			this.rbVSProject.Text = "VS Project:";
			this.styleProvider.SetVisualStyleSupport(this.rbVSProject, true);
			this.rbVSProject.CheckedChanged += new System.EventHandler(this.rbVSProject_CheckedChanged);
			// 
			// rbSourceDirectory
			// 
			this.rbSourceDirectory.Location = new System.Drawing.Point(16, 24);
			this.rbSourceDirectory.Name = "rbSourceDirectory";
			this.rbSourceDirectory.Size = new System.Drawing.Size(80, 24);
			this.rbSourceDirectory.TabIndex = 0;
			this.rbSourceDirectory.Text = "Directory:";
			this.styleProvider.SetVisualStyleSupport(this.rbSourceDirectory, true);
			this.rbSourceDirectory.CheckedChanged += new System.EventHandler(this.rbDirectory_CheckedChanged);
			// 
			// grpDestination
			// 
			this.grpDestination.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.cbDestinationFTP,
																						 this.btnDestinationZipFile,
																						 this.tbDestinationZipFile,
																						 this.rbDestinationZipFile,
																						 this.btnDestinationDirectory,
																						 this.tbDestinationDirectory,
																						 this.rbDestinationFTP,
																						 this.rbDestinationDirectory});
			this.grpDestination.Location = new System.Drawing.Point(8, 120);
			this.grpDestination.Name = "grpDestination";
			this.grpDestination.Size = new System.Drawing.Size(392, 104);
			this.grpDestination.TabIndex = 1;
			this.grpDestination.TabStop = false;
			this.grpDestination.Text = "Destination Selection:";
			this.styleProvider.SetVisualStyleSupport(this.grpDestination, true);
			// 
			// cbDestinationFTP
			// 
			this.cbDestinationFTP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDestinationFTP.Location = new System.Drawing.Point(88, 48);
			this.cbDestinationFTP.Name = "cbDestinationFTP";
			this.cbDestinationFTP.Size = new System.Drawing.Size(296, 21);
			this.cbDestinationFTP.TabIndex = 4;
			this.tip.SetToolTip(this.cbDestinationFTP, "Select a deployment FTP Profile.");
			this.cbDestinationFTP.SelectedIndexChanged += new System.EventHandler(this.cbDestinationFTP_SelectedIndexChanged);
			// 
			// btnDestinationZipFile
			// 
			this.btnDestinationZipFile.Image = ((System.Drawing.Image)(resources.GetObject("btnDestinationZipFile.Image")));
			this.btnDestinationZipFile.Location = new System.Drawing.Point(360, 71);
			this.btnDestinationZipFile.Name = "btnDestinationZipFile";
			this.btnDestinationZipFile.TabIndex = 7;
			this.btnDestinationZipFile.Size = new System.Drawing.Size(24, 22);
			this.tip.SetToolTip(this.btnDestinationZipFile, "Choose your destination zip file for deployment.");
			this.styleProvider.SetVisualStyleSupport(this.btnDestinationZipFile, true);
			this.btnDestinationZipFile.Click += new System.EventHandler(this.btnDestinationZipFile_Click);
			// 
			// tbDestinationZipFile
			// 
			this.tbDestinationZipFile.Location = new System.Drawing.Point(88, 72);
			this.tbDestinationZipFile.Name = "tbDestinationZipFile";
			this.tbDestinationZipFile.Size = new System.Drawing.Size(272, 19);
			this.tbDestinationZipFile.TabIndex = 6;
			this.tbDestinationZipFile.Text = "";
			this.styleProvider.SetVisualStyleSupport(this.tbDestinationZipFile, true);
			this.tbDestinationZipFile.TextChanged += new System.EventHandler(this.tbDestinationZipFile_TextChanged);
			// 
			// rbDestinationZipFile
			// 
			this.rbDestinationZipFile.Location = new System.Drawing.Point(16, 72);
			this.rbDestinationZipFile.Name = "rbDestinationZipFile";
			this.rbDestinationZipFile.TabIndex = 5;
			this.rbDestinationZipFile.Text = "Zip File:";
			this.styleProvider.SetVisualStyleSupport(this.rbDestinationZipFile, true);
			this.rbDestinationZipFile.CheckedChanged += new System.EventHandler(this.rbDestinationZipFile_CheckedChanged);
			// 
			// btnDestinationDirectory
			// 
			this.btnDestinationDirectory.Image = ((System.Drawing.Image)(resources.GetObject("btnDestinationDirectory.Image")));
			this.btnDestinationDirectory.Location = new System.Drawing.Point(360, 23);
			this.btnDestinationDirectory.Name = "btnDestinationDirectory";
			this.btnDestinationDirectory.TabIndex = 2;
			this.btnDestinationDirectory.Size = new System.Drawing.Size(24, 22);
			this.tip.SetToolTip(this.btnDestinationDirectory, "Select the deployment directory.");
			this.styleProvider.SetVisualStyleSupport(this.btnDestinationDirectory, true);
			this.btnDestinationDirectory.Click += new System.EventHandler(this.btnDestinationDirectory_Click);
			// 
			// tbDestinationDirectory
			// 
			this.tbDestinationDirectory.Location = new System.Drawing.Point(88, 24);
			this.tbDestinationDirectory.Name = "tbDestinationDirectory";
			this.tbDestinationDirectory.Size = new System.Drawing.Size(272, 19);
			this.tbDestinationDirectory.TabIndex = 1;
			this.tbDestinationDirectory.Text = "";
			this.styleProvider.SetVisualStyleSupport(this.tbDestinationDirectory, true);
			this.tbDestinationDirectory.TextChanged += new System.EventHandler(this.tbDestinationDirectory_TextChanged);
			// 
			// rbDestinationFTP
			// 
			this.rbDestinationFTP.Location = new System.Drawing.Point(16, 48);
			this.rbDestinationFTP.Name = "rbDestinationFTP";
			this.rbDestinationFTP.TabIndex = 3;
			this.rbDestinationFTP.Text = "FTP Profile:";
			this.styleProvider.SetVisualStyleSupport(this.rbDestinationFTP, true);
			this.rbDestinationFTP.CheckedChanged += new System.EventHandler(this.rbDestinationFTP_CheckedChanged);
			// 
			// rbDestinationDirectory
			// 
			this.rbDestinationDirectory.Location = new System.Drawing.Point(16, 24);
			this.rbDestinationDirectory.Name = "rbDestinationDirectory";
			this.rbDestinationDirectory.Size = new System.Drawing.Size(80, 24);
			this.rbDestinationDirectory.TabIndex = 0;
			this.rbDestinationDirectory.Text = "Directory:";
			this.styleProvider.SetVisualStyleSupport(this.rbDestinationDirectory, true);
			this.rbDestinationDirectory.CheckedChanged += new System.EventHandler(this.rbDestinationDirectory_CheckedChanged);
			// 
			// clbFileMasks
			// 
			this.clbFileMasks.CheckOnClick = true;
			this.clbFileMasks.Location = new System.Drawing.Point(8, 8);
			this.clbFileMasks.Name = "clbFileMasks";
			this.clbFileMasks.Size = new System.Drawing.Size(160, 130);
			this.clbFileMasks.Sorted = true;
			this.clbFileMasks.TabIndex = 0;
			this.styleProvider.SetVisualStyleSupport(this.clbFileMasks, true);
			this.clbFileMasks.SelectedIndexChanged += new System.EventHandler(this.clbFileMasks_SelectedIndexChanged);
			// 
			// tabFileMasks
			// 
			this.tabFileMasks.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.lkbSelectAll,
																					   this.clbFileMasks,
																					   this.lkbUnselectAll});
			this.tabFileMasks.Location = new System.Drawing.Point(4, 22);
			this.tabFileMasks.Name = "tabFileMasks";
			this.tabFileMasks.Size = new System.Drawing.Size(177, 177);
			this.tabFileMasks.TabIndex = 0;
			this.tabFileMasks.Text = "File Masks";
			this.styleProvider.SetVisualStyleSupport(this.tabFileMasks, true);
			// 
			// lkbSelectAll
			// 
			this.lkbSelectAll.Location = new System.Drawing.Point(24, 152);
			this.lkbSelectAll.Name = "lkbSelectAll";
			this.lkbSelectAll.Size = new System.Drawing.Size(56, 16);
			this.lkbSelectAll.TabIndex = 1;
			this.lkbSelectAll.TabStop = true;
			this.lkbSelectAll.Text = "Select All";
			this.tip.SetToolTip(this.lkbSelectAll, "Select all file masks.");
			this.lkbSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbSelectAll_LinkClicked);
			// 
			// lkbUnselectAll
			// 
			this.lkbUnselectAll.Location = new System.Drawing.Point(88, 152);
			this.lkbUnselectAll.Name = "lkbUnselectAll";
			this.lkbUnselectAll.Size = new System.Drawing.Size(64, 16);
			this.lkbUnselectAll.TabIndex = 2;
			this.lkbUnselectAll.TabStop = true;
			this.lkbUnselectAll.Text = "Unselect All";
			this.tip.SetToolTip(this.lkbUnselectAll, "Unselect all the file masks.");
			this.lkbUnselectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbUnselectAll_LinkClicked);
			// 
			// tabFolderMasks
			// 
			this.tabFolderMasks.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.lkbFolderSelectAll,
																						 this.clbFolderMasks,
																						 this.lkbFolderUnselectAll});
			this.tabFolderMasks.Location = new System.Drawing.Point(4, 22);
			this.tabFolderMasks.Name = "tabFolderMasks";
			this.tabFolderMasks.Size = new System.Drawing.Size(177, 177);
			this.tabFolderMasks.TabIndex = 1;
			this.tabFolderMasks.Text = "Excluded Folder Masks";
			this.styleProvider.SetVisualStyleSupport(this.tabFolderMasks, true);
			// 
			// lkbFolderSelectAll
			// 
			this.lkbFolderSelectAll.Location = new System.Drawing.Point(24, 152);
			this.lkbFolderSelectAll.Name = "lkbFolderSelectAll";
			this.lkbFolderSelectAll.Size = new System.Drawing.Size(56, 16);
			this.lkbFolderSelectAll.TabIndex = 4;
			this.lkbFolderSelectAll.TabStop = true;
			this.lkbFolderSelectAll.Text = "Select All";
			this.tip.SetToolTip(this.lkbFolderSelectAll, "Select all the folder masks.");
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
			this.styleProvider.SetVisualStyleSupport(this.clbFolderMasks, true);
			this.clbFolderMasks.SelectedIndexChanged += new System.EventHandler(this.clbFolderMasks_SelectedIndexChanged);
			// 
			// lkbFolderUnselectAll
			// 
			this.lkbFolderUnselectAll.Location = new System.Drawing.Point(88, 152);
			this.lkbFolderUnselectAll.Name = "lkbFolderUnselectAll";
			this.lkbFolderUnselectAll.Size = new System.Drawing.Size(64, 16);
			this.lkbFolderUnselectAll.TabIndex = 5;
			this.lkbFolderUnselectAll.TabStop = true;
			this.lkbFolderUnselectAll.Text = "Unselect All";
			this.tip.SetToolTip(this.lkbFolderUnselectAll, "Unselect all of the folder masks.");
			this.lkbFolderUnselectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbFolderUnselectAll_LinkClicked);
			// 
			// tabSingle
			// 
			this.tabSingle.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btnSave,
																					this.pbSingleImage,
																					this.grpDestination,
																					this.grpSource,
																					this.tabCtrlMasks,
																					this.btnDeploy});
			this.tabSingle.Location = new System.Drawing.Point(4, 22);
			this.tabSingle.Name = "tabSingle";
			this.tabSingle.Size = new System.Drawing.Size(600, 270);
			this.tabSingle.TabIndex = 0;
			this.tabSingle.Text = "Single Profile Deployment";
			this.styleProvider.SetVisualStyleSupport(this.tabSingle, true);
			// 
			// btnSave
			// 
			this.btnSave.Enabled = false;
			this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSave.Location = new System.Drawing.Point(224, 232);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(96, 28);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "   &Save Profile";
			this.tip.SetToolTip(this.btnSave, "Save the profile information.");
			this.styleProvider.SetVisualStyleSupport(this.btnSave, true);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// pbSingleImage
			// 
			this.pbSingleImage.Image = ((System.Drawing.Image)(resources.GetObject("pbSingleImage.Image")));
			this.pbSingleImage.Location = new System.Drawing.Point(408, 8);
			this.pbSingleImage.Name = "pbSingleImage";
			this.pbSingleImage.Size = new System.Drawing.Size(188, 40);
			this.pbSingleImage.TabIndex = 7;
			this.pbSingleImage.TabStop = false;
			this.styleProvider.SetVisualStyleSupport(this.pbSingleImage, true);
			// 
			// tabCtrlMasks
			// 
			this.tabCtrlMasks.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.tabFileMasks,
																					   this.tabFolderMasks});
			this.tabCtrlMasks.Location = new System.Drawing.Point(408, 56);
			this.tabCtrlMasks.Name = "tabCtrlMasks";
			this.tabCtrlMasks.SelectedIndex = 0;
			this.tabCtrlMasks.Size = new System.Drawing.Size(185, 203);
			this.tabCtrlMasks.TabIndex = 4;
			this.styleProvider.SetVisualStyleSupport(this.tabCtrlMasks, true);
			// 
			// btnDeploy
			// 
			this.btnDeploy.Image = ((System.Drawing.Image)(resources.GetObject("btnDeploy.Image")));
			this.btnDeploy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeploy.Location = new System.Drawing.Point(328, 232);
			this.btnDeploy.Name = "btnDeploy";
			this.btnDeploy.Size = new System.Drawing.Size(72, 28);
			this.btnDeploy.TabIndex = 3;
			this.btnDeploy.Text = "&Deploy";
			this.btnDeploy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tip.SetToolTip(this.btnDeploy, "Deploy the selected profile.");
			this.styleProvider.SetVisualStyleSupport(this.btnDeploy, true);
			this.btnDeploy.Click += new System.EventHandler(this.Deploy_Click);
			// 
			// tabMultiple
			// 
			this.tabMultiple.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.label5,
																					  this.label4,
																					  this.label3,
																					  this.label2,
																					  this.btnDeployMultiple,
																					  this.grpProfileSelection,
																					  this.pictureBox1});
			this.tabMultiple.Location = new System.Drawing.Point(4, 22);
			this.tabMultiple.Name = "tabMultiple";
			this.tabMultiple.Size = new System.Drawing.Size(600, 270);
			this.tabMultiple.TabIndex = 1;
			this.tabMultiple.Text = "Multiple Profile Deployment";
			this.styleProvider.SetVisualStyleSupport(this.tabMultiple, true);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(408, 168);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(184, 88);
			this.label5.TabIndex = 6;
			this.label5.Text = "Multiple Profile Deployment works the same as Single Profile Deployment, however " +
				"it takes the burden off of you to change the profile, click deploy, etc. Just se" +
				"tup your profile as you wish with the default settings, and let it rip!";
			this.styleProvider.SetVisualStyleSupport(this.label5, true);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(408, 152);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(184, 23);
			this.label4.TabIndex = 5;
			this.label4.Text = "How Does it Work?";
			this.styleProvider.SetVisualStyleSupport(this.label4, true);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(408, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(184, 72);
			this.label3.TabIndex = 4;
			this.label3.Text = "Multiple Profile Deployment is great for when you need to deploy to multiple serv" +
				"ers at the same time. This is great for server farm environments, in which you n" +
				"eed to deploy to X number of servers with the same base code.";
			this.styleProvider.SetVisualStyleSupport(this.label3, true);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(408, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(184, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Why would I use this?";
			this.styleProvider.SetVisualStyleSupport(this.label2, true);
			// 
			// btnDeployMultiple
			// 
			this.btnDeployMultiple.Image = ((System.Drawing.Image)(resources.GetObject("btnDeployMultiple.Image")));
			this.btnDeployMultiple.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeployMultiple.Location = new System.Drawing.Point(328, 232);
			this.btnDeployMultiple.Name = "btnDeployMultiple";
			this.btnDeployMultiple.Size = new System.Drawing.Size(72, 28);
			this.btnDeployMultiple.TabIndex = 2;
			this.btnDeployMultiple.Text = "&Deploy";
			this.btnDeployMultiple.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tip.SetToolTip(this.btnDeployMultiple, "Deploy the above configuration.");
			this.styleProvider.SetVisualStyleSupport(this.btnDeployMultiple, true);
			this.btnDeployMultiple.Click += new System.EventHandler(this.Deploy_Click);
			// 
			// grpProfileSelection
			// 
			this.grpProfileSelection.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.btnDelete,
																							  this.btnAdd,
																							  this.ddlMultipleProfiles,
																							  this.label8,
																							  this.btnMoveRight,
																							  this.btnMoveLeft,
																							  this.lbCanBeDeployed,
																							  this.label7,
																							  this.lbToBeDeployed,
																							  this.label6});
			this.grpProfileSelection.Location = new System.Drawing.Point(8, 8);
			this.grpProfileSelection.Name = "grpProfileSelection";
			this.grpProfileSelection.Size = new System.Drawing.Size(392, 216);
			this.grpProfileSelection.TabIndex = 1;
			this.grpProfileSelection.TabStop = false;
			this.grpProfileSelection.Text = "Profile Selection";
			this.styleProvider.SetVisualStyleSupport(this.grpProfileSelection, true);
			// 
			// btnDelete
			// 
			this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
			this.btnDelete.Location = new System.Drawing.Point(360, 16);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(24, 22);
			this.btnDelete.TabIndex = 9;
			this.tip.SetToolTip(this.btnDelete, "Delete the selected Multiple Deployment Configuration");
			this.styleProvider.SetVisualStyleSupport(this.btnDelete, true);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
			this.btnAdd.Location = new System.Drawing.Point(336, 16);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(24, 22);
			this.btnAdd.TabIndex = 8;
			this.tip.SetToolTip(this.btnAdd, "Add a new Multiple Deployment Configuration");
			this.styleProvider.SetVisualStyleSupport(this.btnAdd, true);
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// ddlMultipleProfiles
			// 
			this.ddlMultipleProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlMultipleProfiles.Location = new System.Drawing.Point(128, 16);
			this.ddlMultipleProfiles.Name = "ddlMultipleProfiles";
			this.ddlMultipleProfiles.Size = new System.Drawing.Size(208, 21);
			this.ddlMultipleProfiles.TabIndex = 7;
			this.tip.SetToolTip(this.ddlMultipleProfiles, "Select the multiple deployment configuration you would like to deploy.");
			this.ddlMultipleProfiles.SelectedIndexChanged += new System.EventHandler(this.ddlMultipleProfiles_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(120, 23);
			this.label8.TabIndex = 6;
			this.label8.Text = "Choose a Configuration:";
			this.styleProvider.SetVisualStyleSupport(this.label8, true);
			// 
			// btnMoveRight
			// 
			this.btnMoveRight.Enabled = false;
			this.btnMoveRight.Location = new System.Drawing.Point(184, 136);
			this.btnMoveRight.Name = "btnMoveRight";
			this.btnMoveRight.Size = new System.Drawing.Size(27, 23);
			this.btnMoveRight.TabIndex = 5;
			this.btnMoveRight.Text = ">>";
			this.btnMoveRight.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tip.SetToolTip(this.btnMoveRight, "Remove the selected profile.");
			this.styleProvider.SetVisualStyleSupport(this.btnMoveRight, true);
			this.btnMoveRight.Click += new System.EventHandler(this.btnMoveRight_Click);
			// 
			// btnMoveLeft
			// 
			this.btnMoveLeft.Enabled = false;
			this.btnMoveLeft.Location = new System.Drawing.Point(184, 96);
			this.btnMoveLeft.Name = "btnMoveLeft";
			this.btnMoveLeft.Size = new System.Drawing.Size(27, 23);
			this.btnMoveLeft.TabIndex = 4;
			this.btnMoveLeft.Text = "<<";
			this.btnMoveLeft.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tip.SetToolTip(this.btnMoveLeft, "Add the selected profile.");
			this.styleProvider.SetVisualStyleSupport(this.btnMoveLeft, true);
			this.btnMoveLeft.Click += new System.EventHandler(this.btnMoveLeft_Click);
			// 
			// lbCanBeDeployed
			// 
			this.lbCanBeDeployed.HorizontalScrollbar = true;
			this.lbCanBeDeployed.Location = new System.Drawing.Point(216, 56);
			this.lbCanBeDeployed.Name = "lbCanBeDeployed";
			this.lbCanBeDeployed.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbCanBeDeployed.Size = new System.Drawing.Size(168, 147);
			this.lbCanBeDeployed.Sorted = true;
			this.lbCanBeDeployed.TabIndex = 1;
			this.lbCanBeDeployed.DoubleClick += new System.EventHandler(this.lbCanBeDeployed_DoubleClick);
			this.lbCanBeDeployed.SelectedIndexChanged += new System.EventHandler(this.lbCanBeDeployed_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(216, 40);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(168, 23);
			this.label7.TabIndex = 3;
			this.label7.Text = "Can Be Deployed...";
			this.styleProvider.SetVisualStyleSupport(this.label7, true);
			// 
			// lbToBeDeployed
			// 
			this.lbToBeDeployed.HorizontalScrollbar = true;
			this.lbToBeDeployed.Location = new System.Drawing.Point(8, 56);
			this.lbToBeDeployed.Name = "lbToBeDeployed";
			this.lbToBeDeployed.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbToBeDeployed.Size = new System.Drawing.Size(168, 147);
			this.lbToBeDeployed.Sorted = true;
			this.lbToBeDeployed.TabIndex = 0;
			this.lbToBeDeployed.DoubleClick += new System.EventHandler(this.lbToBeDeployed_DoubleClick);
			this.lbToBeDeployed.SelectedIndexChanged += new System.EventHandler(this.lbToBeDeployed_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 40);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(168, 23);
			this.label6.TabIndex = 2;
			this.label6.Text = "To Be Deployed...";
			this.styleProvider.SetVisualStyleSupport(this.label6, true);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(408, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(188, 40);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.styleProvider.SetVisualStyleSupport(this.pictureBox1, true);
			// 
			// tabCtrlDeployment
			// 
			this.tabCtrlDeployment.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.tabSingle,
																							this.tabMultiple});
			this.tabCtrlDeployment.Location = new System.Drawing.Point(8, 64);
			this.tabCtrlDeployment.Name = "tabCtrlDeployment";
			this.tabCtrlDeployment.SelectedIndex = 0;
			this.tabCtrlDeployment.Size = new System.Drawing.Size(608, 296);
			this.tabCtrlDeployment.TabIndex = 0;
			this.styleProvider.SetVisualStyleSupport(this.tabCtrlDeployment, true);
			this.tabCtrlDeployment.SelectedIndexChanged += new System.EventHandler(this.tabCtrlDeployment_SelectedIndexChanged);
			// 
			// sbInformation
			// 
			this.sbInformation.Location = new System.Drawing.Point(0, 367);
			this.sbInformation.Name = "sbInformation";
			this.sbInformation.Size = new System.Drawing.Size(624, 22);
			this.sbInformation.SizingGrip = false;
			this.sbInformation.TabIndex = 1;
			// 
			// sysTrayIcon
			// 
			this.sysTrayIcon.ContextMenu = this.iconMenu;
			this.sysTrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("sysTrayIcon.Icon")));
			this.sysTrayIcon.Text = "Unleash It";
			this.sysTrayIcon.Visible = false;
			this.sysTrayIcon.DoubleClick += new System.EventHandler(this.sysTrayIcon_DoubleClick);
			// 
			// iconMenu
			// 
			this.iconMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuDeploy,
																					 this.menuItem1,
																					 this.iconOpen,
																					 this.iconExit});
			// 
			// mnuDeploy
			// 
			this.mnuDeploy.Index = 0;
			this.mnuDeploy.Text = "Deploy";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// iconOpen
			// 
			this.iconOpen.DefaultItem = true;
			this.iconOpen.Index = 2;
			this.iconOpen.Text = "Open";
			this.iconOpen.Click += new System.EventHandler(this.iconOpen_Click);
			// 
			// iconExit
			// 
			this.iconExit.Index = 3;
			this.iconExit.Text = "Exit";
			this.iconExit.Click += new System.EventHandler(this.iconExit_Click);
			// 
			// fsw
			// 
			this.fsw.EnableRaisingEvents = true;
			this.fsw.Filter = "*.dll";
			this.fsw.SynchronizingObject = this;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(624, 389);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabCtrlDeployment,
																		  this.sbInformation});
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Unleash It";
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Closed += new System.EventHandler(this.frmMain_Closed);
			this.grpSource.ResumeLayout(false);
			this.grpDestination.ResumeLayout(false);
			this.tabFileMasks.ResumeLayout(false);
			this.tabFolderMasks.ResumeLayout(false);
			this.tabSingle.ResumeLayout(false);
			this.tabCtrlMasks.ResumeLayout(false);
			this.tabMultiple.ResumeLayout(false);
			this.grpProfileSelection.ResumeLayout(false);
			this.tabCtrlDeployment.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.fsw)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Menu Events
		/// <summary>
		/// The flag must be set before Close, or frmMain_Closing would hide the window to the tray
		/// instead of closing.
		/// </summary>
		private void ExitApplication(object sender, System.EventArgs e) {
			m_exitRequested = true;
			this.Close();		
		}

		/// <summary>
		/// Writes the current profiles to a user-chosen .uiprofiles file. Config.Save receives the
		/// chosen path and the current ConfigLocation.
		/// </summary>
		private void SaveConfiguration(object sender, System.EventArgs e) {
			sfd.Filter = "Unleash It Profiles (*.uiprofiles)|*.uiprofiles";
			sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			
			// Cancelling the dialog leaves everything as it was.
			if (sfd.ShowDialog() == DialogResult.OK) {
				m_config.Save(sfd.FileName, m_config.ConfigLocation);
			}
		}

		/// <summary>
		/// Replaces the profiles with those of a chosen file, but only after a Yes to the
		/// confirmation.
		/// </summary>
		private void LoadConfiguration(object sender, System.EventArgs e) {
			ofd.Filter = "Unleash It Configuration (*.uiprofiles)|*.uiprofiles";
			ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			
			if (ofd.ShowDialog() == DialogResult.OK) {
				if (MessageBox.Show(this, "By loading this configuration file, your current configuration will be lost. Proceed with load?", "Confirm Configuration Load", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					m_config.Load(ofd.FileName, m_config.ConfigLocation);
					// The menus, combo and form still hold the old Profile objects, so everything
					// is rebuilt from the loaded ones.
					SetupProfileReload();
				}
			}
		}

		/// <summary>
		/// Checks for an update at the user's request. Passing true differs from the check in
		/// frmMain_Load, which passes false; a Yes answer closes the program.
		/// </summary>
		private void CheckForUpdate(object sender, System.EventArgs e) {
			if (m_config.CheckForUpdate(true) == DialogResult.Yes) {
				m_exitRequested = true;
				this.Close();
			}
		}

		/// <summary>
		/// Makes the chosen profile active from either sender: a Profiles menu check box (profile
		/// in its Tag) or the profile combo. The check marks are set so that only the box whose Tag
		/// is this profile is ticked, then the profile is stored in Config and loaded onto the
		/// form.
		/// </summary>
		private void SwitchProfiles_Click(object sender, System.EventArgs e) {
			Profile profile = null;
			
			if (sender is CommandBarCheckBox) {
				CommandBarCheckBox chk = (CommandBarCheckBox)sender;
				profile = (Profile)chk.Tag;

				// Setting SelectedItem raises SelectedIndexChanged at once, so this handler runs
				// through for the combo before this call finishes the check-box path.
				m_cbProfiles.SelectedItem = profile;
			}
			else {
				// From the combo the profile can be null if the selection was cleared.
				profile = (Profile)m_cbProfiles.SelectedItem;
			}
			
			// Tags are compared by reference, so a check box matches only the very Profile object
			// that LoadProfiles stored in it. This includes the Quick Deploy box.
			foreach (object obj in m_fileProfiles.Items) {
				if (obj is CommandBarCheckBox) {
					CommandBarCheckBox chk = (CommandBarCheckBox)obj;
					
					if (chk.Tag == profile) {
						chk.IsChecked = true;
					}
					else {
						chk.IsChecked = false;
					}
				}
			}
			
			// Passes true here, while LoadProfiles, the multiple deployment loop and the tray menu
			// pass false.
			m_config.SetActiveProfile(profile, true);
			// Fills the masks, FTP list and last-used paths for the new profile, then
			// DetermineAbleToProcess updates the deploy buttons.
			LoadActiveProfile();
			DetermineAbleToProcess();
		}
		
		private void ShowSingleDeployment(object sender, System.EventArgs e) {
			tabCtrlDeployment.SelectedTab = tabSingle;
		}
		
		private void ShowMultipleDeployment(object sender, System.EventArgs e) {
			tabCtrlDeployment.SelectedTab = tabMultiple;
		}

		/// <summary>
		/// Opens the profile manager on the shared Config. On OK, the menus and form are rebuilt
		/// from the edited profiles.
		/// </summary>
		private void ShowProfileConfiguration(object sender, System.EventArgs e) {
			frmProfiles frm = new frmProfiles(m_config);
			if (frm.ShowDialog(this) == DialogResult.OK) {
				SetupProfileReload();
				// The reload fills the form from the stored profile, so nothing is left to save.
				btnSave.Enabled = false;
			}
		}

		/// <summary>
		/// Only the tray icon's visibility is applied at once. Other options are read from m_config
		/// when they are used.
		/// </summary>
		private void ShowConfigOptions(object sender, System.EventArgs e) {
			frmOptions frm = new frmOptions(m_config);
			if (frm.ShowDialog(this) == DialogResult.OK) {
				// Turning the tray option off makes the icon disappear at once.
				sysTrayIcon.Visible = m_config.MinimizeToNotification;
			}
		}
		
		/// <summary>
		/// Before any deployment m_transfer is null, and the dialog receives an empty collection.
		/// </summary>
		private void ShowCopiedFiles(object sender, System.EventArgs e) {
			FileCopyInfoCollection files = new FileCopyInfoCollection();
			
			// Shows the list of the latest deployment, even one that was cancelled.
			if (m_transfer != null)
				files = m_transfer.CopiedFiles;
			
			frmCopiedFiles frm = new frmCopiedFiles(files);
			frm.ShowDialog(this);
		}
		
		/// <summary>
		/// Same pattern as ShowCopiedFiles, with the failed files of the latest transfer.
		/// </summary>
		private void ShowFileExceptions(object sender, System.EventArgs e) {
			FileFailInfoCollection files = new FileFailInfoCollection();
			
			if (m_transfer != null)
				files = m_transfer.FailedFiles;
			
			frmExceptions frm = new frmExceptions(files);
			frm.ShowDialog(this);
		}
		
		private void ShowLogFile(object sender, System.EventArgs e) {
			frmLogFile frm = new frmLogFile(m_config);
			frm.ShowDialog(this);
		}
		
		private void SubmitBug(object sender, System.EventArgs e) {
			frmBug frm = new frmBug();
			frm.ShowDialog(this);
		}

		/// <summary>
		/// Edits the active profile in place. On OK the menus are rebuilt, so a renamed profile
		/// shows its new name.
		/// </summary>
		private void EditActiveProfile(object sender, System.EventArgs e) {
			frmConfigureProfile frm = new frmConfigureProfile(m_config, m_config.ActiveProfile);
			if (frm.ShowDialog(this) == DialogResult.OK) {
				SetupProfileReload();
			}
		}

		private void ShowAbout(object sender, System.EventArgs e) {
			frmAbout frm = new frmAbout();
			frm.ShowDialog(this);
		}

		/// <summary>
		/// Gives the command bar manager the first look at each key. Shortcuts such as F5 on Deploy
		/// work only because of this.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
			// True means the manager handled the key, and the base class does not see it.
			if (m_cmdBarMngr.PreProcessMessage(ref msg))
				return true;
			else
				return base.ProcessCmdKey (ref msg, keyData);
		}

		#endregion

		#region Events
		/// <summary>
		/// Runs once, before the form is first shown: it removes the splash, checks for an update,
		/// loads profiles into menus and form, and restores the saved window position.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e) {
			//
			//	Dispose of the spash screen
			//
			if (m_splashScreen != null) m_splashScreen.Dispose();

			//
			//	Check for an update
			//
			if (m_config.CheckForUpdate(false) == DialogResult.Yes) {
				// Close does not end this method, so the steps below still run.
				m_exitRequested = true;
				this.Close();
			}

			//
			//	Setup and load profiles
			//
			SetupProfileReload();
			// Filling the text boxes fires their TextChanged handlers, which enable Save. It is
			// turned off again because nothing has been edited yet.
			btnSave.Enabled = false;

			//
			//	Set the form up
			//
			ReadUserSettings();
		}

		/// <summary>
		/// Closed, not Closing, so the position is saved only when the form really closes, not when
		/// it is hidden to the tray.
		/// </summary>
		private void frmMain_Closed(object sender, System.EventArgs e) {
			WriteUserSettings();
		}
		
		/// <summary>
		/// Minimizing with the tray option hides the window and its taskbar button. ShowForm
		/// reverses this.
		/// </summary>
		private void frmMain_Resize(object sender, System.EventArgs e) {
			if (this.WindowState == FormWindowState.Minimized && m_config.MinimizeToNotification) {
				this.ShowInTaskbar = false;
				this.Visible = false;
			}
		}

		/// <summary>
		/// Closing ends in one of three ways. With both tray options on and no explicit exit, the
		/// window is hidden and the close cancelled; otherwise a running deployment cancels the
		/// close with a warning; otherwise it closes.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Example: MinimizeToNotification and MinimizeOnClose are on and the user clicks the
			// close box: the window goes to the tray. Exit from the menu sets m_exitRequested and
			// falls through to the deployment check.
			if (m_config.MinimizeToNotification && m_config.MinimizeOnClose && !m_exitRequested) {
				this.WindowState = FormWindowState.Minimized;
				this.ShowInTaskbar = false;
				this.Visible = false;
				e.Cancel = true;
			}
			else {
				// Even an explicit exit is refused during a deployment, so the deploy thread is
				// not cut off while writing.
				if (!m_isCurrentlyDeploying) {
					e.Cancel = false;
				}
				else {
					MessageBox.Show("Currently deploying files. You cannot exit until this has been finished.", "Exit Application", MessageBoxButtons.OK, MessageBoxIcon.Warning);
 					e.Cancel = true;
				}
			}
		}
		
		/// <summary>
		/// Each source and destination radio handler sets the full enabled state of the inputs in
		/// its group and marks the profile as changed.
		/// </summary>
		private void rbDirectory_CheckedChanged(object sender, System.EventArgs e) {
			tbSourceDirectory.Enabled = true;
			btnSourceDirectory.Enabled = true;

			tbVSProject.Enabled = false;
			btnVSProject.Enabled = false;
			cbVSConfig.Enabled = false;
			
			// A different source choice counts as an edit of the profile, so Save becomes
			// available.
			btnSave.Enabled = true;
		}
		
		/// <summary>
		/// Only the project path, its browse button and the configuration list stay usable.
		/// </summary>
		private void rbVSProject_CheckedChanged(object sender, System.EventArgs e) {
			tbSourceDirectory.Enabled = false;
			btnSourceDirectory.Enabled = false;

			tbVSProject.Enabled = true;
			btnVSProject.Enabled = true;
			cbVSConfig.Enabled = true;
			
			btnSave.Enabled = true;
		}
		
		private void rbDestinationDirectory_CheckedChanged(object sender, System.EventArgs e) {
			tbDestinationDirectory.Enabled = true;
			btnDestinationDirectory.Enabled = true;

			cbDestinationFTP.Enabled = false;

			tbDestinationZipFile.Enabled = false;
			btnDestinationZipFile.Enabled = false;
			
			btnSave.Enabled = true;
		}
		
		private void rbDestinationFTP_CheckedChanged(object sender, System.EventArgs e) {
			tbDestinationDirectory.Enabled = false;
			btnDestinationDirectory.Enabled = false;

			cbDestinationFTP.Enabled = true;

			tbDestinationZipFile.Enabled = false;
			btnDestinationZipFile.Enabled = false;
			
			btnSave.Enabled = true;
		}
		
		private void rbDestinationZipFile_CheckedChanged(object sender, System.EventArgs e) {
			tbDestinationDirectory.Enabled = false;
			btnDestinationDirectory.Enabled = false;

			cbDestinationFTP.Enabled = false;
			
			tbDestinationZipFile.Enabled = true;
			btnDestinationZipFile.Enabled = true;

			btnSave.Enabled = true;
		}
		
		/// <summary>
		/// Runs on every change of the path. LoadVSConfig reads the file only once the text names
		/// an existing file, and empties the configuration list until then.
		/// </summary>
		private void tbVSProject_TextChanged(object sender, System.EventArgs e) {
			btnSave.Enabled = true;
			LoadVSConfig();
		}
		
		/// <summary>
		/// Mask ticks count as profile edits only when ForceSaveMasks is on. SaveProfile likewise
		/// writes the mask lists back only then.
		/// </summary>
		private void clbFileMasks_SelectedIndexChanged(object sender, System.EventArgs e) {	
			DetermineAbleToProcess();
			// Without ForceSaveMasks, ticks change only what the next deployment uses, not the
			// stored profile.
			if (m_config.ForceSaveMasks)
				btnSave.Enabled = true;
		}
		
		private void btnSourceDirectory_Click(object sender, System.EventArgs e) {
			fbd.SelectedPath = tbSourceDirectory.Text;
			fbd.Description = "Please select the source directory from which you want to prepare your release for.";
			if (fbd.ShowDialog() == DialogResult.OK) {
				tbSourceDirectory.Text = fbd.SelectedPath;
			}
		}
		
		/// <summary>
		/// Offers only .csproj and .vbproj files, the formats LoadVSConfig scans for
		/// configurations.
		/// </summary>
		private void btnVSProject_Click(object sender, System.EventArgs e) {
			ofd.Filter = "C# Project (*.csproj)|*.csproj|VB.NET Project (*.vbproj)|*.vbproj";
			
			// An empty box leaves the dialog's previous directory.
			if (tbVSProject.Text != "")
				ofd.InitialDirectory = tbVSProject.Text;
				
			if (ofd.ShowDialog() == DialogResult.OK) {
				// Setting Text already raises tbVSProject_TextChanged, which calls LoadVSConfig as
				// well.
				tbVSProject.Text = ofd.FileName;
				// Rebuilds the configuration list from the chosen project.
				LoadVSConfig();
			}
		}
		
		private void btnDestinationDirectory_Click(object sender, System.EventArgs e) {
			fbd.SelectedPath = tbDestinationDirectory.Text;
			fbd.Description = "Please select the destination directory for which you want to copy your release to.";
			
			if (fbd.ShowDialog() == DialogResult.OK) {
				tbDestinationDirectory.Text = fbd.SelectedPath;
			}
		}
		
		private void btnDestinationZipFile_Click(object sender, System.EventArgs e) {
			sfd.Filter = "ZIP files (*.zip)|*.zip";
			
			if (tbDestinationZipFile.Text != "")
				sfd.InitialDirectory = tbDestinationZipFile.Text;
			
			if (sfd.ShowDialog() == DialogResult.OK) {
				tbDestinationZipFile.Text = sfd.FileName;
			}
		}

		/// <summary>
		/// Ticks every file mask, then re-checks whether deployment is possible, since at least one
		/// ticked file mask is needed.
		/// </summary>
		private void lkbSelectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			for (int i = 0; i < clbFileMasks.Items.Count; i++) {
				clbFileMasks.SetItemChecked(i, true);
			}
			
			DetermineAbleToProcess();
			if (m_config.ForceSaveMasks)
				btnSave.Enabled = true;
		}

		private void lkbUnselectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			for (int i = 0; i < clbFileMasks.Items.Count; i++) {
				clbFileMasks.SetItemChecked(i, false);
			}
			
			DetermineAbleToProcess();
			if (m_config.ForceSaveMasks)
				btnSave.Enabled = true;
		}

		/// <summary>
		/// Folder masks play no part in DetermineAbleToProcess, so only the Save button can change
		/// here.
		/// </summary>
		private void lkbFolderSelectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			for (int i = 0; i < clbFolderMasks.Items.Count; i++) {
				clbFolderMasks.SetItemChecked(i, true);
			}

			if (m_config.ForceSaveMasks)
				btnSave.Enabled = true;
		}

		private void lkbFolderUnselectAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			for (int i = 0; i < clbFolderMasks.Items.Count; i++) {
				clbFolderMasks.SetItemChecked(i, false);
			}

			if (m_config.ForceSaveMasks)
				btnSave.Enabled = true;
		}

		/// <summary>
		/// While a deployment runs, profile switching stays off on both tabs. Otherwise it is
		/// allowed on the single tab and turned off on the multiple tab, where each listed profile
		/// is deployed with its own stored settings.
		/// </summary>
		private void tabCtrlDeployment_SelectedIndexChanged(object sender, System.EventArgs e) {
			// The deployment already disabled these, and switching tabs must not turn them back
			// on.
			if (m_isCurrentlyDeploying) {
				m_fileProfiles.IsEnabled = false;
				m_cbProfiles.Enabled = false;
				m_editProfile.IsEnabled = false;
			}
			else {
				// Switching the active profile only makes sense for single-profile deployment.
				if (tabCtrlDeployment.SelectedTab == tabSingle) {
					m_fileProfiles.IsEnabled = true;
					m_cbProfiles.Enabled = true;
					m_editProfile.IsEnabled = true;
				}
				else if (tabCtrlDeployment.SelectedTab == tabMultiple) {
					m_fileProfiles.IsEnabled = false;
					m_cbProfiles.Enabled = false;
					m_editProfile.IsEnabled = false;
				}

				DetermineAbleToProcess();
			}
		}
		
		private void lbToBeDeployed_DoubleClick(object sender, System.EventArgs e) {
			RemoveSelectedProfileFromMultiple();
		}

		private void lbCanBeDeployed_DoubleClick(object sender, System.EventArgs e) {
			AddSelectedProfileToMultiple();
		}

		private void btnMoveLeft_Click(object sender, System.EventArgs e) {
			AddSelectedProfileToMultiple();
		}

		private void btnMoveRight_Click(object sender, System.EventArgs e) {
			RemoveSelectedProfileFromMultiple();
		}

		/// <summary>
		/// Disables the remove arrow when nothing is selected, since
		/// RemoveSelectedProfileFromMultiple has nothing to move.
		/// </summary>
		private void lbToBeDeployed_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (lbToBeDeployed.SelectedIndex >= 0)
				btnMoveRight.Enabled = true;
			else
				btnMoveRight.Enabled = false;
		}

		private void lbCanBeDeployed_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (lbCanBeDeployed.SelectedIndex >= 0)
				btnMoveLeft.Enabled = true;
			else
				btnMoveLeft.Enabled = false;
		}

		private void btnSave_Click(object sender, System.EventArgs e) {
			SaveProfile();
		}

		private void tbSourceDirectory_TextChanged(object sender, System.EventArgs e) {
			btnSave.Enabled = true;
		}

		private void cbVSConfig_SelectedIndexChanged(object sender, System.EventArgs e) {
			btnSave.Enabled = true;
		}

		private void tbDestinationDirectory_TextChanged(object sender, System.EventArgs e) {
			btnSave.Enabled = true;
		}

		private void cbDestinationFTP_SelectedIndexChanged(object sender, System.EventArgs e) {
			btnSave.Enabled = true;
		}

		private void tbDestinationZipFile_TextChanged(object sender, System.EventArgs e) {
			btnSave.Enabled = true;
		}

		private void iconExit_Click(object sender, System.EventArgs e) {
			m_exitRequested = true;
			this.Close();
		}

		private void iconOpen_Click(object sender, System.EventArgs e) {
			ShowForm();
		}

		private void sysTrayIcon_DoubleClick(object sender, System.EventArgs e) {
			ShowForm();
		}

		/// <summary>
		/// Deletes the selected multiple deployment configuration after a Yes, finding it in Config
		/// by name rather than by object.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e) {
			if (ddlMultipleProfiles.SelectedItem != null) {
				MultipleProfile profile = (MultipleProfile)ddlMultipleProfiles.SelectedItem;

				if (MessageBox.Show(this, "Are you sure you want to delete the multiple deployment configuration '" + profile.ProfileName + "'?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					int idx = -1;
					// Looks up by ProfileName, the key this form uses for multiple configurations.
					// When no name matches, nothing is removed, but the configuration is still
					// saved and the list rebuilt.
					for (int i = 0; i < m_config.MultipleProfiles.Count; i++) {
						if (m_config.MultipleProfiles[i].ProfileName == profile.ProfileName) {
							idx = i;
							break;
						}
					}

					if (idx >= 0) {
						m_config.MultipleProfiles.RemoveAt(idx);
					}

					// The removal is written to the configuration before the drop-down is rebuilt.
					m_config.Save();
					ddlMultipleProfiles.Items.Remove(profile);

					// Rebuilds the drop-down from Config. With no default selection left, the two
					// lists are emptied and disabled.
					LoadMultipleProfiles();
				}

				DetermineAbleToProcess();
			}
		}

		/// <summary>
		/// Reloads everything when the profile file changed outside the program. During a
		/// deployment the change is passed over, not queued for later.
		/// </summary>
		private void Configuration_ProfileChanged(object sender, FileSystemEventArgs e) {
			if (!m_isCurrentlyDeploying) {
				MessageBox.Show(this, "Your profile configuration settings were changed outside of this program. Click OK to reload your profiles now.", "Unleash It - Profiles Changed", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// A new Config reads the changed file; the old instance and its Profile objects
				// are dropped.
				m_config = new Config();
				SetupProfileReload();
			}
		}

		/// <summary>
		/// Loads the two lists for the chosen configuration, and saves Config when the user, not
		/// LoadMultipleProfiles, changed the selection.
		/// </summary>
		private void ddlMultipleProfiles_SelectedIndexChanged(object sender, System.EventArgs e) {
			LoadActiveMultipleProfile();
			
			// Example: LoadMultipleProfiles sets the flag false before adding the default entry.
			// Selecting that entry runs this handler with false, so there is no save, and the flag
			// becomes true. A later pick by the user then saves.
			if (m_shouldSave) {
				m_config.Save();
			}
			m_shouldSave = true;
		}

		/// <summary>
		/// frmNameMultipleProfile gets the shared Config to add the new configuration to; on OK the
		/// drop-down is rebuilt from it.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e) {
			frmNameMultipleProfile frm = new frmNameMultipleProfile(m_config);
			if (frm.ShowDialog() == DialogResult.OK) {
				LoadMultipleProfiles();
			}
		}

		private void clbFolderMasks_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (m_config.ForceSaveMasks)
				btnSave.Enabled = true;
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Fills the profile combo, the Profiles menu and the tray's deploy submenu from
		/// m_config.Profiles. The profile named "Quick Deploy Profile" is tied to the fixed check
		/// box and becomes active when no profile is; every other profile gets its own check box
		/// and tray entry. The multiple deployment lists are rebuilt at the end.
		/// </summary>
		private void LoadProfiles() {
			//
			//	Load the profiles into the menu, and into the combobox
			//
			m_cbProfiles.Items.Clear();
			// The tray submenu is rebuilt from empty, so removed or renamed profiles disappear
			// from it.
			mnuDeploy.MenuItems.Clear();
			lbCanBeDeployed.Items.Clear();
			// The fixed first entry's text matches the quick profile's name, which is how
			// IconMenuDeploy finds that profile.
			mnuDeploy.MenuItems.Add("Quick Deploy Profile", new EventHandler(IconMenuDeploy));
			mnuDeploy.MenuItems.Add("-");
			
			// Config decides the order here; the combo sorts its items itself.
			foreach (Profile profile in m_config.Profiles) {
				int idx = m_cbProfiles.Items.Add(profile);
				
				// Exact, case-sensitive name match; a profile named differently gets an ordinary
				// check box.
				if (profile.ProfileName == "Quick Deploy Profile") {
					//
					//	make sure there is an active profile... set this as default
					//
					if (m_config.ActiveProfile == null) {
						// Fallback so the form has a profile to show whenever the quick profile
						// exists.
						m_config.SetActiveProfile(profile, false);
					}
					
					// The fixed check box was just created by SetupProfileReload, which therefore
					// has to run before this method.
					m_profilesQuickDeployProfile.Tag = profile;

					if (profile == m_config.ActiveProfile) {
						m_profilesQuickDeployProfile.IsChecked = true;
						// Setting SelectedIndex raises SwitchProfiles_Click, which stores the
						// active profile and loads it onto the form.
						m_cbProfiles.SelectedIndex = idx;
					}
					else {
						m_profilesQuickDeployProfile.IsChecked = false;
					}
				}
				else {
					// The check box is added after those from SetupProfileReload, in the order of
					// m_config.Profiles.
					CommandBarCheckBox chk = m_fileProfiles.Items.AddCheckBox(profile.ProfileName);
					chk.Tag = profile;
					chk.Click += new EventHandler(SwitchProfiles_Click);
					
					if (profile == m_config.ActiveProfile) {
						chk.IsChecked = true;
						m_cbProfiles.SelectedIndex = idx;
					}
					else {
						chk.IsChecked = false;
					}

					// IconMenuDeploy later matches this text against profile names.
					mnuDeploy.MenuItems.Add(profile.ProfileName, new EventHandler(IconMenuDeploy));
				}
			}

			mnuDeploy.Visible = false;
			mnuDeploy.Visible = true;
			
			// Runs last so the multiple deployment lists see the profiles just loaded.
			LoadMultipleProfiles();
		}

		/// <summary>
		/// Rebuilds the multiple configuration drop-down from Config and starts with both lists
		/// empty and every control disabled. Selecting the default configuration then raises
		/// ddlMultipleProfiles_SelectedIndexChanged, which fills and enables them; with no default
		/// they stay disabled.
		/// </summary>
		private void LoadMultipleProfiles() {
			ddlMultipleProfiles.Items.Clear();
			lbCanBeDeployed.Items.Clear();
			lbToBeDeployed.Items.Clear();

			// The lists and arrows wait disabled until a configuration is selected.
			lbToBeDeployed.Enabled = false;
			lbCanBeDeployed.Enabled = false;
			btnMoveLeft.Enabled = false;
			btnMoveRight.Enabled = false;
			btnDeployMultiple.Enabled = false;

			//
			//	Load Multiple Deployment Profiles
			//
			foreach (MultipleProfile profile in m_config.MultipleProfiles) {
				// Cleared before each Add, so the selection raised for the default entry does not
				// save.
				m_shouldSave = false;

				// Only a configuration marked IsDefaultProfile is selected; if several are, the
				// last one wins.
				int idx = ddlMultipleProfiles.Items.Add(profile);
				if (profile.IsDefaultProfile) {
					ddlMultipleProfiles.SelectedIndex = idx;
				}
			}
			// The configuration is saved every time the drop-down is rebuilt.
			m_config.Save();
		}

		/// <summary>
		/// Copies the active profile onto the form: mask lists, FTP profiles and, if AutoFillDir is
		/// on, the last-used source and destination with their radio buttons. With no active
		/// profile, the fields are cleared and the source, destination and mask groups disabled.
		/// Save is reset and the deploy buttons re-evaluated at the end.
		/// </summary>
		private void LoadActiveProfile() {
			// Enable the view log file menu item only when logging is on
			if (m_config.ActiveProfile != null)
				m_toolsViewLogFile.IsEnabled = m_config.ActiveProfile.EnableLogging;

			// Update the window title
			if (m_config.ActiveProfile != null)
				this.Text = "Unleash It - " + m_config.ActiveProfile.ProfileName;

			//
			//	Load the profile information onto the form
			//
			clbFileMasks.Items.Clear();
			// The lists are cleared even when no profile is active, so nothing from the previous
			// profile remains.
			clbFolderMasks.Items.Clear();
			cbDestinationFTP.Items.Clear();
			
			// Everything that follows reads the profile, so it needs one.
			if (m_config.ActiveProfile != null) {							
				foreach (Mask mask in m_config.ActiveProfile.FileMasks) {
					// Items.Add with a bool keeps each mask's stored tick.
					clbFileMasks.Items.Add(mask.ItemMask, mask.IsSelected);
				}
				
				foreach (Mask mask in m_config.ActiveProfile.FoldersToExcludeMasks) {
					clbFolderMasks.Items.Add(mask.ItemMask, mask.IsSelected);
				}
								
				foreach (FtpProfile profile in m_config.ActiveProfile.FtpProfiles) {
					cbDestinationFTP.Items.Add(profile);
				}
				
				// AutoFillDir decides whether the last-used values come back or the form starts
				// blank with directory-to-directory chosen.
				if (m_config.ActiveProfile.AutoFillDir) {
					//
					//	attempt to retrieve last used source & destination information
					//
					tbSourceDirectory.Text = m_config.ActiveProfile.LastUsedSourceDirectory;
					// Assigning the path raises TextChanged, which also reloads the configuration
					// list; the explicit LoadVSConfig below runs the same read again.
					tbVSProject.Text = m_config.ActiveProfile.LastUsedSourceProject;
					LoadVSConfig();

					// The radios are set with their controls' enabled states here, without relying
					// on the CheckedChanged handlers.
					switch (m_config.ActiveProfile.LastUsedSource) {
						case SourceType.Directory : {
							rbSourceDirectory.Checked = true;
							this.tbSourceDirectory.Enabled = true;
							this.btnSourceDirectory.Enabled = true;

							rbVSProject.Checked = false;
							tbVSProject.Enabled = false;
							btnVSProject.Enabled = false;
							cbVSConfig.Enabled = false;
							break;
						}
						
						// A profile that was never saved with a source starts as a directory
						// source.
						case SourceType.None : {
							rbSourceDirectory.Checked = true;
							this.tbSourceDirectory.Enabled = true;
							this.btnSourceDirectory.Enabled = true;

							rbVSProject.Checked = false;
							tbVSProject.Enabled = false;
							btnVSProject.Enabled = false;
							cbVSConfig.Enabled = false;
							break;
						}
						
						case SourceType.VisualStudioProject : {
							rbSourceDirectory.Checked = false;
							this.tbSourceDirectory.Enabled = false;
							this.btnSourceDirectory.Enabled = false;

							rbVSProject.Checked = true;
							tbVSProject.Enabled = true;
							btnVSProject.Enabled = true;
							cbVSConfig.Enabled = true;
							break;
						}
					}
						
					//
					//	attempt to retrieve last used destination
					//
					tbDestinationDirectory.Text = m_config.ActiveProfile.LastUsedDestinationDirectory;
					// Both paths are restored whichever destination was used last, so switching
					// the radio shows the older value.
					tbDestinationZipFile.Text = m_config.ActiveProfile.LastUsedZipFileName;

					// -1 means no FTP profile was chosen. Otherwise the entry with that
					// FtpProfileID is selected, and none if the id no longer exists.
					if (m_config.ActiveProfile.LastUsedFtpProfile != -1) {
						for (int i = 0; i < cbDestinationFTP.Items.Count; i++) {
							FtpProfile profile = (FtpProfile)cbDestinationFTP.Items[i];
							
							if (profile.FtpProfileID == m_config.ActiveProfile.LastUsedFtpProfile) {
								cbDestinationFTP.SelectedIndex = i;
								break;
							}
						}
					}

					// None falls back to directory, as the source switch does for SourceType.None.
					switch (m_config.ActiveProfile.LastUsedDestination) {
						case DestinationType.None :
						case DestinationType.Directory : {
							rbDestinationDirectory.Checked = true;
							this.tbDestinationDirectory.Enabled = true;
							this.btnDestinationDirectory.Enabled = true;

							rbDestinationFTP.Checked = false;
							cbDestinationFTP.Enabled = false;

							rbDestinationZipFile.Checked = false;
							tbDestinationZipFile.Enabled = false;
							btnDestinationZipFile.Enabled = false;
							
							break;
						}
						
						case DestinationType.Ftp : {
							rbDestinationDirectory.Checked = false;
							this.tbDestinationDirectory.Enabled = false;
							this.btnDestinationDirectory.Enabled = false;

							rbDestinationFTP.Checked = true;
							cbDestinationFTP.Enabled = true;

							rbDestinationZipFile.Checked = false;
							tbDestinationZipFile.Enabled = false;
							btnDestinationZipFile.Enabled = false;
							
							break;
						}	
						
						case DestinationType.ZipFile: {
							rbDestinationDirectory.Checked = false;
							this.tbDestinationDirectory.Enabled = false;
							this.btnDestinationDirectory.Enabled = false;

							rbDestinationFTP.Checked = false;
							cbDestinationFTP.Enabled = false;

							rbDestinationZipFile.Checked = true;
							tbDestinationZipFile.Enabled = true;
							btnDestinationZipFile.Enabled = true;
							
							break;
						}
					}
				}
				else {
					// Without AutoFillDir the form starts from a blank directory source and a
					// directory destination.
					rbSourceDirectory.Checked = true;
					this.tbSourceDirectory.Enabled = true;
					this.btnSourceDirectory.Enabled = true;

					rbVSProject.Checked = false;
					tbVSProject.Enabled = false;
					btnVSProject.Enabled = false;

					tbSourceDirectory.Text = "";
					tbVSProject.Text = "";

					tbDestinationDirectory.Text = "";
					cbDestinationFTP.SelectedIndex = -1;
					tbDestinationZipFile.Text = "";
					
					rbDestinationDirectory.Checked = true;
					this.tbDestinationDirectory.Enabled = true;
					this.btnDestinationDirectory.Enabled = true;

					rbDestinationFTP.Checked = false;
					cbDestinationFTP.Enabled = false;

					rbDestinationZipFile.Checked = false;
					tbDestinationZipFile.Enabled = false;
					btnDestinationZipFile.Enabled = false;
				}
				
				// Turned back on because a previous call with no active profile disabled them.
				grpSource.Enabled = true;
				grpDestination.Enabled = true;
				tabCtrlMasks.Enabled = true;
			}
			else {
				// Without an active profile nothing can be edited or deployed.
				tbSourceDirectory.Text = "";
				tbVSProject.Text = "";

				tbDestinationDirectory.Text = "";
				cbDestinationFTP.SelectedIndex = -1;
				tbDestinationZipFile.Text = "";
				
				grpSource.Enabled = false;
				grpDestination.Enabled = false;
				tabCtrlMasks.Enabled = false;
			}
			
			// The text assignments above enabled Save through TextChanged. It is turned off
			// because the form now matches the stored profile.
			btnSave.Enabled = false;
			DetermineAbleToProcess();
		}
		
		/// <summary>
		/// Fills the two lists for the selected configuration. Every profile starts in Can Be
		/// Deployed; each profile in the configuration's SelectedProfiles is added to To Be
		/// Deployed and removed from the other list by ProfileID. Without a configuration, both
		/// lists and the arrows are disabled.
		/// </summary>
		private void LoadActiveMultipleProfile() {
			lbToBeDeployed.Items.Clear();
			lbCanBeDeployed.Items.Clear();

			//
			//	add all profiles
			//
			foreach (Profile profile in m_config.Profiles) {
				// Profiles are added, not copied; they are the same objects as in
				// m_config.Profiles.
				lbCanBeDeployed.Items.Add(profile);
			}

			//
			//	remove any selected for profile
			//
			if (ddlMultipleProfiles.SelectedItem != null && ddlMultipleProfiles.SelectedItem is MultipleProfile) {
				// The drop-down item is swapped for the configuration in m_config.MultipleProfiles
				// with the same name, so edits go to the object that Config saves.
				MultipleProfile mp = (MultipleProfile)ddlMultipleProfiles.SelectedItem;
				// If no name matches, mp stays the drop-down's own object.
				foreach (MultipleProfile prof in m_config.MultipleProfiles) {
					if (prof.ProfileName == mp.ProfileName) {
						mp = prof;
						break;
					}
				}
				
				// To Be Deployed holds the SelectedProfiles objects, while Can Be Deployed holds
				// those of m_config.Profiles; this is why matching uses ProfileID.
				foreach (Profile profile in mp.SelectedProfiles) {
					lbToBeDeployed.Items.Add(profile);
					
					int idx = -1;
					// The loop only searches and leaves before RemoveAt, so Items is not changed
					// during enumeration.
					foreach (Profile prof in lbCanBeDeployed.Items) {
						if (profile.ProfileID == prof.ProfileID) {
							// A profile listed in the configuration that no longer exists in
							// Config stays in To Be Deployed but has nothing to remove here.
							idx = lbCanBeDeployed.Items.IndexOf(prof);
							break;
						}
					}
					
					// -1 means the profile was not in Can Be Deployed.
					if (idx >= 0) {
						lbCanBeDeployed.Items.RemoveAt(idx);
					}
				}

				// The arrows are enabled even with no selection; the SelectedIndexChanged handlers
				// adjust them on the next selection change.
				lbToBeDeployed.Enabled = true;
				lbCanBeDeployed.Enabled = true;
				btnMoveLeft.Enabled = true;
				btnMoveRight.Enabled = true;

				DetermineAbleToProcess();				
			}
			else {
				lbToBeDeployed.Enabled = false;
				lbCanBeDeployed.Enabled = false;
				btnMoveLeft.Enabled = false;
				btnMoveRight.Enabled = false;
				btnDeployMultiple.Enabled = false;
			}
		}

		/// <summary>
		/// Sets the three deploy controls and the status text from the visible tab. Single: at
		/// least one ticked file mask. Multiple: a configuration is chosen, To Be Deployed has at
		/// least one profile, and each of those reports IsReadyForDeployment. If neither tab is
		/// selected, nothing changes.
		/// </summary>
		private void DetermineAbleToProcess() {
			if (tabCtrlDeployment.SelectedTab == tabSingle) {
				// Folder masks are not needed to deploy; only file masks are counted.
				if (clbFileMasks.CheckedItems.Count == 0) {
					btnDeploy.Enabled = false;
					m_toolsDeploy.IsEnabled = false;
					btnDeployMultiple.Enabled = false;
					
					sbInformation.Text = "You must select one or more file masks before processing.";
				}
				else {
					btnDeploy.Enabled = true;
					m_toolsDeploy.IsEnabled = true;
					btnDeployMultiple.Enabled = true;

					sbInformation.Text = "Ready";
				}
			}
			else if (tabCtrlDeployment.SelectedTab == tabMultiple) {
				// Without a configuration there is nothing to deploy.
				if (ddlMultipleProfiles.SelectedItem == null) {
					btnDeploy.Enabled = false;
					m_toolsDeploy.IsEnabled = false;
					btnDeployMultiple.Enabled = false;

					sbInformation.Text = "Please create a multiple deployment profile.";
				}
				else if (lbToBeDeployed.Items.Count <= 0) {
					// An empty list is refused before the readiness loop below, which needs at
					// least one profile to set ready.
					btnDeploy.Enabled = false;
					m_toolsDeploy.IsEnabled = false;
					btnDeployMultiple.Enabled = false;

					sbInformation.Text = "You must have one or more profiles in the 'To Be Deployed...' list.";
				}
				else {
					// Stops at the first profile that is not ready. Example: A ready, B not ready,
					// C ready gives true, then false at B, and the loop ends with ready false.
					bool ready = false;
					// Checks the profiles in the list, not those in Config.
					foreach (Profile profile in lbToBeDeployed.Items) {
						ready = profile.IsReadyForDeployment();
						if (!ready) break;
					}
				
					if (!ready) {
						btnDeploy.Enabled = false;
						m_toolsDeploy.IsEnabled = false;
						btnDeployMultiple.Enabled = false;

						sbInformation.Text = "One or more of your profiles in the 'To Be Deployed...' list is not setup.";
					}
					else {
						btnDeploy.Enabled = true;
						m_toolsDeploy.IsEnabled = true;
						btnDeployMultiple.Enabled = true;

						sbInformation.Text = "Ready";
					}
				}
			}
		}
		
		/// <summary>
		/// Lists the build configurations of the project in tbVSProject by reading every start
		/// element named config (in any letter case) with a Name attribute. The stored
		/// LastUsedSourceConfig is selected if set, matched without regard to case; if it is blank,
		/// a configuration named release is selected.
		/// </summary>
		private void LoadVSConfig() {
			cbVSConfig.Items.Clear();
			sbInformation.Text = "";

			// An empty or missing path leaves the list and status text empty.
			if (tbVSProject.Text.Length > 0 && File.Exists(tbVSProject.Text)) {
				// The file is read whole into text, and closed, before any parsing begins.
				StreamReader sr = File.OpenText(tbVSProject.Text);
				MemoryStream ms = new MemoryStream();
				StreamWriter sw = new StreamWriter(ms, System.Text.Encoding.UTF8);

				// The text is re-encoded as UTF-8 bytes in memory for the XML reader.
				sw.Write(sr.ReadToEnd());
				sr.Close();
				sw.Flush();
				// Rewinds after writing, or the reader would start at the end and read nothing.
				ms.Position = 0;

				// An XmlTextReader over the in-memory copy; it closes with the memory stream and
				// writer below.
				XmlTextReader xmlTR = new XmlTextReader(ms);
				// With no resolver, external references in the project file are not fetched.
				xmlTR.XmlResolver = null;
				try {
					while (xmlTR.Read()) {
						if (xmlTR.IsStartElement()) {
							// Each <Config> element in the project file adds one entry, named by
							// its Name attribute.
							// A config without a name has nothing to show, and is passed over.
							if (xmlTR.LocalName.ToLower() == "config" && xmlTR.GetAttribute("Name") != null) {
								// Add returns the position of the new entry, which is kept for the
								// selection below.
								int idx = cbVSConfig.Items.Add(xmlTR.GetAttribute("Name"));
							
								// A blank stored configuration falls through to the release
								// default.
								if (m_config.ActiveProfile.LastUsedSourceConfig.Trim().Length > 0) {
									if (xmlTR.GetAttribute("Name").ToLower() == m_config.ActiveProfile.LastUsedSourceConfig.Trim().ToLower()) {
										cbVSConfig.SelectedIndex = idx;
									}
								}
								else if (xmlTR.GetAttribute("Name").ToLower() == "release")
									cbVSConfig.SelectedIndex = idx;
							}
						}
					}
				} catch {
					// The catch ends the scan. Configurations read before the error stay in the
					// list, and the status bar shows this text.
					sbInformation.Text = "One or more files will not be copied because of invalid characters.";
				}

				xmlTR.Close();
				ms.Close();
				sw.Close();
			}
		}
		
		/// <summary>
		/// Brings the window back: from the tray it is shown, restored and put back on the taskbar,
		/// otherwise it is only activated.
		/// </summary>
		private void ShowForm() {
			if (this.WindowState == FormWindowState.Minimized && m_config.MinimizeToNotification) {
				this.Visible = true;
				this.WindowState = FormWindowState.Normal;
				this.ShowInTaskbar = true;
				// Lets the restored window paint before the caller goes on, such as IconMenuDeploy
				// starting its thread.
				Application.DoEvents();
			}
			else {
				this.Activate();
			}
		}
		
		/// <summary>
		/// Rebuilds the Profiles submenu from empty: configuration button, separator, Quick Deploy
		/// box, separator, then LoadProfiles adds the per-profile boxes. The Quick Deploy box must
		/// exist first because LoadProfiles writes its Tag and check state.
		/// </summary>
		private void SetupProfileReload() {
			m_fileProfiles.Items.Clear();
			
			// Recreated on each reload because Items.Clear dropped the old button.
			m_profilesConfig = m_fileProfiles.Items.AddButton("Profile &Configuration...", new System.EventHandler(ShowProfileConfiguration));	
			m_fileProfiles.Items.AddSeparator();
			
			// A new check box each time, so its Click handler is attached only once per box.
			m_profilesQuickDeployProfile = m_fileProfiles.Items.AddCheckBox("&Quick Deploy Profile");
			m_profilesQuickDeployProfile.Click += new EventHandler(SwitchProfiles_Click);

			m_fileProfiles.Items.AddSeparator();
			
			// Also rebuilds the combo, the tray submenu and the multiple deployment lists.
			LoadProfiles();
		}

		/// <summary>
		/// Moves the selected profiles from To Be Deployed back to Can Be Deployed and removes
		/// each, matched by ProfileID, from the configuration's SelectedProfiles, then saves.
		/// </summary>
		private void RemoveSelectedProfileFromMultiple() {
			if (ddlMultipleProfiles.SelectedItem != null && lbToBeDeployed.SelectedIndices.Count > 0) {
				MultipleProfile mp = (MultipleProfile)ddlMultipleProfiles.SelectedItem;
				foreach (MultipleProfile prof in m_config.MultipleProfiles) {
					if (prof.ProfileName == mp.ProfileName) {
						mp = prof;
						break;
					}
				}

				// The selection is copied first, because removing items from the list box changes
				// SelectedItems during the loop.
				ArrayList list = new ArrayList(lbToBeDeployed.SelectedItems);
				foreach (Profile profile in list) {
					lbToBeDeployed.Items.Remove(profile);
					lbCanBeDeployed.Items.Add(profile);
					
					int idx = -1;
					// Matched by id, since the stored list may hold other objects than the list
					// box.
					for (int i = 0; i < mp.SelectedProfiles.Count; i++) {
						if (mp.SelectedProfiles[i].ProfileID == profile.ProfileID) {
							idx = i;
							break;
						}
					}
					
					if (idx >= 0) {
						mp.SelectedProfiles.RemoveAt(idx);
					}
				}
				
				// One save after all moves, then the deploy buttons are re-evaluated, for example
				// turned off when the list became empty.
				m_config.Save();
				DetermineAbleToProcess();
			}
		}

		/// <summary>
		/// Moves the selected profiles from Can Be Deployed into To Be Deployed and into the
		/// configuration's SelectedProfiles, then saves.
		/// </summary>
		private void AddSelectedProfileToMultiple() {
			if (ddlMultipleProfiles.SelectedItem != null && lbCanBeDeployed.SelectedIndices.Count > 0) {
				MultipleProfile mp = (MultipleProfile)ddlMultipleProfiles.SelectedItem;
				foreach (MultipleProfile prof in m_config.MultipleProfiles) {
					if (prof.ProfileName == mp.ProfileName) {
						mp = prof;
						break;
					}
				}
				
				ArrayList list = new ArrayList(lbCanBeDeployed.SelectedItems);
				foreach (Profile profile in list) {
					lbCanBeDeployed.Items.Remove(profile);
					lbToBeDeployed.Items.Add(profile);
					
					// Adds the very Profile object from m_config.Profiles; no duplicate check is
					// needed since the item left Can Be Deployed.
					mp.SelectedProfiles.Add(profile);
				}
				
				m_config.Save();
				DetermineAbleToProcess();				
			}
		}
		
		/// <summary>
		/// Writes the form's choices into the active profile and saves Config. Only the fields of
		/// the checked source and destination are overwritten, so the values for the other options
		/// stay as they were; masks are rewritten only with ForceSaveMasks.
		/// </summary>
		private void SaveProfile() {
			if (m_config.ActiveProfile != null) {
				//
				//	set last used source information
				//
				if (rbSourceDirectory.Checked) {
					// The directory path is kept only for a directory source; a project source
					// keeps it unchanged.
					m_config.ActiveProfile.LastUsedSource = SourceType.Directory;
					m_config.ActiveProfile.LastUsedSourceDirectory = tbSourceDirectory.Text;
				}
				else if (rbVSProject.Checked) {
					// Project path and configuration are saved together.
					m_config.ActiveProfile.LastUsedSource = SourceType.VisualStudioProject;	
					m_config.ActiveProfile.LastUsedSourceProject = tbVSProject.Text;
					// With no configuration selected, an empty string is stored, and LoadVSConfig
					// then selects release.
					m_config.ActiveProfile.LastUsedSourceConfig = cbVSConfig.SelectedItem != null ? cbVSConfig.SelectedItem.ToString() : "";
				}
				else {
					m_config.ActiveProfile.LastUsedSource = SourceType.None;
				}

				//
				//	set last used destination information
				//
				if (rbDestinationDirectory.Checked) {
					m_config.ActiveProfile.LastUsedDestination = DestinationType.Directory;
					m_config.ActiveProfile.LastUsedDestinationDirectory = tbDestinationDirectory.Text;
				}
				else if (rbDestinationFTP.Checked) {
					m_config.ActiveProfile.LastUsedDestination = DestinationType.Ftp;
					if (cbDestinationFTP.SelectedItem != null) {
						// The FTP choice is stored by id, which LoadActiveProfile and the deploy
						// loops look up again.
						m_config.ActiveProfile.LastUsedFtpProfile = ((FtpProfile)cbDestinationFTP.SelectedItem).FtpProfileID;
					}
					else {
						// -1 marks "no FTP profile chosen", the value LoadActiveProfile checks
						// for.
						m_config.ActiveProfile.LastUsedFtpProfile = -1;
					}
				}
				else if (rbDestinationZipFile.Checked) {
					m_config.ActiveProfile.LastUsedDestination = DestinationType.ZipFile;
					m_config.ActiveProfile.LastUsedZipFileName = tbDestinationZipFile.Text;
				}
				else {
					m_config.ActiveProfile.LastUsedDestination = DestinationType.None;
				}

				//
				//	clear the mask objects and re-save them
				//
				if (m_config.ForceSaveMasks) {
					// The list is cleared and rebuilt from the box, so masks removed from the
					// profile in the meantime are not kept. The box is sorted, so masks are saved
					// in sorted order.
					m_config.ActiveProfile.FileMasks.Clear();
					for (int i = 0; i < clbFileMasks.Items.Count; i++) {
						// Example: items "*.aspx" ticked and "*.cs" not give Mask("*.aspx", true)
						// and Mask("*.cs", false).
						m_config.ActiveProfile.FileMasks.Add(new Mask((string)clbFileMasks.Items[i], clbFileMasks.CheckedIndices.Contains(i)));
					}

					m_config.ActiveProfile.FoldersToExcludeMasks.Clear();
					for (int i = 0; i < clbFolderMasks.Items.Count; i++) {
						m_config.ActiveProfile.FoldersToExcludeMasks.Add(new Mask((string)clbFolderMasks.Items[i], clbFolderMasks.CheckedIndices.Contains(i)));
					}
				}

				// Save is turned off only after the write.
				m_config.Save();
				btnSave.Enabled = false;
				DetermineAbleToProcess();
			}
			else {
				MessageBox.Show("There seems to be no active profile at the moment. Please create and active a profile.", "No Active Profile", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		
		/// <summary>
		/// Starts or cancels a deployment. On the single tab, each check applies only if its radio
		/// is chosen, and the first failure shows a message, focuses its field and returns; ticked
		/// masks and the destination then pick the transfer. The multiple tab starts
		/// StartMultipleDeployment without these checks.
		/// </summary>
		private void Deploy_Click(object sender, System.EventArgs e) {
			// While a deployment runs, the same buttons act as Cancel.
			if (!m_isCurrentlyDeploying) {
				// The capacities are only a size hint; only ticked masks are added below.
				MaskCollection fileMasks = new MaskCollection(clbFileMasks.Items.Count);
				MaskCollection folderMasks = new MaskCollection(clbFolderMasks.Items.Count);
				SourceType sourceType = SourceType.None;
				DestinationType destType = DestinationType.None;
							
				// The single tab deploys from what is on the form.
				if (tabCtrlDeployment.SelectedTab == tabSingle) {
					// Blank or spaces-only paths are refused before checking the disk.
					if (tbSourceDirectory.Text.Trim().Length <= 0 && rbSourceDirectory.Checked) {
						MessageBox.Show(this, "Please select a source directory.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbSourceDirectory.Focus();
						return;
					}

					if (!Directory.Exists(tbSourceDirectory.Text) && rbSourceDirectory.Checked) {
						MessageBox.Show(this, "Please select a valid source directory.", "Invalid Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbSourceDirectory.Focus();
						return;
					}

					// The backup folder must differ from the source folder; the test compares
					// lower-cased strings, and only when backing up to a fixed folder.
					if (m_config.ActiveProfile.BackupFiles && !m_config.ActiveProfile.BackupFilesToTemporary && m_config.ActiveProfile.BackupFilesDirectory.ToLower() == tbSourceDirectory.Text.ToLower() && rbSourceDirectory.Checked) {
						MessageBox.Show(this, "The source directory and your backup directory cannot be the same.", "Invalid Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbSourceDirectory.Focus();
						return;
					}

					if (tbVSProject.Text.Trim().Length <= 0 && rbVSProject.Checked) {
						MessageBox.Show(this, "Please select a Visual Studio Project.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbVSProject.Focus();
						return;
					}

					if (!File.Exists(tbVSProject.Text) && rbVSProject.Checked) {
						MessageBox.Show(this, "Please select a valid Visual Studio Project.", "Invalid Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbVSProject.Focus();
						return;
					}
					
					if (tbDestinationDirectory.Text.Trim().Length <= 0 && rbDestinationDirectory.Checked) {
						MessageBox.Show(this, "Please select a destination directory.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbDestinationDirectory.Focus();
						return;
					}

					// The same test for the destination folder, since the backup copies from it.
					if (m_config.ActiveProfile.BackupFiles && !m_config.ActiveProfile.BackupFilesToTemporary && m_config.ActiveProfile.BackupFilesDirectory.ToLower() == tbDestinationDirectory.Text.ToLower() && rbDestinationDirectory.Checked) {
						MessageBox.Show(this, "The destination directory and your backup directory cannot be the same.", "Invalid Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbDestinationDirectory.Focus();
						return;
					}

					// An FTP destination needs a selected FtpProfile, which the FtpTransfer
					// constructor receives.
					if (cbDestinationFTP.SelectedItem == null && rbDestinationFTP.Checked) {
						MessageBox.Show(this, "Please select a FTP profile.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						cbDestinationFTP.Focus();
						return;
					}
					// Only an empty box is refused; whitespace passes this test.
					if (tbDestinationZipFile.Text == "" && rbDestinationZipFile.Checked) {
						MessageBox.Show(this, "Please select a zip file.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tbDestinationZipFile.Focus();
						return;
					}

					//
					//	populate the mask collections
					//
					foreach (string s in clbFileMasks.CheckedItems) {
						// Each ticked mask is passed as selected, whatever its stored state.
						fileMasks.Add(new Mask(s, true));
					}

					foreach (string s in clbFolderMasks.CheckedItems) {
						folderMasks.Add(new Mask(s, true));
					}

					//
					//	Validate Source option
					//
					if (rbSourceDirectory.Checked) {
						sourceType = SourceType.Directory;
					}
					else if (rbVSProject.Checked) {
						sourceType = SourceType.VisualStudioProject;
					}
					else
						return;

					//
					//	Validate Destination option
					//	Setup the appropriate transfer model based on the destination
					//
					if (rbDestinationDirectory.Checked) {
						// The destination picks the TransferBase subclass; all three receive the
						// same ticked masks.
						m_transfer = new FileSystemTransfer(fileMasks, folderMasks);
						destType = DestinationType.Directory;
					}
					else if (rbDestinationFTP.Checked) {
						// The FTP server comes from this FtpProfile, which is why StartDeployment
						// gives FTP an empty destination path.
						m_transfer = new FtpTransfer(fileMasks, folderMasks, (FtpProfile)cbDestinationFTP.SelectedItem);						
						destType = DestinationType.Ftp;
					}
					else if (rbDestinationZipFile.Checked) {
						m_transfer = new ZipTransfer(fileMasks, folderMasks);
						destType = DestinationType.ZipFile;
					}
					else
						return;
						
					//
					//	Save the profile before starting copying
					//
					SaveProfile();

					//
					//	Attach to progress events
					//
					m_transfer.FileBackedUp += new FileTransferEventHandler(m_transfer_FileBackedUp);
					m_transfer.FileStartCopying += new FileTransferEventHandler(m_transfer_FileStartCopying);
					m_transfer.FileCopied += new FileTransferEventHandler(m_transfer_FileCopied);
					m_transfer.FileRestored += new FileTransferEventHandler(m_transfer_FileRestored);
					
					//
					//	Start deployment process in a new Thread
					//
					m_deployThread = new Thread((ThreadStart)new DelegateAdapter(new DeploymentDelegate(StartDeployment), new object[] {sourceType, destType}));
					// set here as well, so that a second click before the thread runs cancels rather than deploys again
					m_isCurrentlyDeploying = true;
					// DelegateAdapter pairs DeploymentDelegate with its two arguments and is cast
					// to ThreadStart, so StartDeployment runs on the new thread with sourceType
					// and destType.
					m_deployThread.Start();
				}
				else if (tabCtrlDeployment.SelectedTab == tabMultiple) {
					// Here m_isCurrentlyDeploying is set only when StartDeployment begins inside
					// the loop.
					m_deployThread = new Thread((ThreadStart)new DelegateAdapter(new MultipleDeployDelegate(this.StartMultipleDeployment)));
					m_deployThread.Start();
				}
			}
			else {
				// A click during a deployment, from any of the deploy controls, ends up here.
				CancelCopy();
			}
		}
		
		/// <summary>
		/// Runs on the deploy thread and deploys each profile in To Be Deployed in turn with its
		/// stored settings, by making it active and calling StartDeployment. The first profile with
		/// no stored destination ends the whole loop. Afterwards the user's profile is made active
		/// again.
		/// </summary>
		private void StartMultipleDeployment() {
			// Saved so the end of this method, or StartRestore after a cancel, can switch back.
			m_originalActiveProfile = m_config.ActiveProfile;
			
			// Profiles run one after another; StartDeployment returns only when a profile is
			// finished.
			foreach (Profile profile in lbToBeDeployed.Items) {
				// Each StartDeployment reads m_config.ActiveProfile, so the profile is switched
				// before the transfer is built.
				m_config.SetActiveProfile(profile, false);
				
				// The stored masks of each profile are used, not the boxes on the form.
				if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Directory) {
					m_transfer = new FileSystemTransfer(m_config.ActiveProfile.FileMasks, m_config.ActiveProfile.FoldersToExcludeMasks);
				}
				else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Ftp) {
					FtpProfile ftpProfile = null;

					foreach (FtpProfile fp in m_config.ActiveProfile.FtpProfiles) {
						if (fp.FtpProfileID == m_config.ActiveProfile.LastUsedFtpProfile) {
							ftpProfile = fp;
							break;
						}
					}
					// If no FTP profile has the stored id, ftpProfile stays null and is passed on.
					m_transfer = new FtpTransfer(m_config.ActiveProfile.FileMasks, m_config.ActiveProfile.FoldersToExcludeMasks, ftpProfile);
				}
				else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.ZipFile) {
					m_transfer = new ZipTransfer(m_config.ActiveProfile.FileMasks, m_config.ActiveProfile.FoldersToExcludeMasks);
				}
				else {
					// A profile with no destination stops the loop, so later profiles are not
					// deployed.
					break;
				}

				//
				//	Attach to progress events
				//
				m_transfer.FileBackedUp += new FileTransferEventHandler(m_transfer_FileBackedUp);
				// FileStartCopying and FileRestored are not attached here, so FileDeploying, which
				// also calls the per-file plugins, does not run for these profiles.
				m_transfer.FileCopied += new FileTransferEventHandler(m_transfer_FileCopied);
				
				//
				//	Start deployment process
				//
				StartDeployment(m_config.ActiveProfile.LastUsedSource, m_config.ActiveProfile.LastUsedDestination);
			}
			
			//
			//	reset the orginal active profile...
			//
			m_config.SetActiveProfile(m_originalActiveProfile, false);
			// Cleared so that StartRestore, which tests this field, does not switch profiles after
			// a later single deployment is cancelled.
			m_originalActiveProfile = null;
		}
		
		/// <summary>
		/// Shows a review list from the UI thread: under Mono a dialog opened from the deploy
		/// thread can crash the program.
		/// </summary>
		private DialogResult ShowReview(Form frm) {
			// Called through Invoke from StartDeployment, so ShowDialog's result goes back to the
			// worker as the value of Invoke.
			return frm.ShowDialog(this);
		}

		private void CancelCopy() {
			// Plug-ins and the review lists cancel from the deploy thread. Under Mono the controls
			// must be touched from the UI thread only, so the cancel runs there.
			if (InvokeRequired) {
				Invoke(new MultipleDeployDelegate(CancelCopy));
				return;
			}

			// The deploy controls are turned off so a second cancel cannot start a second restore;
			// ReEnableDeploy turns them on again when the restore ends.
			sbInformation.Text = "Cancelling...";
			btnDeploy.Enabled = false;
			btnDeployMultiple.Enabled = false;
			m_toolsDeploy.IsEnabled = false;

			//
			//	Stop deployment process and start a restore process in a new Thread
			//
			m_restoreThread = new Thread(new ThreadStart(StartRestore));
			// The restore starts first but waits for m_deployThread to stop, so the abort below is
			// what lets it go on.
			m_restoreThread.Start();

			// A deploy thread that has already finished is not aborted.
			if (m_deployThread.IsAlive)
				m_deployThread.Abort();
		}
		
		/// <summary>
		/// Runs one deployment on a worker thread for the active profile: disable the form, open
		/// the log, start plugins, pre-deploy command, folders and their review, files and their
		/// review, pre-deploy plugins, backup, transfer, post-deploy plugins. After the try, it
		/// removes a temporary backup, runs the post-deploy command if there was no error, closes
		/// the log, re-enables the form and reports the result.
		/// </summary>
		private void StartDeployment(SourceType sourceType, DestinationType destType) {
			string sourcePath = "", destinationPath = "";
			bool haveErrors = false;

			// Set here as well because the multiple and tray paths start this thread without
			// setting it.
			m_isCurrentlyDeploying = true;
			EnableDisableDelegate enableDisable = new EnableDisableDelegate(EnableDisableMenuItems);
			// Invoke waits until the UI thread has turned the deploy buttons into Cancel and
			// disabled the inputs.
			Invoke(enableDisable, new object[] {false});

			// Logs only when logging is on and a file is named.
			if (m_config.ActiveProfile.EnableLogging && m_config.ActiveProfile.LogFile.Trim().Length > 0) {
				// All Trace listeners are replaced, so the run's trace output goes only to the
				// profile's log file.
				Trace.Listeners.Clear();
				Trace.Listeners.Add(new TextWriterTraceListener(m_config.ActiveProfile.LogFile));
			}
			
			Trace.WriteLine("");
			Trace.WriteLine("");
			Trace.WriteLine("--------------------------- Unleash It Deployment, " + DateTime.Now.ToString() + " ---------------------------");
			Trace.WriteLine("");
			Trace.WriteLine("");

			// This call comes before the try, so an abort from CancelCopy while these plugins run
			// ends the thread without the steps below; StartRestore then resets the form.
			LaunchStartDeploymentPlugins();
			
			try {
				// A blank command skips this step.
				if (m_config.ActiveProfile.PreDeployCommand.Trim().Length > 0) {
					InformationTextDelegate preText = new InformationTextDelegate(SetInformationMessage);
					Invoke(preText, new object[] {"Running pre-deploy command..."});

					Trace.WriteLine("------ Running Pre-Deploy Command ------");
					Trace.WriteLine("");

					// The command and its arguments come from the profile as two separate strings.
					ProcessStartInfo cmd = new ProcessStartInfo(m_config.ActiveProfile.PreDeployCommand, m_config.ActiveProfile.PreDeployArguments);
					cmd.CreateNoWindow = true;
					cmd.UseShellExecute = true;
					// UseShellExecute lets the command be a document or a registered file type as well
					// as an exe. The deploy waits for it to exit before it scans any files.
					// A command that cannot be started is an error of the deploy, and stops it. A document
					// that an already running program opens gives no process to wait for.
					Process process = Process.Start(cmd);
					// WaitForExit makes the deployment wait until the command has exited.
					if (process != null)
						process.WaitForExit();

					Trace.WriteLine("");
					Trace.WriteLine("------ Finish Running Pre-Deploy Command ------");
					Trace.WriteLine("");
				}
				
				Trace.WriteLine("------ Retrieving Folder Structure ------");
				Trace.WriteLine("");
				
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"Retrieving folder structure..."});
				
				// A project source passes the project file and its configuration, a directory
				// source only the folder.
				if (sourceType == SourceType.Directory) {
					m_transfer.RetrieveFolders(m_config.ActiveProfile.LastUsedSourceDirectory);
				}
				else if (sourceType == SourceType.VisualStudioProject) {
					// With SourceType.None neither branch runs, and no folders are retrieved.
					m_transfer.RetrieveFolders(m_config.ActiveProfile.LastUsedSourceProject, m_config.ActiveProfile.LastUsedSourceConfig);
				}

				// Optional review of the folders. The dialog runs on the UI thread, and Cancel
				// calls CancelCopy, which aborts this thread.
				if (m_config.ActiveProfile.ShowFoldersToInclude) {
					frmFoldersToInclude frm = new frmFoldersToInclude(m_transfer.FoldersToInclude);
					// The cast unboxes the DialogResult returned by ShowReview through Invoke.
					if ((DialogResult)Invoke(new ReviewDelegate(ShowReview), new object[] {frm}) == DialogResult.Cancel) {
						this.CancelCopy();
					}
				}
				
				Trace.WriteLine("");
				Trace.WriteLine("------ Finished Retrieving Folder Structure ------");
				Trace.WriteLine("");
				
				// The same status update, now for the file scan.
				infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"Retrieving file structure..."});
				
				Trace.WriteLine("------ Retrieving Files to be Copied and Size ------");
				Trace.WriteLine("");
				
				if (sourceType == SourceType.Directory) {
					m_transfer.RetrieveFiles(m_config.ActiveProfile.LastUsedSourceDirectory);
					sourcePath = m_config.ActiveProfile.LastUsedSourceDirectory;
				}
				else if (sourceType == SourceType.VisualStudioProject) {
					m_transfer.RetrieveFiles(m_config.ActiveProfile.LastUsedSourceProject, m_config.ActiveProfile.LastUsedSourceConfig);
					sourcePath = m_config.ActiveProfile.LastUsedSourceProject;
				}

				// Runs after the file list is known and before the optional file review. A plugin
				// returning true cancels the deployment.
				LaunchPreDeployPlugins();

				// Optional review of the files to copy, handled like the folder review.
				if (m_config.ActiveProfile.ShowFilesToCopy) {
					frmFilesToCopy frm = new frmFilesToCopy(m_transfer.FilesToCopy);
					if ((DialogResult)Invoke(new ReviewDelegate(ShowReview), new object[] {frm}) == DialogResult.Cancel) {
						this.CancelCopy();
					}
				}
				
				Trace.WriteLine("");
				Trace.WriteLine("------ Finished Retrieving Files and their Size ------");
				Trace.WriteLine("");

				//
				//	Setup destination path based on destination type
				//
				if (destType == DestinationType.Directory) {
					destinationPath = m_config.ActiveProfile.LastUsedDestinationDirectory;
				}
				else if (destType == DestinationType.Ftp) {
					// FTP uses an empty path; the server and folder come from the FtpProfile given
					// to FtpTransfer.
					destinationPath = "";
				}
				else if (destType == DestinationType.ZipFile) {
					destinationPath = m_config.ActiveProfile.LastUsedZipFileName;
				}

				//
				//	Backup files before deployment if needed
				//
				if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile) {
					infoText = new InformationTextDelegate(SetInformationMessage);
					Invoke(infoText, new object[] {"Backing up files..."});
					
					Trace.WriteLine("------ Backing up Files ------");
					Trace.WriteLine("");
					
					// Zip destinations are never backed up, so this block only serves directory
					// and FTP targets.
					if (m_config.ActiveProfile.BackupFilesToTemporary) {
						// A temporary backup gets a new GUID-named folder under the temp path each
						// run; it is removed after the deployment or restore.
						m_backupPath = Path.GetTempPath() + Guid.NewGuid().ToString();
						Directory.CreateDirectory(m_backupPath);
					}
					else {
						if (!Directory.Exists(m_config.ActiveProfile.BackupFilesDirectory))
							Directory.CreateDirectory(m_config.ActiveProfile.BackupFilesDirectory);

						if (m_config.ActiveProfile.BackupFilesCreateDirectories) {
							// One new folder per run: month-day-year, a dash, then the long time
							// in the current culture with colons turned into dots, since colons
							// are not allowed in Windows folder names.
							m_backupPath = m_config.ActiveProfile.BackupFilesDirectory + @"\" + DateTime.Now.ToString("MM-dd-yyyy") + "-" + DateTime.Now.ToString("T").Replace(":", ".");
							Directory.CreateDirectory(m_backupPath);
						}
						else {
							// Without dated folders, the backup goes straight into the backup
							// folder.
							m_backupPath = m_config.ActiveProfile.BackupFilesDirectory;
							// That folder is deleted with all its contents first, so only the
							// latest backup is kept.
							if (Directory.Exists(m_backupPath))
								Directory.Delete(m_backupPath, true);
							Directory.CreateDirectory(m_backupPath);
						}
					}
						
					// The backup reads from the destination, so it holds the files that the
					// deployment may overwrite.
					m_transfer.Backup(destinationPath, m_backupPath);

					Trace.WriteLine("");
					Trace.WriteLine("------ Finished Backing up Files ------");
					Trace.WriteLine("");
				}

				//
				//	Transfer files depending on the destination type
				//
				infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"Deploying files..."});

				ProgressBarDelegate delegateMax = new ProgressBarDelegate(SetupProgressBar);
				// The bar's maximum is the number of files to copy; each FileCopied event moves it
				// by one.
				Invoke(delegateMax, new object[] {m_transfer.FilesToCopy.Count});

				Trace.WriteLine("------ Deploying Files ------");
				Trace.WriteLine("");
				
				// The overload follows the profile's LastUsedSource, which SaveProfile or the
				// stored profile set to the same value as sourceType.
				if (m_config.ActiveProfile.LastUsedSource == SourceType.Directory) {
					m_transfer.Transfer(sourcePath, destinationPath, m_config.ActiveProfile.OverwriteTarget, m_config.ActiveProfile.CopyEmpty);
				}
				else {
					// A project source also passes the configuration.
					m_transfer.Transfer(sourcePath, m_config.ActiveProfile.LastUsedSourceConfig, destinationPath, m_config.ActiveProfile.OverwriteTarget, m_config.ActiveProfile.CopyEmpty);
				}

				Trace.WriteLine("");
				Trace.WriteLine("------ Finished Deploying Files ------");
				Trace.WriteLine("");

				// Post-deploy plugins see the copied and failed lists of this run.
				LaunchPostDeployPlugins();

			} catch (FtpException e) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"There was an error during processing."});
				Trace.WriteLine("****** ERROR: " + e.Message + " ******");

				// FTP and connection errors get their own titles; all caught errors set
				// haveErrors, which skips the post-deploy command.
				MessageBox.Show(this, e.Message, "FTP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				haveErrors = true;
			} catch (SocketException e) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"There was an error during processing."});
				Trace.WriteLine("****** ERROR: " + e.Message + " ******");

				MessageBox.Show(this, e.Message, "Unable to Connect", MessageBoxButtons.OK, MessageBoxIcon.Error);
				haveErrors = true;
			} catch (ThreadAbortException) {
				// A ThreadAbortException is raised again at the end of its catch unless
				// Thread.ResetAbort is called, so after a cancel none of the steps below run; the
				// finally of StartRestore cleans up instead.
				haveErrors = true;
			} catch (Exception e) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"There was an error during processing."});
				Trace.WriteLine("****** ERROR: " + e.Message + " ******");

				MessageBox.Show(this, e.Message, "General Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				haveErrors = true;
			}

			//
			//	Remove backup files
			//
			if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.BackupFilesToTemporary && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile) {
				// A backup in a fixed folder is kept; only a temporary one is deleted, after
				// success or a caught error.
				Trace.WriteLine("");
				Trace.WriteLine("------ Removing backed up files ------");
				Trace.WriteLine("");
				
				InformationTextDelegate removeText = new InformationTextDelegate(SetInformationMessage);
				Invoke(removeText, new object[] {"Removing backed up files..."});
				if (Directory.Exists(m_backupPath))
					Directory.Delete(m_backupPath, true);

				Trace.WriteLine("");
				Trace.WriteLine("------ Finished removing backed up files ------");
				Trace.WriteLine("");
			}

			//
			//	Run the post-deploy command when the deployment went through
			//
			if (!haveErrors && m_config.ActiveProfile.PostDeployCommand.Trim().Length > 0) {
				// The post-deploy command runs only after a deployment without caught errors; if
				// it fails, a message is shown but the status below is the same.
				InformationTextDelegate postText = new InformationTextDelegate(SetInformationMessage);
				Invoke(postText, new object[] {"Running post-deploy command..."});

				Trace.WriteLine("------ Running Post-Deploy Command ------");
				Trace.WriteLine("");

				ProcessStartInfo postCmd = new ProcessStartInfo(m_config.ActiveProfile.PostDeployCommand, m_config.ActiveProfile.PostDeployArguments);
				postCmd.CreateNoWindow = true;
				postCmd.UseShellExecute = true;
				try {
					// Same start and wait as the pre-deploy command, but its failure is caught
					// here and does not stop the steps below.
					Process postProcess = Process.Start(postCmd);
					if (postProcess != null)
						postProcess.WaitForExit();
				} catch (Exception e) {
					Trace.WriteLine("****** ERROR: " + e.Message + " ******");
					MessageBox.Show(this, e.Message, "General Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				Trace.WriteLine("");
				Trace.WriteLine("------ Finish Running Post-Deploy Command ------");
				Trace.WriteLine("");
			}

			//
			//	Close Log Stream
			//
			if (m_config.ActiveProfile.EnableLogging && m_config.ActiveProfile.LogFile.Trim().Length > 0) {
				// Close closes the file listener, and Clear lets the next run add a fresh one.
				// StartRestore tests for an empty listener list before adding its own.
				Trace.Flush();
				Trace.Close();
				Trace.Listeners.Clear();
			}
			
			//
			//	Re-enable the form
			//
			EnableDisableDelegate enableDisable1 = new EnableDisableDelegate(EnableDisableMenuItems);
			// Deploy buttons go back to Deploy and the inputs are enabled again.
			Invoke(enableDisable1, new object[] {true});

			InformationTextDelegate text = new InformationTextDelegate(SetInformationMessage);
			// Failures are counted from m_transfer.FailedFiles, so a run can finish with errors
			// listed in the Exceptions dialog.
			if (m_transfer.FailedFiles.Count == 0) {
				Invoke(text, new object[] {"Finished deployment"});
			}
			else {
				Invoke(text, new object[] {"Finished deployment, but " + m_transfer.FailedFiles.Count.ToString() + " error(s) occurred."});
			}

			//
			//	Display a popup message if needed
			//
			InformationTextDelegate popup = new InformationTextDelegate(ShowMessagePopup);
			// The balloon appears only if the tray icon is visible, which ShowMessagePopup checks.
			Invoke(popup, new object[] {"Finished deployment of the profile '" + m_config.ActiveProfile.ProfileName + "'."});

			// Cleared last, after the form is re-enabled, so the deploy buttons do not start a new
			// run before this one has finished its cleanup.
			m_isCurrentlyDeploying = false;
		}

		/// <summary>
		/// Puts the form into deploying (false) or idle (true) state. The deploy controls stay
		/// clickable but turn into Cancel, the tray icon changes, and inputs and menus follow the
		/// flag. For a zip destination the deploy controls are also disabled while deploying, so
		/// there is no Cancel for zip runs.
		/// </summary>
		private void EnableDisableMenuItems(bool enabled) {
			// The old icon is disposed only after the new one is in place, so the tray always has
			// an icon set.
			Icon previousIcon = sysTrayIcon.Icon;
			if (!enabled) {
				btnDeploy.Image = UnleashIt.Images.Image.Stop;
				btnDeploy.Text = "Cancel";
				m_toolsDeploy.Image = UnleashIt.Images.Image.Stop;
				m_toolsDeploy.Text = "Cancel";

				btnDeployMultiple.Image = UnleashIt.Images.Image.Stop;
				btnDeployMultiple.Text = "Cancel";

				// Both icons come from resources embedded in this assembly.
				sysTrayIcon.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("UnleashIt.UnleashItLock.ico"));
			}
			else {
				btnDeploy.Image = UnleashIt.Images.Image.Go;
				btnDeploy.Text = "Deploy";
				m_toolsDeploy.Image = UnleashIt.Images.Image.Go;
				m_toolsDeploy.Text = "&Deploy";
				
				btnDeployMultiple.Image = UnleashIt.Images.Image.Go;
				btnDeployMultiple.Text = "Deploy";

				sysTrayIcon.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("UnleashIt.UnleashIt.ico"));
			}
			// Each call creates a new Icon, and the replaced one is released here.
			if (previousIcon != null)
				previousIcon.Dispose();

			// The profile selection group of the multiple tab is locked too, so its lists cannot
			// change during a run.
			grpSource.Enabled = enabled;
			grpDestination.Enabled = enabled;
			tabCtrlMasks.Enabled = enabled;		
			grpProfileSelection.Enabled = enabled;
			
			// Profile switching follows the flag only on the single tab; on the multiple tab these
			// stay as tabCtrlDeployment_SelectedIndexChanged left them.
			if (tabCtrlDeployment.SelectedTab == tabSingle) {
				m_fileProfiles.IsEnabled = enabled;
				m_cbProfiles.Enabled = enabled;
				m_editProfile.IsEnabled = enabled;
				
				if (enabled)
					m_toolsViewLogFile.IsEnabled = m_config.ActiveProfile.EnableLogging;
				else
					m_toolsViewLogFile.IsEnabled = false;
			}
			else {
				m_toolsViewLogFile.IsEnabled = false;
			}
			
			m_fileSaveConfigAs.IsEnabled = enabled;
			m_fileLoadConfig.IsEnabled = enabled;
			m_fileExit.IsEnabled = enabled;
			
			m_helpCheckForUpdate.IsEnabled = enabled;
			m_helpSubmitBug.IsEnabled = enabled;
			m_helpAbout.IsEnabled = enabled;

			mnuDeploy.Enabled = enabled;

			// Only for zip destinations do the deploy controls follow the flag; for others they
			// stay enabled so they can act as Cancel.
			if (m_config.ActiveProfile.LastUsedDestination == DestinationType.ZipFile) {
				m_toolsDeploy.IsEnabled = enabled;
				btnDeploy.Enabled = enabled;
				btnDeployMultiple.Enabled = enabled;
			}
			
			if (enabled)
				m_progress.Visible = false;
		}
		
		/// <summary>
		/// Target of most Invoke calls from the worker threads.
		/// </summary>
		private void SetInformationMessage(string message) {
			sbInformation.Text = message;
		}
		
		/// <summary>
		/// The balloon stays for 3000 ms.
		/// </summary>
		private void ShowMessagePopup(string message) {
			if (sysTrayIcon.Visible) {
				sysTrayIcon.ShowBalloon("Unleash It", message, UnleashIt.CustomControls.NotifyIconXP.NotifyInfoFlags.Info, 3000);			
			}
		}
		
		/// <summary>
		/// Called once per run through Invoke, with the number of files to copy as maximum.
		/// </summary>
		private void SetupProgressBar(int max) {
			m_progress.Value = 0;
			m_progress.Maximum = max;
			m_progress.Visible = true;
		}
		
		/// <summary>
		/// Clamps the change into the bar's range. Example: with Maximum 10 and Value 10, +1 leaves
		/// 10; with Value 0, -1 leaves Minimum (0). A restore steps back with -1 per file.
		/// </summary>
		private void IncrementProgressBar(int amount) {
			if (m_progress.Value + amount > m_progress.Maximum)
				m_progress.Value = m_progress.Maximum;
			else if (m_progress.Value + amount < m_progress.Minimum)
				m_progress.Value = m_progress.Minimum;
			else
				m_progress.Value += amount;
		}
		
		/// <summary>
		/// Runs on the UI thread through Invoke, so per-file plugins run there too, and a cancel
		/// from them calls CancelCopy with no marshalling needed.
		/// </summary>
		private void FileDeploying(FileCopyInfo file) {
			SetInformationMessage("Deploying '" + file.FileName + "'");
			LaunchFileDeployingPlugins(file);
		}
		
		/// <summary>
		/// Invoke blocks the transfer until the status text and plugins are done for this file.
		/// </summary>
		private void m_transfer_FileStartCopying(object sender, FileTransferEventArgs e) {
			FileDeployingDelegate fileDeploy = new FileDeployingDelegate(FileDeploying);
			Invoke(fileDeploy, new object[] {e.File});
		}
		
		/// <summary>
		/// The bar moves for every file reported, copied or not; only copied files change the
		/// status text.
		/// </summary>
		private void m_transfer_FileCopied(object sender, FileTransferEventArgs e) {
			if (e.Copied) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"Deployed '" + e.File.FileName + "'"});
			}
			
			// Moves forward one step per file.
			ProgressBarDelegate progress = new ProgressBarDelegate(IncrementProgressBar);
			Invoke(progress, new object[] {1});
		}

		/// <summary>
		/// Status only; backups do not move the bar.
		/// </summary>
		private void m_transfer_FileBackedUp(object sender, FileTransferEventArgs e) {
			InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
			Invoke(infoText, new object[] {"Backed Up '" + e.File.FileName + "'"});
		}

		/// <summary>
		/// Each restored file moves the bar back one step.
		/// </summary>
		private void m_transfer_FileRestored(object sender, FileTransferEventArgs e) {
			InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
			Invoke(infoText, new object[] {"Restored Up '" + e.File.FileName + "'"});

			ProgressBarDelegate progress = new ProgressBarDelegate(IncrementProgressBar);
			// Moves the bar back one step, undoing the forward step of the copy.
			Invoke(progress, new object[] {-1});
		}

		/// <summary>
		/// Runs on its own thread after a cancel. It waits for the deploy thread to stop, reopens
		/// the log if StartDeployment had closed it, and copies the backup back into the
		/// destination for non-zip runs. The finally removes a temporary backup, reports the
		/// outcome, re-enables the form, restores the profile of a multiple deployment and clears
		/// the deploying flag.
		/// </summary>
		private void StartRestore() {
			int numOfFiles = 0;
			string destinationPath = "";

			// Stays set during the restore so closing and reloading stay blocked.
			m_isCurrentlyDeploying = true;

			//
			//	Setup destination path based on destination type
			//
			if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Directory) {
				destinationPath = m_config.ActiveProfile.LastUsedDestinationDirectory;
			}
			else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Ftp) {
				destinationPath = "";
			}
			else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.ZipFile) {
				destinationPath = m_config.ActiveProfile.LastUsedZipFileName;
			}

			try {
				// Polls every 500 ms until the deploy thread has aborted, stopped or never
				// started; an abort that is only requested may still be writing. The restore must
				// not touch the destination while the deploy thread may still be writing to it.
				while ((m_deployThread.ThreadState & (System.Threading.ThreadState.Aborted | System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)) == 0) {
					Thread.Sleep(500);
				}
				
				// An empty listener list means StartDeployment already closed the log, so a new
				// listener on the same file is added.
				if (m_config.ActiveProfile.EnableLogging && m_config.ActiveProfile.LogFile.Trim().Length > 0 && Trace.Listeners.Count == 0) {
					Trace.Listeners.Clear();
					Trace.Listeners.Add(new TextWriterTraceListener(m_config.ActiveProfile.LogFile));
				}

				// Counted before the restore, so the message can say how many files the deployment
				// copied.
				numOfFiles = m_transfer.CopiedFiles.Count;
				// Without a backup, or for zip, nothing is restored; only the finally runs.
				if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile) {
					InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
					Invoke(infoText, new object[] {"Restoring backed up files..."});

					Trace.WriteLine("");
					Trace.WriteLine("------ Deployment Cancelled ------");
					Trace.WriteLine("");
					Trace.WriteLine("");
					Trace.WriteLine("------ Restoring Files ------");
					Trace.WriteLine("");

					// Copies the backup from m_backupPath back into the destination, raising
					// FileRestored per file.
					m_transfer.Restore(m_backupPath, destinationPath);
				
					Trace.WriteLine("");
					Trace.WriteLine("------ Finished Restoring Files ------");
					Trace.WriteLine("");
				}							
			} catch (FtpException e) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"There was an error during processing."});
				Trace.WriteLine("****** ERROR: " + e.Message + " ******");

				MessageBox.Show(this, e.Message, "FTP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} catch (SocketException e) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"There was an error during processing."});
				Trace.WriteLine("****** ERROR: " + e.Message + " ******");

				MessageBox.Show(this, e.Message, "Unable to Connect", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} catch (ThreadAbortException) {
				// Nothing to report when the restore thread is aborted.
			} catch (Exception e) {
				InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
				Invoke(infoText, new object[] {"There was an error during processing."});
				Trace.WriteLine("****** ERROR: " + e.Message + " ******");

				MessageBox.Show(this, e.Message, "General Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally {
				//
				//	Remove backup files
				//
				if (m_config.ActiveProfile.BackupFiles && m_config.ActiveProfile.BackupFilesToTemporary && m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile) {
					Trace.WriteLine("");
					Trace.WriteLine("------ Removing backed up files ------");
					Trace.WriteLine("");
					
					InformationTextDelegate infoText = new InformationTextDelegate(SetInformationMessage);
					Invoke(infoText, new object[] {"Removing backed up files..."});
					if (Directory.Exists(m_backupPath))
						Directory.Delete(m_backupPath, true);

					Trace.WriteLine("");
					Trace.WriteLine("------ Finished removing backed up files ------");
					Trace.WriteLine("");
				}

				//
				//	reset form
				//
				string endMessage = "";
				// Message choice: zip gives "not restored"; with backups, failures give a count of
				// files not restored and none give "all restored"; without backups, the text says
				// either that no files were copied or how many were.
				if (m_config.ActiveProfile.LastUsedDestination != DestinationType.ZipFile) {
					// FailedFiles here may include failures from the deployment as well as from
					// the restore.
					if (m_transfer.FailedFiles.Count > 0 && m_config.ActiveProfile.BackupFiles) {
						endMessage = "Cancelled by user, but " + m_transfer.FailedFiles.Count.ToString() + " file(s) were not restored. Please view the exception report for more information.";
					}
					else if (m_config.ActiveProfile.BackupFiles) {
						endMessage = "Cancelled by user, and all files were restored.";
					}
					else {
						// Checks the live list, while the count in the message uses numOfFiles
						// taken before the restore.
						if (m_transfer.CopiedFiles.Count == 0) {
							endMessage = "Cancelled by user. No files were copied.";
						}
						else {
							// Example: 12 files copied before the cancel and no backup gives
							// "Cancelled by user, but 12 file(s) were copied."
							endMessage = "Cancelled by user, but " + numOfFiles + " file(s) were copied.";
						}
					}
				}
				else {
					// A zip file is never backed up, so there is nothing to restore.
					endMessage = "Cancelled by user and the zip file was not restored.";
				}
				
				InformationTextDelegate text = new InformationTextDelegate(SetInformationMessage);
				Invoke(text, new object[] {endMessage});
				
				//
				//	Display a popup message if needed
				//
				InformationTextDelegate popup = new InformationTextDelegate(ShowMessagePopup);
				// The same text goes to the tray balloon.
				Invoke(popup, new object[] {endMessage});

				//
				//	Close Log Stream
				//
				if (m_config.ActiveProfile.EnableLogging && m_config.ActiveProfile.LogFile.Trim().Length > 0) {
					Trace.Flush();
					Trace.Close();
					Trace.Listeners.Clear();
				}

				//
				//	Re-enable the deploy button
				//
				EnableDisableDelegate enableDisable = new EnableDisableDelegate(EnableDisableMenuItems);
				// Turns the inputs and menus back on and the buttons back into Deploy.
				Invoke(enableDisable, new object[] {true});
				// CancelCopy disabled the deploy controls, and EnableDisableMenuItems(true) only
				// turns them on for zip runs, so they are enabled here.
				Invoke(new MultipleDeployDelegate(this.ReEnableDeploy));
			
				//
				//	A cancelled multiple deployment ends here, not where it resets the original
				//	active profile
				//
				if (m_originalActiveProfile != null) {
					// A cancelled multiple deployment never reached its own reset, because the
					// abort ended the loop.
					m_config.SetActiveProfile(m_originalActiveProfile, false);
					m_originalActiveProfile = null;
				}

				//
				//	Reset flags
				//
				m_isCurrentlyDeploying = false;	
			}
		}

		/// <summary>
		/// Undoes what CancelCopy disabled, including the tray's deploy submenu.
		/// </summary>
		private void ReEnableDeploy() {
			btnDeploy.Enabled = true;
			btnDeployMultiple.Enabled = true;
			m_toolsDeploy.IsEnabled = true;
			mnuDeploy.Enabled = true;
		}

		/// <summary>
		/// Deploys a profile chosen from the tray menu. The profile is found by its name, must be
		/// ready, and becomes active; a transfer is built from its stored settings, the form is
		/// shown on the single tab, and StartDeployment starts on a new thread.
		/// </summary>
		private void IconMenuDeploy(object sender, System.EventArgs e) {
			if (sender is MenuItem) {
				MenuItem item = (MenuItem)sender;
				
				// With duplicate names, the first profile in m_config.Profiles wins.
				foreach (Profile profile in m_config.Profiles) {
					//
					//	find the selected profile by its name, since the menu item
					//	does not hold the profile itself.
					//
					if (profile.ProfileName == item.Text) {
						// A profile that is not ready shows a warning and nothing is deployed.
						if (!profile.IsReadyForDeployment()) {
							MessageBox.Show(this, "The selected profile is not ready to be deployed. Check its properties and verify your profile has been setup.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							break;
						}
						
						// Passes false, as LoadProfiles does; the combo assignment below then runs
						// SwitchProfiles_Click, which passes true.
						m_config.SetActiveProfile(profile, false);
						
						// Stored masks and destination are used, as in StartMultipleDeployment,
						// but all four events are attached.
						if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Directory) {
							m_transfer = new FileSystemTransfer(m_config.ActiveProfile.FileMasks, m_config.ActiveProfile.FoldersToExcludeMasks);
						}
						else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.Ftp) {
							FtpProfile ftpProfile = null;

							foreach (FtpProfile fp in m_config.ActiveProfile.FtpProfiles) {
								if (fp.FtpProfileID == m_config.ActiveProfile.LastUsedFtpProfile) {
									ftpProfile = fp;
									break;
								}
							}
							m_transfer = new FtpTransfer(m_config.ActiveProfile.FileMasks, m_config.ActiveProfile.FoldersToExcludeMasks, ftpProfile);
						}
						else if (m_config.ActiveProfile.LastUsedDestination == DestinationType.ZipFile) {
							m_transfer = new ZipTransfer(m_config.ActiveProfile.FileMasks, m_config.ActiveProfile.FoldersToExcludeMasks);
						}
						else {
							// A profile with no stored destination is not deployed.
							break;
						}
						
						//
						//	Attach to progress events
						//
						m_transfer.FileBackedUp += new FileTransferEventHandler(m_transfer_FileBackedUp);
						m_transfer.FileStartCopying += new FileTransferEventHandler(m_transfer_FileStartCopying);
						m_transfer.FileCopied += new FileTransferEventHandler(m_transfer_FileCopied);
						m_transfer.FileRestored += new FileTransferEventHandler(m_transfer_FileRestored);

						// Raises SwitchProfiles_Click, which loads this profile onto the form
						// before the deployment starts.
						m_cbProfiles.SelectedItem = m_config.ActiveProfile;
						// The single tab shows the profile being deployed and keeps the Cancel
						// button reachable.
						tabCtrlDeployment.SelectedTab = tabSingle;
						ShowForm();
						
						//
						//	Start deployment process in a new Thread
						//
						m_deployThread = new Thread((ThreadStart)new DelegateAdapter(new DeploymentDelegate(StartDeployment), new object[] {m_config.ActiveProfile.LastUsedSource, m_config.ActiveProfile.LastUsedDestination}));
						// The deploying flag is set only once StartDeployment begins on this
						// thread.
						m_deployThread.Start();

						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Replaces the whole plugin array with a new scan.
		/// </summary>
		private void RetrievePlugins() {
			m_plugins = PluginServices.FindDeploymentPlugins();
		}
		
		/// <summary>
		/// Calls StartDeployment of each plugin that the active profile lists in ActivePlugins, in
		/// the order of m_plugins. A true result or an exception cancels the deployment and stops
		/// the loop.
		/// </summary>
		private void LaunchStartDeploymentPlugins() {
			if (m_config.EnablePlugins) {
				foreach (PluginServices.DeployPlugin plugin in m_plugins) {
					// A plugin runs only if its ID is in the profile's ActivePlugins.
					bool isActive = m_config.ActiveProfile.ActivePlugins.Contains(plugin.Plugin.ID);
					
					if (isActive) {
						InformationTextDelegate text = new InformationTextDelegate(SetInformationMessage);
						Invoke(text, new object[] {"Executing the plugin '" + plugin.Plugin.Name + "'" });
						
						try {
							// Each plugin gets the result of Copy() on the profile, not the active
							// profile object itself.
							if (plugin.Plugin.StartDeployment(m_config.ActiveProfile.Copy())) {
								CancelCopy();
								break;
							}
						}
						catch (ThreadAbortException) {
							// CancelCopy aborts this thread: that is the cancel, not an error of the plugin.
							throw;
						}
						catch (Exception e) {
							MessageBox.Show("Error executing plugin:\n\n" + e.Message, "Error in Plugin", MessageBoxButtons.OK, MessageBoxIcon.Error);
							CancelCopy();
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Like LaunchStartDeploymentPlugins, but called after the file scan with the transfer's
		/// FilesToCopy.
		/// </summary>
		private void LaunchPreDeployPlugins() {
			if (m_config.EnablePlugins) {
				foreach (PluginServices.DeployPlugin plugin in m_plugins) {
					bool isActive = m_config.ActiveProfile.ActivePlugins.Contains(plugin.Plugin.ID);
					
					if (isActive) {
						InformationTextDelegate text = new InformationTextDelegate(SetInformationMessage);
						Invoke(text, new object[] {"Executing the plugin '" + plugin.Plugin.Name + "'" });
						
						try {
							// Returning true asks for a cancel.
							if (plugin.Plugin.PreDeploy(m_config.ActiveProfile.Copy(), m_transfer.FilesToCopy)) {
								CancelCopy();
								break;
							}
						}
						catch (ThreadAbortException) {
							// CancelCopy aborts this thread: that is the cancel, not an error of the plugin.
							throw;
						}
						catch (Exception e) {
							MessageBox.Show("Error executing plugin:\n\n" + e.Message, "Error in Plugin", MessageBoxButtons.OK, MessageBoxIcon.Error);
							CancelCopy();
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Called per file from FileDeploying on the UI thread, so it neither aborts itself nor
		/// needs the abort rethrow; no status text is set per plugin.
		/// </summary>
		private void LaunchFileDeployingPlugins(FileCopyInfo file) {
			if (m_config.EnablePlugins) {
				foreach (PluginServices.DeployPlugin plugin in m_plugins) {
					bool isActive = m_config.ActiveProfile.ActivePlugins.Contains(plugin.Plugin.ID);
					
					if (isActive) {
						try {
							// True from any active plugin cancels the whole deployment.
							if (plugin.Plugin.FileDeploying(m_config.ActiveProfile.Copy(), file)) {
								CancelCopy();
								break;
							}
						}
						catch (Exception e) {
							MessageBox.Show("Error executing plugin:\n\n" + e.Message, "Error in Plugin", MessageBoxButtons.OK, MessageBoxIcon.Error);
							CancelCopy();
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Gives each active plugin the copied and failed lists; the return value is ignored.
		/// </summary>
		private void LaunchPostDeployPlugins() {
			if (m_config.EnablePlugins) {
				foreach (PluginServices.DeployPlugin plugin in m_plugins) {
					bool isActive = m_config.ActiveProfile.ActivePlugins.Contains(plugin.Plugin.ID);
					
					if (isActive) {
						InformationTextDelegate text = new InformationTextDelegate(SetInformationMessage);
						Invoke(text, new object[] {"Executing the plugin '" + plugin.Plugin.Name + "'" });
						
						try {
							// The copy has already happened, so a plugin cannot stop it here.
							plugin.Plugin.PostDeploy(m_config.ActiveProfile.Copy(), m_transfer.CopiedFiles, m_transfer.FailedFiles);
						}
						catch (ThreadAbortException) {
							// CancelCopy aborts this thread: that is the cancel, not an error of the plugin.
							throw;
						}
						catch (Exception e) {
							// An exception still calls CancelCopy, which starts a restore of the
							// deployed files.
							MessageBox.Show("Error executing plugin:\n\n" + e.Message, "Error in Plugin", MessageBoxButtons.OK, MessageBoxIcon.Error);
							CancelCopy();
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Runs on the UI thread through the watcher's SynchronizingObject whenever a dll in the
		/// Plugins folder changes.
		/// </summary>
		private void fsw_Changed(object sender, FileSystemEventArgs e) {
			// Created or Changed rescans the whole folder, whichever file changed.
			if (e.ChangeType == WatcherChangeTypes.Created || e.ChangeType == WatcherChangeTypes.Changed) {
				RetrievePlugins();
			}
		}
		
		/// <summary>
		/// Restores the window position from the user's isolated storage. The file holds two Int32
		/// values, X then Y, as written by WriteUserSettings; a missing or short file throws, is
		/// logged to the console, and leaves the designer's centred position.
		/// </summary>
		private void ReadUserSettings() {
			IsolatedStorageFile isf = null;
			IsolatedStorageFileStream isfs = null;
			try {
				// The store is per user and per assembly, so other users get their own file.
				isf = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
				isfs = new IsolatedStorageFileStream("UnleashIt-Settings.isf", FileMode.Open, isf);
			
				BinaryReader reader = new BinaryReader(isfs);
				// C# evaluates arguments left to right, so X is read before Y, matching the write
				// order.
				Point pLocation = new Point(reader.ReadInt32(), reader.ReadInt32());


				// Bounds of the screen that holds the form, used to centre a negative coordinate.
				Rectangle wRect = Screen.GetBounds(this.Bounds);

				// Example: a screen 1024 wide and a client width of 624 give X = 512 - 312 = 200.
				if (pLocation.X < 0) {
					pLocation = new Point(wRect.Width/2 - this.ClientSize.Width/2, pLocation.Y);
				}

				if (pLocation.Y < 0) {
					pLocation = new Point(pLocation.X, wRect.Height/2 - this.ClientSize.Height/2);
				}

				// A position on a screen that no longer exists but has positive values is applied
				// as it is.
				Location = pLocation;
			}
			catch (Exception e) {
				Console.WriteLine(e.Message);
			}
			finally {
				if (isfs != null) isfs.Close();
				if (isf != null) isf.Close();
			}
		}

		/// <summary>
		/// Saves the window position, 8 bytes, in the same store ReadUserSettings reads;
		/// FileMode.Create replaces the old file. Errors go to the console.
		/// </summary>
		private void WriteUserSettings() {
			try {
				// Same scope as ReadUserSettings, so both open the same file.
				IsolatedStorageFile	isf = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
				// Create truncates an existing file, so stale bytes cannot follow the new values.
				IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("UnleashIt-Settings.isf", FileMode.Create, isf);
			
				Point pLocation = Location;

				BinaryWriter writer = new BinaryWriter(isfs);
				// X first, then Y, the order ReadUserSettings reads them in.
				writer.Write(pLocation.X);
				writer.Write(pLocation.Y);
				writer.Flush();
				
				if (isfs != null) isfs.Close();
				if (isf != null) isf.Close();
			}
			catch (Exception e) {
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// For the message matching 0x11, the exit flag is set and Close called before the base
		/// handling, so frmMain_Closing does not hide the window to the tray.
		/// </summary>
		protected override void WndProc(ref Message m) {
			// Every message, this one included, still goes on to the base handler.
			if (m.Msg == 0x11) {
				//forces app to shut down
				m_exitRequested = true;
				this.Close();
			} 
			base.WndProc(ref m);
		}	
		#endregion
	}
}

/*
 * Shows a modal dialog that collects Vault login details, a repository and a folder path, with its
 * fields seeded from the constructor arguments. The Get Repository List button checks the login
 * fields, then opens frmRepositories modally and copies its Repository back into the form when
 * that dialog returns OK. OK checks every text field before closing with DialogResult.OK. Callers
 * then read the entered values through read-only properties that return the controls' current
 * contents.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Skybound.VisualStyles;

namespace UnleashIt.Plugins.SourceControl.Configuration {
	public class frmConfigureVault : System.Windows.Forms.Form {
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox grpServerInfo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbUsername;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox cbUseSSL;
		private System.Windows.Forms.GroupBox grpRepository;
		private System.Windows.Forms.TextBox tbServer;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.TextBox tbRepository;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btnGetRepList;
		private System.Windows.Forms.TextBox tbFolderPath;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first, because it creates the text boxes and check box that
		/// the following lines fill.
		/// </summary>
		public frmConfigureVault(string userName, string password, string server, string repository, string folderPath, bool sslEnabled) {
			InitializeComponent();
			this.tbUsername.Text = userName;
			this.tbPassword.Text = password;
			this.tbServer.Text = server;
			this.tbRepository.Text = repository;
			this.tbFolderPath.Text = folderPath;
			this.cbUseSSL.Checked = sslEnabled;
		}

		/// <summary>
		/// Components are released only when disposing is true, meaning Dispose was called
		/// explicitly rather than from finalization.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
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
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.label1 = new System.Windows.Forms.Label();
			this.grpServerInfo = new System.Windows.Forms.GroupBox();
			this.cbUseSSL = new System.Windows.Forms.CheckBox();
			this.tbServer = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tbUsername = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.grpRepository = new System.Windows.Forms.GroupBox();
			this.tbFolderPath = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.btnGetRepList = new System.Windows.Forms.Button();
			this.tbRepository = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.grpServerInfo.SuspendLayout();
			this.grpRepository.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(368, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "This configuration allows you to setup your Vault information for this profile.";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
			// 
			// grpServerInfo
			// 
			this.grpServerInfo.Controls.Add(this.cbUseSSL);
			this.grpServerInfo.Controls.Add(this.tbServer);
			this.grpServerInfo.Controls.Add(this.label4);
			this.grpServerInfo.Controls.Add(this.tbPassword);
			this.grpServerInfo.Controls.Add(this.label3);
			this.grpServerInfo.Controls.Add(this.tbUsername);
			this.grpServerInfo.Controls.Add(this.label2);
			this.grpServerInfo.Location = new System.Drawing.Point(8, 32);
			this.grpServerInfo.Name = "grpServerInfo";
			this.grpServerInfo.Size = new System.Drawing.Size(360, 120);
			this.grpServerInfo.TabIndex = 2;
			this.grpServerInfo.TabStop = false;
			this.grpServerInfo.Text = "Login Information:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpServerInfo, true);
			// 
			// cbUseSSL
			// 
			this.cbUseSSL.Location = new System.Drawing.Point(88, 88);
			this.cbUseSSL.Name = "cbUseSSL";
			this.cbUseSSL.Size = new System.Drawing.Size(256, 24);
			this.cbUseSSL.TabIndex = 6;
			this.cbUseSSL.Text = "Use SSL";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbUseSSL, true);
			// 
			// tbServer
			// 
			this.tbServer.Location = new System.Drawing.Point(88, 64);
			this.tbServer.Name = "tbServer";
			this.tbServer.Size = new System.Drawing.Size(264, 19);
			this.tbServer.TabIndex = 5;
			this.tbServer.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbServer, true);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 64);
			this.label4.Name = "label4";
			this.label4.TabIndex = 4;
			this.label4.Text = "Vault Server:";
			this.label4.TextAlign = ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label4, true);
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(88, 40);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(264, 19);
			this.tbPassword.TabIndex = 3;
			this.tbPassword.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbPassword, false);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 40);
			this.label3.Name = "label3";
			this.label3.TabIndex = 2;
			this.label3.Text = "Password:";
			this.label3.TextAlign = ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label3, true);
			// 
			// tbUsername
			// 
			this.tbUsername.Location = new System.Drawing.Point(88, 16);
			this.tbUsername.Name = "tbUsername";
			this.tbUsername.Size = new System.Drawing.Size(264, 19);
			this.tbUsername.TabIndex = 1;
			this.tbUsername.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbUsername, true);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "Username:";
			this.label2.TextAlign = ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label2, true);
			// 
			// grpRepository
			// 
			this.grpRepository.Controls.Add(this.tbFolderPath);
			this.grpRepository.Controls.Add(this.label6);
			this.grpRepository.Controls.Add(this.btnGetRepList);
			this.grpRepository.Controls.Add(this.tbRepository);
			this.grpRepository.Controls.Add(this.label5);
			this.grpRepository.Location = new System.Drawing.Point(8, 160);
			this.grpRepository.Name = "grpRepository";
			this.grpRepository.Size = new System.Drawing.Size(360, 104);
			this.grpRepository.TabIndex = 3;
			this.grpRepository.TabStop = false;
			this.grpRepository.Text = "Repository and Folder Information:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpRepository, true);
			// 
			// tbFolderPath
			// 
			this.tbFolderPath.Location = new System.Drawing.Point(88, 72);
			this.tbFolderPath.Name = "tbFolderPath";
			this.tbFolderPath.Size = new System.Drawing.Size(260, 19);
			this.tbFolderPath.TabIndex = 10;
			this.tbFolderPath.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbFolderPath, true);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 72);
			this.label6.Name = "label6";
			this.label6.TabIndex = 9;
			this.label6.Text = "Folder Path:";
			this.label6.TextAlign = ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label6, true);
			// 
			// btnGetRepList
			// 
			this.btnGetRepList.Location = new System.Drawing.Point(224, 40);
			this.btnGetRepList.Name = "btnGetRepList";
			this.btnGetRepList.Size = new System.Drawing.Size(128, 23);
			this.btnGetRepList.TabIndex = 8;
			this.btnGetRepList.Text = "Get Repository List";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnGetRepList, true);
			this.btnGetRepList.Click += new System.EventHandler(this.btnGetRepList_Click);
			// 
			// tbRepository
			// 
			this.tbRepository.Location = new System.Drawing.Point(92, 16);
			this.tbRepository.Name = "tbRepository";
			this.tbRepository.Size = new System.Drawing.Size(260, 19);
			this.tbRepository.TabIndex = 7;
			this.tbRepository.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbRepository, true);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 16);
			this.label5.Name = "label5";
			this.label5.TabIndex = 6;
			this.label5.Text = "Repository:";
			this.label5.TextAlign = ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label5, true);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(288, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(208, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmConfigureVault
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(376, 304);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpRepository);
			this.Controls.Add(this.grpServerInfo);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", (System.Single)7.5, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmConfigureVault";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Configure Vault Plugin";
			this.grpServerInfo.ResumeLayout(false);
			this.grpRepository.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only the three login fields are required here, checked in the order username, password,
		/// server. The first empty one gets a warning and the focus, and the handler stops there.
		/// </summary>
		private void btnGetRepList_Click(object sender, System.EventArgs e) {
			if ( this.tbUsername.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a username.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbUsername.Focus();
				return;
			}
			if ( this.tbPassword.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a password.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbPassword.Focus();
				return;
			}
			if ( this.tbServer.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a server.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbServer.Focus();
				return;
			}
			// The inputs and buttons stay disabled until the repository dialog closes, whatever
			// result it returns.
			this.grpServerInfo.Enabled = false;
			this.grpRepository.Enabled = false;
			this.btnOK.Enabled = false;
			this.btnCancel.Enabled = false;
			// The current repository text is passed along with the login details and SSL flag.
			frmRepositories frm = new frmRepositories( this.tbUsername.Text, this.tbPassword.Text, this.tbServer.Text, this.cbUseSSL.Checked, this.tbRepository.Text );
			if ( frm.ShowDialog( this ) == DialogResult.OK ) {
				this.tbRepository.Text = frm.Repository;
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is released here
			// after its Repository has been read.
			frm.Dispose();
			this.grpServerInfo.Enabled = true;
			this.grpRepository.Enabled = true;
			this.btnOK.Enabled = true;
			this.btnCancel.Enabled = true;
		}

		/// <summary>
		/// All five text fields must be non-empty. The focus goes to the first empty field, and the
		/// dialog stays open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e) {
			if ( this.tbUsername.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a username.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbUsername.Focus();
				return;
			}
			if ( this.tbPassword.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a password.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbPassword.Focus();
				return;
			}
			if ( this.tbServer.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a server.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbServer.Focus();
				return;
			}
			if ( this.tbRepository.Text.Length == 0 ) {
				MessageBox.Show( "Please select a repository.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbRepository.Focus();
				return;
			}
			if ( this.tbFolderPath.Text.Length == 0 ) {
				MessageBox.Show( "Please enter a folder path.", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.tbFolderPath.Focus();
				return;
			}
			// btnOK has no designer DialogResult, unlike btnCancel, so the result is set here only
			// after every check passes. Pressing Enter uses the AcceptButton and runs the same
			// checks.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Public Properties
		/// <summary>
		/// Each property reads its control directly, so the values are only meaningful after OK and
		/// before the form is disposed.
		/// </summary>
		public string UserName {
			get {
				return this.tbUsername.Text;
			}
		}

		public string Password {
			get {
				return this.tbPassword.Text;
			}
		}

		public string Server {
			get {
				return this.tbServer.Text;
			}
		}

		public string Repository {
			get {
				return this.tbRepository.Text;
			}
		}

		public string FolderPath {
			get {
				return this.tbFolderPath.Text;
			}
		}

		public bool EnableSSL {
			get {
				return this.cbUseSSL.Checked;
			}
		}
		#endregion
	}
}

namespace UnleashIt.Plugins.SourceControl.Configuration
{
    partial class frmConfigureVSS
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private global::Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox grpServerInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbUsername;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbServer;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnSelectINI;
        private System.Windows.Forms.OpenFileDialog ofd;
        private System.Windows.Forms.TextBox tbFolderPath;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmConfigureVSS));
            this.visualStyleProvider1 = new global::Skybound.VisualStyles.VisualStyleProvider();
            this.label1 = new System.Windows.Forms.Label();
            this.grpServerInfo = new System.Windows.Forms.GroupBox();
            this.tbServer = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tbFolderPath = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnSelectINI = new System.Windows.Forms.Button();
            this.ofd = new System.Windows.Forms.OpenFileDialog();
            this.grpServerInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(368, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "This configuration allows you to setup your VSS  information for this profile.";
            this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
            // 
            // grpServerInfo
            // 
            this.grpServerInfo.Controls.Add(this.btnSelectINI);
            this.grpServerInfo.Controls.Add(this.tbFolderPath);
            this.grpServerInfo.Controls.Add(this.label5);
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
            // tbServer
            // 
            this.tbServer.Location = new System.Drawing.Point(88, 64);
            this.tbServer.Name = "tbServer";
            this.tbServer.Size = new System.Drawing.Size(240, 19);
            this.tbServer.TabIndex = 5;
            this.tbServer.Text = "";
            this.visualStyleProvider1.SetVisualStyleSupport(this.tbServer, true);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 64);
            this.label4.Name = "label4";
            this.label4.TabIndex = 4;
            this.label4.Text = "VSS INI:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.visualStyleProvider1.SetVisualStyleSupport(this.label2, true);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(280, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 160);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tbFolderPath
            // 
            this.tbFolderPath.Location = new System.Drawing.Point(88, 88);
            this.tbFolderPath.Name = "tbFolderPath";
            this.tbFolderPath.Size = new System.Drawing.Size(264, 19);
            this.tbFolderPath.TabIndex = 12;
            this.tbFolderPath.Text = "";
            this.visualStyleProvider1.SetVisualStyleSupport(this.tbFolderPath, true);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 88);
            this.label5.Name = "label5";
            this.label5.TabIndex = 11;
            this.label5.Text = "Folder Path:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.visualStyleProvider1.SetVisualStyleSupport(this.label5, true);
            // 
            // btnSelectINI
            // 
            this.btnSelectINI.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectINI.Image")));
            this.btnSelectINI.Location = new System.Drawing.Point(328, 62);
            this.btnSelectINI.Name = "btnSelectINI";
            this.btnSelectINI.Size = new System.Drawing.Size(24, 22);
            this.btnSelectINI.TabIndex = 13;
            this.visualStyleProvider1.SetVisualStyleSupport(this.btnSelectINI, true);
            this.btnSelectINI.Click += new System.EventHandler(this.btnSelectINI_Click);
            // 
            // ofd
            // 
            this.ofd.Filter = "VSS INI Files|*.ini";
            this.ofd.Title = "Select your VSS INI Database File";
            // 
            // frmConfigureVSS
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(376, 192);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpServerInfo);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigureVSS";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configure VSS Plugin";
            this.grpServerInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

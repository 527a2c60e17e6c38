namespace UnleashIt.Plugins.SourceControl.Configuration
{
    partial class frmRepositories
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ListBox lbRepositories;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private global::Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbRepositories = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.visualStyleProvider1 = new global::Skybound.VisualStyles.VisualStyleProvider();
            this.SuspendLayout();
            // 
            // lbRepositories
            // 
            this.lbRepositories.Location = new System.Drawing.Point(8, 8);
            this.lbRepositories.Name = "lbRepositories";
            this.lbRepositories.Size = new System.Drawing.Size(352, 121);
            this.lbRepositories.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(280, 136);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 136);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmRepositories
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(368, 168);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lbRepositories);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRepositories";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Vault Repositories";
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * Collects a VSS username, password, INI file path and folder path for one profile. The
 * constructor fills the text boxes, and the read-only properties read them back. The OK handler
 * closes the dialog with an OK result only when all four boxes are non-empty. The browse button
 * fills the INI path box from a file dialog. Callers show the form modally, check for
 * DialogResult.OK, and only then read the properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace UnleashIt.Plugins.SourceControl.Configuration
{
    /// <summary>
    /// Allows the user to configure the needed connection information for a VSS database
    /// </summary>
    public partial class frmConfigureVSS : System.Windows.Forms.Form
    {
        #region BEGIN: Construction/Destruction
        /// <summary>
        /// Empty arguments are accepted here; btnOK_Click is what refuses empty values before an OK
        /// result can be returned.
        /// </summary>
        public frmConfigureVSS(string userName, string password, string serverPath, string folderPath)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.tbUsername.Text = userName;
            this.tbPassword.Text = password;
            this.tbServer.Text = serverPath;
            this.tbFolderPath.Text = folderPath;
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region BEGIN: Properties
        /// <summary>
        /// Gets the user name
        /// </summary>
        public string UserName
        {
            // Each property reads its text box at the moment it is called rather than a copy taken
            // at OK, so after Cancel it returns whatever was typed, unchecked; trust these values
            // only when ShowDialog returned OK.
            get { return this.tbUsername.Text; }
        }

        /// <summary>
        /// Gets the password
        /// </summary>
        public string Password
        {
            get { return this.tbPassword.Text; }
        }

        /// <summary>
        /// Gets the server path
        /// </summary>
        public string Server
        {
            get { return this.tbServer.Text; }
        }

        /// <summary>
        /// Gets the folder path
        /// </summary>
        public string FolderPath
        {
            get { return this.tbFolderPath.Text; }
        }
        #endregion

        #region BEGIN: Events
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Fields are checked in tab order and only the first empty one is reported and
            // focused; e.g. a blank username and a blank password give only the username warning.
            // Length zero is the only test, so a value of spaces passes.
            if (this.tbUsername.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please enter a username.", "Missing Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                this.tbUsername.Focus();
            }
            else if (this.tbPassword.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please enter a password.", "Missing Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                this.tbPassword.Focus();
            }
            else if (this.tbServer.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please enter a server.", "Missing Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                this.tbServer.Focus();
            }
            else if (this.tbFolderPath.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please enter a folder path.", "Missing Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                this.tbFolderPath.Focus();
            }
            else
            {
                // The OK button has no DialogResult of its own in the designer, so the result is
                // set here, only after every check passes; when a check fails the dialog stays
                // open.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        private void btnSelectINI_Click(object sender, System.EventArgs e)
        {
            // Seeding FileName with the current INI box text makes the file dialog start from the
            // path already entered; if the user cancels, the box keeps its old value.
            this.ofd.FileName = this.tbServer.Text;
            if (this.ofd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                this.tbServer.Text = this.ofd.FileName;
            }
        }
        #endregion
    }
}

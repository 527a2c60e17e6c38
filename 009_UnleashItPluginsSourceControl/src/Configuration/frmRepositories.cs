/*
 * Lists the repositories of a Vault server so the user can pick one. The constructor logs in,
 * fills the list and logs out before the form is shown, and preselects the entry equal to the
 * current repository name. btnOK_Click returns OK only when an entry is selected, and Repository
 * then yields that entry's name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using VaultAPI = UnleashIt.Plugins.SourceControl.VaultAPI;
using VaultClientOperationsLib;
using VaultClientNetLib.ClientService;

namespace UnleashIt.Plugins.SourceControl.Configuration
{
    /// <summary>
    /// Summary description for frmRepositories.
    /// </summary>
    public partial class frmRepositories : System.Windows.Forms.Form
    {
        #region BEGIN: Construction/Destruction
        public frmRepositories(string userName, string password, string server, bool sslEnabled, string currentRepository)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            LoadRepositories(userName, password, server, sslEnabled, currentRepository);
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

        #region BEGIN: Methods
        /// <summary>
        /// Any failure in login or listing is caught and shown as one generic message, leaving the
        /// list empty or holding only the names added before the failure. The finally block calls
        /// Logout even when Login threw, in which case vaultClient is still null.
        /// </summary>
        private void LoadRepositories(string userName, string password, string server, bool sslEnabled, string currentRepository)
        {
            ClientInstance vaultClient = null;
            try
            {
                vaultClient = VaultAPI.Login(userName, password, server, sslEnabled);

                foreach (VaultRepositoryInfo repo in VaultAPI.GetRepositories(vaultClient))
                {
                    int index = this.lbRepositories.Items.Add(repo.RepName);
                    // The match is exact and case-sensitive; e.g. with A, B and C listed and
                    // currentRepository "B", index 1 is selected. If no name matches, nothing is
                    // selected.
                    if (repo.RepName == currentRepository)
                    {
                        this.lbRepositories.SelectedIndex = index;
                    }
                }
            }
            catch
            {
                MessageBox.Show(this, "There was a problem with your Vault server. Please check your credentials.", "An Error Occurred", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                VaultAPI.Logout(vaultClient);
            }
        }
        #endregion

        #region BEGIN: Properties
        /// <summary>
        /// Get the selected repository name
        /// </summary>
        public string Repository
        {
            // SelectedItem is null when nothing is selected, so read this only after the dialog
            // returned OK.
            get { return this.lbRepositories.SelectedItem.ToString(); }
        }
        #endregion

        #region BEGIN: Events
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (this.lbRepositories.SelectedIndex >= 0)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show(this, "Please select a repository", "Missing Selection", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion
    }
}

/*
 * Manages the profiles held in a Config passed in by the caller. The list box shows
 * m_config.Profiles, sorted by their text, and the Edit, Add New, Duplicate and Delete buttons
 * open dialogs on that collection or change it before the list is reloaded. A second group applies
 * a typed mask to many profiles at once, or removes masks, through child dialogs that receive the
 * same Config. Save is called here after Delete is confirmed and after the duplicate and mask
 * dialogs return OK. Edit, Duplicate and Delete stay disabled until a Profile is selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using UnleashIt.Common;

namespace UnleashIt
{
	public class frmProfiles : System.Windows.Forms.Form
	{
        /// <summary>
        /// Shared with every child dialog opened here; calling Save on it writes out the changes to
        /// profiles and masks.
        /// </summary>
        private UnleashIt.Common.Config m_config;
        private Skybound.VisualStyles.VisualStyleProvider styleProvider;
        private System.Windows.Forms.GroupBox grpProfileSelection;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ListBox lbProfiles;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnDuplicate;
        private System.Windows.Forms.GroupBox grpGlobalProfile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbMask;
        private System.Windows.Forms.CheckBox cbDefaultToCheck;
        private System.Windows.Forms.Button btnAddFolder;
        private System.Windows.Forms.Button btnAddFile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnRemoveFolderMasks;
        private System.Windows.Forms.Button btnRemoveFileMasks;
        private System.ComponentModel.Container components = null;

		public frmProfiles(UnleashIt.Common.Config config)
		{

            InitializeComponent();

            m_config = config;

            // Nothing is selected yet, so the buttons that need a selection start disabled;
            // lbProfiles_SelectedIndexChanged turns them on.
            btnEdit.Enabled = false;
            btnDuplicate.Enabled = false;
            btnDelete.Enabled = false;

		}

		protected override void Dispose( bool disposing )
		{

			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmProfiles));
            this.styleProvider = new Skybound.VisualStyles.VisualStyleProvider();
            this.grpProfileSelection = new System.Windows.Forms.GroupBox();
            this.btnDuplicate = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.lbProfiles = new System.Windows.Forms.ListBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpGlobalProfile = new System.Windows.Forms.GroupBox();
            this.btnRemoveFolderMasks = new System.Windows.Forms.Button();
            this.btnRemoveFileMasks = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cbDefaultToCheck = new System.Windows.Forms.CheckBox();
            this.btnAddFolder = new System.Windows.Forms.Button();
            this.btnAddFile = new System.Windows.Forms.Button();
            this.tbMask = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.grpProfileSelection.SuspendLayout();
            this.grpGlobalProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpProfileSelection
            // 
            this.grpProfileSelection.Controls.Add(this.btnDuplicate);
            this.grpProfileSelection.Controls.Add(this.label1);
            this.grpProfileSelection.Controls.Add(this.btnNew);
            this.grpProfileSelection.Controls.Add(this.btnDelete);
            this.grpProfileSelection.Controls.Add(this.btnEdit);
            this.grpProfileSelection.Controls.Add(this.lbProfiles);
            this.grpProfileSelection.Location = new System.Drawing.Point(8, 8);
            this.grpProfileSelection.Name = "grpProfileSelection";
            this.grpProfileSelection.Size = new System.Drawing.Size(376, 216);
            this.grpProfileSelection.TabIndex = 0;
            this.grpProfileSelection.TabStop = false;
            this.grpProfileSelection.Text = "Available Profiles";
            this.styleProvider.SetVisualStyleSupport(this.grpProfileSelection, true);
            // 
            // btnDuplicate
            // 
            this.btnDuplicate.Image = ((System.Drawing.Image)(resources.GetObject("btnDuplicate.Image")));
            this.btnDuplicate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDuplicate.Location = new System.Drawing.Point(288, 112);
            this.btnDuplicate.Name = "btnDuplicate";
            this.btnDuplicate.TabIndex = 6;
            this.btnDuplicate.Text = "Duplicate";
            this.btnDuplicate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.styleProvider.SetVisualStyleSupport(this.btnDuplicate, true);
            this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(352, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select a profile below to edit, duplicate, or delete, or click the \"Add New\" butto" +
                "n to add a new profile.";
            this.styleProvider.SetVisualStyleSupport(this.label1, true);
            // 
            // btnNew
            // 
            this.btnNew.Image = ((System.Drawing.Image)(resources.GetObject("btnNew.Image")));
            this.btnNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNew.Location = new System.Drawing.Point(288, 48);
            this.btnNew.Name = "btnNew";
            this.btnNew.TabIndex = 2;
            this.btnNew.Text = "Add New";
            this.btnNew.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.styleProvider.SetVisualStyleSupport(this.btnNew, true);
            this.btnNew.Click += new System.EventHandler(this.AddNewProfile);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(288, 184);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "Delete";
            this.styleProvider.SetVisualStyleSupport(this.btnDelete, true);
            this.btnDelete.Click += new System.EventHandler(this.DeleteProfile);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
            this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEdit.Location = new System.Drawing.Point(288, 80);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "Edit";
            this.styleProvider.SetVisualStyleSupport(this.btnEdit, true);
            this.btnEdit.Click += new System.EventHandler(this.EditProfile);
            // 
            // lbProfiles
            // 
            this.lbProfiles.HorizontalScrollbar = true;
            this.lbProfiles.Location = new System.Drawing.Point(8, 48);
            this.lbProfiles.Name = "lbProfiles";
            this.lbProfiles.Size = new System.Drawing.Size(272, 160);
            this.lbProfiles.Sorted = true;
            this.lbProfiles.TabIndex = 1;
            this.lbProfiles.DoubleClick += new System.EventHandler(this.lbProfiles_DoubleClick);
            this.lbProfiles.SelectedIndexChanged += new System.EventHandler(this.lbProfiles_SelectedIndexChanged);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(304, 392);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "&Close";
            this.styleProvider.SetVisualStyleSupport(this.btnClose, true);
            this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpGlobalProfile
            // 
            this.grpGlobalProfile.Controls.Add(this.btnRemoveFolderMasks);
            this.grpGlobalProfile.Controls.Add(this.btnRemoveFileMasks);
            this.grpGlobalProfile.Controls.Add(this.label3);
            this.grpGlobalProfile.Controls.Add(this.cbDefaultToCheck);
            this.grpGlobalProfile.Controls.Add(this.btnAddFolder);
            this.grpGlobalProfile.Controls.Add(this.btnAddFile);
            this.grpGlobalProfile.Controls.Add(this.tbMask);
            this.grpGlobalProfile.Controls.Add(this.label2);
            this.grpGlobalProfile.Location = new System.Drawing.Point(8, 232);
            this.grpGlobalProfile.Name = "grpGlobalProfile";
            this.grpGlobalProfile.Size = new System.Drawing.Size(376, 152);
            this.grpGlobalProfile.TabIndex = 6;
            this.grpGlobalProfile.TabStop = false;
            this.grpGlobalProfile.Text = "Global Profile Modifications";
            this.styleProvider.SetVisualStyleSupport(this.grpGlobalProfile, true);
            // 
            // btnRemoveFolderMasks
            // 
            this.btnRemoveFolderMasks.Location = new System.Drawing.Point(208, 120);
            this.btnRemoveFolderMasks.Name = "btnRemoveFolderMasks";
            this.btnRemoveFolderMasks.Size = new System.Drawing.Size(152, 23);
            this.btnRemoveFolderMasks.TabIndex = 7;
            this.btnRemoveFolderMasks.Text = "Remove folder masks";
            this.styleProvider.SetVisualStyleSupport(this.btnRemoveFolderMasks, true);
            this.btnRemoveFolderMasks.Click += new System.EventHandler(this.btnRemoveFolderMasks_Click);
            // 
            // btnRemoveFileMasks
            // 
            this.btnRemoveFileMasks.Location = new System.Drawing.Point(8, 120);
            this.btnRemoveFileMasks.Name = "btnRemoveFileMasks";
            this.btnRemoveFileMasks.Size = new System.Drawing.Size(152, 23);
            this.btnRemoveFileMasks.TabIndex = 6;
            this.btnRemoveFileMasks.Text = "Remove file masks";
            this.styleProvider.SetVisualStyleSupport(this.btnRemoveFileMasks, true);
            this.btnRemoveFileMasks.Click += new System.EventHandler(this.btnRemoveFileMasks_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(360, 23);
            this.label3.TabIndex = 5;
            this.label3.Text = "This allows you to remove files and folder masks globally for profiles.";
            this.styleProvider.SetVisualStyleSupport(this.label3, true);
            // 
            // cbDefaultToCheck
            // 
            this.cbDefaultToCheck.Checked = true;
            this.cbDefaultToCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDefaultToCheck.Location = new System.Drawing.Point(8, 64);
            this.cbDefaultToCheck.Name = "cbDefaultToCheck";
            this.cbDefaultToCheck.Size = new System.Drawing.Size(192, 24);
            this.cbDefaultToCheck.TabIndex = 4;
            this.cbDefaultToCheck.Text = "Include as selected mask";
            this.styleProvider.SetVisualStyleSupport(this.cbDefaultToCheck, true);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Location = new System.Drawing.Point(208, 72);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(152, 23);
            this.btnAddFolder.TabIndex = 3;
            this.btnAddFolder.Text = "Add as folder mask";
            this.styleProvider.SetVisualStyleSupport(this.btnAddFolder, true);
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
            // 
            // btnAddFile
            // 
            this.btnAddFile.Location = new System.Drawing.Point(208, 40);
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Size = new System.Drawing.Size(152, 23);
            this.btnAddFile.TabIndex = 2;
            this.btnAddFile.Text = "Add as file mask";
            this.styleProvider.SetVisualStyleSupport(this.btnAddFile, true);
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // tbMask
            // 
            this.tbMask.Location = new System.Drawing.Point(8, 40);
            this.tbMask.Name = "tbMask";
            this.tbMask.Size = new System.Drawing.Size(192, 19);
            this.tbMask.TabIndex = 1;
            this.tbMask.Text = "";
            this.styleProvider.SetVisualStyleSupport(this.tbMask, true);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(360, 23);
            this.label2.TabIndex = 0;
            this.label2.Text = "This allows you to add files and folder masks globally for profiles.";
            this.styleProvider.SetVisualStyleSupport(this.label2, true);
            // 
            // frmProfiles
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(394, 424);
            this.Controls.Add(this.grpGlobalProfile);
            this.Controls.Add(this.grpProfileSelection);
            this.Controls.Add(this.btnClose);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProfiles";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Unleash It - Profiles";
            this.Load += new System.EventHandler(this.frmProfiles_Load);
            this.grpProfileSelection.ResumeLayout(false);
            this.grpGlobalProfile.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        #region Event Sinks

        private void frmProfiles_Load(object sender, System.EventArgs e)
        {

            LoadProfiles();
        }

        /// <summary>
        /// Rebuilds the list from the config after every change, so additions, removals and renames
        /// show up. Every caller then disables the three selection buttons again.
        /// </summary>
        private void LoadProfiles()
        {

            this.lbProfiles.Items.Clear();
            foreach (UnleashIt.Common.Profile profile in m_config.Profiles)
            {
                // The Profile objects themselves are stored, so SelectedItem can be cast back; the
                // text shown and the sort order come from the item's ToString.
                lbProfiles.Items.Add(profile);
            }
            
        }

        private void EditProfile(object sender, System.EventArgs e)
        {

            // The selected Profile is passed to the dialog as it is. Nothing here calls Save after
            // the dialog returns, and the list is reloaded however it was closed.
            frmConfigureProfile profileForm = new frmConfigureProfile(m_config, (UnleashIt.Common.Profile)lbProfiles.SelectedItem);
            
            profileForm.ShowDialog();
            // ShowDialog does not dispose a modal form when it closes, so each dialog here is
            // disposed explicitly.
            profileForm.Dispose();

            LoadProfiles();

            btnEdit.Enabled = false;
            btnDuplicate.Enabled = false;
            btnDelete.Enabled = false;

        }

        private void AddNewProfile(object sender, System.EventArgs e)
        {

            // Passes null in place of a profile; as with Edit, the list is reloaded whatever the
            // result.
            frmConfigureProfile profileForm = new frmConfigureProfile(m_config, null);
            
            profileForm.ShowDialog();
            profileForm.Dispose();

            LoadProfiles();

            btnEdit.Enabled = false;
            btnDuplicate.Enabled = false;
            btnDelete.Enabled = false;

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {

            // The Close button is wired to this handler, and it always reports OK to the owner.
            this.DialogResult = DialogResult.OK;
            this.Close();

        }
	
        private void DeleteProfile(object sender, System.EventArgs e)
        {

            // Nothing happens when no Profile is selected or the user answers No.
            if (lbProfiles.SelectedItem is UnleashIt.Common.Profile)
            {
                if ((MessageBox.Show("Are you sure you want to delete the profile '" + lbProfiles.SelectedItem.ToString() + "'?", "Confirm Profile Deletion", MessageBoxButtons.YesNo, MessageBoxIcon.Question)) == DialogResult.Yes)
                {
                    // The profile is removed and saved at once, with no way to undo it.
                    m_config.Profiles.Remove((UnleashIt.Common.Profile)lbProfiles.SelectedItem);
                    m_config.Save();

                    LoadProfiles();

                    btnEdit.Enabled = false;
                    btnDuplicate.Enabled = false;
                    btnDelete.Enabled = false;
                }
            }
        }

        private void lbProfiles_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            if (lbProfiles.SelectedItem is UnleashIt.Common.Profile)
            {
                btnEdit.Enabled = true;
                btnDuplicate.Enabled = true;
                // The exact name "Quick Deploy Profile" (case-sensitive) can be edited or
                // duplicated but never deleted from this form.
                if (((UnleashIt.Common.Profile)lbProfiles.SelectedItem).ProfileName != "Quick Deploy Profile")
                {
                    btnDelete.Enabled = true;
                }
                else
                {
                    btnDelete.Enabled = false;
                }
            }
            else
            {
                btnEdit.Enabled = false;
                btnDuplicate.Enabled = false;
                btnDelete.Enabled = false;
            }

        }

        private void btnDuplicate_Click(object sender, System.EventArgs e)
        {

            if (lbProfiles.SelectedItem is UnleashIt.Common.Profile)
            {
                UnleashIt.Common.Profile profile;
                System.Windows.Forms.DialogResult d;

                // Works on a copy, so the original is left untouched if the dialog is cancelled.
                // The copy joins the config and is saved only on OK. For example, duplicating
                // "Web" opens "Copy of Web".
                profile = ((UnleashIt.Common.Profile)lbProfiles.SelectedItem).Copy();
                profile.ProfileName = "Copy of " + profile.ProfileName;
                
                frmConfigureProfile profileForm = new frmConfigureProfile(m_config, profile);
                
                d = profileForm.ShowDialog();
                profileForm.Dispose();

                if (d == DialogResult.OK)
                {
                    m_config.Profiles.Add(profile);
                    m_config.Save();
                }

                LoadProfiles();
                btnEdit.Enabled = false;
                btnDuplicate.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        private void lbProfiles_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-clicking empty space leaves SelectedItem null, so no dialog opens.
            if (lbProfiles.SelectedItem != null)
            {
                EditProfile(sender, e);
            }
        }

        private void btnAddFile_Click(object sender, System.EventArgs e)
        {
            // Empty text does nothing. The mask is lowercased, so "*.LOG" is passed on as "*.log".
            if (tbMask.Text.Length > 0)
            {
                string myMask = tbMask.Text.ToLower();
                // The dialog picks the target profiles. The last argument is true here for a file
                // mask and false in btnAddFolder_Click. On OK the text box is cleared and the
                // config saved.
                frmAddMaskToProfiles addMaskToProfiles = new frmAddMaskToProfiles(m_config, myMask, cbDefaultToCheck.Checked, true);
                if (addMaskToProfiles.ShowDialog(this) == DialogResult.OK)
                {
                    tbMask.Text = "";
                    m_config.Save();
                    MessageBox.Show(this, "Added file mask to the selected profiles successfully!", "Added to File Masks");
                }
                addMaskToProfiles.Dispose();
            }
        }

        private void btnAddFolder_Click(object sender, System.EventArgs e)
        {
            if (tbMask.Text.Length > 0)
            {
                string myMask = tbMask.Text.ToLower();
                frmAddMaskToProfiles addMaskToProfiles = new frmAddMaskToProfiles(m_config, myMask, cbDefaultToCheck.Checked, false);
                if (addMaskToProfiles.ShowDialog(this) == DialogResult.OK)
                {
                    tbMask.Text = "";
                    m_config.Save();
                    MessageBox.Show(this, "Added folders to exclude mask to the selected profiles successfully!", "Added to Folders to Exclude Masks");
                }
                addMaskToProfiles.Dispose();
            }
        }

        private void btnRemoveFileMasks_Click(object sender, System.EventArgs e)
        {
            // true asks for file masks and false, in btnRemoveFolderMasks_Click, for folder masks;
            // the config is saved only when the dialog returns OK.
            frmListOfMasks listOfMasks = new frmListOfMasks(m_config, true);
            if (listOfMasks.ShowDialog(this) == DialogResult.OK)
            {
                m_config.Save();
                MessageBox.Show(this, "Removed file masks from the selected profiles!", "Removed File Masks");
            }
            listOfMasks.Dispose();
        }

        private void btnRemoveFolderMasks_Click(object sender, System.EventArgs e)
        {
            frmListOfMasks listOfMasks = new frmListOfMasks(m_config, false);
            if (listOfMasks.ShowDialog(this) == DialogResult.OK)
            {
                m_config.Save();
                MessageBox.Show(this, "Removed folders to exclude masks from the selected profiles!", "Removed Folders to Exclude Masks");
            }
            listOfMasks.Dispose();
        }
        #endregion
    }
}

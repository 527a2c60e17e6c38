/*
 * Lists every profile of a Config in a checked list and, on OK, adds one mask string to each
 * checked profile. The mask goes into either the file masks or the folders-to-exclude masks, and a
 * profile that already holds it in any letter case is skipped. Profiles change in memory only. The
 * dialog ends with DialogResult.OK after adding, and Cancel leaves every profile as it was.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt
{
	/// <summary>
	/// Picks the profiles that get a file mask or a folder-exclude mask; OK adds it to each. The caller saves.
	/// </summary>
	public class frmAddMaskToProfiles : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label	lblProfiles;
		private System.Windows.Forms.CheckedListBox	clbProfiles;
		private System.Windows.Forms.Button	btnOK;
		private System.Windows.Forms.Button	btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		private Config	m_config;
		private string	m_mask;
		private bool	m_checkedByDefault;
		private bool	m_isFileMask;

		/// <summary>
		/// isFileMask sets the label wording here and, in btnOK_Click, picks which collection of
		/// each profile is changed. The list holds the Profile objects themselves, so checked items
		/// cast straight back to Profile.
		/// </summary>
		public frmAddMaskToProfiles(Config config, string mask, bool checkedByDefault, bool isFileMask)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_config = config;
			m_mask = mask;
			m_checkedByDefault = checkedByDefault;
			m_isFileMask = isFileMask;
			lblProfiles.Text = "Add the " + (isFileMask ? "file" : "folders to exclude") + " mask '" + mask + "' to these profiles:";
			foreach (Profile profile in m_config.Profiles)
				clbProfiles.Items.Add(profile);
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
			this.lblProfiles = new System.Windows.Forms.Label();
			this.clbProfiles = new System.Windows.Forms.CheckedListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// lblProfiles
			// 
			this.lblProfiles.Location = new System.Drawing.Point(8, 8);
			this.lblProfiles.Name = "lblProfiles";
			this.lblProfiles.Size = new System.Drawing.Size(320, 20);
			this.lblProfiles.TabIndex = 0;
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblProfiles, true);
			// 
			// clbProfiles
			// 
			this.clbProfiles.Location = new System.Drawing.Point(8, 28);
			this.clbProfiles.Name = "clbProfiles";
			this.clbProfiles.Size = new System.Drawing.Size(320, 184);
			this.clbProfiles.TabIndex = 1;
			this.clbProfiles.CheckOnClick = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(172, 220);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(256, 220);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// frmAddMaskToProfiles
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 252);
			this.Text = "Unleash It - Add Mask to Profiles";
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.clbProfiles);
			this.Controls.Add(this.lblProfiles);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddMaskToProfiles";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Requiring at least one checked profile keeps OK from closing the dialog with nothing
			// done.
			if (clbProfiles.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, "Please check the profiles that get the mask.", "Add Mask to Profiles", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (Profile profile in clbProfiles.CheckedItems)
			{
				MaskCollection masks = m_isFileMask ? profile.FileMasks : profile.FoldersToExcludeMasks;
				// found is declared inside the loop, so it starts false again for each profile.
				bool found = false;
				foreach (Mask mask in masks)
				{
					// Both sides are lowercased, so '*.TXT' counts as already present when '*.txt'
					// is there.
					if (mask.ItemMask.ToLower() == m_mask.ToLower())
						found = true;
				}

				if (!found)
					masks.Add(new Mask(m_mask, m_checkedByDefault));
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion
	}
}

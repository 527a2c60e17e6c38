/*
 * Shows in a checked list every distinct mask text across all profiles, taken from either the file
 * masks or the folders-to-exclude masks as chosen at construction. One selector feeds both the
 * list and the removal, so what is offered and what is deleted come from the same kind of
 * collection. OK deletes matching entries in place from each profile's collection and returns OK,
 * while Cancel closes with nothing changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt
{
	/// <summary>
	/// Lists the file masks or folder-exclude masks of all profiles; OK removes the checked ones from every
	/// profile that has them. The caller saves.
	/// </summary>
	public class frmListOfMasks : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label	lblMasks;
		private System.Windows.Forms.CheckedListBox	clbMasks;
		private System.Windows.Forms.Button	btnOK;
		private System.Windows.Forms.Button	btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		private Config	m_config;
		/// <summary>
		/// Fixed for the form's lifetime: true selects FileMasks, false selects
		/// FoldersToExcludeMasks.
		/// </summary>
		private bool	m_isFileMask;

		public frmListOfMasks(Config config, bool isFileMask)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_config = config;
			m_isFileMask = isFileMask;
			lblMasks.Text = "Check the " + (isFileMask ? "file" : "folders to exclude") + " masks to remove from every profile:";
			foreach (Profile profile in m_config.Profiles)
			{
				foreach (Mask mask in Masks(profile))
				{
					// Keeps one entry per mask text, so a mask held by three profiles appears
					// once, and the list sorts itself.
					if (!clbMasks.Items.Contains(mask.ItemMask))
						clbMasks.Items.Add(mask.ItemMask);
				}
			}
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
			this.lblMasks = new System.Windows.Forms.Label();
			this.clbMasks = new System.Windows.Forms.CheckedListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// lblMasks
			// 
			this.lblMasks.Location = new System.Drawing.Point(8, 8);
			this.lblMasks.Name = "lblMasks";
			this.lblMasks.Size = new System.Drawing.Size(320, 20);
			this.lblMasks.TabIndex = 0;
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblMasks, true);
			// 
			// clbMasks
			// 
			this.clbMasks.Location = new System.Drawing.Point(8, 28);
			this.clbMasks.Name = "clbMasks";
			this.clbMasks.Size = new System.Drawing.Size(320, 184);
			this.clbMasks.TabIndex = 1;
			this.clbMasks.CheckOnClick = true;
			this.clbMasks.Sorted = true;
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
			// frmListOfMasks
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 252);
			this.Text = "Unleash It - Remove Masks";
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.clbMasks);
			this.Controls.Add(this.lblMasks);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmListOfMasks";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// With nothing checked, the form stays open and DialogResult is left unset.
			if (clbMasks.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, "Please check the masks to remove.", "Remove Masks", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (Profile profile in m_config.Profiles)
			{
				MaskCollection masks = Masks(profile);
				// Runs backward so that RemoveAt shifts only entries already visited. Going
				// forward, removing index 1 would move index 2 into slot 1, and the loop would
				// skip it.
				for (int i = masks.Count - 1; i >= 0; i--)
				{
					if (clbMasks.CheckedItems.Contains(masks[i].ItemMask))
						masks.RemoveAt(i);
				}
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion

		private MaskCollection Masks(Profile profile)
		{
			return m_isFileMask ? profile.FileMasks : profile.FoldersToExcludeMasks;
		}
	}
}

/*
 * Dialog that asks for a name and, on OK, adds a new MultipleProfile with that name to the Config
 * passed in and saves that Config at once. The Config is changed in place, so the caller sees the
 * new profile through its own reference. Cancel, Escape or a refused name leave the Config
 * untouched.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using UnleashIt.Common;

namespace UnleashIt
{
	/// <summary>
	/// Names a new multiple-deployment profile and adds it to the Config.
	/// </summary>
	public class frmNameMultipleProfile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label	lblName;
		private System.Windows.Forms.TextBox	tbName;
		private System.Windows.Forms.Button	btnOK;
		private System.Windows.Forms.Button	btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		private Config m_config;

		public frmNameMultipleProfile(Config config)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_config = config;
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
			this.lblName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(320, 20);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "&Name of the multiple profile:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblName, true);
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(8, 28);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(320, 20);
			this.tbName.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(172, 60);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(256, 60);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// frmNameMultipleProfile
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 92);
			this.Text = "Unleash It - New Multiple Profile";
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNameMultipleProfile";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Leading and trailing spaces are dropped, so "  Web  " is stored as "Web" and a name
			// of only spaces counts as empty.
			string name = tbName.Text.Trim();
			if (name.Length == 0)
			{
				MessageBox.Show(this, "Please enter a name for the multiple profile.", "New Multiple Profile", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (MultipleProfile multProfile in m_config.MultipleProfiles)
			{
				// Case is ignored, so "web" is refused when "WEB" exists; ToLower uses the current
				// culture.
				if (multProfile.ProfileName.ToLower() == name.ToLower())
				{
					MessageBox.Show(this, "A multiple profile named '" + name + "' already exists.", "New Multiple Profile", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}

			m_config.MultipleProfiles.Add(new MultipleProfile(name));
			// Saved before the dialog closes, so the profile is kept even if the caller does
			// nothing more.
			m_config.Save();

			// btnOK has no DialogResult of its own, so only this line reports success and a
			// refused name keeps the dialog open.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion
	}
}

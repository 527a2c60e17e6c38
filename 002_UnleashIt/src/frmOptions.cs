/*
 * Options dialog bound to the Config passed in: the constructor copies each setting into its
 * control, and OK checks the build actions, writes every control back into the same Config and
 * saves it. Nothing is written before OK, so Cancel leaves the Config as it was. Build actions are
 * shown as one semicolon-joined string and split back on OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using UnleashIt.Common;

namespace UnleashIt
{
	/// <summary>
	/// Edits the program options of the Config; OK saves them.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox	cbSendUsageInfo;
		private System.Windows.Forms.CheckBox	cbMinimizeToNotification;
		private System.Windows.Forms.CheckBox	cbStartMinimized;
		private System.Windows.Forms.CheckBox	cbMinimizeOnClose;
		private System.Windows.Forms.CheckBox	cbEnablePlugins;
		private System.Windows.Forms.CheckBox	cbForceSaveMasks;
		private System.Windows.Forms.Label	lblBuildActions;
		private System.Windows.Forms.TextBox	tbBuildActions;
		private System.Windows.Forms.Button	btnOK;
		private System.Windows.Forms.Button	btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		private Config m_config;

		public frmOptions(Config config)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_config = config;
			cbSendUsageInfo.Checked = m_config.SendUsageInformation;
			cbMinimizeToNotification.Checked = m_config.MinimizeToNotification;
			cbStartMinimized.Checked = m_config.StartMinimized;
			cbMinimizeOnClose.Checked = m_config.MinimizeOnClose;
			cbEnablePlugins.Checked = m_config.EnablePlugins;
			cbForceSaveMasks.Checked = m_config.ForceSaveMasks;
			// An array {"Content", "None"} is shown as "Content;None".
			tbBuildActions.Text = string.Join(";", m_config.BuildActions);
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
			this.cbSendUsageInfo = new System.Windows.Forms.CheckBox();
			this.cbMinimizeToNotification = new System.Windows.Forms.CheckBox();
			this.cbStartMinimized = new System.Windows.Forms.CheckBox();
			this.cbMinimizeOnClose = new System.Windows.Forms.CheckBox();
			this.cbEnablePlugins = new System.Windows.Forms.CheckBox();
			this.cbForceSaveMasks = new System.Windows.Forms.CheckBox();
			this.lblBuildActions = new System.Windows.Forms.Label();
			this.tbBuildActions = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// cbSendUsageInfo
			// 
			this.cbSendUsageInfo.Location = new System.Drawing.Point(8, 8);
			this.cbSendUsageInfo.Name = "cbSendUsageInfo";
			this.cbSendUsageInfo.Size = new System.Drawing.Size(320, 20);
			this.cbSendUsageInfo.TabIndex = 0;
			this.cbSendUsageInfo.Text = "Send anonymous &usage information";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbSendUsageInfo, true);
			// 
			// cbMinimizeToNotification
			// 
			this.cbMinimizeToNotification.Location = new System.Drawing.Point(8, 32);
			this.cbMinimizeToNotification.Name = "cbMinimizeToNotification";
			this.cbMinimizeToNotification.Size = new System.Drawing.Size(320, 20);
			this.cbMinimizeToNotification.TabIndex = 1;
			this.cbMinimizeToNotification.Text = "&Minimize to the notification area";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbMinimizeToNotification, true);
			// 
			// cbStartMinimized
			// 
			this.cbStartMinimized.Location = new System.Drawing.Point(8, 56);
			this.cbStartMinimized.Name = "cbStartMinimized";
			this.cbStartMinimized.Size = new System.Drawing.Size(320, 20);
			this.cbStartMinimized.TabIndex = 2;
			this.cbStartMinimized.Text = "&Start minimized";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbStartMinimized, true);
			// 
			// cbMinimizeOnClose
			// 
			this.cbMinimizeOnClose.Location = new System.Drawing.Point(8, 80);
			this.cbMinimizeOnClose.Name = "cbMinimizeOnClose";
			this.cbMinimizeOnClose.Size = new System.Drawing.Size(320, 20);
			this.cbMinimizeOnClose.TabIndex = 3;
			this.cbMinimizeOnClose.Text = "Minimize on &close";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbMinimizeOnClose, true);
			// 
			// cbEnablePlugins
			// 
			this.cbEnablePlugins.Location = new System.Drawing.Point(8, 104);
			this.cbEnablePlugins.Name = "cbEnablePlugins";
			this.cbEnablePlugins.Size = new System.Drawing.Size(320, 20);
			this.cbEnablePlugins.TabIndex = 4;
			this.cbEnablePlugins.Text = "Enable &plug-ins";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbEnablePlugins, true);
			// 
			// cbForceSaveMasks
			// 
			this.cbForceSaveMasks.Location = new System.Drawing.Point(8, 128);
			this.cbForceSaveMasks.Name = "cbForceSaveMasks";
			this.cbForceSaveMasks.Size = new System.Drawing.Size(320, 20);
			this.cbForceSaveMasks.TabIndex = 5;
			this.cbForceSaveMasks.Text = "&Force saving mask checks";
			this.visualStyleProvider1.SetVisualStyleSupport(this.cbForceSaveMasks, true);
			// 
			// lblBuildActions
			// 
			this.lblBuildActions.Location = new System.Drawing.Point(8, 156);
			this.lblBuildActions.Name = "lblBuildActions";
			this.lblBuildActions.Size = new System.Drawing.Size(320, 20);
			this.lblBuildActions.TabIndex = 6;
			this.lblBuildActions.Text = "&Build actions to deploy (separated by ;):";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblBuildActions, true);
			// 
			// tbBuildActions
			// 
			this.tbBuildActions.Location = new System.Drawing.Point(8, 176);
			this.tbBuildActions.Name = "tbBuildActions";
			this.tbBuildActions.Size = new System.Drawing.Size(320, 20);
			this.tbBuildActions.TabIndex = 7;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(172, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(256, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// frmOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 240);
			this.Text = "Unleash It - Options";
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tbBuildActions);
			this.Controls.Add(this.lblBuildActions);
			this.Controls.Add(this.cbForceSaveMasks);
			this.Controls.Add(this.cbEnablePlugins);
			this.Controls.Add(this.cbMinimizeOnClose);
			this.Controls.Add(this.cbStartMinimized);
			this.Controls.Add(this.cbMinimizeToNotification);
			this.Controls.Add(this.cbSendUsageInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Only an all-blank box is refused; entries are not trimmed, so " a ; ;b" is saved as
			// " a ", " ", "b", and a trailing ";" leaves an empty last entry.
			if (tbBuildActions.Text.Trim().Length == 0)
			{
				MessageBox.Show(this, "Please enter at least one build action.", "Options", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			// These assignments mirror the constructor's reads one to one; a new option needs a
			// line in both places.
			m_config.SendUsageInformation = cbSendUsageInfo.Checked;
			m_config.MinimizeToNotification = cbMinimizeToNotification.Checked;
			m_config.StartMinimized = cbStartMinimized.Checked;
			m_config.MinimizeOnClose = cbMinimizeOnClose.Checked;
			m_config.EnablePlugins = cbEnablePlugins.Checked;
			m_config.ForceSaveMasks = cbForceSaveMasks.Checked;
			m_config.BuildActions = tbBuildActions.Text.Split(';');
			m_config.Save();

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion
	}
}

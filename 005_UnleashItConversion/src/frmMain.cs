/*
 * Converts WebDeploy profiles read from a chosen configuration file into Unleash It profiles, then
 * either saves them as the current Unleash It configuration or writes them to a chosen file. On
 * load the form fills in the source path when a WebDeploy configuration is found, and the radio
 * buttons decide whether the destination path controls can be used. The export handler checks the
 * inputs, builds a new profile list by copying each WebDeploy profile with its FTP servers and
 * file extensions, and only then saves. Both config objects live only inside that handler, so
 * nothing carries over between exports.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace UnleashIt.Conversion
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox grpWebDeploy;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbWebDeployLocation;
		private System.Windows.Forms.Button btnWebDeployLocation;
		private System.Windows.Forms.GroupBox grpUnleashIt;
		private System.Windows.Forms.RadioButton rbImportImmediately;
		private System.Windows.Forms.RadioButton rbSaveToLocation;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.Button btnUnleashItLocation;
		private System.Windows.Forms.TextBox tbUnleashItLocation;
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.Windows.Forms.SaveFileDialog sfd;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.label1 = new System.Windows.Forms.Label();
			this.grpWebDeploy = new System.Windows.Forms.GroupBox();
			this.btnWebDeployLocation = new System.Windows.Forms.Button();
			this.tbWebDeployLocation = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.grpUnleashIt = new System.Windows.Forms.GroupBox();
			this.btnUnleashItLocation = new System.Windows.Forms.Button();
			this.tbUnleashItLocation = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.rbSaveToLocation = new System.Windows.Forms.RadioButton();
			this.rbImportImmediately = new System.Windows.Forms.RadioButton();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnExport = new System.Windows.Forms.Button();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.sfd = new System.Windows.Forms.SaveFileDialog();
			this.grpWebDeploy.SuspendLayout();
			this.grpUnleashIt.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(400, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "The WebDeploy to Unleash It conversion utility will allow you to convert your Web" +
				"Deploy profiles over to Unleash It\'s format. You have the option of immediately" +
				" importing, or saving them to a different location for a later import.";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
			// 
			// grpWebDeploy
			// 
			this.grpWebDeploy.Controls.Add(this.btnWebDeployLocation);
			this.grpWebDeploy.Controls.Add(this.tbWebDeployLocation);
			this.grpWebDeploy.Controls.Add(this.label2);
			this.grpWebDeploy.Location = new System.Drawing.Point(8, 56);
			this.grpWebDeploy.Name = "grpWebDeploy";
			this.grpWebDeploy.Size = new System.Drawing.Size(400, 64);
			this.grpWebDeploy.TabIndex = 1;
			this.grpWebDeploy.TabStop = false;
			this.grpWebDeploy.Text = "WebDeploy Profiles";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpWebDeploy, true);
			// 
			// btnWebDeployLocation
			// 
			this.btnWebDeployLocation.Image = ((System.Drawing.Image)(resources.GetObject("btnWebDeployLocation.Image")));
			this.btnWebDeployLocation.Location = new System.Drawing.Point(360, 24);
			this.btnWebDeployLocation.Name = "btnWebDeployLocation";
			this.btnWebDeployLocation.Size = new System.Drawing.Size(24, 22);
			this.btnWebDeployLocation.TabIndex = 2;
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnWebDeployLocation, true);
			this.btnWebDeployLocation.Click += new System.EventHandler(this.btnWebDeployLocation_Click);
			// 
			// tbWebDeployLocation
			// 
			this.tbWebDeployLocation.Location = new System.Drawing.Point(64, 24);
			this.tbWebDeployLocation.Name = "tbWebDeployLocation";
			this.tbWebDeployLocation.Size = new System.Drawing.Size(296, 19);
			this.tbWebDeployLocation.TabIndex = 1;
			this.tbWebDeployLocation.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbWebDeployLocation, true);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Location:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label2, true);
			// 
			// grpUnleashIt
			// 
			this.grpUnleashIt.Controls.Add(this.btnUnleashItLocation);
			this.grpUnleashIt.Controls.Add(this.tbUnleashItLocation);
			this.grpUnleashIt.Controls.Add(this.label3);
			this.grpUnleashIt.Controls.Add(this.rbSaveToLocation);
			this.grpUnleashIt.Controls.Add(this.rbImportImmediately);
			this.grpUnleashIt.Location = new System.Drawing.Point(8, 128);
			this.grpUnleashIt.Name = "grpUnleashIt";
			this.grpUnleashIt.Size = new System.Drawing.Size(400, 100);
			this.grpUnleashIt.TabIndex = 2;
			this.grpUnleashIt.TabStop = false;
			this.grpUnleashIt.Text = "Unleash It Profiles";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpUnleashIt, true);
			// 
			// btnUnleashItLocation
			// 
			this.btnUnleashItLocation.Enabled = false;
			this.btnUnleashItLocation.Image = ((System.Drawing.Image)(resources.GetObject("btnUnleashItLocation.Image")));
			this.btnUnleashItLocation.Location = new System.Drawing.Point(368, 72);
			this.btnUnleashItLocation.Name = "btnUnleashItLocation";
			this.btnUnleashItLocation.Size = new System.Drawing.Size(24, 22);
			this.btnUnleashItLocation.TabIndex = 5;
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnUnleashItLocation, true);
			this.btnUnleashItLocation.Click += new System.EventHandler(this.btnUnleashItLocation_Click);
			// 
			// tbUnleashItLocation
			// 
			this.tbUnleashItLocation.Enabled = false;
			this.tbUnleashItLocation.Location = new System.Drawing.Point(80, 72);
			this.tbUnleashItLocation.Name = "tbUnleashItLocation";
			this.tbUnleashItLocation.Size = new System.Drawing.Size(288, 19);
			this.tbUnleashItLocation.TabIndex = 4;
			this.tbUnleashItLocation.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbUnleashItLocation, true);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 23);
			this.label3.TabIndex = 3;
			this.label3.Text = "Location:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label3, true);
			// 
			// rbSaveToLocation
			// 
			this.rbSaveToLocation.Location = new System.Drawing.Point(16, 48);
			this.rbSaveToLocation.Name = "rbSaveToLocation";
			this.rbSaveToLocation.Size = new System.Drawing.Size(368, 24);
			this.rbSaveToLocation.TabIndex = 1;
			this.rbSaveToLocation.Text = "Save the profiles for a later import";
			this.visualStyleProvider1.SetVisualStyleSupport(this.rbSaveToLocation, true);
			// 
			// rbImportImmediately
			// 
			this.rbImportImmediately.Checked = true;
			this.rbImportImmediately.Location = new System.Drawing.Point(16, 24);
			this.rbImportImmediately.Name = "rbImportImmediately";
			this.rbImportImmediately.Size = new System.Drawing.Size(368, 24);
			this.rbImportImmediately.TabIndex = 0;
			this.rbImportImmediately.TabStop = true;
			this.rbImportImmediately.Text = "Import the profiles immediately";
			this.visualStyleProvider1.SetVisualStyleSupport(this.rbImportImmediately, true);
			this.rbImportImmediately.CheckedChanged += new System.EventHandler(this.rbImportImmediately_CheckedChanged);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(328, 240);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "&Close";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnClose, true);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnExport
			// 
			this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
			this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnExport.Location = new System.Drawing.Point(248, 240);
			this.btnExport.Name = "btnExport";
			this.btnExport.TabIndex = 4;
			this.btnExport.Text = "Export";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnExport, true);
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// ofd
			// 
			this.ofd.Filter = "WebDeploy Configuration (*.wdconfig)|*.wdconfig|XML Files (*.xml)|*.xml";
			this.ofd.Title = "WebDeploy Profile Selection";
			// 
			// sfd
			// 
			this.sfd.Filter = "Unleash It Profiles (*.uiprofiles)|*.uiprofiles";
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(416, 275);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.grpUnleashIt);
			this.Controls.Add(this.grpWebDeploy);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WebDeploy to Unleash It";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.grpWebDeploy.ResumeLayout(false);
			this.grpUnleashIt.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnWebDeployLocation_Click(object sender, System.EventArgs e)
		{
			// Seeds the dialog with the current text so it opens on the path already entered; the
			// text is replaced only when the user confirms with OK.
			ofd.FileName = this.tbWebDeployLocation.Text;
			if (ofd.ShowDialog(this) == DialogResult.OK)
				this.tbWebDeployLocation.Text = ofd.FileName;
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Try and find out if the Web Deploy Configuration Exists, and if so, load it up
			pelbeDex.Apps.WebDeploy.Common.Config c = new pelbeDex.Apps.WebDeploy.Common.Config();
			// When no WebDeploy configuration is found, the source box stays empty and the user
			// must browse for the file.
			if (c.ConfigExists)
				this.tbWebDeployLocation.Text = c.ProfileLocation;

		}

		private void rbImportImmediately_CheckedChanged(object sender, System.EventArgs e)
		{
			// The designer starts these controls disabled to match the default checked import
			// option; this handler keeps them in step whenever the choice changes.
			this.tbUnleashItLocation.Enabled = !rbImportImmediately.Checked;
			this.btnUnleashItLocation.Enabled = !rbImportImmediately.Checked;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnUnleashItLocation_Click(object sender, System.EventArgs e)
		{
			if (sfd.ShowDialog(this) == DialogResult.OK)
				this.tbUnleashItLocation.Text = sfd.FileName;
		}

		private void btnExport_Click(object sender, System.EventArgs e)
		{
			// Checks run in order (empty path, then missing file, then empty save path), and each
			// failure focuses the offending box and stops the export before anything is loaded.
			if (this.tbWebDeployLocation.Text.Length <= 0)
			{
				MessageBox.Show(this, "Please select your WebDeploy Profile Configuration File.", 
					"Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.tbWebDeployLocation.Focus();
				return;
			}
			if (!File.Exists(this.tbWebDeployLocation.Text))
			{
				MessageBox.Show(this, "Please select a valid WebDeploy Profile Configuration File.", 
					"Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.tbWebDeployLocation.Focus();
				return;
			}
			// The destination path matters only in save mode; in import mode an empty box is
			// accepted.
			if (this.rbSaveToLocation.Checked && this.tbUnleashItLocation.Text.Length <= 0)
			{
				MessageBox.Show(this, "Please select a valid Unleash It Profile File Location.", 
					"Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.tbUnleashItLocation.Focus();
				return;
			}
			// Time to start exporting.
			pelbeDex.Apps.WebDeploy.Common.Config c = new pelbeDex.Apps.WebDeploy.Common.Config();
			c.Load(this.tbWebDeployLocation.Text, c.ConfigLocation);
			UnleashIt.Common.Config ui = new UnleashIt.Common.Config();
			// Empties whatever profiles the new Unleash It config starts with, so the output holds
			// only the converted profiles.
			ui.Profiles.Clear();

			int intIndex;
			foreach (pelbeDex.Apps.WebDeploy.Common.Profile p in c.Profiles)
			{
				// Add returns the new entry's index, which is used on the next line to reach the
				// added profile and fill in its lists.
				intIndex = ui.Profiles.Add(new UnleashIt.Common.Profile(p.ProfileName, p.IsDefaultProfile, p.CopyEmpty, p.BackupFiles, 
					p.BackupFilesToTemporary, p.BackupFilesCreateDirectories, p.BackupFilesDirectory, p.AutoFillDir, 
					p.OverwriteTarget, p.ShowFilesToCopy, p.ShowFoldersToInclude, p.EnableLogging, p.LogFile, 
					p.PreDeployCommand, "", p.PostDeployCommand, ""));
				UnleashIt.Common.Profile nP = ui.Profiles[intIndex];

				// Add in the FTP Servers
				foreach (pelbeDex.Apps.WebDeploy.Common.FtpProfile fp in p.FtpProfiles)
				{
					nP.FtpProfiles.Add(new UnleashIt.Common.FtpProfile("", fp.ServerAddress, fp.UserName, fp.Password, fp.RemoteFolder, fp.Port, true));
				}

				// Add in the FileMasks
				foreach (pelbeDex.Apps.WebDeploy.Common.Extension ext in p.Extensions)
				{
					// Each listed extension becomes a mask that is enabled only if it also appears
					// among the selected extensions, compared case-insensitively; for example
					// ".ASPX" listed with ".aspx" selected gives mask ".ASPX" enabled, while
					// selected extensions missing from the list produce no mask.
					bool add = false;
					foreach (pelbeDex.Apps.WebDeploy.Common.Extension se in p.SelectedExtensions)
					{
						if (ext.FileExtension.ToLower() == se.FileExtension.ToLower())
						{
							add = true;
							break;
						}
					}
					nP.FileMasks.Add(new UnleashIt.Common.Mask(ext.FileExtension, add));
				}
				// Every converted profile gets these two enabled folder exclusion masks, whatever
				// its source settings were.
				nP.FoldersToExcludeMasks.Add(new UnleashIt.Common.Mask("_vti_*", true));
				nP.FoldersToExcludeMasks.Add(new UnleashIt.Common.Mask("_private", true));
			}
			if (rbImportImmediately.Checked)
			{
				// In import mode nothing is saved unless the user answers Yes; answering No ends
				// the export with no save and no message.
				if (MessageBox.Show(this, "By immediately loading the profile configuration, your current configuration will be lost. Proceed with load?", 
						"Confirm Configuration Load", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					ui.Save();
					MessageBox.Show(this, "Successfully imported WebDeploy configuration.", 
						"Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			else
			{
				// In save mode the profiles are written to the chosen file without a confirmation
				// prompt.
				ui.Save(this.tbUnleashItLocation.Text, ui.ConfigLocation);
				MessageBox.Show(this, "Successfully saved WebDeploy configuration. You can later load this file through Unleash It's interface.",
					"Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
	}
}

/*
 * A modal dialog that collects two file paths, the NAnt executable and a NAnt build script. The
 * constructor fills both text boxes. The two browse buttons share one file dialog, and each starts
 * it at the path already typed. OK closes the dialog only after both paths point to existing
 * files, while Cancel closes it through the designer-set DialogResult. Callers read NANtExe and
 * BuildFile once ShowDialog returns OK.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UnleashIt.Plugins.BuildScripts.Configuration
{
	/// <summary>
	/// Configuration dialog for the NAnt plugin
	/// </summary>
	public class frmNAntConfiguration : System.Windows.Forms.Form
	{
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox grpConfig;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbNAntExe;
		private System.Windows.Forms.TextBox tbBuildFile;
		private System.Windows.Forms.Button btnSelectNAntExe;
		private System.Windows.Forms.Button btnSelectBuildFile;
		/// <summary>
		/// Both browse handlers reuse this one dialog, so each must set its own Filter, FileName
		/// and Title before showing it.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The text boxes are filled only after InitializeComponent, because the controls do not
		/// exist before it runs.
		/// </summary>
		public frmNAntConfiguration(string nantExePath, string buildFile)
		{
			InitializeComponent();

			tbNAntExe.Text = nantExePath;
			tbBuildFile.Text = buildFile;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmNAntConfiguration));
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.label1 = new System.Windows.Forms.Label();
			this.grpConfig = new System.Windows.Forms.GroupBox();
			this.btnSelectBuildFile = new System.Windows.Forms.Button();
			this.btnSelectNAntExe = new System.Windows.Forms.Button();
			this.tbBuildFile = new System.Windows.Forms.TextBox();
			this.tbNAntExe = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.grpConfig.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(424, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Please select the location of the NAnt executable and the path of your build file.";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
			// 
			// grpConfig
			// 
			this.grpConfig.Controls.Add(this.btnSelectBuildFile);
			this.grpConfig.Controls.Add(this.btnSelectNAntExe);
			this.grpConfig.Controls.Add(this.tbBuildFile);
			this.grpConfig.Controls.Add(this.tbNAntExe);
			this.grpConfig.Controls.Add(this.label3);
			this.grpConfig.Controls.Add(this.label2);
			this.grpConfig.Location = new System.Drawing.Point(8, 24);
			this.grpConfig.Name = "grpConfig";
			this.grpConfig.Size = new System.Drawing.Size(424, 96);
			this.grpConfig.TabIndex = 1;
			this.grpConfig.TabStop = false;
			this.grpConfig.Text = "Locations";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpConfig, true);
			// 
			// btnSelectBuildFile
			// 
			this.btnSelectBuildFile.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectBuildFile.Image")));
			this.btnSelectBuildFile.Location = new System.Drawing.Point(392, 56);
			this.btnSelectBuildFile.Name = "btnSelectBuildFile";
			this.btnSelectBuildFile.Size = new System.Drawing.Size(24, 22);
			this.btnSelectBuildFile.TabIndex = 15;
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnSelectBuildFile, true);
			this.btnSelectBuildFile.Click += new System.EventHandler(this.btnSelectBuildFile_Click);
			// 
			// btnSelectNAntExe
			// 
			this.btnSelectNAntExe.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectNAntExe.Image")));
			this.btnSelectNAntExe.Location = new System.Drawing.Point(392, 24);
			this.btnSelectNAntExe.Name = "btnSelectNAntExe";
			this.btnSelectNAntExe.Size = new System.Drawing.Size(24, 22);
			this.btnSelectNAntExe.TabIndex = 14;
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnSelectNAntExe, true);
			this.btnSelectNAntExe.Click += new System.EventHandler(this.btnSelectNAntExe_Click);
			// 
			// tbBuildFile
			// 
			this.tbBuildFile.Location = new System.Drawing.Point(72, 56);
			this.tbBuildFile.Name = "tbBuildFile";
			this.tbBuildFile.Size = new System.Drawing.Size(320, 19);
			this.tbBuildFile.TabIndex = 3;
			this.tbBuildFile.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbBuildFile, true);
			// 
			// tbNAntExe
			// 
			this.tbNAntExe.Location = new System.Drawing.Point(72, 24);
			this.tbNAntExe.Name = "tbNAntExe";
			this.tbNAntExe.Size = new System.Drawing.Size(320, 19);
			this.tbNAntExe.TabIndex = 2;
			this.tbNAntExe.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbNAntExe, true);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 56);
			this.label3.Name = "label3";
			this.label3.TabIndex = 1;
			this.label3.Text = "Build File:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label3, true);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 24);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "NAnt Exe:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.visualStyleProvider1.SetVisualStyleSupport(this.label2, true);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(352, 128);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(272, 128);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmNAntConfiguration
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 160);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpConfig);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNAntConfiguration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "NAnt Plugin Configuration";
			this.grpConfig.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns the raw text box contents, which btnOK_Click has checked only when the dialog
		/// closed with OK.
		/// </summary>
		public string NANtExe
		{
			get
			{
				return tbNAntExe.Text;
			}
		}

		public string BuildFile
		{
			get
			{
				return tbBuildFile.Text;
			}
		}

		private void btnSelectNAntExe_Click(object sender, System.EventArgs e)
		{
			ofd.Filter = "NAnt Executable (*.exe)|*.exe";
			// Starting from the current text lets the dialog open on the file already chosen.
			ofd.FileName = tbNAntExe.Text;
			ofd.Title = "Select the NAnt Executable";
			if ( ofd.ShowDialog(this) == DialogResult.OK )
			{
				tbNAntExe.Text = ofd.FileName;
			}
		}

		private void btnSelectBuildFile_Click(object sender, System.EventArgs e)
		{
			ofd.Filter = "NAnt Build Scripts (*.build)|*.build";
			ofd.FileName = tbBuildFile.Text;
			ofd.Title = "Select the NAnt Build Script";
			if ( ofd.ShowDialog(this) == DialogResult.OK )
			{
				tbBuildFile.Text = ofd.FileName;
			}
		}

		/// <summary>
		/// AcceptButton is btnOK, so pressing Enter also runs this check.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// validate the selected files
			if ( tbNAntExe.Text.Length == 0 || !File.Exists(tbNAntExe.Text) )
			{
				MessageBox.Show("Please select a valid executable for NAnt.");
				tbNAntExe.Focus();
				// Returning without setting DialogResult keeps the dialog open so the user can
				// correct the focused field.
				return;
			}

			if ( tbBuildFile.Text.Length == 0 || !File.Exists(tbBuildFile.Text) )
			{
				MessageBox.Show("Please select a valid build script.");
				tbBuildFile.Focus();
				return;
			}

			// Setting DialogResult is what makes ShowDialog report OK to the caller.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}

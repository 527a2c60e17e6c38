/*
 * Loads the active profile's log file into a read-only, scrollable text box, or shows a notice
 * when there is no such file. Close only dismisses the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using UnleashIt.Common;

namespace UnleashIt
{
	/// <summary>
	/// Shows the log file of the active profile.
	/// </summary>
	public class frmLogFile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox	tbLog;
		private System.Windows.Forms.Button	btnClose;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		public frmLogFile(Config config)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Requires an active profile, because a null ActiveProfile throws here before any
			// check runs.
			string logFile = config.ActiveProfile.LogFile;
			// A null path takes the else branch. Otherwise the whole file is read into memory in
			// one ReadToEnd call.
			if (logFile != null && File.Exists(logFile))
			{
				// the log may still be open for writing by the trace listener
				using (StreamReader reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
					tbLog.Text = reader.ReadToEnd();
			}
			else
			{
				// Also reached when the path is set but no file exists there. A null path is
				// concatenated as nothing, so the quotes show empty.
				tbLog.Text = "The log file \"" + logFile + "\" does not exist yet. It is written when a deployment runs with logging on.";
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
			this.tbLog = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// tbLog
			// 
			this.tbLog.Location = new System.Drawing.Point(8, 8);
			this.tbLog.Name = "tbLog";
			this.tbLog.Size = new System.Drawing.Size(608, 320);
			this.tbLog.TabIndex = 0;
			this.tbLog.Multiline = true;
			this.tbLog.ReadOnly = true;
			this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbLog.WordWrap = false;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(540, 336);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 1;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Text = "&Close";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnClose, true);
			// 
			// frmLogFile
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(624, 366);
			this.Text = "Unleash It - Log File";
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.tbLog);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLogFile";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion


	}
}

/*
 * Collects a one-line summary and a free-text description, then hands them to the system's mailto
 * handler through Process.Start, so the user's mail program opens a prefilled message. This code
 * sends nothing itself. If no handler starts, the recipient is shown so the report can be sent by
 * hand.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace UnleashIt
{
	/// <summary>
	/// Lets the user write a bug report and send it with the user's mail program.
	/// </summary>
	public class frmBug : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label	lblSummary;
		private System.Windows.Forms.TextBox	tbSummary;
		private System.Windows.Forms.Label	lblDescription;
		private System.Windows.Forms.TextBox	tbDescription;
		private System.Windows.Forms.Button	btnSend;
		private System.Windows.Forms.Button	btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container	components = null;
		/// <summary>
		/// This is the one recipient used by both the mailto link and the fallback message.
		/// </summary>
		private const string BUG_ADDRESS = "unleashit@vendor.example";

		public frmBug()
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
			this.lblSummary = new System.Windows.Forms.Label();
			this.tbSummary = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.btnSend = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// lblSummary
			// 
			this.lblSummary.Location = new System.Drawing.Point(8, 8);
			this.lblSummary.Name = "lblSummary";
			this.lblSummary.Size = new System.Drawing.Size(96, 20);
			this.lblSummary.TabIndex = 0;
			this.lblSummary.Text = "&Summary:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblSummary, true);
			// 
			// tbSummary
			// 
			this.tbSummary.Location = new System.Drawing.Point(104, 8);
			this.tbSummary.Name = "tbSummary";
			this.tbSummary.Size = new System.Drawing.Size(360, 20);
			this.tbSummary.TabIndex = 1;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 36);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(456, 20);
			this.lblDescription.TabIndex = 2;
			this.lblDescription.Text = "&Describe the bug, and the steps that show it:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblDescription, true);
			// 
			// tbDescription
			// 
			this.tbDescription.Location = new System.Drawing.Point(8, 56);
			this.tbDescription.Name = "tbDescription";
			this.tbDescription.Size = new System.Drawing.Size(456, 200);
			this.tbDescription.TabIndex = 3;
			this.tbDescription.Multiline = true;
			this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// 
			// btnSend
			// 
			this.btnSend.Location = new System.Drawing.Point(304, 264);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(75, 23);
			this.btnSend.TabIndex = 4;
			this.btnSend.Text = "&Send";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnSend, true);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(388, 264);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// frmBug
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(472, 296);
			this.Text = "Unleash It - Submit Bug";
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSend);
			this.Controls.Add(this.tbDescription);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.tbSummary);
			this.Controls.Add(this.lblSummary);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBug";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void btnSend_Click(object sender, System.EventArgs e)
		{
			// Only the description is required; an empty summary still gives a subject made of
			// just the fixed prefix.
			if (tbDescription.Text.Trim().Length == 0)
			{
				MessageBox.Show(this, "Please describe the bug before sending it.", "Submit Bug", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			try
			{
				// Both parts go through Uri.EscapeDataString, so spaces, line breaks, '&' and '?'
				// in the user's text cannot break the query; for example 'a & b' becomes
				// 'a%20%26%20b'.
				Process.Start("mailto:" + BUG_ADDRESS + "?subject=" + Uri.EscapeDataString("Unleash It bug: " + tbSummary.Text) + "&body=" + Uri.EscapeDataString(tbDescription.Text));
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			catch
			{
				// Any exception from Process.Start ends up here, and the dialog stays open so the
				// typed text is kept.
				MessageBox.Show(this, "No mail program could be started. Please send the report to " + BUG_ADDRESS + ".", "Unable to Start Mail Program", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		#endregion
	}
}

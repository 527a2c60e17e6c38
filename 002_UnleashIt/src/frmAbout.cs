/*
 * Shows a fixed-size about dialog with a logo, a version line filled in at load time from the
 * shared configuration, and three link labels whose own text is the address opened on click.
 * InitializeComponent creates and lays out the controls and wires the Load and LinkClicked
 * handlers, so it must run in the constructor before the form is shown. The Close button carries
 * DialogResult.Cancel and is also the CancelButton, so both it and Escape close the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using UnleashIt.Common;

namespace UnleashIt
{
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox			pictureBox1;
		private System.Windows.Forms.Label				lblVersion;
		private System.Windows.Forms.GroupBox			grpGeneral;
		private System.Windows.Forms.Label				label1;
		private System.Windows.Forms.LinkLabel			lkbUnleashIt;
		private System.Windows.Forms.GroupBox			grpShoutout;
		private System.Windows.Forms.Label				label2;
		private System.Windows.Forms.LinkLabel			lkbIcons;
		private System.Windows.Forms.Label				label3;
		private System.Windows.Forms.LinkLabel			lkbToolbar;
		private System.Windows.Forms.Label				label4;
		private System.Windows.Forms.Button				btnClose;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		/// <summary>
		/// Nothing here assigns this container, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container			components = null;

		public frmAbout()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmAbout));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblVersion = new System.Windows.Forms.Label();
			this.grpGeneral = new System.Windows.Forms.GroupBox();
			this.lkbUnleashIt = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.grpShoutout = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lkbToolbar = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.lkbIcons = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.grpGeneral.SuspendLayout();
			this.grpShoutout.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(112, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(192, 40);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.visualStyleProvider1.SetVisualStyleSupport(this.pictureBox1, true);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(8, 24);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(280, 24);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.Text = "Unleash It, Version";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblVersion, true);
			// 
			// grpGeneral
			// 
			this.grpGeneral.Controls.Add(this.lkbUnleashIt);
			this.grpGeneral.Controls.Add(this.label1);
			this.grpGeneral.Controls.Add(this.lblVersion);
			this.grpGeneral.Location = new System.Drawing.Point(8, 56);
			this.grpGeneral.Name = "grpGeneral";
			this.grpGeneral.Size = new System.Drawing.Size(296, 88);
			this.grpGeneral.TabIndex = 2;
			this.grpGeneral.TabStop = false;
			this.grpGeneral.Text = "General Information";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpGeneral, true);
			// 
			// lkbUnleashIt
			// 
			this.lkbUnleashIt.Location = new System.Drawing.Point(8, 56);
			this.lkbUnleashIt.Name = "lkbUnleashIt";
			this.lkbUnleashIt.Size = new System.Drawing.Size(280, 23);
			this.lkbUnleashIt.TabIndex = 3;
			this.lkbUnleashIt.TabStop = true;
			this.lkbUnleashIt.Text = "http://www.vendor.example/UnleashIt";
			this.lkbUnleashIt.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbUnleashIt_LinkClicked);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Copyright 2004, Sam Sample";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
			// 
			// grpShoutout
			// 
			this.grpShoutout.Controls.Add(this.label4);
			this.grpShoutout.Controls.Add(this.lkbToolbar);
			this.grpShoutout.Controls.Add(this.label3);
			this.grpShoutout.Controls.Add(this.lkbIcons);
			this.grpShoutout.Controls.Add(this.label2);
			this.grpShoutout.Location = new System.Drawing.Point(8, 152);
			this.grpShoutout.Name = "grpShoutout";
			this.grpShoutout.Size = new System.Drawing.Size(296, 88);
			this.grpShoutout.TabIndex = 3;
			this.grpShoutout.TabStop = false;
			this.grpShoutout.Text = "Shoutouts";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpShoutout, true);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(280, 23);
			this.label4.TabIndex = 4;
			this.label4.Text = "Name by: Alex Example";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label4, true);
			// 
			// lkbToolbar
			// 
			this.lkbToolbar.Location = new System.Drawing.Point(64, 40);
			this.lkbToolbar.Name = "lkbToolbar";
			this.lkbToolbar.Size = new System.Drawing.Size(224, 23);
			this.lkbToolbar.TabIndex = 3;
			this.lkbToolbar.TabStop = true;
			this.lkbToolbar.Text = "http://www.toolbar.example/dotnet/";
			this.lkbToolbar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbToolbar_LinkClicked);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 40);
			this.label3.Name = "label3";
			this.label3.TabIndex = 2;
			this.label3.Text = "Toolbar by:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label3, true);
			// 
			// lkbIcons
			// 
			this.lkbIcons.Location = new System.Drawing.Point(56, 24);
			this.lkbIcons.Name = "lkbIcons";
			this.lkbIcons.Size = new System.Drawing.Size(232, 23);
			this.lkbIcons.TabIndex = 1;
			this.lkbIcons.TabStop = true;
			this.lkbIcons.Text = "http://www.icons.example";
			this.lkbIcons.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbIcons_LinkClicked);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Icons by:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label2, true);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(232, 248);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 4;
			this.btnClose.Text = "&Close";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnClose, true);
			// 
			// frmAbout
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(309, 277);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.grpShoutout);
			this.Controls.Add(this.grpGeneral);
			this.Controls.Add(this.pictureBox1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Unleash It - About";
			this.Load += new System.EventHandler(this.frmAbout_Load);
			this.grpGeneral.ResumeLayout(false);
			this.grpShoutout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Events

		private void lkbUnleashIt_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Product website
			try
			{
				// The label's displayed text doubles as the target, so editing that text changes
				// where the link goes. Process.Start hands the address to the shell's default
				// handler.
				System.Diagnostics.Process.Start(lkbUnleashIt.Text);
			}
			catch
			{
				// Any failure to launch is swallowed and the address is shown instead, so the user
				// can still open it by hand.
				MessageBox.Show("There was a problem launching your browser. Please visit " + lkbUnleashIt.Text + " for more information.", 
					"Unable to Launch Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void lkbIcons_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Icon designer's website
			try
			{
				// This follows the same pattern as the product link: the text is the target, and a
				// failure falls back to a message.
				System.Diagnostics.Process.Start(lkbIcons.Text);
			}
			catch
			{
				MessageBox.Show("There was a problem launching your browser. Please visit " + lkbIcons.Text + " for more information.", 
					"Unable to Launch Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void lkbToolbar_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Toolbar author's website
			try
			{
				// This uses the same text-as-target and message fallback as the other two links.
				System.Diagnostics.Process.Start(lkbToolbar.Text);
			}
			catch
			{
				MessageBox.Show("There was a problem launching your browser. Please visit " + lkbToolbar.Text + " for more information.", 
					"Unable to Launch Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// This runs after InitializeComponent has set the placeholder text, and replaces it with
		/// the same prefix plus the configured version.
		/// </summary>
		private void frmAbout_Load(object sender, System.EventArgs e)
		{
			// Fill in the version label
			lblVersion.Text = string.Format("Unleash It, Version {0}", Config.ApplicationVersion.ToString());
		}

		#endregion
	}
}

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UnleashIt
{
	/// <summary>
	/// The list window that the copied files, the exceptions and the two deploy reviews share: a
	/// message over a list of rows, with OK and, for a review, Cancel.
	/// </summary>
	public class frmFileList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label				lblMessage;
		private System.Windows.Forms.ListView			lvFiles;
		private System.Windows.Forms.Button				btnOK;
		private System.Windows.Forms.Button				btnCancel;
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.ComponentModel.Container			components = null;

		protected frmFileList(string title, string message, bool canCancel, params string[] columns)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Text = title;
			lblMessage.Text = message;
			btnCancel.Visible = canCancel;
			if (!canCancel)
				this.CancelButton = btnOK;
			foreach (string column in columns)
				lvFiles.Columns.Add(column, 600 / columns.Length, HorizontalAlignment.Left);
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
			this.lblMessage = new System.Windows.Forms.Label();
			this.lvFiles = new System.Windows.Forms.ListView();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(8, 8);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(608, 23);
			this.lblMessage.TabIndex = 0;
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblMessage, true);
			// 
			// lvFiles
			// 
			this.lvFiles.FullRowSelect = true;
			this.lvFiles.Location = new System.Drawing.Point(8, 32);
			this.lvFiles.Name = "lvFiles";
			this.lvFiles.Size = new System.Drawing.Size(608, 296);
			this.lvFiles.TabIndex = 1;
			this.lvFiles.View = System.Windows.Forms.View.Details;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(456, 336);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(540, 336);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// frmFileList
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(624, 366);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lvFiles);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmFileList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Adds a row with a value for each column.
		/// </summary>
		protected void AddRow(params string[] values)
		{
			lvFiles.Items.Add(new ListViewItem(values));
		}
	}
}

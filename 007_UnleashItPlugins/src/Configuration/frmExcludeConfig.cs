/*
 * Dialog that edits the list of file names excluded for one named profile, stored as FileName
 * elements under a Profile element inside an ExcludeFiles root in an XML file. The constructor
 * stores the path and profile name, then LoadConfig reads the file if it exists and fills the
 * sorted list box. The add and delete buttons change only the list box, and nothing is written
 * until OK. OK rebuilds this profile's element from the list and saves the whole document. The
 * parsed document is kept in a field, so other profiles already in the file are left as they were.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using UnleashIt.Common;
using Skybound.VisualStyles;
using System.Xml;

namespace UnleashIt.Plugins.Configuration
{
	public class frmExcludeConfig : System.Windows.Forms.Form
	{
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox grpConfigure;
		private System.Windows.Forms.ListBox lbFileNames;
		private System.Windows.Forms.TextBox tbFileName;
		private System.Windows.Forms.Button btnAddFile;
		private System.Windows.Forms.Button btnDeleteFile;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		private string m_pathToConfig;
		private string m_profileName;
		/// <summary>
		/// Parsed config shared by LoadConfig and btnOK_Click; it stays null until LoadConfig finds
		/// the file or OK creates a new document.
		/// </summary>
		private XmlDocument m_xDoc;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmExcludeConfig(string pathToConfig, string profileName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_profileName = profileName;
			m_pathToConfig = pathToConfig;
			
			// Runs after both fields are set, because LoadConfig and FindProfile read them.
			LoadConfig();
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
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.label1 = new System.Windows.Forms.Label();
			this.grpConfigure = new System.Windows.Forms.GroupBox();
			this.lbFileNames = new System.Windows.Forms.ListBox();
			this.tbFileName = new System.Windows.Forms.TextBox();
			this.btnAddFile = new System.Windows.Forms.Button();
			this.btnDeleteFile = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.grpConfigure.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(368, 32);
			this.label1.TabIndex = 0;
			this.label1.Text = "This configuration allows you to specify particular file names that you wish not" +
				" to be deployed.";
			this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
			// 
			// grpConfigure
			// 
			this.grpConfigure.Controls.Add(this.btnDeleteFile);
			this.grpConfigure.Controls.Add(this.btnAddFile);
			this.grpConfigure.Controls.Add(this.tbFileName);
			this.grpConfigure.Controls.Add(this.lbFileNames);
			this.grpConfigure.Location = new System.Drawing.Point(8, 40);
			this.grpConfigure.Name = "grpConfigure";
			this.grpConfigure.Size = new System.Drawing.Size(368, 160);
			this.grpConfigure.TabIndex = 1;
			this.grpConfigure.TabStop = false;
			this.grpConfigure.Text = "Configure:";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpConfigure, true);
			// 
			// lbFileNames
			// 
			this.lbFileNames.Location = new System.Drawing.Point(8, 16);
			this.lbFileNames.Name = "lbFileNames";
			this.lbFileNames.Size = new System.Drawing.Size(184, 134);
			this.lbFileNames.Sorted = true;
			this.lbFileNames.TabIndex = 0;
			this.lbFileNames.SelectedIndexChanged += new System.EventHandler(this.lbFileNames_SelectedIndexChanged);
			// 
			// tbFileName
			// 
			this.tbFileName.Location = new System.Drawing.Point(200, 16);
			this.tbFileName.Name = "tbFileName";
			this.tbFileName.Size = new System.Drawing.Size(160, 19);
			this.tbFileName.TabIndex = 1;
			this.tbFileName.Text = "";
			this.visualStyleProvider1.SetVisualStyleSupport(this.tbFileName, true);
			// 
			// btnAddFile
			// 
			this.btnAddFile.Location = new System.Drawing.Point(200, 40);
			this.btnAddFile.Name = "btnAddFile";
			this.btnAddFile.Size = new System.Drawing.Size(160, 23);
			this.btnAddFile.TabIndex = 2;
			this.btnAddFile.Text = "<< Add File Name";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnAddFile, true);
			this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
			// 
			// btnDeleteFile
			// 
			this.btnDeleteFile.Enabled = false;
			this.btnDeleteFile.Location = new System.Drawing.Point(200, 128);
			this.btnDeleteFile.Name = "btnDeleteFile";
			this.btnDeleteFile.Size = new System.Drawing.Size(160, 23);
			this.btnDeleteFile.TabIndex = 3;
			this.btnDeleteFile.Text = "Delete Selected File Name";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnDeleteFile, true);
			this.btnDeleteFile.Click += new System.EventHandler(this.btnDeleteFile_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(296, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(216, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			this.visualStyleProvider1.SetVisualStyleSupport(this.btnOK, true);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmExcludeConfig
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(386, 240);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpConfigure);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmExcludeConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configure File Exclusion";
			this.grpConfigure.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns the first Profile under the ExcludeFiles root whose name attribute equals the
		/// profile name exactly, with case counting; Profile elements without a name are skipped,
		/// and null means no match.
		/// </summary>
		private XmlNode FindProfile()
		{
			foreach (XmlNode node in m_xDoc.SelectNodes("/ExcludeFiles/Profile"))
			{
				XmlAttribute nameAttribute = node.Attributes["name"];
				if (nameAttribute != null && nameAttribute.Value == m_profileName)
				{
					return node;
				}
			}

			return null;
		}

		private void LoadConfig()
		{
			this.lbFileNames.Items.Clear();

			if (File.Exists(m_pathToConfig))
			{
				m_xDoc = new XmlDocument();
				// Clearing the resolver stops the load from fetching external DTDs or entities.
				m_xDoc.XmlResolver = null;
				m_xDoc.Load(m_pathToConfig);

				XmlNode profile;

				profile = FindProfile();

				if (profile != null)
				{
					// Load the list with the exclude FileNames.
					foreach (XmlNode fileName in profile.SelectNodes(".//FileName"))
					{
						this.lbFileNames.Items.Add(fileName.InnerText);	
					}
				}
			}
		}

		private void btnAddFile_Click(object sender, System.EventArgs e)
		{
			// See if we already have the file.
			if (!this.lbFileNames.Items.Contains(this.tbFileName.Text.ToLower()))
			{
				// Text is lowercased for both the duplicate check and the add, so typing
				// Web.Config when web.config is listed adds nothing.
				this.lbFileNames.Items.Add(this.tbFileName.Text.ToLower());
			}
			
			this.tbFileName.Text = "";
		}

		private void lbFileNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.lbFileNames.SelectedItem != null)
			{
				// Delete stays enabled only while an item is selected.
				this.btnDeleteFile.Enabled = true;
				return;
			}

			this.btnDeleteFile.Enabled = false;
		}

		private void btnDeleteFile_Click(object sender, System.EventArgs e)
		{
			if (this.lbFileNames.SelectedItem != null)
			{
				this.lbFileNames.Items.Remove(this.lbFileNames.SelectedItem);
			}		
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (!File.Exists(m_pathToConfig))
			{
				m_xDoc = new XmlDocument();
				XmlDeclaration xDec = m_xDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
				m_xDoc.AppendChild(xDec);

				XmlNode root = m_xDoc.CreateElement("ExcludeFiles");
				m_xDoc.AppendChild(root);
			}

			XmlNode profile = FindProfile();

			if (profile == null)
			{
				profile = m_xDoc.CreateElement("Profile");
				m_xDoc.DocumentElement.AppendChild(profile);
			}

			// RemoveAll clears attributes as well as children, which is why the name attribute is
			// appended again below; a newly created Profile gets its name here too.
			profile.RemoveAll();

			// Add the name attribute
			XmlAttribute profNameAttribute = m_xDoc.CreateAttribute("name");
			profNameAttribute.Value = m_profileName;
			profile.Attributes.Append(profNameAttribute);

			XmlNode fileName;
			foreach(string fName in this.lbFileNames.Items)
			{
			    fileName = m_xDoc.CreateElement("FileName");
			    // Names are lowercased on save, so entries read in mixed case from the file are
			    // written back in lower case.
			    fileName.InnerText = fName.ToLower();
			    profile.AppendChild(fileName);
			}

			// Saves the whole document, so other profiles read in by LoadConfig are written back
			// unchanged.
			m_xDoc.Save(m_pathToConfig);

			// Makes ShowDialog return OK; Cancel closes through its button's DialogResult without
			// saving.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}

/*
 * Runs a NAnt build as a deployment step for an UnleashIt profile. Settings live in one XML file
 * under the user's application data folder. Its root NAnt element carries a nantExePath attribute
 * that all profiles share, and it holds one Profile child per profile name with a BuildFile
 * element. LoadProfile reads that file into m_nantExe and m_buildFile. StartDeployment and
 * ShowConfiguration both call it first, and ShowConfiguration writes the dialog's choices back to
 * the file. The other deployment hooks do no work.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using UnleashIt.Plugins.BuildScripts.Configuration;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using UnleashIt.Extensibility;

namespace UnleashIt.Plugins.BuildScripts
{
	/// <summary>
	/// NAnt Deployment Class
	/// </summary>
	public class NAntBuild : UnleashIt.Extensibility.IDeployment
	{
		const string CONFIG_DIR = "UnleashIt";
		const string CONFIG_FILE_NAME = "NAntBuild-Plugin.xml";

		#region IDeployment Members

		private string m_nantExe;
		private string m_buildFile;

		/// <summary>
		/// Resolves to &lt;ApplicationData&gt;\UnleashIt\NAntBuild-Plugin.xml, one file for every
		/// profile.
		/// </summary>
		private string m_pathToConfig = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),CONFIG_DIR + @"\" + CONFIG_FILE_NAME);

		public bool StartDeployment(UnleashIt.Common.Profile profile)
		{
			// load configuration
			LoadProfile ( profile );

			// Either value is empty when the config file, this profile's node or its BuildFile
			// element is missing, or when nantExePath is blank.
			if ( string.IsNullOrEmpty(m_nantExe) || string.IsNullOrEmpty(m_buildFile) )
				throw new Exception("The NAnt Plugin is not properly configured for this profile.");

			// run the build
			Process p = new Process();
		
			p.StartInfo.CreateNoWindow = true;
			p.StartInfo.RedirectStandardOutput = false;
			// With UseShellExecute false, FileName is started directly as an executable, and
			// CreateNoWindow takes effect.
			p.StartInfo.UseShellExecute=false;
			// The build file path is wrapped in double quotes so a path with spaces stays one
			// argument.
			p.StartInfo.Arguments = @"/k:net-1.1 /f:""" + this.m_buildFile +  @"""" ;
			p.StartInfo.FileName = m_nantExe;

			p.Start();				
			// The calling thread blocks until NAnt exits, so the deployment does not continue
			// while the build is running.
			p.WaitForExit();
			p.Close();
		
			return false;
		
		}

		public bool PreDeploy(UnleashIt.Common.Profile profile, UnleashIt.Common.Collections.FileCopyInfoCollection filesToBeDeployed)
		{
			// not used
			return false;
		}

		public bool FileDeploying(UnleashIt.Common.Profile profile, UnleashIt.Common.FileCopyInfo fileInformation)
		{
			return false;
		}

		#endregion

		#region IPlugin Members

		public void ShowConfiguration(System.Windows.Forms.IWin32Window parent, UnleashIt.Common.Profile profile)
		{
			// load current configuration
			LoadProfile ( profile );
			
			// The dialog opens with the values just loaded, so unchanged fields are saved back as
			// they were.
			frmNAntConfiguration configUI = new frmNAntConfiguration(m_nantExe, m_buildFile);
			if ( configUI.ShowDialog(parent) == DialogResult.OK )
			{						
				// save configuration
				XmlDocument doc = new XmlDocument();
				// A new file gets the skeleton <NAnt nantExePath=""/> so the shared attribute
				// lookup below always finds it.
				if ( !File.Exists(m_pathToConfig) )
				{
					// create xml now
					XmlDeclaration dec = doc.CreateXmlDeclaration ( "1.0", "utf-8", "yes" );
					doc.AppendChild ( dec );
					XmlNode config = doc.CreateElement("NAnt");					
					doc.AppendChild ( config );
					XmlAttribute attExePath = doc.CreateAttribute ( "nantExePath" );
					attExePath.Value = "";
					config.Attributes.Append(attExePath);
				}
				else
				{
					doc.Load ( m_pathToConfig );						
				}

				// now save our setting into the profile node
				// for the profile all we need to know is the build file.  The plugin
				// is responsible for everything else.	
				XmlNode nExePath = doc.DocumentElement.Attributes.GetNamedItem("nantExePath");
				// The executable path is global, so saving any profile overwrites it for every
				// profile.
				nExePath.Value = configUI.NANtExe;

				XmlNode profileNode = doc.SelectSingleNode("/NAnt/Profile [@name=" + XPathLiteral(profile.ProfileName) + "]");
				if ( profileNode == null )
				{
					profileNode = doc.CreateElement("Profile");
					doc.DocumentElement.AppendChild(profileNode);					
				}
				// RemoveAll clears attributes as well as children, which is why the name attribute
				// is added again even on an existing node.
				profileNode.RemoveAll();
				
				XmlAttribute nameAtt = doc.CreateAttribute ( "name" );
				nameAtt.Value = profile.ProfileName;
				profileNode.Attributes.Append(nameAtt);

				XmlNode buildFile = doc.CreateElement("BuildFile");
				buildFile.InnerText = configUI.BuildFile;
				profileNode.AppendChild ( buildFile );

				doc.Save ( m_pathToConfig );
			}
			configUI.Dispose();
		}

		public string Description
		{
			get
			{
				return "Build NAnt scripts prior to deployment utilizing NAnt and your own NAnt build scripts.";
			}
		}

		public Guid ID
		{
			get
			{
				return new Guid("36ED6715-0A25-416e-8625-C8B7EADD40DF");
			}
		}

		public string Name
		{
			get
			{
				return "NAnt Build";
			}
		}

		public bool HasConfiguration
		{
			get
			{
				return true;
			}
		}

		#endregion

		/// <summary>
		/// The build file is this profile's alone, so none is kept from an earlier load; the NAnt
		/// path stays as it was when the file is missing.
		/// </summary>
		private void LoadProfile ( UnleashIt.Common.Profile profile )
		{
			// The NAnt path is not reset here, so a missing config file leaves the value from any
			// earlier load.
			m_buildFile = null;
			// get the configuration for this profile
			if ( File.Exists ( m_pathToConfig ) )
			{
				XmlDocument doc = new XmlDocument();
				doc.Load ( m_pathToConfig );

				// GetAttribute returns an empty string when the attribute is absent, and
				// StartDeployment then refuses to run.
				m_nantExe = doc.DocumentElement.GetAttribute("nantExePath");

				// now load the build file for this specific profile
				XmlNode profileNode = doc.SelectSingleNode ( "/NAnt/Profile [@name=" + XPathLiteral(profile.ProfileName) + "]" );
				if ( profileNode != null )
				{		
					// get build file
					XmlNode bFile = profileNode.SelectSingleNode ( "./BuildFile" );

					if ( bFile != null )
						m_buildFile = bFile.InnerText;
				}
			}						
		}

		/// <summary>
		/// XPath 1.0 has no escape character, so the quote style is chosen by content. Bob's
		/// becomes "Bob's". A value holding both quote kinds, a'b"c, becomes concat('a',"'",'b"c').
		/// </summary>
		private static string XPathLiteral ( string value )
		{
			if ( value == null )
				value = "";
			if ( value.IndexOf('\'') < 0 )
				return "'" + value + "'";
			if ( value.IndexOf('"') < 0 )
				return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		public void PostDeploy(UnleashIt.Common.Profile profile, FileCopyInfoCollection filesDeployed, FileFailInfoCollection filesFailedToDeploy)
		{
		}
	}
}

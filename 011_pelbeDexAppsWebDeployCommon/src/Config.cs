/*
 * Keeps WebDeploy's deployment profiles and four window and usage settings in memory, and stores
 * them as two XML files under the user's application data folder. The constructor builds both
 * paths and calls LoadConfig. LoadConfig reads the profiles file into a typed DataSet, turns its
 * rows, sorted by name, into Profile objects, reads the settings file and makes sure a Quick
 * Deploy profile exists. SaveConfig goes the other way: it empties the DataSet, refills it from
 * the profile list with FTP fields encrypted, and rewrites both files; Save, Load,
 * SetActiveProfile and Quick Deploy creation all call it. A single append-mode log stream follows
 * the active profile, and CheckForUpdate compares the assembly version with a remote XML file.
 */
using System;
using XenoCode.User;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace pelbeDex.Apps.WebDeploy.Common
{
	/// <summary>
	/// Contains general configuration about WebDeploy.
	/// </summary>
	public sealed class Config
	{
		#region Fields (15) 

		/// <summary>
		/// Used as the root element name of the settings XML, both when writing it and in the XPath
		/// queries that read it back.
		/// </summary>
		private const string CONFIG_DIR = "WebDeploy";
		private const string PROFILES_FILE_NAME = "WebDeployOptions.xml";
        private const string CONFIG_FILE_NAME = "WebDeployConfig.xml";

        /// <summary>
        /// Reused as a scratch copy: LoadConfig fills it from disk, and SaveConfig clears its four
        /// tables and rebuilds them from m_profiles before each write.
        /// </summary>
        private ConfigOptionsDataSet     m_configOptions;
        private string                   m_pathToConfig;
		private string					 m_pathToProfiles;
		
		private Boolean                  m_configExists;
		private Boolean                  m_minimize;
		private Boolean                  m_sendUsageInfo = true;
		private Boolean                  m_startMinimized;
		private Boolean                  m_minimizeOnClose;
		/// <summary>
		/// Index into m_profiles, or -1 when no profile is active; ActiveProfile turns any
		/// out-of-range value into null.
		/// </summary>
		private int                      m_activeProfile = -1;

		private ArrayList                m_profiles;
		/// <summary>
		/// Opened lazily by OpenLogFile and kept open across writes until CloseLogFile.
		/// </summary>
		private StreamWriter			 m_logStream;
		/// <summary>
		/// In the code shown here, used only to encrypt the FTP server, user name, password and
		/// remote folder as they are written.
		/// </summary>
		private XCryptEngine             m_crypto;


		#endregion Fields 

		#region Constructors (1) 

		public Config()
		{
			// Both files sit in the same WebDeploy folder that SaveConfig creates when it is
			// missing.
			m_pathToProfiles	    = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "\\WebDeploy\\WebDeployOptions.xml";
            m_pathToConfig          = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "\\WebDeploy\\WebDeployConfig.xml";
			m_profiles				= new ArrayList();

			m_crypto = new XCryptEngine(XCryptEngine.AlgorithmType.TripleDES);
			
			// Loading in the constructor means a new Config may already have written files,
			// because a missing Quick Deploy profile is created and saved. A settings value that
			// Boolean.Parse rejects makes the constructor throw.
			this.LoadConfig();
		}

		#endregion Constructors 

		#region Properties (10) 

		public static Version ApplicationVersion
		{
			// Reads the version of the assembly that contains this class, which CheckForUpdate
			// compares with the remote version.
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}
		public Boolean ConfigExists
		{
			get {return this.m_configExists;}
		}

		public ArrayList Profiles
		{
			// Returns the live list, so additions or removals reach disk only on the next save.
			get { return m_profiles; }
		}

		public Profile ActiveProfile
		{
			get 
			{ 
				// Guards against -1 (nothing active) and against an index left over after the list
				// has shrunk.
				if (m_activeProfile >= 0 && m_activeProfile < m_profiles.Count)
				{
					return (Profile)m_profiles[m_activeProfile];
				}
				else
				{
					return null;
				}
			}
		}

		public Boolean SendUsageInformation
		{
			get { return m_sendUsageInfo; }
			set { m_sendUsageInfo = value; }
		}

		public Boolean StartMinimized
		{
			get
			{
				return m_startMinimized;
			}
			set
			{
				m_startMinimized = value;
			}
		}

		public Boolean MinimizeToNotification
		{
			get{return this.m_minimize;}
			set
			{
				m_minimize = value;
			}
		}
		
		public Boolean MinimizeOnClose
		{
			get
			{
				return this.m_minimizeOnClose;
			}
			set
			{
				this.m_minimizeOnClose = value;
			}
		}

		public String ProfileLocation
		{
			get{return this.m_pathToProfiles;}
		}

		public String ConfigLocation
		{
			get{return this.m_pathToConfig;}
		}
		#endregion Properties 

		#region Methods (14) 

		// Public Methods (9) 

		/// <summary>
		/// Saves the current WebDeploy configuration
		/// </summary>
		public void Save()
		{
			this.SaveConfig();
		}

		/// <summary>
		/// Saves the current WebDeploy configuration to the specified file.
		/// </summary>
		public void Save( string pathToProfiles, string pathToConfig )
		{
			// Swaps in the given paths only for the duration of SaveConfig, so later saves go back
			// to the normal locations.
			string prevPthToPrfls = m_pathToProfiles;
            string prevPthToCnfg = m_pathToConfig;
			m_pathToProfiles = pathToProfiles;
            m_pathToConfig = pathToConfig;
            this.SaveConfig();
			m_pathToProfiles = prevPthToPrfls;
            m_pathToConfig = prevPthToCnfg;
		}

		/// <summary>
		/// Loads a WebDeploy configuration from the specified file.
		/// </summary>
		public void Load( string pathToProfiles, string pathToConfig )
		{
			string prevPthToPrfls = m_pathToProfiles;
            string prevPthToCnfg = m_pathToConfig;
			m_pathToProfiles = pathToProfiles;
            m_pathToConfig = pathToConfig;
			// Cleared first because LoadConfig appends to m_profiles instead of replacing it.
			m_profiles.Clear();
            // If the loaded profiles have no Quick Deploy profile, the one created here is saved
            // while the given paths are still in place.
            this.LoadConfig();
			this.m_pathToProfiles = prevPthToPrfls;
            this.m_pathToConfig = prevPthToCnfg;
            // Writes the imported data to the normal locations once the paths are restored, so it
            // becomes the stored configuration.
            this.SaveConfig();
		}

		public void SetActiveProfile(Profile profile)
		{
			// Closing first lets the next log write open the newly active profile's log file
			// instead of the old one.
			CloseLogFile();
			int index = m_profiles.IndexOf(profile);
			// An unknown profile leaves the active index unchanged, but the loop below still
			// resets every IsDefaultProfile flag to match it.
			if (index >= 0)
			{
				this.m_activeProfile = index;
			}
			for (int i = 0; i < m_profiles.Count; i++)
			{
				if (i != this.m_activeProfile)
				{
					((Profile)this.m_profiles[i]).IsDefaultProfile = false;
				}
				else
				{
					((Profile)this.m_profiles[i]).IsDefaultProfile = true;
				}
			}
			this.SaveConfig();
		}

		public void OpenLogFile()
		{
			// Callers need an active profile here: ActiveProfile is dereferenced without a null
			// check.
			if (m_logStream == null)
			{
				if (this.ActiveProfile.EnableLogging == true)
				{
					// File.AppendText creates the file if needed and appends to it otherwise.
					m_logStream = File.AppendText(this.ActiveProfile.LogFile);
				}
			}
		}

		public void CloseLogFile()
		{
			if (m_logStream != null)
			{
				m_logStream.Close();
			}
			m_logStream = null;
		}

		public void WriteToLogFile(String message)
		{
			WriteToLogFile(message, false);
		}

		public void WriteToLogFile(string message, bool stampTime)
		{
			if (this.ActiveProfile.EnableLogging == true)
			{
				this.OpenLogFile();
				if (stampTime == true)
				{
					// The stamp is time only and culture formatted; in en-US, a message "Copied"
					// becomes "2:05:09 PM >> Copied".
					m_logStream.WriteLine(DateTime.Now.ToLongTimeString() + " >> " + message);
				}
				else
				{
					// The writer is not flushed here, so text may sit in its buffer until
					// CloseLogFile.
					m_logStream.WriteLine(message);
				}
			}
		}

		public DialogResult CheckForUpdate(bool forceCheck)
		{
			System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
			string downloadLocation = "";
			string newVersion = "";
			string versionFileUrl = "https://updates.example/files/webdeploy/webdeployversion.xml";

			Version version = ApplicationVersion;
			String buildNotes = "";
			try
			{
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTD processing is prohibited, so the remote document cannot declare DTD content.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				using (XmlReader reader = XmlReader.Create(versionFileUrl, readerSettings))
				{
					xDoc.Load(reader);
				}

				XmlNode updateInfo = xDoc.SelectSingleNode("/Update/WebDeploy");
				if (updateInfo != null)
				{
					// The loop variable is typed XmlElement, so a comment or text child throws
					// InvalidCastException, which ends in the catch below.
					foreach (XmlElement node in updateInfo.ChildNodes)
					{
						if (node.Name == "Version")
						{
							newVersion = node.InnerText;
						}
						if (node.Name == "UpdateUrl")
						{
							downloadLocation = node.InnerText;
						}
						if (node.Name == "UpdateNotes")
						{
							buildNotes = this.GetUpdateNotes(node);
						}
					}

					if (new Version(newVersion) > version)
					{
						// A new version is available
						if (MessageBox.Show("There is a newer version of WebDeploy. Would you like to download it now?\n\nUpdate Notes:\n" + buildNotes,
							"New Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
						{
							Uri downloadUri;
							// Only an absolute http or https address is started, so the result is
							// Yes only when the user agreed and a browser launch was attempted.
							if (Uri.TryCreate(downloadLocation, UriKind.Absolute, out downloadUri) &&
								(downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
							{
								System.Diagnostics.Process.Start(downloadUri.AbsoluteUri);
								return DialogResult.Yes;
							}
						}
						return DialogResult.No;
					}
					else
					{
						if (forceCheck == true)
						{
							// Returns OK from the message box; with no newer version and no forced
							// check, the method falls through and returns No silently.
							return MessageBox.Show("There are no updates available at this time.", "No Updates Available", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
				}
			}
			catch (Exception)
			{
				// Any failure while downloading, parsing or comparing is reported only when the
				// user asked for the check.
				if (forceCheck == true)
				{
					return MessageBox.Show("Unable to check if a new version exists.", "Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			// Also reached when /Update/WebDeploy is absent, even for a forced check.
			return DialogResult.No;
		}

		// Private Methods (5) 

		private string GetUpdateNotes(XmlNode node)
		{
			String notes = "";
			foreach (XmlNode bNode in node.ChildNodes)
			{
				// Child elements other than Note are ignored; two notes "A" and "B" yield "- A"
				// and "- B" on separate lines.
				if (bNode.Name == "Note")
				{
					if (notes.Length > 0)	// add a line break if not the first note
					{
						notes += "\n";
					}
					notes += "- " + bNode.InnerText;
				}
			}
			if (notes.Length == 0)			// if no notes, add some notes
			{
				notes = "- No update information provided.";
			}
			return notes;
		}

		private void LoadConfig()
		{
			this.m_configOptions = new ConfigOptionsDataSet();

			Boolean activeProfileFound   = false;
			Boolean quickDeployFound     = false;
				
			// The DataSet is always recreated, so a missing profiles file leaves it empty and
			// m_profiles unchanged.
			if (File.Exists(this.m_pathToProfiles))
			{
				this.m_configExists = true;
				this.m_configOptions.ReadXml(this.m_pathToProfiles, XmlReadMode.IgnoreSchema);
			
				DataView profView = this.m_configOptions.Profile.DefaultView;
				// Sorting the view by name sets the order of m_profiles, and every stored index
				// refers to this order.
				profView.Sort = "ProfileName";
				IEnumerator profEnum = profView.GetEnumerator();

				while (profEnum.MoveNext())
				{
					ConfigOptionsDataSet.ProfileRow prf = (ConfigOptionsDataSet.ProfileRow)((DataRowView)profEnum.Current).Row;
					Profile newProfile = new Profile(prf);

					// The match ignores case, so a stored "QUICK DEPLOY PROFILE" also stops
					// another one from being created.
					if (newProfile.ProfileName.ToLower() == "quick deploy profile")
					{
						quickDeployFound = true;
					}
                    int tmpActive = m_profiles.Add(newProfile);
                    // Only the first profile flagged as default becomes active, and
                    // m_activeProfile is not reset when none is flagged.
                    if(newProfile.IsDefaultProfile && !activeProfileFound)
					{
                        m_activeProfile = tmpActive;
						activeProfileFound = true;
					}
				}
			}
			else
			{
				this.m_configExists = true;
			}

            if (File.Exists(m_pathToConfig))
            {
                XmlDocument configNode = new XmlDocument();
                configNode.Load(m_pathToConfig);

                XmlNode node = configNode.SelectSingleNode("/" + CONFIG_DIR + "/SendUsageInfo");
				if (node != null)
				{
					// Boolean.Parse accepts the "True" or "False" text that AppendElement writes,
					// and throws on anything else.
					m_sendUsageInfo = Boolean.Parse(node.InnerText);
				}

                node = configNode.SelectSingleNode("/" + CONFIG_DIR + "/MinimizeToNotification");
                if (node != null)
                {
                    m_minimize = Boolean.Parse(node.InnerText);
                }
                node = configNode.SelectSingleNode("/" + CONFIG_DIR + "/StartMinimized");
                if (node != null)
                {
                    m_startMinimized = Boolean.Parse(node.InnerText);
                }
                node = configNode.SelectSingleNode("/" + CONFIG_DIR + "/MinimizeOnClose");
                if (node != null)
                {
                    m_minimizeOnClose = Boolean.Parse(node.InnerText);
                }
            }
            else
            {
                // These defaults apply only when the settings file is missing; a file that lacks a
                // single element keeps that field's current value.
                m_sendUsageInfo  = true;
                m_minimize       = true;
                m_startMinimized = false;
                m_minimizeOnClose = false;
            }

			// made and saved only now, so that the save keeps the settings just read
			if (!quickDeployFound)
			{
				this.CreateQuickDeployProfile();
			}
		}

		private void SaveConfig()
		{
			XmlDocument xmlDoc = new XmlDocument();

			// The child tables whose rows are linked to a profile row are emptied before the
			// Profile table itself.
			this.m_configOptions.Extensions.Rows.Clear();
			this.m_configOptions.SelectedExtensions.Rows.Clear();
			this.m_configOptions.FtpProfile.Rows.Clear();
			this.m_configOptions.Profile.Rows.Clear();

			foreach (Profile profile in this.m_profiles)
			{
				// LastUsedSource and LastUsedDestination are stored as their GetHashCode values,
				// and LastUsedFtpProfile starts at -1 until a matching FTP row is found below.
				ConfigOptionsDataSet.ProfileRow newProfileRow = 
					this.m_configOptions.Profile.AddProfileRow(profile.ProfileName, 
					profile.IsDefaultProfile, profile.CopyEmpty, profile.AutoFillDir, 
					profile.BackupFiles, profile.BackupFilesToTemporary, 
					profile.BackupFilesCreateDirectories, profile.BackupFilesDirectory, 
					profile.OverwriteTarget, profile.ShowFilesToCopy, profile.ShowFoldersToInclude, 
					profile.EnableLogging, profile.LogFile, 
                    profile.LastUsedSource.GetHashCode(), profile.LastUsedSourceDirectory, profile.LastUsedSourceProject, 
					profile.LastUsedDestination.GetHashCode(), profile.LastUsedDestinationDirectory, -1, 
					profile.LastUsedZipFileName, profile.PreDeployCommand, profile.PostDeployCommand);

				foreach (FtpProfile ftpProfile in profile.FtpProfiles)
				{
					// The port is stored as it is; only the four string fields go through
					// m_crypto.
					ConfigOptionsDataSet.FtpProfileRow newFtpRow = this.m_configOptions.FtpProfile.AddFtpProfileRow(newProfileRow, m_crypto.Encrypt(ftpProfile.ServerAddress), m_crypto.Encrypt(ftpProfile.UserName), m_crypto.Encrypt(ftpProfile.Password), m_crypto.Encrypt(ftpProfile.RemoteFolder), ftpProfile.Port);
					// FTP row IDs are generated anew on every save, so the last-used link is
					// remapped from the in-memory ID to the new row's ID.
					if (ftpProfile.FtpProfileID == profile.LastUsedFtpProfile)
					{
						newProfileRow.LastUsedFtpProfile = newFtpRow.FtpProfileID;
					}
				}

				foreach (Extension extension in profile.Extensions)
				{
					this.m_configOptions.Extensions.AddExtensionsRow(newProfileRow, extension.FileExtension);
				}

				foreach (Extension extension in profile.SelectedExtensions)
				{
					this.m_configOptions.SelectedExtensions.AddSelectedExtensionsRow(newProfileRow, extension.FileExtension);
				}
			}
			// Always the fixed application data folder, even when Save was given other paths.
			if (!Directory.Exists(Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "\\WebDeploy"))
			{
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\WebDeploy");
			}

            m_configOptions.WriteXml(m_pathToProfiles);
            // The root element must exist before AppendElement runs, because AppendElement
            // attaches to DocumentElement.
            xmlDoc.AppendChild(xmlDoc.CreateElement(CONFIG_DIR, ""));

            this.AppendElement(xmlDoc, "SendUsageInfo", this.m_sendUsageInfo);
			this.AppendElement(xmlDoc, "MinimizeToNotification", this.m_minimize);
			this.AppendElement(xmlDoc, "StartMinimized", this.m_startMinimized);
			this.AppendElement(xmlDoc, "MinimizeOnClose", this.m_minimizeOnClose);
            xmlDoc.Save(m_pathToConfig);
		}

		private void CreateQuickDeployProfile()
		{
			// The second argument is true only when LoadConfig found no profile marked active, so
			// the new profile becomes the default in that case.
			Profile newProfile = new Profile("Quick Deploy Profile", this.m_activeProfile < 0, false, false, true, true, 
  String.Empty, true, true, false, false, false,
				String.Empty, String.Empty, String.Empty);
			
			newProfile.Extensions.Add(new Extension("*.aspx"));
			newProfile.Extensions.Add(new Extension("*.ascx"));
			newProfile.Extensions.Add(new Extension("*.config"));
			newProfile.Extensions.Add(new Extension("*.xml"));
			newProfile.Extensions.Add(new Extension("*.gif"));
			newProfile.Extensions.Add(new Extension("*.jpg"));
			newProfile.Extensions.Add(new Extension("*.dll"));
			int index = this.m_profiles.Add(newProfile);
            // Saved before the index is set, because SaveConfig writes from m_profiles and the
            // flags, not from m_activeProfile.
            this.SaveConfig();
            // a stored default stays the active profile
            if (this.m_activeProfile < 0)
            {
                this.m_activeProfile = index;
            }
		}

		private void AppendElement(XmlDocument xmlDoc, string childName, object childText)
		{
			XmlElement childElement = xmlDoc.CreateElement(childName, "");
			// ToString on a Boolean gives "True" or "False", the form LoadConfig parses back.
			childElement.InnerText = childText.ToString();
			xmlDoc.DocumentElement.AppendChild(childElement);
		}

		#endregion Methods 
	}
}

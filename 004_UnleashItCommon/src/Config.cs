/*
 * Holds the application's profiles and general settings, reads them from two XML files under the
 * roaming application-data folder and writes them back. The constructor calls LoadConfig, which
 * fills the profile collections through a typed dataset, reads the settings document, may add a
 * built-in quick deploy profile, and then watches the profiles file. SaveConfig rebuilds a new
 * dataset from the in-memory collections, writes both files, and reloads the multiple profiles
 * from the rows it has just written. The active profile indexes point into the name-sorted
 * collections, so each load and set call must keep them in step. CheckForUpdate uses the saved
 * last-check time to limit automatic update checks.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

namespace UnleashIt.Common
{	
	/// <summary>
	/// Every public setter changes memory only, so nothing reaches disk until Save, a set-active
	/// call or Load runs SaveConfig.
	/// </summary>
	public sealed class Config 
	{
		private const string CONFIG_DIR = "UnleashIt";
		const string PROFILES_FILE_NAME = "UnleashItProfiles.xml";
		const string CONFIG_FILE_NAME = "UnleashItConfig.xml";

		/// <summary>
		/// Replaced with a new dataset on every load and every save, so it always mirrors the file
		/// last read or written.
		/// </summary>
		ProfilesDataSet m_profileData;
		string m_pathToConfig;
		string m_pathToProfiles;
		bool m_configExists;
		bool m_sendUsageInfo = true;
		bool m_minimize;
		bool m_startMinimized;
		bool m_minimizeOnClose;
		string[] m_buildActions;
		/// <summary>
		/// LoadConfig replaces this value whenever the settings file exists.
		/// </summary>
		DateTime m_lastUpdateCheck = DateTime.Now;
		/// <summary>
		/// Created again by each LoadConfig and switched off by SaveConfig while it writes.
		/// </summary>
		FileSystemWatcher m_fsw;
		/// <summary>
		/// Both indexes hold -1 until a default profile is found or set, and the Active getters
		/// return null for any index outside the collection.
		/// </summary>
		int m_activeProfile = -1;
		int m_activeMultProfile = -1;
		bool m_enablePlugins;
		bool m_forceSaveMasks;
		/// <summary>
		/// Counts watcher events since the last LoadConfig. Only the first of them raises
		/// ProfileConfigurationChanged.
		/// </summary>
		int m_numberOfChanges = 0;

		UnleashIt.Common.Collections.ProfileCollection m_profiles;
		UnleashIt.Common.Collections.MultipleProfileCollection m_multipleProfiles;
		XenoCode.User.XCryptEngine m_crypto;
		
		#region Public Properties
		/// <summary>
		/// GetExecutingAssembly gives the assembly that holds this class, so this reports that
		/// assembly's version and not the host executable's.
		/// </summary>
		public static Version ApplicationVersion
		{
			get { return(Assembly.GetExecutingAssembly().GetName().Version); }
		}

		public bool ConfigExists
		{
			get { return (m_configExists); }
		}

		public UnleashIt.Common.Collections.ProfileCollection Profiles
		{
			get { return(m_profiles); }
		}

		public UnleashIt.Common.Collections.MultipleProfileCollection MultipleProfiles
		{
			get { return(m_multipleProfiles); }
		}

		public Profile ActiveProfile
		{
			get 
			{	
				if (m_activeProfile >= 0 && m_activeProfile < m_profiles.Count)
					return(m_profiles[m_activeProfile]); 
				else
					return(null);
			}
		}

		public MultipleProfile ActiveMultipleProfile
		{
			get 
			{	
				if (m_activeMultProfile >= 0 && m_activeMultProfile < m_multipleProfiles.Count)
					return(m_multipleProfiles[m_activeMultProfile]); 
				else
					return(null);
			}
		}

		public bool SendUsageInformation
		{
			get { return(m_sendUsageInfo); }
			set { m_sendUsageInfo = value; }
		}

		public bool StartMinimized
		{
			get { return(m_startMinimized); }
			set { m_startMinimized = value; }
		}

		public bool MinimizeToNotification
		{
			get { return(m_minimize); }
			set { m_minimize = value; }
		}

		public bool MinimizeOnClose
		{
			get { return(m_minimizeOnClose); }
			set { m_minimizeOnClose = value; }
		}

		public bool EnablePlugins
		{
			get { return(m_enablePlugins); }
			set { m_enablePlugins = value; }
		}

		public bool ForceSaveMasks
		{
			get { return(m_forceSaveMasks); }
			set { m_forceSaveMasks = value; }
		}

		public string[] BuildActions
		{
			get { return(m_buildActions); }
			set { m_buildActions = value; }
		}

		public string ProfileLocation
		{
			get { return(m_pathToProfiles); }
		}

		public string ConfigLocation
		{
			get { return(m_pathToConfig); }
		}

		public DateTime LastUpdateCheck
		{
			get { return(m_lastUpdateCheck); }
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Reads the files during construction. On a first run, or when the quick deploy profile is
		/// missing, it also writes them through CreateQuickDeployProfile.
		/// </summary>
		public Config()
		{
			m_pathToProfiles = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + CONFIG_DIR + "\\" + PROFILES_FILE_NAME;
			m_pathToConfig = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + CONFIG_DIR + "\\" + CONFIG_FILE_NAME;
			m_profiles = new UnleashIt.Common.Collections.ProfileCollection();
			m_multipleProfiles = new UnleashIt.Common.Collections.MultipleProfileCollection();
			m_crypto = new XenoCode.User.XCryptEngine(XenoCode.User.XCryptEngine.AlgorithmType.TripleDES);
			LoadConfig();
		}
		#endregion

		#region Public Methods
		public void Save()
		{
			SaveConfig();
		}

		/// <summary>
		/// Writes the current state to the given paths, then puts back the default paths so that
		/// later saves go to the usual location.
		/// </summary>
		public void Save(string pathToProfiles, string pathToConfig)
		{
			string pathToProfilesTemp = m_pathToProfiles;
			string pathToConfigTemp = m_pathToConfig;

			m_pathToProfiles = pathToProfiles;
			m_pathToConfig = pathToConfig;
			SaveConfig();

			m_pathToProfiles = pathToProfilesTemp;
			m_pathToConfig = pathToConfigTemp;
		}

		/// <summary>
		/// Imports profiles and settings from the given files, then puts back the default paths and
		/// saves, so the imported data replaces the files in the default location. LoadConfig also
		/// rebuilds the watcher.
		/// </summary>
		public void Load(string pathToProfiles, string pathToConfig)
		{
			string pathToProfilesTemp = m_pathToProfiles;
			string pathToConfigTemp = m_pathToConfig;

			m_pathToProfiles = pathToProfiles;
			m_pathToConfig = pathToConfig;
			m_profiles.Clear();
			LoadConfig();

			m_pathToProfiles = pathToProfilesTemp;
			m_pathToConfig = pathToConfigTemp;
			SaveConfig();
		}

		/// <summary>
		/// Looks the profile up by name. If the name is not found, the previous active index stays,
		/// and the loop still leaves that profile as the only one marked default.
		/// </summary>
		public void SetActiveProfile(Profile profile, bool save)
		{
			int index = m_profiles.IndexOf(profile.ProfileName);
			if (index >= 0)
				m_activeProfile = index;

			for (int i = 0; i < m_profiles.Count; i++)
			{
				//make sure other default profiles aren't set
				if (i != m_activeProfile)
					m_profiles[i].IsDefaultProfile = false;
				else
					m_profiles[i].IsDefaultProfile = true;
			}
			
			if (save)
				SaveConfig();
		}

		/// <summary>
		/// Always saves. SaveConfig rebuilds the multiple-profile collection from the new rows, so
		/// the object passed in is replaced by a fresh copy.
		/// </summary>
		public void SetActiveMultipleProfile(MultipleProfile multProfile)
		{
			int index = m_multipleProfiles.IndexOf(multProfile);
			if (index >= 0)
				m_activeMultProfile = index;

			for (int i = 0; i < m_multipleProfiles.Count; i++)
			{
				//make sure other default profiles aren't set
				if (i != m_activeMultProfile)
					m_multipleProfiles[i].IsDefaultProfile = false;
				else
					m_multipleProfiles[i].IsDefaultProfile = true;
			}
			SaveConfig();
		}

		public void SetActiveProfile(Profile profile)
		{
			SetActiveProfile(profile, true);
		}

		/// <summary>
		/// Returns Yes when the user accepts a newer version. When the check is forced it returns
		/// the result of the information box; in every other case it returns No.
		/// </summary>
		public  DialogResult CheckForUpdate(bool forceCheck)
		{			
			XmlDocument doc = new XmlDocument();
			string updateUrl = "";
			Version appVersion = ApplicationVersion;
			string updateVersion = "";
			string updateNotes = "";
			// The difference is negative only when the last check fell before today. For example,
			// a check made yesterday gives -1 day, so it runs at most one automatic check per day.
			TimeSpan ts = m_lastUpdateCheck.Date.Subtract(DateTime.Today);
			if (ts.Days < 0 || forceCheck)
			{			
				m_lastUpdateCheck = DateTime.Now;
				// The new time is saved before the download, so a check that then fails still
				// counts as today's check.
				Save();			
				try
				{
					// Loads the update document from the address that this helper call returns.
					// Any load or parse failure goes to the catch below.
					doc.Load(xed3d7768b7546353.x1110bdd110cdcea4._d574bb1a8f3e9cbc("⑫\u2B74㉱㥪䀱䜣丠啥屢损樓煇硖罋虋赂鐷魅ꈶ꣸뀵뜩븵쓭찡팡\uDA21\uE117\uE822\uEEDB\uF61EﴔЏଅᇾᤍ\u1FFF⛽⸅㒽㰀䋶䧱僧埠廯旡泟珧竦臒補迚雍鷐\uA4CCꮉ닐맂삾", 1171006467));
					XmlNode rootNode = doc.SelectSingleNode("/Update/UnleashIt");
					
					if (rootNode != null)
					{
						foreach(XmlElement node in rootNode.ChildNodes)
						{
							if (node.Name == "Version")
								updateVersion = node.InnerText;
							if (node.Name == "UpdateUrl")
								updateUrl = node.InnerText;
							if (node.Name == "UpdateNotes")
								updateNotes = GetUpdateNotes(node);
						}

						// A missing or malformed Version element makes this constructor throw, and
						// the catch treats that the same as an unreachable update document.
						if (new Version(updateVersion) > appVersion)
						{
							if (MessageBox.Show("There is a newer version of Unleash It. Would you like to download it now?\n\nUpdate Notes:\n" + updateNotes, "New Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
							{
								string downloaderPath = Application.StartupPath + "\\UnleashIt.Downloader.exe";
								if (File.Exists(downloaderPath))
								{
									Process p = new Process();
									p.StartInfo.RedirectStandardOutput = false;
									p.StartInfo.CreateNoWindow = false;
									// Embedded quotes are removed and the address is wrapped in
									// quotes, so the downloader gets it as a single argument.
									p.StartInfo.Arguments = "\"" + updateUrl.Replace("\"", "") + "\"";
									p.StartInfo.FileName = downloaderPath;
									p.Start();
									return(DialogResult.Yes);
								}
								else
								{
									//only a web address is opened: the update document names no program to run
									if (updateUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || updateUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
										Process.Start(updateUrl);
									return(DialogResult.Yes);
								}								
							}
							else 
								return(DialogResult.No);
						}
						else if (forceCheck)
							return(MessageBox.Show("There are no updates available at this time.", "No Updates Available", MessageBoxButtons.OK, MessageBoxIcon.Information));
					}
					else if (forceCheck)
						return(MessageBox.Show("Unable to check if a new version exists.", "Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Information));
				}
				catch (Exception)
				{
					if (forceCheck)
						return(MessageBox.Show("Unable to check if a new version exists.", "Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Information));
				}
			}

			return(DialogResult.No);
		}

		/// <summary>
		/// Joins the Note children into lines that start with "- ". Two notes "A" and "B" give "-
		/// A\n- B", and no notes gives the placeholder line.
		/// </summary>
		string GetUpdateNotes(XmlNode node)
		{
			string notes = "";
			foreach(XmlNode subNode in node.ChildNodes)
			{
				if (subNode.Name == "Note")
				{
					if (notes.Length > 0)
						notes += "\n";
					notes += "- " + subNode.InnerText;
				}
			}

			if (notes.Length == 0)
				notes = "- No update information provided.";

			return(notes);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Profiles come first and settings second. A missing settings element takes its own
		/// default, and an invalid boolean or date text makes Parse throw out of this method.
		/// </summary>
		private void LoadConfig()
		{
			m_profileData = new ProfilesDataSet();
			bool defaultProfileFound = false;
			bool quickDeployProfileFound = false;
			if (File.Exists(m_pathToProfiles))
			{
				m_configExists = true;
				m_profileData.ReadXml(m_pathToProfiles, System.Data.XmlReadMode.InferSchema);

				DataView view = m_profileData.Profile.DefaultView;
				// Sorting by name makes the collection order, and so the active indexes, follow
				// profile names and not file order.
				view.Sort = "ProfileName";
				
				foreach(DataRowView rowView in view)
				{
					ProfilesDataSet.ProfileRow profileRow = ((ProfilesDataSet.ProfileRow) rowView.Row);					
					Profile profile = new Profile(profileRow);

					// The comparison is lower-cased, so any spelling of this name counts as the
					// built-in profile and stops a second one from being added.
					if (profile.ProfileName.ToLower() == "quick deploy profile")
						quickDeployProfileFound = true;

					int index = m_profiles.Add(profile);
					// When several rows are marked default, the first in name order wins.
					if (profile.IsDefaultProfile && !defaultProfileFound)
					{
						m_activeProfile = index;
						defaultProfileFound = true;
					}
				}

				//now load any multiple profiles
				LoadMultipleProfileData();
			}
			else
			{
				m_configExists = false;
			}

			//now load the config
			if (File.Exists(m_pathToConfig))
			{
				XmlDocument doc = new XmlDocument();
				XmlNode node = null;
				doc.Load(m_pathToConfig);
				
				//usage info
				node = doc.SelectSingleNode("/UnleashIt/SendUsageInfo");
				if (node != null)
					m_sendUsageInfo = Boolean.Parse(node.InnerText);
				else
					m_sendUsageInfo = true;

				//minimize to notification area
				node = doc.SelectSingleNode("/UnleashIt/MinimizeToNotification");
				if (node != null)
					m_minimize = Boolean.Parse(node.InnerText);
				else
					m_minimize = false;

				//start minimized
				node = doc.SelectSingleNode("/UnleashIt/StartMinimized");
				if (node != null)
					m_startMinimized = Boolean.Parse(node.InnerText);
				else
					m_startMinimized = false;		
				
				//minimize on close
				node = doc.SelectSingleNode("/UnleashIt/MinimizeOnClose");
				if (node != null)
					m_minimizeOnClose = Boolean.Parse(node.InnerText);
				else
					m_minimizeOnClose = false;

				//last update check
				node = doc.SelectSingleNode("/UnleashIt/LastUpdateCheck");
				if (node != null)
					m_lastUpdateCheck = DateTime.Parse(node.InnerText);
				else
					m_lastUpdateCheck = DateTime.Now;

				//build actions
				node = doc.SelectSingleNode("/UnleashIt/BuildActions");
				if (node != null)
					m_buildActions = node.InnerText.Split(';');
				else
					m_buildActions = new string[] {"None", "Compile", "Content", "Embedded Resource"};

				//enable plugins
				node = doc.SelectSingleNode("/UnleashIt/EnablePlugins");
				if (node != null)
					m_enablePlugins = Boolean.Parse(node.InnerText);
				else
					m_enablePlugins = true;

				//force save masks
				node = doc.SelectSingleNode("/UnleashIt/ForceSaveMasks");
				if (node != null)
					m_forceSaveMasks = Boolean.Parse(node.InnerText);
				else
					m_forceSaveMasks = false;
			}
			else
			{
				//create default values
				m_sendUsageInfo = true;
				// A missing file turns this option on, while a missing element in an existing file
				// turns it off.
				m_minimize = true;
				m_startMinimized = false;
				m_minimizeOnClose = false;
				m_buildActions = new string[] {"None", "Compile", "Content", "Embedded Resource"};				
				m_enablePlugins = true;
				m_forceSaveMasks = false;
			}

			//made and saved only now, so that the save keeps the settings and multiple profiles just read
			if (!quickDeployProfileFound)
				CreateQuickDeployProfile();

			//watch the file for changes
			string appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + CONFIG_DIR;
			// The quick deploy save above has already created this folder on a first run, so the
			// watcher can start then. It always watches the default folder, even during Load from
			// other paths.
			if (Directory.Exists(appPath))
			{
				if (m_fsw != null)
					m_fsw.Dispose();
				m_fsw = new FileSystemWatcher(appPath, PROFILES_FILE_NAME);
				m_fsw.NotifyFilter = NotifyFilters.LastWrite;
				m_fsw.Changed += new FileSystemEventHandler(ProfileConfigurationFile_Changed);
				// Resetting the count lets the next outside change raise the event again.
				m_numberOfChanges = 0;				
				m_fsw.EnableRaisingEvents = true;
			} 
		}

		private void LoadMultipleProfileData()
		{
			m_multipleProfiles.Clear();

			bool defaultProfileFound = false;
			DataView view = m_profileData.MultipleProfile.DefaultView;
			view.Sort = "ProfileName";
				
			foreach(DataRowView rowView in view)
			{
				ProfilesDataSet.MultipleProfileRow profileRow = ((ProfilesDataSet.MultipleProfileRow) rowView.Row);					
				MultipleProfile multProfile = new MultipleProfile(profileRow);
				int index = m_multipleProfiles.Add(multProfile);
				if (multProfile.IsDefaultProfile && !defaultProfileFound)
				{
					m_activeMultProfile = index;
					defaultProfileFound = true;
				}
			}
		}

		/// <summary>
		/// Writes every profile again through a new dataset. The dataset assigns new row IDs, so
		/// the FTP IDs and the last-used FTP reference are remapped while the rows are added.
		/// </summary>
		private void SaveConfig()
		{
			// Stops the watcher from reporting this method's own write as an outside change.
			if (m_fsw != null)
				m_fsw.EnableRaisingEvents = false;

			XmlDocument configDoc = new XmlDocument();
			XmlElement root = configDoc.CreateElement(CONFIG_DIR, "");
			configDoc.AppendChild(root);

			m_profileData = new ProfilesDataSet();
			ProfilesDataSet.ProfileRow profileRow;
			ProfilesDataSet.FtpProfileRow ftpRow;
			foreach(Profile profile in m_profiles)
			{
				int lastUsedFtpProfileID = profile.LastUsedFtpProfile;
				
				profileRow = m_profileData.Profile.AddProfileRow(
					profile.ProfileName, 
					profile.IsDefaultProfile,
					profile.CopyEmpty,
					profile.AutoFillDir,
					profile.BackupFiles,
					profile.BackupFilesToTemporary,
					profile.BackupFilesCreateDirectories,
					profile.BackupFilesDirectory,
					profile.OverwriteTarget,					
					profile.ShowFilesToCopy,
					profile.ShowFoldersToInclude,
					profile.EnableLogging,
					profile.LogFile,
					profile.LastUsedSource.GetHashCode(),
					profile.LastUsedSourceDirectory,
					profile.LastUsedSourceProject,
					profile.LastUsedSourceConfig,
					profile.LastUsedDestination.GetHashCode(),					
					profile.LastUsedDestinationDirectory,
					-1,
					profile.LastUsedZipFileName,
					profile.PreDeployCommand,
					profile.PreDeployArguments,
					profile.PostDeployCommand,
					profile.PostDeployArguments
					);

				foreach(FtpProfile ftp in profile.FtpProfiles)
				{
					ftpRow = m_profileData.FtpProfile.AddFtpProfileRow(
						profileRow,
						ftp.Name,
						ftp.EncryptedServerAddress,
						ftp.EncryptedUserName,
						ftp.EncryptedPassword,
						ftp.EncryptedRemoteFolder,
						ftp.Port,
						ftp.PassiveTransfer
						);

					// Moves the last-used reference to the new ID. For example, old ID 7 matched
					// by an entry whose new row ID is 0 stores 0. With no match, the profile takes
					// back whatever the new row holds.
					if (ftp.FtpProfileID == lastUsedFtpProfileID)
						profileRow.LastUsedFtpProfile = ftpRow.FtpProfileID;
					ftp.FtpProfileID = ftpRow.FtpProfileID;
				}				
				profile.LastUsedFtpProfile = profileRow.LastUsedFtpProfile;
				
				foreach(Mask mask in profile.FileMasks)
					m_profileData.FileMask.AddFileMaskRow(
						profileRow,
						mask.ItemMask,
						mask.IsSelected
						);

				foreach(Mask mask in profile.FoldersToExcludeMasks)
					m_profileData.FolderMask.AddFolderMaskRow(
						profileRow, 
						mask.ItemMask, 
						mask.IsSelected
						);

				foreach(Guid pluginID in profile.ActivePlugins)
					m_profileData.ActivePlugin.AddActivePluginRow(profileRow, pluginID.ToString());
			}

			//save multiple profiles
			ProfilesDataSet.MultipleProfileRow multProfileRow;
			foreach(MultipleProfile multProfile in m_multipleProfiles)
			{
				multProfileRow = m_profileData.MultipleProfile.AddMultipleProfileRow(multProfile.ProfileName, multProfile.IsDefaultProfile);
				foreach (Profile profile in multProfile.SelectedProfiles)
				{
					// Apostrophes are doubled for the DataTable filter syntax, so "Bob's" becomes
					// 'Bob''s'.
					string escapedProfileName = (profile.ProfileName == null) ? "" : profile.ProfileName.Replace("'", "''");
					DataRow[] selectedMultipleProfileRows = m_profileData.Profile.Select("ProfileName='" + escapedProfileName + "'");
					// A selected profile is linked only when exactly one row has its name. A
					// missing or duplicated name is skipped.
					if (selectedMultipleProfileRows.Length == 1)
					{
						ProfilesDataSet.ProfileRow multipleProfileRow = (ProfilesDataSet.ProfileRow) selectedMultipleProfileRows[0];						
						DataRow[] selectedMultipleProfileRow = m_profileData.SelectedMultipleProfiles.Select("ProfileID=" + multipleProfileRow.ProfileID + " and MultipleProfileID=" + multProfileRow.MultipleProfileID);
						// Stops a profile that is selected twice in the same multiple profile from
						// being linked twice.
						if (selectedMultipleProfileRow.Length == 0)						
							m_profileData.SelectedMultipleProfiles.AddSelectedMultipleProfilesRow(multProfileRow, multipleProfileRow);
					}
				}
			}

			//make sure the directory exists
			if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + CONFIG_DIR))
				Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + CONFIG_DIR);

			//save profile dataset
			m_profileData.WriteXml(m_pathToProfiles, System.Data.XmlWriteMode.WriteSchema);

			//save the general configuration
			if (m_buildActions == null)
				m_buildActions = new string[] {"None", "Compile", "Content", "Embedded Resource"};
			
			AppendElement(configDoc, "SendUsageInfo", m_sendUsageInfo);
			AppendElement(configDoc, "MinimizeToNotification", m_minimize);
			AppendElement(configDoc, "StartMinimized", m_startMinimized);
			AppendElement(configDoc, "MinimizeOnClose", m_minimizeOnClose);
			AppendElement(configDoc, "LastUpdateCheck", m_lastUpdateCheck);
			AppendElement(configDoc, "BuildActions", string.Join(";", m_buildActions));
			AppendElement(configDoc, "EnablePlugins", m_enablePlugins);
			AppendElement(configDoc, "ForceSaveMasks", m_forceSaveMasks);
						
			configDoc.Save(m_pathToConfig);
			
			// Rebuilds the multiple profiles from the rows just written, so they refer to the new
			// row IDs. It can also change the active multiple-profile index.
			LoadMultipleProfileData();

			if (m_fsw != null)
				m_fsw.EnableRaisingEvents = true;
		}

		void CreateQuickDeployProfile()
		{			
			// The new profile is marked default only when no stored profile was default.
			Profile p = new Profile("Quick Deploy Profile", m_activeProfile < 0, false, false, true, 
				true, "", true, true, false, 
				false, false, "", "", "", "", "");
			
			p.FileMasks.Add(new Mask("*.asax", true));
			p.FileMasks.Add(new Mask("*.aspx", true));
			p.FileMasks.Add(new Mask("*.ascx", true));
			p.FileMasks.Add(new Mask("*.config", true));
			p.FileMasks.Add(new Mask("*.xml", true));
			p.FileMasks.Add(new Mask("*.gif", true));
			p.FileMasks.Add(new Mask("*.jpg", true));
			p.FileMasks.Add(new Mask("*.png", true));
			p.FileMasks.Add(new Mask("*.dll", true));
			p.FileMasks.Add(new Mask("*.css", true));
			p.FileMasks.Add(new Mask("*.js", true));			
			p.FoldersToExcludeMasks.Add(new Mask("_vti_*", true));
			p.FoldersToExcludeMasks.Add(new Mask("_private", true));
			int index = m_profiles.Add(p);
			SaveConfig();
			//a stored default stays the active profile
			if (m_activeProfile < 0)
				m_activeProfile = index;
		}

		
		/// <summary>
		/// Stores the value's ToString text. Booleans are written as True or False, which
		/// Boolean.Parse reads back, and dates are written and read in the current culture.
		/// </summary>
		private void AppendElement(XmlDocument xmlDoc, string childName, object childText)
		{
			XmlElement element = xmlDoc.CreateElement(childName);
			element.InnerText = childText.ToString();
			xmlDoc.DocumentElement.AppendChild(element);
		}
		#endregion

		#region Configuration Changed
		/// <summary>
		/// The watcher is paused while the handler runs. After the first event in a load cycle,
		/// later changes only raise the count.
		/// </summary>
		private void ProfileConfigurationFile_Changed(object sender, FileSystemEventArgs e)
		{
			m_fsw.EnableRaisingEvents = false;
			if (m_numberOfChanges == 0)
				OnProfileConfigurationChanged(e);
			m_numberOfChanges++;
			m_fsw.EnableRaisingEvents = true;
		}
		
		public event System.IO.FileSystemEventHandler ProfileConfigurationChanged;
        private void OnProfileConfigurationChanged(FileSystemEventArgs e) 
		{
            if (ProfileConfigurationChanged != null) 
                ProfileConfigurationChanged(this, e);
        }			
		#endregion
	}
}

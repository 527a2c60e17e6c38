namespace pelbeDex.Apps.WebDeploy.Common 
{
	using System;
	using System.Collections;

    /// <summary>
    /// The Profile object.
    /// </summary>
    public sealed class Profile
    {
        #region Private members

        private int m_profileID;
        private string m_profileName;
        private bool m_isDefaultProfile;
		private bool m_copyEmpty;
		private bool m_backupFiles;
		private bool m_backupFilesToTemporary;
		private bool m_backupFilesCreateDirectories;
		private string m_backupFilesDirectory;
        private bool m_autoFillDir;
        private bool m_overwriteTarget;
        
		private SourceType m_lastUsedSource;
		private string m_lastUsedSourceDir;
		private string m_lastUsedSourceProject;

		private DestinationType m_lastUsedDestination;
		private string m_lastUsedDestinationDir;
		private int m_lastUsedFtpProfile;
		private string m_lastUsedZipFileName;

		private ArrayList m_ftpProfiles;
		private ArrayList m_extensions;
		private ArrayList m_selectedExtensions;

        private bool m_showFilesToCopy;
        private bool m_enableLogging;
        private string m_logFile;
        private bool m_showFoldersToInclude;

		private string m_preDeployCommand;
		private string m_postDeployCommand;

        #endregion

        /// <summary>
        /// Constructer used to build a profile from an existing row on a datatable
        /// </summary>
        /// <param name="profileRow">The row object.</param>
        public Profile(ConfigOptionsDataSet.ProfileRow profileRow)
        {
			// Convert our int value into the correct ENUM
            SourceType lastUsedSource = SourceType.Directory;
            // Unknown stored values fall through and keep the Directory default set above, so a
            // value outside 0 to 2 never throws; it loads as Directory.
            switch (profileRow.LastUsedSource)
            {
                case 0: lastUsedSource = SourceType.None; break;
                case 1: lastUsedSource = SourceType.Directory; break;
                case 2: lastUsedSource = SourceType.VisualStudioProject; break;
            }

			DestinationType lastUsedDest = DestinationType.Directory;
			// Values 0 to 3 map to the destination enum; any other stored number keeps the
			// Directory default rather than failing.
			switch (profileRow.LastUsedDestination)
			{
				case 0: lastUsedDest = DestinationType.None; break;
				case 1: lastUsedDest = DestinationType.Directory; break;
				case 2: lastUsedDest = DestinationType.Ftp; break;
                case 3: lastUsedDest = DestinationType.ZipFile; break;
			}

            // ProfileID is taken only from the row; a profile built by the other constructors or
            // by Copy keeps 0, because the property has no setter.
            m_profileID = profileRow.ProfileID;
            m_profileName = profileRow.ProfileName;
            m_isDefaultProfile = profileRow.IsDefaultProfile;
			m_copyEmpty = profileRow.CopyEmptyDirectories;
			m_backupFiles = profileRow.BackupFiles;
			m_backupFilesToTemporary = profileRow.BackupFilesToTemporary;
			m_backupFilesCreateDirectories = profileRow.BackupFilesCreateDirectories;
			m_backupFilesDirectory = profileRow.BackupFilesDirectory;
			m_autoFillDir = profileRow.AutoFillLastUsed;
			m_overwriteTarget = profileRow.OverwriteTarget;
            
            // Last used info
            m_lastUsedSource = lastUsedSource;
            m_lastUsedSourceDir = profileRow.LastUsedSourceDir;
            m_lastUsedSourceProject = profileRow.LastUsedSourceProject;
            m_lastUsedDestination = lastUsedDest;
            m_lastUsedDestinationDir = profileRow.LastUsedDestinationDir;
            m_lastUsedFtpProfile = profileRow.LastUsedFtpProfile;
			m_lastUsedZipFileName = profileRow.LastUsedZipFileName;

            m_ftpProfiles = new ArrayList();
			m_extensions = new ArrayList();
			m_selectedExtensions = new ArrayList();
            m_showFilesToCopy = profileRow.ShowFilesToCopy;
            m_enableLogging = profileRow.EnableLogging;
            m_logFile = profileRow.LogFile;
            m_showFoldersToInclude = profileRow.ShowFoldersToInclude;

			m_preDeployCommand = profileRow.PreDeployCommand;
			m_postDeployCommand = profileRow.PostDeployCommand;

            // Go through and setup the FTP profiles
            foreach (ConfigOptionsDataSet.FtpProfileRow ftpRow in profileRow.GetFtpProfileRows())
            {
                // Each FtpProfile decrypts its stored fields in its own constructor, so this list
                // holds plain-text values once loading is done.
                m_ftpProfiles.Add(new FtpProfile(ftpRow));
            }

            // Go through and setup the extensions
            foreach (ConfigOptionsDataSet.ExtensionsRow extRow in profileRow.GetExtensionsRows())
            {
                m_extensions.Add(new Extension(extRow));
            }

            // Go through and setup the previously selected extensions 
            foreach (ConfigOptionsDataSet.SelectedExtensionsRow selRow in profileRow.GetSelectedExtensionsRows())
            {
                m_selectedExtensions.Add(new Extension(selRow));
            }
        }

        /// <summary>
        /// Constructor used to build a new profile.
        /// </summary>
        /// <param name="profileName">The profiles name.</param>
        /// <param name="isDefaultProfile">Is this the default profile.</param>
        /// <param name="copyEmpty">Should we copy empty directories.</param>
        /// <param name="backupFiles">Should we backup files.</param>
        /// <param name="backupFilesToTemporary">Should we backup files to a temporary directory.</param>
        /// <param name="backupFilesCreateDirectories">Should we backup files with a date/time stamp.</param>
        /// <param name="backupFilesDirectory">The directory where backup files should be stored.</param>
        /// <param name="autoFillDir">Should we auto fill directory information.</param>
        /// <param name="overwriteTarget">Should we overwrite existing files.</param>
        public Profile(string profileName, bool isDefaultProfile, bool copyEmpty,
            bool backupFiles, bool backupFilesToTemporary, bool backupFilesCreateDirectories,
            string backupFilesDirectory, bool autoFillDir, bool overwriteTarget, bool showFilesToCopy,
            bool showFoldersToInclude, bool enableLogging, string logFile, string preDeployCommand,
            string postDeployCommand)
        {
            m_profileName = profileName;
            m_isDefaultProfile = isDefaultProfile;
            m_copyEmpty = copyEmpty;
			m_backupFiles = backupFiles;
			m_backupFilesToTemporary = backupFilesToTemporary;
			m_backupFilesCreateDirectories = backupFilesCreateDirectories;
			m_backupFilesDirectory = backupFilesDirectory;
            m_autoFillDir = autoFillDir;
            m_overwriteTarget = overwriteTarget;

			// Last used settings.
			m_lastUsedSource = SourceType.Directory;
			// New profiles start with empty strings rather than null, so callers can read the last
			// used paths without a null check.
			m_lastUsedSourceDir = "";
			m_lastUsedSourceProject = "";
			m_lastUsedDestination = DestinationType.Directory;
			m_lastUsedDestinationDir = "";
			// -1 marks that no FTP profile has been used yet; stored FTP profile IDs are expected
			// to be non-negative.
			m_lastUsedFtpProfile = -1;
			m_lastUsedZipFileName = "";
            // The lists always exist, even when empty, so callers can add items through the
            // read-only list properties.
            m_ftpProfiles = new ArrayList();
            m_extensions = new ArrayList();
            m_selectedExtensions = new ArrayList();
            m_showFilesToCopy = showFilesToCopy;
            m_enableLogging = enableLogging;
            m_logFile = logFile;
            m_showFoldersToInclude = showFoldersToInclude;
            m_preDeployCommand = preDeployCommand;
            m_postDeployCommand = postDeployCommand;
        }

        /// <summary>
        /// This override is primarily used to display the correct value when 
        /// the profile object is displayed on a drop down.
        /// </summary>
        /// <returns>The pofile name for easy identification to the user.</returns>
        public override string ToString()
        {
            // Drop-downs display this value, so a null or duplicate name gives a blank or
            // ambiguous entry.
            return m_profileName;
        }

		/// <summary>
		/// Used only by Copy; the field values come through the property setters, and the lists are
		/// created here because their properties have no setters.
		/// </summary>
		private Profile()
		{
            m_ftpProfiles = new ArrayList();
            m_extensions = new ArrayList();
            m_selectedExtensions = new ArrayList();
        }

		/// <summary>
		/// Deep copy: scalar settings are assigned and each list item is copied, so editing the
		/// copy's lists or items leaves this profile unchanged. ProfileID is not carried over and
		/// stays 0 on the copy.
		/// </summary>
		public Profile Copy()
		{
			Profile newProfile = new Profile();

			newProfile.ProfileName						= this.ProfileName;
			newProfile.IsDefaultProfile					= this.IsDefaultProfile;
			newProfile.CopyEmpty						= this.CopyEmpty;
			newProfile.BackupFiles						= this.BackupFiles;
			newProfile.BackupFilesToTemporary			= this.BackupFilesToTemporary;
			newProfile.BackupFilesCreateDirectories		= this.BackupFilesCreateDirectories;
			newProfile.BackupFilesDirectory				= this.BackupFilesDirectory;
			newProfile.AutoFillDir						= this.AutoFillDir;
			newProfile.OverwriteTarget					= this.OverwriteTarget;
			newProfile.ShowFilesToCopy					= this.ShowFilesToCopy;
			newProfile.ShowFoldersToInclude				= this.ShowFoldersToInclude;
			newProfile.EnableLogging					= this.EnableLogging;
			newProfile.LogFile							= this.LogFile;

			newProfile.LastUsedSource					= this.LastUsedSource;
			newProfile.LastUsedSourceDirectory			= this.LastUsedSourceDirectory;
			newProfile.LastUsedSourceProject			= this.LastUsedSourceProject;
			newProfile.LastUsedDestination				= this.LastUsedDestination;
			newProfile.LastUsedDestinationDirectory		= this.LastUsedDestinationDirectory;
			newProfile.LastUsedFtpProfile				= this.LastUsedFtpProfile;
			newProfile.LastUsedZipFileName				= this.LastUsedZipFileName;

			newProfile.PreDeployCommand					= this.PreDeployCommand;
			newProfile.PostDeployCommand				= this.PostDeployCommand;

			// Copy of FTP Profiles
			foreach (FtpProfile fp in this.FtpProfiles)
			{
				newProfile.FtpProfiles.Add(fp.Copy());
			}
			
			// Copy of Extensions
			foreach (Extension fp in this.Extensions)
			{
				newProfile.Extensions.Add(fp.Copy());
			}

			// Copy of Selected Extensions
			foreach (Extension fp in this.SelectedExtensions)
			{
				newProfile.SelectedExtensions.Add(fp.Copy());
			}

			return newProfile;
		}

        /// <summary>
        /// Unique id for each profile.
        /// </summary>
        public int ProfileID
        {
            // Read-only; the only place it is set is the row constructor.
            get
            {
                return m_profileID;
            }
        }

        /// <summary>
        /// The user defined name for the profile.
        /// </summary>
        public string ProfileName
        {
            get
            {
                return m_profileName;
            }
            set
            {
                m_profileName = value;
            }
        }

        /// <summary>
        /// Is this the default profile.
        /// </summary>
        public bool IsDefaultProfile
        {
            get
            {
                return m_isDefaultProfile;
            }
            set
            {
                m_isDefaultProfile = value;
            }
        }

        /// <summary>
        /// Should we copy back empty directories.
        /// </summary>
        public bool CopyEmpty
        {
            get
            {
                return m_copyEmpty;
            }
            set
            {
                m_copyEmpty = value;
            }
        }

        /// <summary>
        /// Should we backup existing files.
        /// </summary>
        public bool BackupFiles
        {
            get
            {
                return m_backupFiles;
            }
            set
            {
                m_backupFiles = value;
            }
        }


        public bool BackupFilesToTemporary
        {
            get
            {
                return m_backupFilesToTemporary;
            }
            set
            {
                m_backupFilesToTemporary = value;
            }
        }


        public bool BackupFilesCreateDirectories
        {
            get
            {
                return m_backupFilesCreateDirectories;
            }
            set
            {
                m_backupFilesCreateDirectories = value;
            }
        }

        public string BackupFilesDirectory
        {
            get
            {
                return m_backupFilesDirectory;
            }
            set
            {
                m_backupFilesDirectory = value;
            }
        }

        /// <summary>
        /// Should we automatically set last used options.
        /// </summary>
        public bool AutoFillDir
        {
            get
            {
                return m_autoFillDir;
            }
            set
            {
                m_autoFillDir = value;
            }
        }

        /// <summary>
        /// Should we overwrite existing files.
        /// </summary>
        public bool OverwriteTarget
        {
            get
            {
                return m_overwriteTarget;
            }
            set
            {
                m_overwriteTarget = value;
            }
        }

        /// <summary>
        /// Should we show the files going to be copied before process starts.
        /// </summary>
        public bool ShowFilesToCopy
        {
            get
            {
                return m_showFilesToCopy;
            }
            set
            {
                m_showFilesToCopy = value;
            }
        }

        /// <summary>
        /// Should we show the folders to include before when copying.
        /// </summary>
        public bool ShowFoldersToInclude
        {
            get
            {
                return m_showFoldersToInclude;
            }
            set
            {
                m_showFoldersToInclude = value;
            }
        }

        /// <summary>
        /// Should we log on this profile.
        /// </summary>
        public bool EnableLogging
        {
            get
            {
                return m_enableLogging;
            }
            set
            {
                m_enableLogging = value;
            }
        }


        /// <summary>
        /// The default location for the log file if EnableLogging = true.
        /// </summary>
        public string LogFile
        {
            get
            {
                return m_logFile;
            }
            set
            {
                m_logFile = value;
            }
        }


        /// <summary>
        /// The last used source option.
        /// </summary>
        public SourceType LastUsedSource
        {
            get
            {
                return m_lastUsedSource;
            }
            set
            {
                m_lastUsedSource = value;
            }
        }

        /// <summary>
        /// The last used directory.
        /// </summary>
        public string LastUsedSourceDirectory
        {
            get
            {
                return m_lastUsedSourceDir;
            }
            set
            {
                m_lastUsedSourceDir = value;
            }
        }

        /// <summary>
        /// The last used project.
        /// </summary>
        public string LastUsedSourceProject
        {
            get
            {
                return m_lastUsedSourceProject;
            }
            set
            {
                m_lastUsedSourceProject = value;
            }
        }

		/// <summary>
		/// The last used destination option.
		/// </summary>
		public DestinationType LastUsedDestination
		{
			get
			{
				return m_lastUsedDestination;
			}
			set
			{
				m_lastUsedDestination = value;
			}
		}


		/// <summary>
		/// The last used destination directory.
		/// </summary>
		public string LastUsedDestinationDirectory
		{
			get
			{
				return m_lastUsedDestinationDir;
			}
			set
			{
				m_lastUsedDestinationDir = value;
			}
		}


		/// <summary>
		/// The last used ftp profile.
		/// </summary>
        public int LastUsedFtpProfile
        {
            // Holds -1 when no FTP profile has been used; with a value of 0 or more it is compared
            // by the caller against FtpProfile entries.
            get
            {
                return m_lastUsedFtpProfile;
            }
            set
            {
                m_lastUsedFtpProfile = value;
            }
        }

		public string LastUsedZipFileName
		{
			get
			{
				return m_lastUsedZipFileName;
			}
			set
			{
				m_lastUsedZipFileName = value;
			}
		}

		public string PreDeployCommand
		{
			get
			{
				return m_preDeployCommand;
			}
			set
			{
				m_preDeployCommand = value;
			}
		}


		public string PostDeployCommand
		{
			get
			{
				return m_postDeployCommand;
			}
			set
			{
				m_postDeployCommand = value;
			}

		}

        /// <summary>
        /// The list of saved FTP profiles.
        /// </summary>
        public ArrayList FtpProfiles
        {
            // Only the list reference is read-only; callers add and remove items directly, and
            // Copy relies on that.
            get
            {
                return m_ftpProfiles;
            }
        }

		/// <summary>
		/// The list of complete set of extensions.
		/// </summary>
		public ArrayList Extensions
		{
			get
			{
				return m_extensions;
			}
		}

		/// <summary>
		/// The list of selected extensions.
		/// </summary>
		public ArrayList SelectedExtensions
		{
			get
			{
				return m_selectedExtensions;
			}
		}
    }
}

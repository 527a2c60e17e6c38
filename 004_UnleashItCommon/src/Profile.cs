using System;
using System.Collections;

using UnleashIt.Common.Collections;

namespace UnleashIt.Common
{
	#region Profile

	/// <summary>
	/// Represents a saved project deployment setup.
	/// </summary>
	public sealed class Profile
	{
		#region - Private Variables -

		private int					m_profileID;

		private string				m_profileName;

		private bool				m_isDefaultProfile;
		private bool				m_copyEmpty;
		private bool				m_backupFiles;
		private bool				m_backupFilesToTemporary;
		private bool				m_backupFilesCreateDirectories;
		private string				m_backupFilesDirectory;
		private bool				m_autoFillDir;
		private bool				m_overwriteTarget;

		private SourceType			m_lastUsedSource;
		private string				m_lastUsedSourceDir;
		private string				m_lastUsedSourceProject;
		private string				m_lastUsedSourceConfig;

		private DestinationType		m_lastUsedDestination;
		private string				m_lastUsedDestinationDir;
		private int					m_lastUsedFtpProfile;
		private string				m_lastUsedZipFileName;

		private FtpProfileCollection	m_ftpProfiles;
		private MaskCollection		m_fileMasks;
		private MaskCollection		m_folderMasks;

		private bool				m_showFilesToCopy;
		private bool				m_enableLogging;
		private string				m_logFile;
		private bool				m_showFoldersToInclude;

		private string				m_preDeployCommand;
		private string				m_preDeployArguments;
		private string				m_postDeployCommand;
		private string				m_postDeployArguments;

		private ArrayList			m_activePlugins;

		#endregion

		#region - Class Public Methods -

		#region Profile(ProfilesDataSet.ProfileRow profileRow)

		/// <summary>
		/// Public constructor that initializes the <see cref="Profile"/> object
		/// with the data contained in a specified <see cref="UnleashIt.Common.ProfilesDataSet.ProfileRow"/> object.
		/// </summary>
		/// <param name="profileRow">
		/// A <see cref="UnleashIt.Common.ProfilesDataSet.ProfileRow"/> object containing
		/// the profile information to use.
		/// </param>
		public Profile(ProfilesDataSet.ProfileRow profileRow)
		{
			// Define default values.

			SourceType		lastUsedSource = SourceType.Directory;
			DestinationType	lastUsedDestination = DestinationType.Directory;

			// Set values.

			switch (profileRow.LastUsedSource)
			{
				// Stored values 0 to 2 map to source types. Any other value keeps the Directory
				// default set above, so an unknown value loads as a directory source.
				case 0: lastUsedSource = SourceType.None; break;
				case 1: lastUsedSource = SourceType.Directory; break;
				case 2: lastUsedSource = SourceType.VisualStudioProject; break;
			}

			switch (profileRow.LastUsedDestination)
			{
				// Stored values 0 to 3 map to destination types. Any other value keeps the
				// Directory default.
				case 0: lastUsedDestination = DestinationType.None; break;
				case 1: lastUsedDestination = DestinationType.Directory; break;
				case 2: lastUsedDestination = DestinationType.Ftp; break;
				case 3: lastUsedDestination = DestinationType.ZipFile; break;
			}

			// This constructor is the only place the database ID is set. The property has no
			// setter.
			m_profileID						= profileRow.ProfileID;

			m_profileName					= profileRow.ProfileName;

			m_isDefaultProfile				= profileRow.IsDefaultProfile;
			m_copyEmpty						= profileRow.CopyEmptyDirectories;
			m_backupFiles					= profileRow.BackupFiles;
			m_backupFilesToTemporary		= profileRow.BackupFilesToTemporary;
			m_backupFilesCreateDirectories	= profileRow.BackupFilesCreateDirectories;
			m_backupFilesDirectory			= profileRow.BackupFilesDirectory;
			m_autoFillDir					= profileRow.AutoFillLastUsed;
			m_overwriteTarget				= profileRow.OverwriteTarget;

			m_lastUsedSource				= lastUsedSource;
			m_lastUsedSourceDir				= profileRow.LastUsedSourceDir;
			m_lastUsedSourceProject			= profileRow.LastUsedSourceProject;
			m_lastUsedSourceConfig			= profileRow.LastUsedSourceConfig;

			m_lastUsedDestination			= lastUsedDestination;
			m_lastUsedDestinationDir		= profileRow.LastUsedDestinationDir;
			m_lastUsedFtpProfile			= profileRow.LastUsedFtpProfile;
			m_lastUsedZipFileName			= profileRow.LastUsedZipFileName;

			// The collections must exist before the child-row loops below add to them.
			m_ftpProfiles					= new FtpProfileCollection();
			m_fileMasks						= new MaskCollection();
			m_folderMasks					= new MaskCollection();
			m_activePlugins					= new ArrayList();

			m_showFilesToCopy				= profileRow.ShowFilesToCopy;
			m_enableLogging					= profileRow.EnableLogging;
			m_logFile						= profileRow.LogFile;
			m_showFoldersToInclude			= profileRow.ShowFoldersToInclude;

			m_preDeployCommand				= profileRow.PreDeployCommand;
			m_preDeployArguments			= profileRow.PreDeployArguments;
			m_postDeployCommand				= profileRow.PostDeployCommand;
			m_postDeployArguments			= profileRow.PostDeployArguments;

			// Add child rows to collections.

			foreach (ProfilesDataSet.FtpProfileRow profileRowFtp in profileRow.GetFtpProfileRows())
			{
				// Each child row is wrapped in its own object, so the collections hold these
				// objects and not the rows.
				m_ftpProfiles.Add(new FtpProfile(profileRowFtp));
			}

			foreach (ProfilesDataSet.FileMaskRow profileRowFileMask in profileRow.GetFileMaskRows())
			{
				m_fileMasks.Add(new Mask(profileRowFileMask));
			}

			foreach (ProfilesDataSet.FolderMaskRow profileRowFolderMask in profileRow.GetFolderMaskRows())
			{
				m_folderMasks.Add(new Mask(profileRowFolderMask));
			}

			foreach (ProfilesDataSet.ActivePluginRow profileRowActivePlugin in profileRow.GetActivePluginRows())
			{
				// Each plug-in is stored as a Guid. Copy and any caller that enumerates
				// ActivePlugins cast the items back to Guid.
				m_activePlugins.Add(new Guid(profileRowActivePlugin.PluginUID));
			}
		}

		#endregion
		#region Profile(...)

		/// <summary>
		/// Public constructor that initializes the <see cref="Profile"/> object
		/// with the specified settings.
		/// </summary>
		public Profile(
            string profileName,
            bool isDefaultProfile,
            bool copyEmpty,
            bool backupFiles,
            bool backupFilesToTemporary,
            bool backupFilesCreateDirectories,
            string backupFilesDirectory,
            bool autoFillDir,
            bool overwriteTarget,
            bool showFilesToCopy,
            bool showFoldersToInclude,
            bool enableLogging,
            string logFile,
            string preDeployCommand,
            string preDeployArguments,
            string postDeployCommand,
            string postDeployArguments)
		{
			// Set values.

			m_profileName					= profileName;
			m_isDefaultProfile				= isDefaultProfile;
			m_copyEmpty						= copyEmpty;
			m_backupFiles					= backupFiles;
			m_backupFilesToTemporary		= backupFilesToTemporary;
			m_backupFilesCreateDirectories	= backupFilesCreateDirectories;
			m_backupFilesDirectory			= backupFilesDirectory;
			m_autoFillDir					= autoFillDir;
			m_overwriteTarget				= overwriteTarget;

			// A new profile starts with Directory as both source and destination and with empty
			// strings for every path. IsReadyForDeployment therefore returns false until the paths
			// are filled in.
			m_lastUsedSource				= SourceType.Directory;
			m_lastUsedSourceDir				= "";
			m_lastUsedSourceProject			= "";
			m_lastUsedSourceConfig			= "";

			m_lastUsedDestination			= DestinationType.Directory;
			m_lastUsedDestinationDir		= "";
			// -1 means no FTP profile has been chosen. IsReadyForDeployment treats any value of
			// zero or less as unset.
			m_lastUsedFtpProfile			= -1;
			m_lastUsedZipFileName			= "";

			m_ftpProfiles					= new FtpProfileCollection();
			m_fileMasks						= new MaskCollection();
			m_folderMasks					= new MaskCollection();
			m_activePlugins					= new ArrayList();

			m_showFilesToCopy				= showFilesToCopy;
			m_enableLogging					= enableLogging;
			m_logFile						= logFile;
			m_showFoldersToInclude			= showFoldersToInclude;

			m_preDeployCommand				= preDeployCommand;
			m_preDeployArguments			= preDeployArguments;
			m_postDeployCommand				= postDeployCommand;
			m_postDeployArguments			= postDeployArguments;
			
			m_activePlugins					= new ArrayList();
		}

		#endregion

		#region Profile()

		/// <summary>
		/// Private constructor to create a new blank <see cref="Profile"/> object.
		/// </summary>
		private Profile()
		{
			// Only the collections are created here. Copy fills in every other value through the
			// properties. Without these lines, the Add calls in Copy would hit null collections.
			m_ftpProfiles	= new FtpProfileCollection();
			m_fileMasks		= new MaskCollection();
			m_folderMasks	= new MaskCollection();
			m_activePlugins	= new ArrayList();
		}

		#endregion

		#region ToString()

		/// <summary>
		/// Returns the String representation of the object.
		/// </summary>
		/// <returns>
		/// A String that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return m_profileName;
		}

		#endregion

		#region Copy()

		/// <summary>
		/// Copies an existing <see cref="Profile"/> object and all its properties/methods to a new instance of the object.
		/// </summary>
		/// <returns>
		/// The new <see cref="Profile"/> object.
		/// </returns>
		public Profile Copy()
		{
			// The new instance never gets a database ID, so ProfileID stays 0 on a copy.
			Profile profile = new Profile();

			profile.ProfileName						= this.ProfileName;
			profile.IsDefaultProfile				= this.IsDefaultProfile;
			profile.CopyEmpty						= this.CopyEmpty;
			profile.BackupFiles						= this.BackupFiles;
			profile.BackupFilesToTemporary			= this.BackupFilesToTemporary;
			profile.BackupFilesCreateDirectories	= this.BackupFilesCreateDirectories;
			profile.BackupFilesDirectory			= this.BackupFilesDirectory;
			profile.AutoFillDir						= this.AutoFillDir;
			profile.OverwriteTarget					= this.OverwriteTarget;
			profile.ShowFilesToCopy					= this.ShowFilesToCopy;
			profile.ShowFoldersToInclude			= this.ShowFoldersToInclude;
			profile.EnableLogging					= this.EnableLogging;
			profile.LogFile							= this.LogFile;
			profile.LastUsedSource					= this.LastUsedSource;
			profile.LastUsedSourceDirectory			= this.LastUsedSourceDirectory;
			profile.LastUsedSourceProject			= this.LastUsedSourceProject;
			profile.LastUsedSourceConfig			= this.LastUsedSourceConfig;
			profile.LastUsedDestination				= this.LastUsedDestination;
			profile.LastUsedDestinationDirectory	= this.LastUsedDestinationDirectory;
			profile.LastUsedFtpProfile				= this.LastUsedFtpProfile;
			profile.LastUsedZipFileName				= this.LastUsedZipFileName;
			profile.PreDeployCommand				= this.PreDeployCommand;
			profile.PreDeployArguments				= this.PreDeployArguments;
			profile.PostDeployCommand				= this.PostDeployCommand;
			profile.PostDeployArguments				= this.PostDeployArguments;

			// Each FTP profile and mask is copied item by item. Changes to the copy's children
			// then do not reach this profile's children.
			foreach (FtpProfile ftpProfile in this.FtpProfiles)
				profile.FtpProfiles.Add(ftpProfile.Copy());

			foreach (Mask mask in this.FileMasks)
				profile.FileMasks.Add(mask.Copy());

			foreach (Mask mask in this.FoldersToExcludeMasks)
				profile.FoldersToExcludeMasks.Add(mask.Copy());

			// Guid is a value type, so adding it stores an independent copy. No Copy call is
			// needed here.
			foreach (Guid pluginUID in this.ActivePlugins)
				profile.ActivePlugins.Add(pluginUID);

			return profile;
		}

		#endregion

		#region IsReadyForDeployment()

		/// <summary>
		/// Determines whether the deployment profile has all the necessary information
		/// such that populating the user interface on form load is possible.
		/// </summary>
		/// <returns>
		/// True if all the profile settings have been specified, false otherwise.
		/// </returns>
		public bool IsReadyForDeployment()
		{
			// Make sure that the source details still exist for this profile instance.

			if (this.LastUsedSource == UnleashIt.Common.SourceType.Directory)
			{
				// A value holding only whitespace counts as empty.
				if (this.LastUsedSourceDirectory.Trim().Length <= 0)
					return false;
			}
			else if (this.LastUsedSource == UnleashIt.Common.SourceType.VisualStudioProject)
			{
				// A project source needs both a project and a build configuration. If either is
				// blank, the profile is not ready.
				if ((this.LastUsedSourceProject.Trim().Length <= 0)
					|| (this.LastUsedSourceConfig.Trim().Length <= 0))
				{
					return false;
				}
			}

			// Make sure that the destination details still exist for this profile instance.

			if (this.LastUsedDestination == UnleashIt.Common.DestinationType.Directory)
			{
				// Only the field for the selected destination type is checked. Values kept for
				// other destination types are ignored.
				if (this.LastUsedDestinationDirectory.Trim().Length <= 0)
					return false;
			}
			else if (this.LastUsedDestination == UnleashIt.Common.DestinationType.Ftp)
			{
				// The FTP profile is tracked by a number, not by a reference into FtpProfiles.
				// Zero and the -1 default both mean not set.
				if (this.LastUsedFtpProfile <= 0)
					return false;
			}
			else if (this.LastUsedDestination == UnleashIt.Common.DestinationType.ZipFile)
			{
				if (this.LastUsedZipFileName.Trim().Length <= 0)
					return false;
			}

			// Determine if at least one file mask is selected.

			bool fileMaskSelected = false;

			// If the collection is empty or no mask is selected, the result is false. The loop
			// keeps running after the first match, but that does not change the result.
			foreach (Mask mask in this.FileMasks)
			{
				if (mask.IsSelected == true)
					fileMaskSelected = true;
			}

			return fileMaskSelected;
		}

		#endregion

		#endregion

		#region - Class Public Properties -

		#region ProfileID
		
		/// <summary>
		/// Get the unique ID in the database for the profile object.
		/// </summary>
		public int ProfileID
		{
			// Read-only, because the ID comes from the database row. Profiles built by the other
			// constructors or by Copy report 0.
			get { return m_profileID; }
		}

		#endregion

		#region ProfileName
		
		/// <summary>
		/// Get or set the name of the deployment profile.
		/// </summary>
		public string ProfileName
		{
			get { return m_profileName; }
			set { m_profileName = value; }
		}

		#endregion

		#region IsDefaultProfile
		
		/// <summary>
		/// Get or set a value indicating whether the deployment profile
		/// is the default profile to load the application with.
		/// </summary>
		public bool IsDefaultProfile
		{
			get { return m_isDefaultProfile; }
			set { m_isDefaultProfile = value; }
		}

		#endregion

		#region CopyEmpty
		
		/// <summary>
		/// Get or set a value indicating whether empty folders should be deployed.
		/// </summary>
		public bool CopyEmpty
		{
			get { return m_copyEmpty; }
			set { m_copyEmpty = value; }
		}

		#endregion

		#region BackupFiles
		
		/// <summary>
		/// Get or set a value indicating whether target files should be backed up.
		/// </summary>
		public bool BackupFiles
		{
			get { return m_backupFiles; }
			set { m_backupFiles = value; }
		}

		#endregion

		#region BackupFilesToTemporary
		
		/// <summary>
		/// Get or set a value indicating whether target files should be backed up
		/// to a temporary location.
		/// </summary>
		public bool BackupFilesToTemporary
		{
			get { return m_backupFilesToTemporary; }
			set { m_backupFilesToTemporary = value; }
		}

		#endregion

		#region BackupFilesCreateDirectories
		
		/// <summary>
		/// Get or set a value indicating whether target files should be backed up
		/// to dated directories below the backup location.
		/// </summary>
		public bool BackupFilesCreateDirectories
		{
			get { return m_backupFilesCreateDirectories; }
			set { m_backupFilesCreateDirectories = value; }
		}

		#endregion

		#region BackupFilesDirectory
		
		/// <summary>
		/// Get or set the backup directory to use when backing up target files.
		/// </summary>
		public string BackupFilesDirectory
		{
			get { return m_backupFilesDirectory; }
			set { m_backupFilesDirectory = value; }
		}

		#endregion

		#region AutoFillDir
		
		/// <summary>
		/// Get or set a value indicating whether the last used directories should
		/// automatically be populated each time the application loads.
		/// </summary>
		public bool AutoFillDir
		{
			get { return m_autoFillDir; }
			set { m_autoFillDir = value; }
		}

		#endregion

		#region OverwriteTarget

		/// <summary>
		/// Get or set a value indicating whether the target should automatically
		/// be overwritten each time new files are deployed.
		/// </summary>
		public bool OverwriteTarget
		{
			get { return m_overwriteTarget; }
			set { m_overwriteTarget = value; }
		}

		#endregion

		#region ShowFilesToCopy
		
		/// <summary>
		/// Get or set a value indicating whether a screen should be displayed showing
		/// all the files which will be included in a deployment.
		/// </summary>
		public bool ShowFilesToCopy
		{
			get { return m_showFilesToCopy; }
			set { m_showFilesToCopy = value; }
		}

		#endregion

		#region ShowFoldersToInclude
		
		/// <summary>
		/// Get or set a value indicating whether a screen should be displayed showing
		/// all the folders which will need to be created during a deployment.
		/// </summary>
		public bool ShowFoldersToInclude
		{
			get { return m_showFoldersToInclude; }
			set { m_showFoldersToInclude = value; }
		}
		#endregion

		#region EnableLogging
		
		/// <summary>
		/// Get or set a value indicating whether deployments should be logged.
		/// </summary>
		public bool EnableLogging
		{
			get { return m_enableLogging; }
			set { m_enableLogging = value; }
		}

		#endregion

		#region LogFile
		
		/// <summary>
		/// Get or set the log file to use when deployments are logged.
		/// </summary>
		public string LogFile
		{
			get { return m_logFile; }
			set { m_logFile = value; }
		}

		#endregion

		#region - Source & Destination -

		#region LastUsedSource
		
		/// <summary>
		/// Get or set the last deployment source type used.
		/// </summary>
		public SourceType LastUsedSource
		{
			get { return m_lastUsedSource; }
			set { m_lastUsedSource = value; }
		}

		#endregion

		#region LastUsedSourceDirectory
		
		/// <summary>
		/// Get or set the last source directory used.
		/// </summary>
		public string LastUsedSourceDirectory
		{
			get { return m_lastUsedSourceDir; }
			set { m_lastUsedSourceDir = value; }
		}

		#endregion

		#region LastUsedSourceProject
		
		/// <summary>
		/// Get or set the last source Visual Studio project used.
		/// </summary>
		public string LastUsedSourceProject
		{
			get { return m_lastUsedSourceProject; }
			set { m_lastUsedSourceProject = value; }
		}

		#endregion

		#region LastUsedSourceConfig
		
		/// <summary>
		/// Get or set the last source Visual Studio build configuration used.
		/// </summary>
		public string LastUsedSourceConfig
		{
			get { return m_lastUsedSourceConfig; }
			set { m_lastUsedSourceConfig = value; }
		}

		#endregion

		#region LastUsedDestination
		
		/// <summary>
		/// Get or set the last deployment destination type used.
		/// </summary>
		public DestinationType LastUsedDestination
		{
			get { return m_lastUsedDestination; }
			set { m_lastUsedDestination = value; }
		}

		#endregion

		#region LastUsedDestinationDirectory
		
		/// <summary>
		/// Get or set the last destination directory used.
		/// </summary>
		public string LastUsedDestinationDirectory
		{
			get { return m_lastUsedDestinationDir; }
			set { m_lastUsedDestinationDir = value; }
		}

		#endregion

		#region LastUsedFtpProfile
		
		/// <summary>
		/// Get or set the last destination FTP profile used.
		/// </summary>
		public int LastUsedFtpProfile
		{
			get { return m_lastUsedFtpProfile; }
			set { m_lastUsedFtpProfile = value; }
		}

		#endregion

		#region LastUsedZipFileName

		/// <summary>
		/// Get or set the last destination Zip file used.
		/// </summary>
		public string LastUsedZipFileName
		{
			get { return m_lastUsedZipFileName; }
			set { m_lastUsedZipFileName = value; }
		}

		#endregion

		#endregion

		#region - Pre & Post Deploy -

		#region PreDeployCommand

		/// <summary>
		/// Get or set the command line to run immediately before deployment.
		/// </summary>
		public string PreDeployCommand
		{
			get { return m_preDeployCommand; }
			set { m_preDeployCommand = value; }
		}

		#endregion

		#region PostDeployCommand

		/// <summary>
		/// Get or set the command line to run immediately after deployment.
		/// </summary>
		public string PostDeployCommand
		{
			get { return m_postDeployCommand; }
			set { m_postDeployCommand = value; }
		}

		#endregion

		#region PreDeployArguments

		/// <summary>
		/// Get or set the arguments to send with the pre-deploy command.
		/// </summary>
		public string PreDeployArguments
		{
			get { return m_preDeployArguments; }
			set { m_preDeployArguments = value; }
		}

		#endregion

		#region PostDeployArguments

		/// <summary>
		/// Get or set the arguments to send with the post-deploy command.
		/// </summary>
		public string PostDeployArguments
		{
			get { return m_postDeployArguments; }
			set { m_postDeployArguments = value; }
		}

		#endregion

		#endregion

		#region - Child Collections -

		#region FtpProfiles
		
		/// <summary>
		/// Get the list of available Ftp profiles in the <see cref="Profile"/>.
		/// </summary>
		public FtpProfileCollection FtpProfiles
		{
			// Returns the live collection, not a copy. Callers add and remove FTP profiles through
			// it, and Copy fills the new instance the same way.
			get { return m_ftpProfiles; }
		}

		#endregion

		#region FileMasks
		
		/// <summary>
		/// Get the list of available File Masks in the <see cref="Profile"/>.
		/// </summary>
		public MaskCollection FileMasks
		{
			// Returns the live collection. IsReadyForDeployment needs at least one mask in it with
			// IsSelected set.
			get { return m_fileMasks; }
		}

		#endregion

		#region FoldersToExcludeMasks
		
		/// <summary>
		/// Get the list of available Folder Exclude Masks in the <see cref="Profile"/>.
		/// </summary>
		public MaskCollection FoldersToExcludeMasks
		{
			// Backed by the folder-mask field. This is the collection the constructor fills from
			// the folder-mask child rows.
			get { return m_folderMasks; }
		}

		#endregion

		#region ActivePlugins

		/// <summary>
		/// Get the list of available Plugin Unique Identifiers that are active.
		/// </summary>
		public ArrayList ActivePlugins
		{
			// An untyped list whose items are Guid values. Anything added that is not a Guid will
			// make the foreach in Copy throw an invalid cast.
			get { return m_activePlugins; }
		}

		#endregion

		#endregion

		#endregion
	}

	#endregion
}

/*
 * Runs an unattended deployment from command-line switches, or starts the GUI executable when none
 * of /u, /h or /? is given. The Unattended constructor does all the work in one pass: it parses
 * switches into fields, checks that the needed ones are present, and builds file-include and
 * folder-exclude mask collections from the switches or a saved profile. It then picks a transfer
 * object for the destination and calls RetrieveFolders, RetrieveFiles, an optional Backup, and
 * Transfer in that order. On bad input it prints an error line and returns before anything is
 * deployed.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt.Console
{
	public class Unattended
	{
		#region Members
		
		private string m_profile = "";
		private string m_sourceDir = "";
		private string m_vsProject = "";
		private string m_vsProjectConfig = "";
		private string m_destDir = "";
		private string m_ftpServer = "";
		private int m_ftpPort = 21;
		private string m_ftpRemoteDirectory = "";
		private string m_ftpUser = "";
		private string m_ftpPassword = "";
		private bool m_ftpPassive = false;
		private string m_zipFile = "";
		private bool m_overwriteOlderFiles = false;
		private bool m_copyEmptyDirectories = false;
		private string m_fileMasks = "";
		private string m_folderMasks = "";
		private string m_backupDir = "";
		/// <summary>
		/// Stays None until /s: or /vs: sets it, and the later switch wins. For example, "/s:a
		/// /vs:b" gives VisualStudioProject, while m_sourceDir keeps "a".
		/// </summary>
		private SourceType m_sourceType = SourceType.None;
		/// <summary>
		/// Set by /d:, /f or /z:, and the last one given wins. Validation and the choice of
		/// transfer class both depend on it.
		/// </summary>
		private DestinationType m_deployType = DestinationType.None;
		
		#endregion
		
		#region Constructors and Destructors
		
		[ STAThread ]
		static void Main(string[] args)
		{
			// True here means "launch the GUI", not "print help". Console help is printed by the
			// constructor when /h or /? is seen.
			bool showHelp = true;
			
			if (args.Length > 0)
			{
				foreach (string anArg in args) 
				{
					// Matches case-insensitively and in any position, so "/U" anywhere among the
					// arguments selects console mode.
					if (anArg.ToLower() == "/u" || anArg.ToLower() == "/h" || anArg.ToLower() == "/?")
					{
						showHelp = false;
						break;
					}
				}
			}
			
			if (showHelp) 
				Process.Start(Path.Combine(Application.StartupPath, "UnleashIt-GUI.exe"));
			else 
				new Unattended(args);
		}
		
		private Unattended(string[] arguments) 
		{
			MaskCollection includedFiles = new MaskCollection();
			MaskCollection excludedDirs = new MaskCollection();
			
			System.Console.WriteLine("\n-- Running Unleash It in Unattended Mode, v" + Config.ApplicationVersion.ToString() + " --\n");			
			
			// Arguments are handled left to right, so a repeated switch overwrites its earlier
			// value. Unknown switches, including /u itself, match no branch and are ignored.
			foreach (string anArg in arguments) 
			{
				try 
				{
					// Help returns at once, even if valid deployment switches came before it.
					if (anArg.ToLower() == "/h" || anArg.ToLower() == "/?") 
					{
						ShowHelp();
						return;
					}
					// Only the prefix is lowered, and Substring cuts the original argument, so
					// values keep their case. Prefixes don't collide: "/fpwd:" fails
					// StartsWith("/fp:") because its fourth character is 'w', and "/vsc:" likewise
					// fails "/vs:".
					if (anArg.ToLower().StartsWith("/p:")) 
					{ 
						m_profile = anArg.Substring(3); 
					} 
					else if (anArg.ToLower().StartsWith("/s:")) 
					{ 
						m_sourceDir = anArg.Substring(3); m_sourceType = SourceType.Directory; 
					}
					else if (anArg.ToLower().StartsWith("/vs:")) 
					{ 
						m_vsProject = anArg.Substring(4); m_sourceType = SourceType.VisualStudioProject; 
					}
					else if (anArg.ToLower().StartsWith("/vsc:")) 
					{ 
						m_vsProjectConfig = anArg.Substring(5); 
					}
					else if (anArg.ToLower().StartsWith("/d:")) 
					{ 
						m_destDir = anArg.Substring(3); m_deployType = DestinationType.Directory; 
					}
					else if (anArg.ToLower() == "/f") 
					{ 
						m_deployType = DestinationType.Ftp; 
					}
					else if (anArg.ToLower().StartsWith("/fs:")) 
					{ 
						m_ftpServer = anArg.Substring(4); 
					}
					else if (anArg.ToLower().StartsWith("/fp:")) 
					{ 
						// A non-numeric or out-of-range port makes int.Parse throw, and the catch
						// below turns that into the generic argument error.
						m_ftpPort = int.Parse(anArg.Substring(4)); 
					}
					else if (anArg.ToLower().StartsWith("/fd:")) 
					{ 
						m_ftpRemoteDirectory = anArg.Substring(4); 
					}
					else if (anArg.ToLower().StartsWith("/fu:")) 
					{ 
						m_ftpUser = anArg.Substring(4); 
					}
					else if (anArg.ToLower().StartsWith("/fpwd:")) 
					{ 
						m_ftpPassword = anArg.Substring(6); 
					}
					else if (anArg.ToLower().StartsWith("/fpasv")) 
					{ 
						// Uses a prefix test with no colon, so any argument beginning with
						// "/fpasv" turns passive mode on.
						m_ftpPassive = true; 
					}
					else if (anArg.ToLower().StartsWith("/z:")) 
					{ 
						m_zipFile = anArg.Substring(3); 
						m_deployType = DestinationType.ZipFile; 
					}
					else if (anArg.ToLower() == "/o") 
					{ 
						m_overwriteOlderFiles = true; 
					}
					else if (anArg.ToLower() == "/c") 
					{ 
						m_copyEmptyDirectories = true; 
					}
					else if (anArg.ToLower().StartsWith("/masks:")) 
					{ 
						m_fileMasks = anArg.Substring(7); 
					}
					else if (anArg.ToLower().StartsWith("/folders:")) 
					{ 
						m_folderMasks = anArg.Substring(9); 
					}
					else if (anArg.ToLower().StartsWith("/b:")) 
					{ 
						m_backupDir = anArg.Substring(3); 
					}
				} 
				catch 
				{
					System.Console.WriteLine("Error: One or more arguments is not correctly specified. Please view the help for more information.");
					return;
				}
			}
			
			// Test arguments
			
			if (m_deployType == DestinationType.None) 
			{
				System.Console.WriteLine("Error: No deployment type specified. Please view the help for more information.");
				return;
			}
			
			if (m_deployType == DestinationType.Directory && m_destDir == "") 
			{
				System.Console.WriteLine("Error: Destination Directory not specified. Please view the help for more information.");
				return;
			}
			
			if (m_deployType == DestinationType.Ftp) 
			{
				// Rejects a port of zero or below, such as "/fp:-1". The remote directory may stay
				// empty.
				if (m_ftpServer == "" || m_ftpUser == "" || m_ftpPassword == "" || m_ftpPort <= 0) 
				{
					System.Console.WriteLine("Error: Incomplete information supplied for FTP Deployment. Please view the help for more information.");
					return;
				}
			}
			
			if (m_deployType == DestinationType.ZipFile && m_zipFile == "") 
			{
				System.Console.WriteLine("Error: Zip File not specified. Please view the help for more information.");
				return;
			}
			
			if (m_sourceType == SourceType.None) 
			{
				System.Console.WriteLine("Error: No source specified. Please view the help for more information.");
				return;
			}
			
			if (m_sourceDir == "" && m_sourceType == SourceType.Directory) 
			{
				System.Console.WriteLine("Error: No source directory specified. Please view the help for more information.");
				return;
			}
			
			if (m_vsProject == "" && m_sourceType == SourceType.VisualStudioProject) 
			{
				System.Console.WriteLine("Error: No Visual Studio .NET Project specified. Please view the help for more information.");
				return;
			}
			
			// There must be a file-mask source: either a profile or /masks:. Folder masks are
			// optional.
			if (m_profile == "" && m_fileMasks == "")
			{
				System.Console.WriteLine("Error: No profile specified, and no file masks supplied. Please view the help for more information.");
				return;
			}
			
			// Find the profile, if one is supplied
			
			Profile subProfile = FindProfile(m_profile);
			
			// A name was given but FindProfile matched nothing.
			if (subProfile == null && m_profile != "") 
			{
				System.Console.WriteLine("Error: Could not find profile.");
				return;
			}
			
			if (subProfile != null) 
			{
				// The switches can only turn these options on. When a switch is absent, the
				// profile's value is used, so the command line cannot force false over a profile's
				// true.
				if (m_overwriteOlderFiles == false) 
				{
					m_overwriteOlderFiles = subProfile.OverwriteTarget;
				}
				
				if (m_copyEmptyDirectories == false) 
				{
					m_copyEmptyDirectories = subProfile.CopyEmpty;
				}
				
				// /masks: replaces the profile's file masks outright; the two lists are never
				// merged. Only masks marked selected in the profile are copied.
				if (m_fileMasks == "") 
				{
					foreach (Mask aMask in subProfile.FileMasks) 
					{
						if (aMask.IsSelected) 
						{
							includedFiles.Add(aMask);
						}
					}
				} 
				else 
				{
					// Entries that are empty or only whitespace are skipped, but kept entries are
					// added untrimmed. For example, "*.aspx;; *.dll" yields "*.aspx" and " *.dll".
					string[] masks = m_fileMasks.Split(';');
					
					foreach (string aMask in masks) 
					{
						if (aMask.Trim().Length > 0)
						{
							includedFiles.Add(new Mask(aMask, true));
						}
					}
				}
				
				if (m_folderMasks == "") 
				{
					foreach (Mask aMask in subProfile.FoldersToExcludeMasks) 
					{
						if (aMask.IsSelected)
						{
							excludedDirs.Add(aMask);
						}
					}
				} 
				else 
				{
					string[] masks = m_folderMasks.Split(';');
					
					foreach (string aMask in masks) 
					{
						if (aMask.Trim().Length > 0)
						{
							excludedDirs.Add(new Mask(aMask, true));
						}
					}
				}
			} 
			else 
			{
				// The check above guarantees m_fileMasks is non-empty on this branch, because
				// there is no profile.
				string[] masks = m_fileMasks.Split(';');
					
				foreach (string aMask in masks) 
				{
					if (aMask.Trim().Length > 0)
					{
						includedFiles.Add(new Mask(aMask, true));
					}
				}
				
				 // When /folders: is absent, Split("") returns one empty string, which is skipped,
				 // so no folders are excluded.
				 masks = m_folderMasks.Split(';');
					
				foreach (string aMask in masks) 
				{
					if (aMask.Trim().Length > 0)
					{
						excludedDirs.Add(new Mask(aMask, true));
					}
				}
			}
			
			TransferBase transfer = null;
			string deployTo = "";
			string sourceDir = "";
			
			// Set the new TransferBase to the DestinationType
			
			switch (m_deployType) 
			{ 
				case DestinationType.Directory:
					transfer = new FileSystemTransfer(includedFiles, excludedDirs);
					deployTo = m_destDir;
					break;
				case DestinationType.Ftp:
					// The profile name is left empty. Server, credentials, remote directory, port
					// and passive flag all travel in this object rather than in deployTo.
					FtpProfile ftpProfile = new FtpProfile("", m_ftpServer, m_ftpUser, m_ftpPassword, m_ftpRemoteDirectory, m_ftpPort, m_ftpPassive);
					transfer = new FtpTransfer(includedFiles, excludedDirs, ftpProfile);
					// FTP targets come from ftpProfile, so the destination string passed to Backup
					// and Transfer is empty.
					deployTo = "";
					break;
				case DestinationType.ZipFile:
					transfer = new ZipTransfer(includedFiles, excludedDirs);
					deployTo = m_zipFile;
					break;
			}
			
			// Prepare the folder transfer
			
			if (m_sourceType == SourceType.Directory)
			{
				// Folders are gathered before files. The VS overload also takes the configuration
				// name, which may be empty if /vsc: was not given.
				transfer.RetrieveFolders(m_sourceDir);
			} 
			else if (m_sourceType == SourceType.VisualStudioProject)
			{
				transfer.RetrieveFolders(m_vsProject, m_vsProjectConfig);
			}
			
			// Prepare the file transfer
				
			if (m_sourceType == SourceType.Directory) 
			{
				transfer.RetrieveFiles(m_sourceDir);
				sourceDir = m_sourceDir;
			}
			else if (m_sourceType == SourceType.VisualStudioProject)  
			{
				transfer.RetrieveFiles(m_vsProject, m_vsProjectConfig);
				// For a project source, the project file path itself is the source passed to
				// Transfer.
				sourceDir = m_vsProject;
			}
			
			// The backup folder is deleted recursively and then recreated, so it ends up holding
			// only this run's copy. Backup runs before Transfer so it captures the destination
			// before it is overwritten.
			if (m_backupDir.Length > 0) 
			{
				if (Directory.Exists(m_backupDir)) Directory.Delete(m_backupDir, true);
				Directory.CreateDirectory(m_backupDir);
				transfer.Backup(deployTo, m_backupDir);
			}
			
			// Do the transfer
			
			if (m_sourceType == SourceType.Directory) 
			{
				transfer.Transfer(sourceDir, deployTo, m_overwriteOlderFiles, m_copyEmptyDirectories);	
			}
			else 
			{
				// Project sources use the overload that also takes the build configuration.
				transfer.Transfer(sourceDir, m_vsProjectConfig, deployTo, m_overwriteOlderFiles, m_copyEmptyDirectories);	
			}
			
			// Printed after Transfer returns; no result from Transfer is checked here.
			System.Console.WriteLine("Finished Deploying Files");
		}
		#endregion
		
		#region Methods
		
		private void ShowHelp() 
		{
			System.Console.WriteLine("\t\t-- Required Options --");
			
			System.Console.WriteLine("/u\t\t\tRuns Unleash It in Unattended Mode");
			System.Console.WriteLine("/p:\"Profile Name\"\tUses the profile, if found, for settings.");
			System.Console.WriteLine("/s:\"Source Directory\"\tSets the Source Directory.");
			System.Console.WriteLine("\tOR");
			System.Console.WriteLine("/vs:\"VS Project File\"\tSets the Visual Studio .NET Project File.");
			System.Console.WriteLine("/vsc:\"Config Name\"\tSets the Configuration to use to deploy DLLs.");
			System.Console.WriteLine("");
			System.Console.WriteLine("\t\t-- UNC Deployment Method --");
			System.Console.WriteLine("/d:\"Dest. Direcotry\"\tSets the Destination Directory.");
			System.Console.WriteLine("");
			System.Console.WriteLine("\t\t-- FTP Deployment Method --");
			System.Console.WriteLine("/f\t\t\tUses FTP as its deployment method.");
			System.Console.WriteLine("/fs:\"Address\"\t\tSets the Server Address for FTP Mode.");
			System.Console.WriteLine("/fp:\"Port\"\t\tSets the Port for FTP Mode.");
			System.Console.WriteLine("/fd:\"Directory\"\t\tSets the remote directory for FTP Mode.");
			System.Console.WriteLine("/fu:\"Username\"\t\tSets the user to connect via FTP.");
			System.Console.WriteLine("/fpwd:\"Password\"\tSets the password to connect via FTP.");
			System.Console.WriteLine("/fpasv\t\t\tTells the FTP deployment to use passive transfer.");
			System.Console.WriteLine("");
			System.Console.WriteLine("\t\t-- ZIP Deployment Method --");
			System.Console.WriteLine("/z:\"Zip File\"\t\tSets the zip file to use for ZIP Mode.");
			System.Console.WriteLine("");
			System.Console.WriteLine("\t\t-- Optional Arguments --");
			System.Console.WriteLine("/o\t\t\tOverrides the profile config to overwrite older files.");
			System.Console.WriteLine("/c\t\t\tOverrides the profile config to copy empty directories.");
			System.Console.WriteLine("/masks:\"Masks\"\t\tOverrides the profile config for file masks.\n\t\t\tShould be semi-colon delimited.\n\t\t\tIE: /masks:\"*.aspx;*.ascx;*.dll\"");
			System.Console.WriteLine("/folders:\"Folders\"\tOverrides the profile config for excluded folder masks\n\t\t\tShould be semi-colon delimited.\n\t\t\tIE: /folders:\"_vti_*;_private\"");
			System.Console.WriteLine("/b:\"Backup Directory\"\tWill backup the destination files to this directory\n\t\t\tprior to deploying. This will not work with zip\n\t\t\tdeployment. All files/folders will be removed in this\n\t\t\tdirectory as well.");
		}
		
		/// <summary>
		/// Loads a new Config and returns the first profile whose name matches case-insensitively,
		/// or null when none does.
		/// </summary>
		private Profile FindProfile(string profileName)
		{
			Config config = new Config();
			Profile foundProfile = null;
			
			foreach(Profile profile in config.Profiles) 
			{
				if (profile.ProfileName.ToLower() == profileName.ToLower()) 
				{
					foundProfile = profile;
					break;
				}
			}
			
			return foundProfile;
		}
		
		#endregion
	}
}

using System;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using System.IO;
using System.Text; 
using System.Web.Services; 
using System.Collections;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using pelbeDex.Apps.WebDeploy.Common.FTP;

namespace pelbeDex.Apps.WebDeploy.Common
{
	/// <summary>
	/// Contains methods for copying files to a remote web site using FTP.
	/// </summary>
	public sealed class FtpMethods : ITransferMethods
	{		
		#region " Constructor "

		public FtpMethods()
		{
		}
		
		#endregion
		
		#region " Statics "

		#endregion

		#region " Private Members "
		private string[] m_extensions = new string[] {};
		private ArrayList m_failedFiles = new ArrayList();
		private ProgressBar m_progressBar = null;
		private int m_filesCopied = 0;
		private StatusBarPanel m_infoPanel = null;
		private ArrayList m_copiedFiles = new ArrayList();
		private FTPClient m_client = null;
		private FileCopyInfoList m_filesToCopy = new FileCopyInfoList();
		private FolderCopyInfoList m_foldersToInclude = new FolderCopyInfoList();
		private ArrayList m_fileMasks = new ArrayList();
		#endregion
		
		#region " Overrides "

		#endregion

		#region " Properties "
		/// <summary>
		/// Gets or sets the value of the file extensions to copy.
		/// </summary>
		/// <value>An array of file extensions.</value>
		public string[] Extensions
		{
			get { return m_extensions; }
			set { m_extensions = value; }
		}
		/// <summary>
		/// Provides an ArrayList of files that could not copy.
		/// </summary>
		public ArrayList FailedFiles
		{
			get { return m_failedFiles; }
		}
		/// <summary>
		/// Provides the number of files copied.
		/// </summary>
		public int FilesCopied
		{
			get { return m_filesCopied; }
		}
		/// <summary>
		/// Provides an ArrayList containing full path to all files copied.
		/// </summary>
		public ArrayList CopiedFiles
		{
			get { return m_copiedFiles; }
		}
		/// <summary>
		/// Provides the total size of the files copied.
		/// </summary>
		public long DirectorySize
		{
			get 
			{
				long total = 0;
				foreach(FileCopyInfo fci in FilesToCopy)
				{
					total += fci.Size;
				}
				return total;
			}
		}
		/// <summary>
		/// Provides a FileCopyInfoList object containing FileCopyInfo objects of the files affected.
		/// </summary>
		public FileCopyInfoList FilesToCopy
		{
			get { return m_filesToCopy; }
		}
		/// <summary>
		/// Provicdes a FolderCopyInfoList object containing FolderCopyInfo objects of the folders affected.
		/// </summary>
		public FolderCopyInfoList FoldersToInclude
		{
			get { return m_foldersToInclude; }
		}
		#endregion
		
		#region " Methods "
		/// <summary>
		/// Copies files from one location to another via FTP.
		/// </summary>
		/// <param name="source">The path to copy from.</param>
		/// <param name="destination">The path to copy to.</param>
		/// <param name="type">A TraverseType indicating the type of operation being executed.</param>
		/// <param name="progressBar">A ProgressBar object indicating the calling
		/// applications progress bar.</param>
		/// <param name="infoPanel">A StatusBar object indicating the calling applications
		/// information panel.</param>
		/// <param name="config">A Config object.</param>
		/// <param name="sourceType">A SourceType enum indicating the type of source.</param>
		/// <param name="projectConfig">The solution configuration of the project.</param>
		public void Traverse(string source, string destination, WebDeploy.Common.TraverseType type, ProgressBar progressBar, StatusBarPanel infoPanel, Config config, SourceType sourceType, string projectConfig)
		{
			// This overload has no connection details, so it always throws. Callers must pass an
			// FtpProfile.
			throw new Exception("Please use the overloaded method that accepts an additional parameter for FtpProfile.");
		}
		/// <summary>
		/// Copies files from one location to another via FTP.
		/// </summary>
		/// <param name="source">The path to copy from.</param>
		/// <param name="destination">The path to copy to.</param>
		/// <param name="type">A TraverseType indicating the type of operation being executed.</param>
		/// <param name="progressBar">A ProgressBar object indicating the calling
		/// applications progress bar.</param>
		/// <param name="infoPanel">A StatusBar object indicating the calling applications
		/// information panel.</param>
		/// <param name="config">A Config object.</param>
		/// <param name="ftpProf">A FtpProfile object containing FTP connection information.</param>
		/// <param name="sourceType">A SourceType enum indicating the type of source.</param>
		/// <param name="projectConfig">The solution configuration of the project.</param>
		public void Traverse(string source, string destination, WebDeploy.Common.TraverseType type, ProgressBar progressBar, StatusBarPanel infoPanel, Config config,  FtpProfile ftpProf, SourceType sourceType, string projectConfig)
		{
			// Every branch below uses the single FTPClient created here. The remote working
			// directory carries over from one call to the next, so each helper sets it with Chdir
			// before it transfers anything.
			try
			{
				m_progressBar = progressBar;
				m_infoPanel = infoPanel;

				// Masks are rebuilt on every run from the current Extensions, so a change to
				// Extensions between runs takes effect here. If Extensions is empty, no mask is
				// built and no file matches.
				BuildExtensionRegex();

				// Create our FtpClient for transferring files. The client of an earlier run is
				// dropped first, so the finally below never quits it when this one cannot be made.
				m_client = null;
				m_client = new FTPClient(ftpProf.ServerAddress, ftpProf.Port);
				m_client.Login(ftpProf.UserName, ftpProf.Password);
				m_client.TransferType = FTPTransferType.BINARY;
				
                switch(sourceType)
				{
					case SourceType.None:
					case SourceType.Directory:
                        switch(type)
				        {
					        case TraverseType.ForBackup:
						        TraverseDirectoryForBackup(source, destination, config, ftpProf.RemoteFolder);
						        break;
					        case TraverseType.ForCopy:

                                //Collect anonymous usage statistics
                                if(config.SendUsageInformation)
                                {
                                    UsageCollection.CollectDeployment("Directory", "FTP");
                                }

						        TraverseDirectoryForCopy(source, destination, config, ftpProf.RemoteFolder);
						        break;
					        case TraverseType.ForFolders:
						        // Include the base directory because it will not be actually traversed.
						        m_foldersToInclude.Add(new FolderCopyInfo(source, "\\"));	
						
						        TraverseDirectory(source, source);
						        break;
					        case TraverseType.ForRestore:
						        TraverseDirectoryForRestore(source, destination, config, ftpProf.RemoteFolder);
						        break;
					        case TraverseType.ForSize:
						        TraverseDirectoryForSize(source, config);
						        break;
				        }
						break;
					case SourceType.VisualStudioProject:
						switch(type)
						{
							case TraverseType.ForBackup:
						        TraverseDirectoryForBackup(source, destination, config, ftpProf.RemoteFolder);
								break;
							case TraverseType.ForCopy:

                                //Collect anonymous usage statistics
                                if(config.SendUsageInformation)
                                {
                                    UsageCollection.CollectDeployment("VisualStudioProject", "FTP");
                                }

								CopyFilesVSProject(source, destination, config, ftpProf.RemoteFolder);
								break;
							case TraverseType.ForRestore:
						        TraverseDirectoryForRestore(source, destination, config, ftpProf.RemoteFolder);
								break;
							case TraverseType.ForSize:
								DetermineFileSizeVSProject(source, config, projectConfig);
								break;
						}
						break;
				}
			}
			catch(System.Threading.ThreadAbortException){}//Do not do anything when the thread is aborted.
			catch(Exception e)
			{
				MessageBox.Show("Exception: " + e.Message);
				return;
			}
			finally
			{
                // Quit runs on success and on failure. m_client stays null only if the FTPClient
                // constructor threw.
                if (m_client != null)
                {
                    m_client.Quit();
                }
				
				// These clear the references to the caller's controls, so no later call updates a
				// form it was not given.
				m_progressBar = null;
				m_infoPanel = null;
			}
		}
		/// <summary>
		/// Copies files from one location to another via FTP for unattended operations.
		/// </summary>
		/// <param name="source">The path to copy from.</param>
		/// <param name="destination">The path to copy to.</param>
		/// <param name="type">A TraverseType indicating the type of operation being executed.</param>
		/// <param name="overwriteOlderOnly">true to overwrite older files only.</param>
		/// <param name="copyEmptyDirectories">true to copy empty directories.</param>
		/// <param name="sourceType">A SourceType enum indicating the type of source.</param>
		/// <param name="projectConfig">The solution configuration of the project.</param>
		public void Traverse(string source, string destination, WebDeploy.Common.TraverseType type, bool overwriteOlderOnly, bool copyEmptyDirectories, SourceType sourceType, string projectConfig)
		{
			// This overload has no connection details, so it always throws. Callers must pass an
			// FtpProfile.
			throw new Exception("Please use the overloaded method that accepts the FtpProfile.");
		}
		/// <summary>
		/// Copies files from one location to another via FTP for unattend operations.
		/// </summary>
		/// <param name="source">The path to copy from.</param>
		/// <param name="destination">The path to copy to.</param>
		/// <param name="type">A TraverseType indicating the type of operation being executed.</param>
		/// <param name="overwriteOlderOnly">true to overwrite older files only.</param>
		/// <param name="copyEmptyDirectories">true to copy empty directories.</param>
		/// <param name="ftpProf">A FtpProfile object containing FTP connection information.</param>
		/// <param name="sourceType">A SourceType enum indicating the type of source.</param>
		/// <param name="projectConfig">The solution configuration of the project.</param>
		public void Traverse(string source, string destination, WebDeploy.Common.TraverseType type, bool overwriteOlderOnly, bool copyEmptyDirectories, FtpProfile ftpProf, SourceType sourceType, string projectConfig)
		{			
			try
			{
				// The unattended path has no caller settings, so a default Config is used here,
				// and only for the usage-statistics check.
				Config config = new Config();

				BuildExtensionRegex();

				// Create our FtpClient for transferring files. The client of an earlier run is
				// dropped first, so the finally below never quits it when this one cannot be made.
				m_client = null;
				m_client = new FTPClient(ftpProf.ServerAddress, ftpProf.Port);
				m_client.Login(ftpProf.UserName, ftpProf.Password);
				m_client.TransferType = FTPTransferType.BINARY;

                switch(sourceType)
				{
					case SourceType.None:
					case SourceType.Directory:
                        switch(type)
				        {
					        // Unattended restore is a no-op. It still logs in and quits.
					        case TraverseType.ForRestore:
                                break;
					        case TraverseType.ForBackup:
						        TraverseUnattendedForBackup(source, destination, ftpProf.RemoteFolder);
						        break;
					        case TraverseType.ForCopy:

                                //Collect anonymous usage statistics
                                if(config.SendUsageInformation)
                                {
                                    UsageCollection.CollectDeployment("Directory", "FTP");
                                }

						        TraverseUnattendedForCopy(source, destination, overwriteOlderOnly, copyEmptyDirectories, ftpProf.RemoteFolder);
						        break;
					        case TraverseType.ForSize:
						        TraverseUnattendedForSize(source);
						        break;
				        }
						break;
					case SourceType.VisualStudioProject:
				        switch(type)
				        {
					        case TraverseType.ForRestore:
                                break;
					        case TraverseType.ForBackup:
						        TraverseUnattendedForBackup(source, destination, ftpProf.RemoteFolder);
						        break;
					        case TraverseType.ForCopy:

                                //Collect anonymous usage statistics
                                if(config.SendUsageInformation)
                                {
                                    UsageCollection.CollectDeployment("VisualStudioProject", "FTP");
                                }

						        CopyFilesVSProjectUnattended(source, destination, ftpProf.RemoteFolder, overwriteOlderOnly);
						        break;
					        case TraverseType.ForSize:
						        DetermineFileSizeVSProjectUnattended(source, projectConfig);
						        break;
				        }
						break;
				}
			}
			catch
			{
				// Unattended runs report on the console instead of a message box. The exception
				// detail is dropped.
				Console.WriteLine("Failure traversing the FTP Directory.");
				return;
			}
			finally
			{
                if (m_client != null)
                {
                    m_client.Quit();
                }
			}
		}
		/// <summary>
		/// Resets all counters.
		/// </summary>
		public void Reset()
		{
			// m_copiedFiles is not cleared here. The list of uploads made before the reset stays
			// available to DeleteCopiedFiles.
			m_filesCopied = 0;
			m_failedFiles.Clear();
			m_filesToCopy.Clear();
			m_foldersToInclude.Clear();
			m_fileMasks.Clear();
		}
		/// <summary>
		/// Deletes any newly copied files.
		/// </summary>
		public void DeleteCopiedFiles()
		{
			// This overload has no connection details, so it always throws.
			throw new Exception("Please use the overloaded method that accepts FtpProfile as a parameter.");
		}
		/// <summary>
		/// Deletes any newly copied files.
		/// </summary>
		/// <param name="ftpProf">A FtpProfile object containing FTP connection information.</param>
		public void DeleteCopiedFiles(FtpProfile ftpProf)
		{
			try
			{
				// Create our FtpClient for transferring files. The client of an earlier run is
				// dropped first, so the finally below never quits it when this one cannot be made.
				m_client = null;
				m_client = new FTPClient(ftpProf.ServerAddress, ftpProf.Port);
                m_client.Login(ftpProf.UserName, ftpProf.Password);
				m_client.TransferType = FTPTransferType.BINARY;

				// The loop works over a snapshot because it removes entries from m_copiedFiles as
				// it goes. Removing from the list being enumerated would throw.
				string[] m_tmpArray = (string[])m_copiedFiles.ToArray(typeof(string));
				foreach(string info in m_tmpArray)
				{
					try
					{
						// Entries are stored relative to the remote folder, for example
						// "\\css\\site.css". With remote folder "www" this deletes
						// "\\www\\\\css\\site.css".
						if(ftpProf.RemoteFolder != "")
						{
							m_client.Delete("\\" + ftpProf.RemoteFolder + "\\" + info);
						}
						else
						{
							m_client.Delete(info);
						}

						// Only a successful delete removes the entry. A file that failed stays
						// listed for a later attempt and is also recorded in m_failedFiles.
						m_copiedFiles.Remove(info);
					}
					catch(Exception e)
					{
						// The file name is the text after the last backslash, for example
						// "site.css" from "\\css\\site.css".
						m_failedFiles.Add(new FileFailInfo(info.Substring(info.LastIndexOf("\\") + 1), info, e.Message));
					}
				}
			}
			catch
			{
				MessageBox.Show("Failure deleting copied files from FTP Site.");
				return;
			}
			finally
			{
                if (m_client != null)
                {
                    m_client.Quit();
                }
			}
		}
		/// <summary>
		/// Connects to the server and to the specified remote directory.
		/// </summary>
		/// <param name="server">The name of the server.</param>
		/// <param name="remoteDirectory">The name of the remote directory to connect to.</param>
		/// <param name="user">The user name.</param>
		/// <param name="password">The password.</param>
		/// <param name="port">The port number.</param>
		/// <returns>A string containing the results.</returns>
		public string Test(string server, string remoteDirectory, string user, string password, int port)
		{
			// Each stage returns at once on failure, so the text shows how far the test got and
			// ends with TEST FAILED or TEST COMPLETED.
			StringBuilder message = new StringBuilder();

			try
			{
				message.AppendFormat("\nConnecting to {0} on the port {1}.\n", server, port);
				// Constructing the client opens the connection, so a wrong host or port fails
				// here, before any login; the client of an earlier test is not quit then.
				m_client = null;
				m_client = new FTPClient(server, port);
                message.Append("Connected Successfully!\n");
			}
			catch
			{
				message.Append("Failed to connect.\n\nTEST FAILED\n\n");
                if (m_client != null)
                {
                    m_client.Quit();
                }
				return message.ToString();
			}

			try
			{
				message.Append("\nValidating Username and Password.\n");
				m_client.Login(user, password);
				message.Append("Username and Password Validated!\n");
			}
			catch
			{
				message.Append("Invalid Username or Password.\n\nTEST FAILED\n\n");
				m_client.Quit();
				return message.ToString();
			}

			// With no remote folder, only the connection and the login are checked.
			if(remoteDirectory != "")
			{
				try
				{
					message.Append("\nVerifying Remote Directory Exists.\n");
					m_client.Chdir("\\" + remoteDirectory);
					message.Append("Remote Directory Found!\n\nTEST COMPLETED!\n\n");
				}
				catch(FTPException f)
				{
					// A missing remote directory is reported through the server's message, and the
					// client is still closed below.
					message.Append(f.Message + "\n\nTEST FAILED\n\n");
				}
			}
			else
			{
				message.Append("\nTEST COMPLETED!\n\n");
			}

			m_client.Quit();
			return message.ToString();
		}

		#region " Private "
		/// <summary>
		/// Converts the value of the Extensions property to Regular Expressions.
		/// </summary>
		private void BuildExtensionRegex()
		{
			// Masks from an earlier run are removed first, so repeated runs do not pile up
			// duplicate masks.
			m_fileMasks.Clear();

			string mask;
			Regex rc, rm;

			foreach(string extension in m_extensions)
			{
				mask = "^";
                // Any character other than a word character (letter, digit, _), * or ? is escaped.
                // This makes "." match only a literal dot.
                rc = new Regex(@"[^\w\*\?]", RegexOptions.Compiled);

			    foreach(char c in extension.ToCharArray())
                {
                    if (rc.Match(c.ToString()).Success)
                    {
                        mask += "\\";
                    }

                    mask += c;
                }

			    mask += "$";

                // The wildcards become regex patterns: * matches any run of characters and ?
                // matches at most one character. Example: "*.aspx" becomes "^.*\\.aspx$", which
                // matches "default.aspx" but not "default.aspx.cs".
                mask = mask.Replace("*", ".*").Replace("?", ".?").ToLower();

                // Matching ignores case, so "*.ASPX" also matches "page.aspx".
                rm = new Regex(mask, RegexOptions.IgnoreCase | RegexOptions.Compiled);
				m_fileMasks.Add(rm);
			}
		}
		/// <summary>
		/// Recursively indexes all files in a directory.
		/// </summary>
		/// <param name="source">The path to index.</param>
		/// <param name="baseDir">The base directory.</param>
		private void TraverseDirectory(string source, string baseDir)
		{
			if(Directory.Exists(source))
			{	
				foreach(string dir in Directory.GetDirectories(source))
				{
					// Example: with baseDir "C:\\site", the folder "C:\\site\\img\\icons" is
					// recorded as "\\img\\icons".
					m_foldersToInclude.Add(new FolderCopyInfo(dir, dir.Replace(baseDir, "")));
					TraverseDirectory(dir, baseDir);
				}
			}
		}	
		/// <summary>
		/// Backup a remote directory.
		/// </summary>
		/// <param name="source">The path with the source files.</param>
		/// <param name="destination">The path to copy the files to.</param>
		private void TraverseDirectoryForBackup(string source, string destination, Config config, string remoteFolder)
		{
			// source is a remote path. When a remote folder is set, it is taken from the server
			// root under that folder.
			if(remoteFolder != "")
			{
				m_client.Chdir("\\" + remoteFolder + "\\" + source);
				config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\\" + source + "\"", true);
			}
			else
			{
				m_client.Chdir(source);
				config.WriteToLogFile("Changed directory to \"" + source + "\"", true);
			}

			// Names in this listing come from the server and are used to build local paths below.
			string[] files = m_client.Dir("*.*");
			string fileName;
			bool isMatch;
			for(int i = 0 ; i < files.Length ; i++ )
			{
				fileName = files[i];

				try
				{
					// A name that is empty, is "." or "..", or has a character that is invalid in
					// a file name (which includes the path separators) is rejected. This keeps
					// every write inside destination.
					if(!IsPlainName(fileName))
					{
						throw new IOException("Invalid file name \"" + fileName + "\".");
					}

					isMatch = false;
					foreach(Regex r in m_fileMasks)
					{
						if(r.IsMatch(fileName))
						{
							isMatch = true;
							break;
						}
					}

					// The local folder is created even when no file in this remote folder matches,
					// so the backup mirrors the remote folder layout.
					if(!Directory.Exists(destination))
					{
						Directory.CreateDirectory(destination);
					}

					if(isMatch)
					{		
						m_client.Get(destination + "\\" + fileName, fileName);
						config.WriteToLogFile("Backed up \"" + destination + "\\" + fileName + "\"", true);
						FileInfo f = new FileInfo(destination + "\\" + fileName);
						// The downloaded copy is set to Normal attributes, so a read-only flag
						// does not block a later restore or overwrite.
						f.Attributes = FileAttributes.Normal; 
					}
				}
				catch(Exception e)
				{
					config.WriteToLogFile("Failed to Backup \"" + destination + "\\" + fileName + "\"", true);
					m_failedFiles.Add(new FileFailInfo(fileName, destination + "\\" + fileName, e.Message));
				}
			}

			string[] dirs = m_client.Dir(true);
			foreach(string info in dirs)
			{
				// A directory name is checked the same way before it goes into both the remote and
				// the local path.
				if(!IsPlainName(info))
				{
					config.WriteToLogFile("Skipped the directory \"" + info + "\"", true);
					continue;
				}

				// Recursion uses full remote paths, so the Chdir at the start of each call does
				// not depend on the current directory.
				TraverseDirectoryForBackup(source + "\\" + info, destination + "\\" + info, config, remoteFolder);
			}
		}
		/// <summary>
		/// Restores the files in a remote directory.
		/// </summary>
		/// <param name="source">The path with the source files.</param>
		/// <param name="destination">The path to copy the files to.</param>
		private void TraverseDirectoryForRestore(string source, string destination, Config config, string remoteFolder)
		{
			if(Directory.Exists(source))
			{
				string[] files = Directory.GetFiles(source);
				FileInfo fInfo;
				bool isMatch;
				int progresValue;
				foreach(string info in files)
				{
					fInfo = new FileInfo(info);

					try
					{
						isMatch = false;
						foreach(Regex r in m_fileMasks)
						{
							if(r.IsMatch(fInfo.Name))
							{
								isMatch = true;
								break;
							}
						}

						// The progress bar counts in units of 100 bytes. For example, a
						// 25,600-byte file is worth 256.
						progresValue = (int)(fInfo.Length / 100);
						if(isMatch)
						{
							if(destination != "")
							{
								try
								{
                                    if(remoteFolder != "")
                                    {
                                        m_client.Chdir("\\" + remoteFolder + "\\" + destination);
                                        config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\\" + destination + "\"", true);
                                    }
                                    else
                                    {
                                        m_client.Chdir(destination);
                                        config.WriteToLogFile("Changed directory to \"" + destination + "\"", true);
                                    }

								}
								catch(FTPException)
								{
									// isMatch is always true at this point, so a missing remote
									// directory is created whatever CopyEmpty holds.
									if(config.ActiveProfile.CopyEmpty || isMatch)
									{
                                        if(remoteFolder != "")
                                        {
                                            // Only one level is created here. The parent of
                                            // destination must already exist on the server.
                                            m_client.Mkdir("\\" + remoteFolder + "\\" + destination);
                                            if(isMatch)
                                            {
                                                m_client.Chdir("\\" + remoteFolder + "\\" + destination);
                                            }
                                        }
                                        else
                                        {
                                            m_client.Mkdir(destination);
                                            config.WriteToLogFile("Made the directory \"" + destination + "\"", true);
                                            if(isMatch)
                                            {
                                                m_client.Chdir(destination);
                                                config.WriteToLogFile("Changed directory to \"" + destination + "\"", true);
                                            }
                                        }
									}
								}
							}
							
							// Restore counts the bar down. The step is skipped when it would not
							// leave the value above zero, so Value never drops below zero.
							if(m_progressBar.Value - progresValue > 0)
							{
								m_progressBar.Value -= progresValue;
							}
							
							// The file is uploaded under its local name into whatever directory is
							// current.
							m_client.Put(info, fInfo.Name);
							config.WriteToLogFile("Restored \"" + fInfo.Name + "\"", true);
						}
					}
					catch(Exception e)
					{
						config.WriteToLogFile("Failed to Restore \"" + fInfo.Name + "\"", true);
						m_failedFiles.Add(new FileFailInfo(fInfo.Name, fInfo.FullName, e.Message));
					}
				}

				foreach(string dir in Directory.GetDirectories(source))
				{	
					DirectoryInfo dirInfo = new DirectoryInfo(dir);
					// The remote path follows the local folder names, for example "css\\print"
					// under destination "css".
					TraverseDirectoryForRestore(dir, destination + "\\" + dirInfo.Name, config, remoteFolder);
				}
			}
		}
		/// <summary>
		/// Copies files from one remote directory to another.
		/// </summary>
		/// <param name="source">The path with the source files.</param>
		/// <param name="destination">The path to copy the files to.</param>
		private void TraverseDirectoryForCopy(string source, string destination, Config config, string remoteFolder)
		{
			if(Directory.Exists(source))
			{
				try
				{
                    if(remoteFolder != "")
                    {
                        // This first tries to enter the remote counterpart of source. It fails
                        // with FTPException when the directory does not exist yet.
                        m_client.Chdir("\\" + remoteFolder + "\\" + destination);
                        config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\\" + destination + "\"", true);
                    }
                    else
                    {
                        m_client.Chdir(destination);
                        config.WriteToLogFile("Changed directory to \"" + destination + "\"", true);
                    }
				}
				catch(FTPException)
				{
					if(config.ActiveProfile.CopyEmpty)
					{
						// The missing path is built one segment at a time from the remote folder
						// root. Each segment is reused if present, matched without regard to case,
						// and created otherwise.
						m_client.Chdir("\\" + remoteFolder);
						config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\"", true);
						string[] dirSplit = destination.Split(Convert.ToChar("\\"));
						foreach(string info in dirSplit)
						{
							if(info != "")
							{
								bool dirFound = false;
								string[] dirs = m_client.Dir(true);
								foreach(string dir in dirs)
								{
									if(dir.ToLower() == info.ToLower())
									{
										dirFound = true;
										break;
									}
								}

								if(!dirFound)
								{
									m_client.Mkdir(info);
									config.WriteToLogFile("Made the directory \"" + info + "\"", true);
								}

								m_client.Chdir(info);
								config.WriteToLogFile("Changed directory to \"" + info + "\"", true);
							}
						}
					}
				}

				string[] files = Directory.GetFiles(source);
				bool isMatch;
				foreach(string info in files)
				{
					isMatch = false;
					// Only files chosen by the size pass are uploaded. The lookup is by full local
					// path, so FilesToCopy must have been filled from this same source.
					isMatch = m_filesToCopy.Contains(info);

					// The directory is entered again for every file. A file in a folder with no
					// prior entry still gets its remote path created, because isMatch makes the
					// path be built even when CopyEmpty is off.
					if(destination != "")
					{
						try
						{
                            if(remoteFolder != "")
                            {
                                m_client.Chdir("\\" + remoteFolder + "\\" + destination);
                                config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\\" + destination + "\"", true);
                            }
                            else
                            {
                                m_client.Chdir(destination);
                                config.WriteToLogFile("Changed directory to \"" + destination + "\"", true);
                            }
						}
						catch(FTPException)
						{
							if(config.ActiveProfile.CopyEmpty || isMatch)
							{
								m_client.Chdir("\\" + remoteFolder);
								config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\"", true);
								string[] dirSplit = destination.Split(Convert.ToChar("\\"));
								foreach(string info1 in dirSplit)
								{
									if(info1 != "")
									{
										bool dirFound = false;
										foreach(string dir in m_client.Dir(true))
										{
											if(dir.ToLower() == info1.ToLower())
											{
												dirFound = true;
												break;
											}
										}

										if(!dirFound)
										{
											m_client.Mkdir(info1);
											config.WriteToLogFile("Made the directory \"" + info1 + "\"", true);
										}

										m_client.Chdir(info1);
										config.WriteToLogFile("Changed directory to \"" + info1 + "\"", true);
									}
								}
							}
						}
					}

					if(isMatch)
					{
						FileCopyInfo info2 = (FileCopyInfo)m_filesToCopy[m_filesToCopy.IndexOf(info)];
						
						try
						{	
							// The bar is advanced before the upload, using the same 100-byte units
							// as the size pass, so skipped and failed files still count.
							m_progressBar.Value += (int)(info2.Size / 100);

							bool putNeeded;
							try
							{
								// When OverwriteTarget is on, the file is sent only if the remote
								// copy is older. The local time is converted to UTC first, because
								// the server's time is compared as UTC.
								if(config.ActiveProfile.OverwriteTarget)
								{
									m_infoPanel.Text = "Detecting last modified date for " + info2.FileName;
									DateTime dt = m_client.ModTime(info2.FileName);
									DateTime info2modDate = info2.LastModDate.ToUniversalTime();
									if(dt < info2modDate)
									{
										putNeeded = true;
									}
									else
									{
										putNeeded = false;
									}
								}
								else
								{
									putNeeded = true;
								}
							}
							catch
							{
								putNeeded = true;
							}

							if(putNeeded)
							{
								m_filesCopied++;
								
								// The path is recorded before Put. An upload that throws still
								// leaves an entry for DeleteCopiedFiles to remove.
								m_copiedFiles.Add(destination + "\\" + info2.FileName);

								m_infoPanel.Text = "Copying " + info2.CurrentFileName;
								// The upload goes into the current remote directory, which the
								// Chdir calls above have set.
								m_client.Put(info, info2.FileName);
								config.WriteToLogFile("Copied \"" + info2.Path + "\" to \"" + destination + "\\" + info2.FileName + "\"");
							}	
						}
						catch(System.Threading.ThreadAbortException){}//Do not do anything when the thread is aborted.
						catch(Exception e)
						{
							config.WriteToLogFile("Failed to copy \"" + info2.Path + "\"");
							m_failedFiles.Add(new FileFailInfo(info2.CurrentFileName, info2.Path, e.Message));
						}
					}
				}

				foreach(string dir in Directory.GetDirectories(source))
				{	
					DirectoryInfo dirInfo = new DirectoryInfo(dir);
					TraverseDirectoryForCopy(dir, destination + "\\" + dirInfo.Name, config, remoteFolder);
				}
			}
		}
		/// <summary>
		/// Determines the file size of the directory.
		/// </summary>
		/// <param name="source">The path from which to traverse.</param>
		/// <param name="config">A Config object representing the application configuration settings.</param>
		private void TraverseDirectoryForSize(string source, Config config)
		{
			if(Directory.Exists(source))
			{	
				// Files are counted only in folders recorded by a prior ForFolders run, and the
				// lookup uses the full local path. The subfolders are still walked, so a selected
				// folder is reached even when its parent is not selected.
				if(m_foldersToInclude.Contains(source))
				{
					FileInfo fInfo;
					bool isMatch;
					foreach(string info in Directory.GetFiles(source))
					{
						fInfo = new FileInfo(info);
						
						isMatch = false;
						foreach(Regex r in m_fileMasks)
						{
							if(r.IsMatch(fInfo.Name))
							{
								isMatch = true;
								break;
							}
						}
						if(isMatch)
						{
							// Each matching file adds one entry. Running this again without Reset
							// adds duplicates and doubles DirectorySize.
							m_filesToCopy.Add(new FileCopyInfo(fInfo.FullName, fInfo.Name, fInfo.Length, fInfo.LastWriteTime));
							config.WriteToLogFile("Retrieved information for \"" + info + "\"", true);
						}
					}
				}

				foreach(string dir in Directory.GetDirectories(source))
				{	

					DirectoryInfo dirInfo = new DirectoryInfo(dir);
					TraverseDirectoryForSize(dir, config);
				}
			}
		}
        /// <summary>
        /// Backup a remote directory for unattended operations.
        /// </summary>
        /// <param name="source">The path with the source files.</param>
        /// <param name="destination">The path to copy the files to.</param>
        private void TraverseUnattendedForBackup(string source, string destination, string remoteFolder)
        {
            if(remoteFolder != "")
            {
                m_client.Chdir("\\" + remoteFolder + "\\" + source);
            }
            else
            {
                m_client.Chdir(source);
            }

            bool isMatch;
            foreach(string info in m_client.Dir("*.*"))
            {
                try
                {
                    // Remote names are checked in the same way as in the interactive backup.
                    if(!IsPlainName(info))
                    {
                        throw new IOException("Invalid file name \"" + info + "\".");
                    }

                    isMatch = false;
                    foreach(Regex r in m_fileMasks)
                    {
                        if(r.IsMatch(info))
                        {
                            isMatch = true;
                            break;
                        }
                    }

                    if(!Directory.Exists(destination))
                    {
                        Directory.CreateDirectory(destination);
                    }

                    if(isMatch)
                    {		
                        m_client.Get(destination + "\\" + info, info);
                        FileInfo f = new FileInfo(destination + "\\" + info);
                        f.Attributes = FileAttributes.Normal; 
                    }
                }
                catch(Exception e)
                {
                    m_failedFiles.Add(new FileFailInfo(info, destination + "\\" + info, e.Message));
                }
            }

            foreach(string info in m_client.Dir(true))
            {
                if(!IsPlainName(info))
                {
                    continue;
                }

                TraverseUnattendedForBackup(source + "\\" + info, destination + "\\" + info, remoteFolder);
            }
        }
        /// <summary>
        /// Copies files from one remote directory to another for unattended operations.
        /// </summary>
        /// <param name="source">The path with the source files.</param>
        /// <param name="destination">The path to copy the files to.</param>
        private void TraverseUnattendedForCopy(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories, string remoteFolder)
        {
            if(Directory.Exists(source))
            {
                try
                {
                    if(remoteFolder != "")
                    {
                        m_client.Chdir("\\" + remoteFolder + "\\" + destination);
                    }
                    else
                    {
                        m_client.Chdir(destination);
                    }
                }
                catch(FTPException)
                {
                    // This has the same layout as the interactive copy, with copyEmptyDirectories
                    // in place of CopyEmpty and no logging.
                    if(copyEmptyDirectories)
                    {
                        m_client.Chdir("\\" + remoteFolder);
                        string[] dirSplit = destination.Split(Convert.ToChar("\\"));
                        foreach(string info in dirSplit)
                        {
                            if(info != "")
                            {
                                bool dirFound = false;
                                foreach(string dir in m_client.Dir(true))
                                {
                                    if(dir.ToLower() == info.ToLower())
                                    {
                                        dirFound = true;
                                        break;
                                    }
                                }

                                if(!dirFound)
                                {
                                    m_client.Mkdir(info);
                                }

                                m_client.Chdir(info);
                            }
                        }
                    }
                }

                bool isMatch;
                foreach(string info in Directory.GetFiles(source))
                {
                    isMatch = false;
                    // The same lookup by full path applies here, so TraverseUnattendedForSize must
                    // have filled FilesToCopy from this source.
                    isMatch = m_filesToCopy.Contains(info);

                    if(destination != "")
                    {
                        try
                        {
                            if(remoteFolder != "")
                            {
                                m_client.Chdir("\\" + remoteFolder + "\\" + destination);
                            }
                            else
                            {
                                m_client.Chdir(destination);
                            }
                        }
                        catch(FTPException)
                        {
                            if(copyEmptyDirectories || isMatch)
                            {
                                m_client.Chdir("\\" + remoteFolder);
                                string[] dirSplit = destination.Split(Convert.ToChar("\\"));
                                foreach(string info1 in dirSplit)
                                {
                                    if(info1 != "")
                                    {
                                        bool dirFound = false;
                                        foreach(string dir in m_client.Dir(true))
                                        {
                                            if(dir.ToLower() == info1.ToLower())
                                            {
                                                dirFound = true;
                                                break;
                                            }
                                        }

                                        if(!dirFound)
                                        {
                                            m_client.Mkdir(info1);
                                        }

                                        m_client.Chdir(info1);
                                    }
                                }
                            }
                        }
                    }

                    if(isMatch)
                    {
                        FileCopyInfo info2 = (FileCopyInfo)m_filesToCopy[m_filesToCopy.IndexOf(info)];

                        try
                        {	
                            bool putNeeded;
                            try
                            {
                                // When overwriteOlderOnly is set, the remote copy is replaced only
                                // when it is older than the local file in UTC. If ModTime fails,
                                // the file is uploaded.
                                if(overwriteOlderOnly)
                                {
                                    DateTime dt = m_client.ModTime(info2.FileName);
                                    DateTime info2modDate = info2.LastModDate.ToUniversalTime();
                                    if(dt < info2modDate)
                                    {
                                        putNeeded = true;
                                    }
                                    else
                                    {
                                        putNeeded = false;
                                    }
                                }
                                else
                                {
                                    putNeeded = true;
                                }
                            }
                            catch
                            {
                                putNeeded = true;
                            }

                            if(putNeeded)
                            {
                                m_filesCopied++;

                                // The path is recorded before Put, so DeleteCopiedFiles also
                                // covers a failed upload.
                                m_copiedFiles.Add(destination + "\\" + info2.FileName);

                                m_client.Put(info, info2.FileName);
                            }	
                        }
                        catch(System.Threading.ThreadAbortException){}//Do not do anything when the thread is aborted.
                        catch(Exception e)
                        {
                            m_failedFiles.Add(new FileFailInfo(info2.CurrentFileName, info2.Path, e.Message));
                        }
                    }
                }

                foreach(string dir in Directory.GetDirectories(source))
                {	
                    DirectoryInfo dirInfo = new DirectoryInfo(dir);
                    TraverseUnattendedForCopy(dir, destination + "\\" + dirInfo.Name, overwriteOlderOnly, copyEmptyDirectories, remoteFolder);
                }
            }
        }
		/// <summary>
		/// Determines the file size of the directory for unattended operations.
		/// </summary>
		/// <param name="source">The path from which to traverse.</param>
		private void TraverseUnattendedForSize(string source)
		{
			if(Directory.Exists(source))
			{	
				FileInfo fInfo;
				bool isMatch;
				// Unlike the interactive size pass, there is no folder filter here. Every matching
				// file under source is counted.
				foreach(string info in Directory.GetFiles(source))
				{
					fInfo = new FileInfo(info);

					isMatch = false;
					foreach(Regex r in m_fileMasks)
					{
						if(r.IsMatch(fInfo.Name))
						{
							isMatch = true;
							break;
						}
					}
					if(isMatch)
					{
						m_filesToCopy.Add(new FileCopyInfo(fInfo.FullName, fInfo.Name, fInfo.Length, fInfo.LastWriteTime));
					}
				}

				foreach(string dir in Directory.GetDirectories(source))
				{	
					DirectoryInfo dirInfo = new DirectoryInfo(dir);
					TraverseUnattendedForSize(dir);
				}
			}
		}
		/// <summary>
		/// Copies files from one remote directory to another to include VS.NET files that may
		/// be in separate directories.
		/// </summary>
		/// <param name="source">The path with the source files.</param>
		/// <param name="destination">The path to copy the files to.</param>
		private void CopyFilesVSProject(string source, string destination, Config config, string remoteFolder)
		{
			// source is the project file, so projectPath is its folder. Example:
			// "C:\\web\\site.csproj" gives "C:\\web".
			string projectPath = source.Substring(0, source.LastIndexOf("\\"));
			string remotePath;
			string tmpPath;
			string[] pathSplit;
			string tmp2;
			bool putNeeded;

			foreach(FileCopyInfo info in m_filesToCopy)
			{
				// This makes each file path relative to the project folder. Example:
				// "C:\\web\\bin\\a.dll" becomes "bin\\a.dll", which gives tmpPath "bin".
				remotePath = info.Path.Replace(projectPath + "\\", "");
				tmpPath = "";
				// A file directly in the project folder has no backslash in remotePath, so it is
				// uploaded into the remote root or the remote folder itself.
				if(remotePath.LastIndexOf("\\") > 0)
				{
					tmpPath = remotePath.Substring(0, remotePath.LastIndexOf("\\"));
				}
				else
				{
					m_client.Chdir("\\" + remoteFolder);
				}

				pathSplit = tmpPath.Split(new char[]{'\\'});
				tmp2 = "";
				// Each segment is entered from the root with a growing path, for example "\\bin"
				// and then "\\bin\\x86". A segment that cannot be entered is created and then
				// entered.
				foreach(string path in pathSplit)
				{
					if(path != "")
					{
						tmp2 += "\\" + path;
						try
						{
                            if(remoteFolder != "")
                            {
                                m_client.Chdir("\\" + remoteFolder + tmp2);
                                config.WriteToLogFile("Chagned directory to \"\\" + remoteFolder + tmp2 + "\"", true);
                            }
                            else
                            {
                                m_client.Chdir("\\" + remoteFolder + tmp2);
                                config.WriteToLogFile("Changed directory to \"" + tmp2 + "\"", true);

                            }
						}
						catch(FTPException)
						{
							config.WriteToLogFile("Changed directory to \"\\" + remoteFolder + "\"", true);
							m_client.Mkdir("\\" + remoteFolder + tmp2);
							m_client.Chdir("\\" + remoteFolder + tmp2);
						}
					}
				}
		
				try
				{						
					FileInfo file = new FileInfo(info.Path);	

					putNeeded = false;	

					// The bar is advanced in the same 100-byte units as elsewhere, before the
					// upload is attempted.
					m_progressBar.Value += (int)(info.Size / 100);
						
					try
					{
						if(config.ActiveProfile.OverwriteTarget)
						{
							m_infoPanel.Text = "Detecting last modified date for " + info.FileName;
							DateTime dt = m_client.ModTime(info.FileName);
							DateTime infomodDate = info.LastModDate.ToUniversalTime();
							if(dt < infomodDate)
							{
								putNeeded = true;
							}
							else
							{
								putNeeded = false;
							}
						}
						else
						{
							putNeeded = true;
						}
					}
					catch
					{
						putNeeded = true;
					}

					if(putNeeded)
					{
						m_filesCopied++;

						// The path is stored relative to the project folder, so DeleteCopiedFiles
						// can prefix it with the remote folder.
						m_copiedFiles.Add(remotePath);

						m_infoPanel.Text = "Copying " + info.CurrentFileName;
						m_client.Put(info.Path, info.FileName);
						config.WriteToLogFile("Copied \"" + info.Path + "\" to \"" + destination + "\\" + info.FileName + "\"");
					}							
				}
				catch(System.Threading.ThreadAbortException){}//Do not do anything when the thread is aborted.
				catch(Exception e)
				{
					config.WriteToLogFile("Failed to copy \"" + info.Path + "\"");
					m_failedFiles.Add(new FileFailInfo(info.CurrentFileName, info.Path, e.Message));
				}
			}
		}
		/// <summary>
		/// Determines the file size of the VS.NET project and its files that may be in
		/// separate directories.
		/// </summary>
		/// <param name="source">The path from which to traverse.</param>
		private void DetermineFileSizeVSProject(string source, Config config, string projectConfig)
		{
			// source must be a project file. If it does not exist, FilesToCopy is left unchanged.
			if(File.Exists(source))
			{
				string projectPath = source.Substring(0, source.LastIndexOf("\\"));

				XmlTextReader r = new XmlTextReader(source);	
				// With no resolver, the reader fetches no external DTDs or entities named in the
				// project file.
				r.XmlResolver = null;
				// ReadReader retries after a read error, so one malformed node does not end the
				// scan.
				while(ReadReader(r))
				{
					try
					{
						if(r.IsStartElement())
						{
							if(r.LocalName.ToLower() == "config")
							{	
								// The Name value is lowered before the compare and projectConfig
								// is not, so projectConfig must be passed in lowercase to match. A
								// config element with no Name throws, and the catch below skips
								// it.
								if(r.GetAttribute("Name").ToLower() == projectConfig)
								{	
									string path = r.GetAttribute("OutputPath");
								
									// Every matching file in the configuration's OutputPath is
									// added, in addition to the files listed by RelPath.
									foreach(string file in Directory.GetFiles(projectPath + "\\" + path))
									{
										FileInfo fInfo = new FileInfo(file);

										bool isMatch = false;
										foreach(Regex rx in m_fileMasks)
										{
											if(rx.IsMatch(fInfo.Name))
											{
												isMatch = true;
												break;
											}
										}
										if(isMatch)
										{
											m_filesToCopy.Add(new FileCopyInfo(fInfo.FullName, fInfo.Name, fInfo.Length, fInfo.LastWriteTime));
											config.WriteToLogFile("Retrieved information for \"" + fInfo.FullName + "\"", true);
										}
									}
								}
							}
							else if(r.LocalName.ToLower() == "file")
							{
								// Files listed in the project but missing on disk are skipped
								// without a failure entry.
								if(File.Exists(projectPath + "\\" + r.GetAttribute("RelPath")))
								{
									FileInfo fInfo = new FileInfo(projectPath + "\\" + r.GetAttribute("RelPath"));

									bool isMatch = false;
									foreach(Regex rx in m_fileMasks)
									{
										if(rx.IsMatch(fInfo.Name))
										{
											isMatch = true;
											break;
										}
									}
									if(isMatch)
									{
										m_filesToCopy.Add(new FileCopyInfo(fInfo.FullName, fInfo.Name, fInfo.Length, fInfo.LastWriteTime));
										config.WriteToLogFile("Retrieved information for \"" + fInfo.FullName + "\"", true);
									}
								}
							}
						}
					}
					catch{}//Do not do anything if there is an exception.
				}
				r.Close();
			}
		}
		/// <summary>
		/// Copies files from one remote directory to another to include VS.NET files that may
		/// be in separate directories for unattended operations.
		/// </summary>
		/// <param name="source">The path with the source files.</param>
		/// <param name="destination">The path to copy the files to.</param>
		private void CopyFilesVSProjectUnattended(string source, string destination, string remoteFolder, bool overwriteOlderOnly)
		{
			string projectPath = source.Substring(0, source.LastIndexOf("\\"));
			string remotePath;
			string tmpPath;
			string[] pathSplit;
			string tmp2;
			bool putNeeded;

			foreach(FileCopyInfo info in m_filesToCopy)
			{
				remotePath = info.Path.Replace(projectPath + "\\", "");
				// The remote path is built the same way as in CopyFilesVSProject: relative to the
				// project folder, one directory per segment.
				tmpPath = "";
				if(remotePath.LastIndexOf("\\") > 0)
				{
					tmpPath = remotePath.Substring(0, remotePath.LastIndexOf("\\"));
				}
				else
				{
					// a file directly in the project folder goes into the remote folder itself
					m_client.Chdir("\\" + remoteFolder);
				}

				pathSplit = tmpPath.Split(new char[]{'\\'});
				tmp2 = "";
				foreach(string path in pathSplit)
				{
					if(path != "")
					{
						tmp2 += "\\" + path;
						try
						{
                            if(remoteFolder != "")
                            {
                                m_client.Chdir("\\" + remoteFolder + tmp2);
                            }
                            else
                            {
                                m_client.Chdir("\\" + remoteFolder + tmp2);
                            }
						}
						catch(FTPException)
						{
							m_client.Mkdir("\\" + remoteFolder + tmp2);
							m_client.Chdir("\\" + remoteFolder + tmp2);
						}
					}
				}
		
				try
				{						
					FileInfo file = new FileInfo(info.Path);	

					putNeeded = false;	
						
					try
					{
						// When overwriteOlderOnly is set, an upload happens only if the remote
						// copy is older in UTC or has no readable time.
						if(overwriteOlderOnly)
						{
							DateTime dt = m_client.ModTime(info.FileName);
							DateTime infomodDate = info.LastModDate.ToUniversalTime();
							if(dt < infomodDate)
							{
								putNeeded = true;
							}
							else
							{
								putNeeded = false;
							}
						}
						else
						{
							putNeeded = true;
						}
					}
					catch
					{
						putNeeded = true;
					}

					if(putNeeded)
					{
						m_filesCopied++;

						m_copiedFiles.Add(remotePath);

						m_client.Put(info.Path, info.FileName);
					}							
				}
				catch(System.Threading.ThreadAbortException){}//Do not do anything when the thread is aborted.
				catch(Exception e)
				{
					m_failedFiles.Add(new FileFailInfo(info.CurrentFileName, info.Path, e.Message));
				}
			}
		}
		/// <summary>
		/// Determines the file size of the VS.NET project and its files that may be in
		/// separate directories for unattended operations.
		/// </summary>
		/// <param name="source">The path from which to traverse.</param>
		private void DetermineFileSizeVSProjectUnattended(string source, string projectConfig)
		{
			if(File.Exists(source))
			{
				string projectPath = source.Substring(0, source.LastIndexOf("\\"));

				// The reader is set up the same way as in the interactive version: no resolver,
				// with per-node errors ignored.
				XmlTextReader r = new XmlTextReader(source);	
				r.XmlResolver = null;
				while(ReadReader(r))
				{
					try
					{
						if(r.IsStartElement())
						{
							if(r.LocalName.ToLower() == "config")
							{	
								if(r.GetAttribute("Name").ToLower() == projectConfig)
								{	
									string path = r.GetAttribute("OutputPath");
								
									foreach(string file in Directory.GetFiles(projectPath + "\\" + path))
									{
										FileInfo fInfo = new FileInfo(file);

										bool isMatch = false;
										foreach(Regex rx in m_fileMasks)
										{
											if(rx.IsMatch(fInfo.Name))
											{
												isMatch = true;
												break;
											}
										}
										if(isMatch)
										{
											m_filesToCopy.Add(new FileCopyInfo(fInfo.FullName, fInfo.Name, fInfo.Length, fInfo.LastWriteTime));
										}
									}
								}
							}
							else if(r.LocalName.ToLower() == "file")
							{
								if(File.Exists(projectPath + "\\" + r.GetAttribute("RelPath")))
								{
									FileInfo fInfo = new FileInfo(projectPath + "\\" + r.GetAttribute("RelPath"));

									bool isMatch = false;
									foreach(Regex rx in m_fileMasks)
									{
										if(rx.IsMatch(fInfo.Name))
										{
											isMatch = true;
											break;
										}
									}
									if(isMatch)
									{
										m_filesToCopy.Add(new FileCopyInfo(fInfo.FullName, fInfo.Name, fInfo.Length, fInfo.LastWriteTime));
									}
								}
							}
						}
					}
					catch{}//Do not do anything if there is an exception.
				}
				r.Close();
			}
		}
		/// <summary>
		/// Reads the current node and returns a bool representing success or failure.
		/// </summary>
		/// <param name="reader">An XmlTextReader containing the current node.</param>
		/// <returns>bool</returns>
		private bool ReadReader(XmlTextReader reader)
		{
			// Returns false at the end of the document. After a read error, the next Read is tried
			// through recursion, so each consecutive error adds one stack frame.
			bool status = false;
			try
			{
				status = reader.Read();
			}
			catch
			{
				status = ReadReader(reader);
			}
			return status;
		}
		/// <summary>
		/// Determines whether a name from a remote listing is a single file or folder name.
		/// </summary>
		/// <param name="name">The name to check.</param>
		/// <returns>true if the name contains no path parts.</returns>
		private static bool IsPlainName(string name)
		{
			// Path.GetInvalidFileNameChars includes both slashes, so a name that passes cannot add
			// a folder level or leave the current one.
			return !string.IsNullOrEmpty(name) && name != "." && name != ".."
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}
		#endregion
		#endregion
	}
}

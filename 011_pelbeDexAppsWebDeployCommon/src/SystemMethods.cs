using System;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace pelbeDex.Apps.WebDeploy.Common
{
	/// <summary>
	/// This class contains all of the raw methods for copying, backing up, and restoring files
	/// as well as obtaining file size information.
	/// </summary>
	public sealed class SystemMethods: ITransferMethods
	{
		#region Member Variables

		private string[] m_extensions = new string[0];
		private ArrayList m_failedFiles;
		private ProgressBar m_progressBar;
		private int m_filesCopied;
		private StatusBarPanel m_infoPanel;
		private ArrayList m_copiedFiles;
		private FileCopyInfoList m_filesToCopy;
		private FolderCopyInfoList m_foldersToInclude;
		private ArrayList m_fileMasks;
		#endregion
		#region Public Properties

		/// <summary>
		/// The extensions (file masks) of the files to copy, backup, or restore
		/// </summary>
		public string[] Extensions
		{
			get { return m_extensions; }
			set { m_extensions = value; }
		}
		/// <summary>
		/// A list of files that the class failed to copy
		/// </summary>
		public ArrayList FailedFiles
		{
			get { return m_failedFiles; }
		}
		/// <summary>
		/// The number of files that were copied
		/// </summary>
		public int FilesCopied
		{
			get { return m_filesCopied; }
		}
		/// <summary>
		/// A list of files that were copied
		/// </summary>
		public ArrayList CopiedFiles
		{
			get { return m_copiedFiles; }
		}
		/// <summary>
		/// A list of specified directories that should be included in the copy
		/// </summary>
		public FolderCopyInfoList FoldersToInclude
		{
			get { return m_foldersToInclude; }
		}
		/// <summary>
		/// The size of the directory structure that was to be copied
		/// </summary>
		public long DirectorySize
		{
			get
			{
				long size = 0;

				// The total is the sum of the files gathered by the last size traversals; it stays
				// zero until one has run and grows if lists are not reset between runs.
				foreach(FileCopyInfo f in FilesToCopy )
				{
					size += f.Size;
				}

				return size;
			}
		}
		/// <summary>
		/// A list of files that were to be copied based upon imformation collected by the class
		/// </summary>
		public FileCopyInfoList FilesToCopy
		{
			get { return m_filesToCopy; }
		}
		#endregion

		public SystemMethods()
		{
			m_failedFiles = new ArrayList();
			m_progressBar = null;
			m_filesCopied = 0;
			m_infoPanel = null;
			m_copiedFiles = new ArrayList();
			m_filesToCopy = new FileCopyInfoList();
			m_foldersToInclude = new FolderCopyInfoList();
			m_fileMasks = new ArrayList();
		}

		#region Public Methods
		
		/// <summary>
		/// This function prepares for and addresses the correct workflow for the type of traversal requested
		/// </summary>
		/// <param name="source">The source file or directory</param>
		/// <param name="destination">The destinations file or directory</param>
		/// <param name="type">The type of operation to perform</param>
		/// <param name="progressBar">An optional progress bar to update</param>
		/// <param name="infoPanel">An optional status bar panel to update to indicate operation status</param>
		/// <param name="config">The configuration class instance used to determine type of copy</param>
		/// <param name="sourceType">The type of source object</param>
		/// <param name="projectConfig">If the source was a VisualStudio project, this is the name of the configuration to use</param>
		public void Traverse(string source, string destination, TraverseType type,  
			ProgressBar progressBar, StatusBarPanel infoPanel, Config config, SourceType sourceType, string projectConfig)
		{
			m_progressBar = progressBar;
			m_infoPanel = infoPanel;

			// Masks must be built before any traversal, because every file filter below reads
			// m_fileMasks.
			BuildExtensionRegex();

			switch(sourceType)
			{
				case SourceType.None:
				case SourceType.Directory:
					switch(type)
					{
						case TraverseType.ForBackup:
							TraverseDirectoryForBackup(source, destination, config);
							break;
						case TraverseType.ForCopy:
							if (config.SendUsageInformation)
							{
								UsageCollection.CollectDeployment("Directory", "Directory");
							}

							TraverseDirectoryForCopy(source, destination, config);
							break;
						case TraverseType.ForFolders:
							// The root folder is recorded with the relative path "\" so it appears
							// in the include list alongside its subfolders.
							m_foldersToInclude.Add(new FolderCopyInfo(source, @"\"));
							TraverseDirectory(source, source);
							break;
						case TraverseType.ForRestore:
							TraverseDirectoryForRestore(source, destination, config);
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
							TraverseDirectoryForBackup(source, destination, config);
							break;
						case TraverseType.ForCopy:
							if (config.SendUsageInformation)
							{
								UsageCollection.CollectDeployment("VisualStudioProject", "Directory");
							}

							CopyFilesVSProject(source, destination, config);
							break;
						case TraverseType.ForRestore:
							TraverseDirectoryForRestore(source, destination, config);
							break;
						case TraverseType.ForSize:
							DetermineFileSizeVSProject(source, config, projectConfig);
							break;
					}
					break;
			}
			

			// The progress bar and panel are held only for the length of one call; the unattended
			// overload never sets them, so the directory copy, restore and project copy paths are
			// reached only through this overload.
			m_progressBar = null;
			m_infoPanel = null;
		}

		public void Traverse(string source, string destination, TraverseType type, bool overwriteOlderOnly, bool copyEmptyDirectories, SourceType sourceType, string projectConfig)
		{
			BuildExtensionRegex();
			// A fresh Config is used only for the usage setting; the unattended paths take
			// overwrite and empty-folder choices from the arguments instead.
			Config cfg = new Config();

			switch(sourceType)
			{
				case SourceType.None:
				case SourceType.Directory:
					switch(type)
					{
						case TraverseType.ForCopy:
							if (cfg.SendUsageInformation)
							{
								UsageCollection.CollectDeployment("Directory", "Directory");
							}

							TraverseUnattendedForCopy(source, destination, overwriteOlderOnly, copyEmptyDirectories);
							break;
						case TraverseType.ForSize:
							TraverseUnattendedForSize(source);
							break;
						case TraverseType.ForBackup:
							TraverseUnattendedForBackup(source, destination);
							break;
					}
					break;
				case SourceType.VisualStudioProject:
					switch(type)
					{
						case TraverseType.ForCopy:
							if (cfg.SendUsageInformation)
							{
								UsageCollection.CollectDeployment("VisualStudioProject", "Directory");
							}

							CopyFilesVSProjectUnattended(source, destination,	 overwriteOlderOnly, copyEmptyDirectories);
							break;
						case TraverseType.ForSize:
							DetermineFileSizeVSProjectUnattended(source, projectConfig);
							break;
						case TraverseType.ForBackup:
							TraverseUnattendedForBackup(source, destination);
							break;
					}
					break;
			}
		}
		/// <summary>
		/// Resets all variables for the instance.
		/// </summary>
		public void Reset()
		{
			// CopiedFiles is left untouched, so a later DeleteCopiedFiles still covers files
			// copied before the reset.
			m_filesCopied = 0;
			m_failedFiles.Clear();
			m_filesToCopy.Clear();
			m_foldersToInclude.Clear();
			m_fileMasks.Clear();
		}

		public void DeleteCopiedFiles()
		{
			// CopiedFiles is not cleared here or by Reset, so repeated calls retry the same paths
			// and each failure is added to FailedFiles again.
			foreach(string f in m_copiedFiles)
			{
				FileInfo fileInfo = new FileInfo(f);

				try
				{
					File.Delete(fileInfo.FullName);
				}
				catch(Exception e)
				{
					m_failedFiles.Add(new FileFailInfo(fileInfo.Name, fileInfo.FullName, e.Message));
				}
			}
		}
		#endregion

		#region Private Methods

		private void BuildExtensionRegex()
		{
			// Masks are rebuilt from Extensions on every Traverse call, so changing Extensions
			// between calls takes effect on the next call. With no extensions the mask list is
			// empty and no file matches anywhere.
			m_fileMasks.Clear();

			foreach(string extension in m_extensions)
			{
				string mask = "^";
				// The pattern keeps word characters (letters, digits, '_'), '*' and '?' unescaped and
				// backslash-escapes every other character, so '.' in "*.aspx" becomes a literal dot.
				// Example: "*.aspx" becomes "^.*\.aspx$" once '*' is turned into ".*".
				Regex charsToEscape = new Regex(@"[^\w\*\?]", RegexOptions.Compiled);

				foreach(char c in extension.ToCharArray())
				{
					if (charsToEscape.Match(c.ToString()).Success)
					{
						mask += @"\";
					}

					mask += c;
				}

				mask += "$";
				// '?' becomes ".?", so it matches zero or one character rather than exactly one;
				// "a?.cs" matches both "a.cs" and "ab.cs". The pattern is anchored at both ends,
				// so a mask must match the whole file name.
				mask = mask.Replace("*", ".*").Replace("?", ".?").ToLower();
				
				Regex r = new Regex(mask, RegexOptions.Compiled | RegexOptions.IgnoreCase);
				m_fileMasks.Add(r);
			}
		}

		/// <summary>
		/// A "private" function that recursively adds directories to the list of directories
		/// to include.
		/// </summary>
		/// <param name="source">The directory being examined</param>
		/// <param name="baseDir">The base directory from which all traversals are based</param>
		private void TraverseDirectory(string source, string baseDir)
		{
			if (Directory.Exists(source))
			{
				foreach(string s in Directory.GetDirectories(source))
				{
					// The relative path is the full path with the base removed, e.g. base
					// "C:\site" and "C:\site\bin" give "\bin". Replace removes every occurrence of
					// the base, not just the leading one.
					m_foldersToInclude.Add(new FolderCopyInfo(s, s.Replace(baseDir, "")));
					TraverseDirectory(s, baseDir);
				}
			}
		}
		/// <summary>
		/// A "private" function that recursively backs up specified files files within a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the back ups</param>
		/// <param name="config">The configation to use for the backups</param>
		private void TraverseDirectoryForBackup(string source, string destination, Config config)
		{
			if (Directory.Exists(source))
			{
				foreach(string s in Directory.GetFiles(source))
				{
					FileInfo fileInfo = new FileInfo(s);

					try
					{
						bool fileMasked = false;

						foreach(Regex r in m_fileMasks)
						{
							if (r.IsMatch(fileInfo.Name))
							{
								fileMasked = true;
								break;
							}
						}

						// The target folder is created for every source folder that holds at least
						// one file, matched or not, so backups can leave empty folders.
						if (!Directory.Exists(destination))
						{
							Directory.CreateDirectory(destination);
						}
						
						if (fileMasked)
						{
							fileInfo.CopyTo(destination + @"\" + fileInfo.Name, true);
							config.WriteToLogFile("Backed up \"" + fileInfo.FullName + "\" to \"" 
								+ destination + @"\" + fileInfo.Name + "\"", true);
							FileInfo f = new FileInfo(destination + @"\" + fileInfo.Name);
							// Copies are marked Normal so a later restore or overwrite is not
							// blocked by a read-only flag carried over from the source.
							f.Attributes = FileAttributes.Normal;
						}
					}
					catch(Exception e)
					{
						config.WriteToLogFile("Failed to back up \"" + destination + @"\" + fileInfo.Name + "\"", true);
						m_failedFiles.Add(new FileFailInfo(fileInfo.Name, fileInfo.FullName, e.Message));
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseDirectoryForBackup(d, destination + @"\" + dirInfo.Name, config);
				}
			}
		}
		/// <summary>
		/// A "private" function that recursively restores certain files within a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the restore</param>
		/// <param name="config">The configuration to use for the restore</param>
		private void TraverseDirectoryForRestore(string source, string destination, Config config)
		{
			if (Directory.Exists(source))
			{
				foreach(string s in Directory.GetFiles(source))
				{
					FileInfo fileInfo = new FileInfo(s);

					try
					{
						bool fileMasked = false;

						foreach(Regex r in m_fileMasks)
						{
							if (r.IsMatch(fileInfo.Name))
							{
								fileMasked = true;
								break;
							}
						}

						// The file length is cast to int before dividing, so files of 2 GB or more
						// overflow here. Example: a 4,200 byte file gives 42.
						int progVal = ((int)fileInfo.Length)/100;
						
						// Restore only writes files missing from the target; an existing target is
						// left as it is and only the progress bar is moved back.
						if (fileMasked && !File.Exists(destination + @"\" + fileInfo.Name))
						{
							// The bar is lowered only when the result stays above zero, so it
							// never drops to zero or below.
							if (m_progressBar != null && (m_progressBar.Value - progVal) > 0)
							{
								m_progressBar.Value -= progVal;
							}
							fileInfo.CopyTo(destination + @"\" + fileInfo.Name, true);
							config.WriteToLogFile("Restored \"" + destination + @"\" + fileInfo.Name + "\"", true);
							FileInfo f = new FileInfo(destination + @"\" + fileInfo.Name);
							f.Attributes = FileAttributes.Normal;
						}
						else if (fileMasked)
						{
							if (m_progressBar != null && (m_progressBar.Value - progVal) > 0)
							{
								m_progressBar.Value -= ((int)fileInfo.Length)/100;
							}
						}
					}
					catch(Exception e)
					{
						config.WriteToLogFile("Failed to restore \"" + destination + @"\" + fileInfo.Name + "\"", true);
						m_failedFiles.Add(new FileFailInfo(fileInfo.Name, fileInfo.FullName, e.Message));
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseDirectoryForRestore(d, destination + @"\" + dirInfo.Name, config);
				}
			}
		}
		/// <summary>
		/// A "private" function that copies specified files from one directory to another
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the copy</param>
		/// <param name="config">The configuration to use for the copy</param>
		private void TraverseDirectoryForCopy(string source, string destination, Config config)
		{
			if (Directory.Exists(source))
			{
				// A folder without files never reaches the check in the loop below.
				if (!Directory.Exists(destination) && config.ActiveProfile.CopyEmpty)
				{
					Directory.CreateDirectory(destination);
					config.WriteToLogFile("Created directory \"" + destination + "\"", true);
				}

				foreach(string s in Directory.GetFiles(source))
				{
					bool copyFile = false;

					// Only files gathered earlier by a size traversal are copied; m_filesToCopy
					// acts as the selection list, matched by full source path.
					copyFile = m_filesToCopy.Contains(s);

					// Did the config state that we should create directories even if they are empty?
					if (!Directory.Exists(destination) && config.ActiveProfile.CopyEmpty || (!Directory.Exists(destination) && copyFile == true))
					{
						if (m_infoPanel != null)
						{
							m_infoPanel.Text = "Creating " + destination;
						}
						Directory.CreateDirectory(destination);
						config.WriteToLogFile("Created directory \"" + destination + "\"", true);
					}

					if (copyFile)
					{
						FileCopyInfo fileInfo = (FileCopyInfo)m_filesToCopy[m_filesToCopy.IndexOf(s)];

						try
						{
							// The bar is advanced by the file size in hundreds of bytes, before
							// the copy and whether or not the copy happens, so skipped files still
							// move it. Example: a 25,000 byte file adds 250.
							if (m_progressBar != null)
							{
								m_progressBar.Value += (int)(fileInfo.Size/100);
							}
							bool copy = false;
							// An existing target's attributes are reset to Normal first so that a
							// read-only target does not make the overwrite fail.
							if (File.Exists(destination + @"\" + fileInfo.FileName))
							{
								FileInfo file=new FileInfo(destination + @"\" + fileInfo.FileName);
								file.Attributes=FileAttributes.Normal;
							}
							if (File.Exists(destination + @"\" + fileInfo.FileName) && config.ActiveProfile.OverwriteTarget == true)
							{
								//Check and see if the file that was supposed to be copied is newer
								//than the file that is being overwriten.
								//We check before a file should be copied in the configuration above
								//so that we can preserve React 4 'feature' of not erroring on 
								//non-existant destinations.
								if (m_infoPanel != null)
								{
									m_infoPanel.Text = "Detecting last modified date for " + fileInfo.FileName;
								}
								DateTime destModDate = new FileInfo(destination + @"\" + fileInfo.FileName).LastWriteTime.ToUniversalTime();
								DateTime sourceModDate = fileInfo.LastModDate.ToUniversalTime();
								
								// With OverwriteTarget set, an existing target is replaced only
								// when its last write time is strictly earlier than the source's;
								// equal times keep the target. Both sides are compared in UTC.
								if (destModDate < sourceModDate)
								{
									copy = true;
								}
								else
								{
									copy = false;
								}
							}
							else
							{
								// If we aren't set to always overwrite, still cause the copy to occur
								copy = true;
							}

							if (copy)
							{
								m_filesCopied++;
								// The target path is recorded before File.Copy runs, so a cancel
								// during the copy still leaves its path in CopiedFiles; a copy that
								// fails takes it out again, so that DeleteCopiedFiles leaves the
								// target that was there.
								m_copiedFiles.Add(destination + @"\" + fileInfo.FileName);
								if (m_infoPanel != null)
								{
									m_infoPanel.Text = "Copying " + fileInfo.FileName;
								}
								File.Copy(fileInfo.Path, destination + @"\" + fileInfo.FileName, true);
								config.WriteToLogFile("Copied \"" + fileInfo.Path + "\" to \"" + destination + @"\" + fileInfo.FileName + "\"", true);
								FileInfo f = new FileInfo(destination + @"\" + fileInfo.FileName);
								f.Attributes=FileAttributes.Normal;
							}
						}
                        catch (System.Threading.ThreadAbortException)
                        {
                            // Thread abort exceptions should occur on cancel, and we don't
                            // care where they happen, we just want to end the copy process if
                            // one does.
                        }
						catch(Exception e)
						{
							m_copiedFiles.Remove(destination + @"\" + fileInfo.FileName);
							config.WriteToLogFile("Failed to copy \"" + fileInfo.Path + "\"", true);
							m_failedFiles.Add(new FileFailInfo(fileInfo.CurrentFileName, fileInfo.Path, e.Message));
						}
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseDirectoryForCopy(d, destination + @"\" + dirInfo.Name, config);
				}
			}
		}
		/// <summary>
		/// A "private" function that determines the total size of files being copied from a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="config">The configuration to use for the copy</param>
		private void TraverseDirectoryForSize(string source, Config config)
		{
			if (Directory.Exists(source))
			{
				// Files are gathered only from folders already in FoldersToInclude, but recursion
				// still visits every subfolder, so an included folder under an excluded one is
				// still scanned. This relies on a ForFolders traversal or the caller having filled
				// the list first.
				if (m_foldersToInclude.Contains(source))
				{
					foreach(string s in Directory.GetFiles(source))
					{
						FileInfo fileInfo = new FileInfo(s);

						bool fileMasked = false;

						foreach(Regex r in m_fileMasks)
						{
							if (r.IsMatch(fileInfo.Name))
							{
								fileMasked = true;
								break;
							}
						}

						if (fileMasked)
						{
							m_filesToCopy.Add(new FileCopyInfo(fileInfo.FullName, fileInfo.Name, 
								fileInfo.Length, fileInfo.LastWriteTime));
							config.WriteToLogFile("Retrieved information for \"" + s + "\"", true);
						}
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseDirectoryForSize(d, config);
				}
			}
		}
		/// <summary>
		/// A "private" function that recursively backs up specified files files within a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the back ups</param>
		private void TraverseUnattendedForBackup(string source, string destination)
		{
			if (Directory.Exists(source))
			{
				foreach(string s in Directory.GetFiles(source))
				{
					FileInfo fileInfo = new FileInfo(s);

					try
					{
						bool fileMasked = false;

						foreach(Regex r in m_fileMasks)
						{
							if (r.IsMatch(fileInfo.Name))
							{
								fileMasked = true;
								break;
							}
						}

						if (!Directory.Exists(destination))
						{
							Directory.CreateDirectory(destination);
						}
						
						if (fileMasked)
						{
							fileInfo.CopyTo(destination + @"\" + fileInfo.Name, true);
							FileInfo f = new FileInfo(destination + @"\" + fileInfo.Name);
							f.Attributes = FileAttributes.Normal;
						}
					}
					catch(Exception e)
					{
						m_failedFiles.Add(new FileFailInfo(fileInfo.Name, fileInfo.FullName, e.Message));
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseUnattendedForBackup(d, destination + @"\" + dirInfo.Name);
				}
			}
		}
		/// <summary>
		/// A "private" function that copies specified files from one directory to another
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the copy</param>
		/// <param name="overwriteOlderOnly">Indicates whether the overwrite target should be set</param>
		/// <param name="copyEmptyDirectories">Indicates whether empty directories should be copied</param>
		private void TraverseUnattendedForCopy(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			if (Directory.Exists(source))
			{
				// A folder without files never reaches the check in the loop below.
				if (!Directory.Exists(destination) && copyEmptyDirectories == true)
				{
					Directory.CreateDirectory(destination);
				}

				foreach(string s in Directory.GetFiles(source))
				{
					bool copyFile = false;

					copyFile = m_filesToCopy.Contains(s);

					// Did the config state that we should create directories even if they are empty?
					if ((!Directory.Exists(destination) && copyEmptyDirectories == true) || (!Directory.Exists(destination) && copyFile == true))
					{
						Directory.CreateDirectory(destination);
					}

					if (copyFile)
					{
						FileCopyInfo fileInfo = (FileCopyInfo)m_filesToCopy[m_filesToCopy.IndexOf(s)];

						try
						{
							bool copy = false;
							if (File.Exists(destination + @"\" + fileInfo.FileName))
							{
								FileInfo file=new FileInfo(destination + @"\" + fileInfo.FileName);
								file.Attributes=FileAttributes.Normal;
							}
							if (File.Exists(destination + @"\" + fileInfo.FileName) && overwriteOlderOnly == true)
							{
								//Check and see if the file that was supposed to be copied is newer
								//than the file that is being overwriten.
								//We check before a file should be copied in the configuration above
								//so that we can preserve React 4 'feature' of not erroring on 
								//non-existant destinations.
								DateTime destModDate = new FileInfo(destination + @"\" + fileInfo.FileName).LastWriteTime.ToUniversalTime();
								DateTime sourceModDate = fileInfo.LastModDate.ToUniversalTime();
								
								if (destModDate < sourceModDate)
								{
									copy = true;
								}
								else
								{
									copy = false;
								}
							}
							else
							{
								copy = true;
							}

							if (copy)
							{
								m_filesCopied++;
								m_copiedFiles.Add(destination + @"\" + fileInfo.FileName);
								File.Copy(fileInfo.Path, destination + @"\" + fileInfo.FileName, true);
								FileInfo f = new FileInfo(destination + @"\" + fileInfo.FileName);
								f.Attributes=FileAttributes.Normal;
							}
						}
						catch (System.Threading.ThreadAbortException)
						{
							// Thread abort exceptions should occur on cancel, and we don't
							// care where they happen, we just want to end the copy process if
							// one does.
						}
						catch(Exception e)
						{
							m_copiedFiles.Remove(destination + @"\" + fileInfo.FileName);
							m_failedFiles.Add(new FileFailInfo(fileInfo.CurrentFileName, fileInfo.Path, e.Message));
						}
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseUnattendedForCopy(d, destination + @"\" + dirInfo.Name, overwriteOlderOnly, copyEmptyDirectories);
				}
			}
		}
		/// <summary>
		/// A "private" function that determines the total size of files being copied from a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		private void TraverseUnattendedForSize(string source)
		{
			if (Directory.Exists(source))
			{
				foreach(string s in Directory.GetFiles(source))
				{
					FileInfo fileInfo = new FileInfo(s);

					bool fileMasked = false;

					foreach(Regex r in m_fileMasks)
					{
						if (r.IsMatch(fileInfo.Name))
						{
							fileMasked = true;
							break;
						}
					}

					if (fileMasked)
					{
						m_filesToCopy.Add(new FileCopyInfo(fileInfo.FullName, fileInfo.Name, 
							fileInfo.Length, fileInfo.LastWriteTime));
					}
				}

				foreach(string d in Directory.GetDirectories(source))
				{
					DirectoryInfo dirInfo = new DirectoryInfo(d);
					TraverseUnattendedForSize(d);
				}
			}
		}
		/// <summary>
		/// A "private" function that copies specified files from one directory to another based on settings
		/// within a visual studio project file.
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the copy</param>
		/// <param name="config">The configuration to use for the copy</param>
		private void CopyFilesVSProject(string source, string destination, Config config)
		{
			// The project folder is everything before the last backslash of the project file path,
			// so source must contain a backslash.
			string sourceVSDir = source.Substring(0, source.LastIndexOf(@"\"));

			foreach(FileCopyInfo fileInfo in m_filesToCopy)
			{
				try
				{
					// The relative path is found by removing the project folder prefix; files
					// outside that folder keep their full path and are then joined onto
					// destination.
					string relPath = fileInfo.Path.Replace(sourceVSDir + @"\", "");

					//Check and see if the file has an RelPath (such as Webpage.aspx.cs)
					if (relPath.LastIndexOf(@"\") > 0)
					{
						//If it does, determine the which directories to create relative to the
						//root VS project directory

						string subDirPath = relPath.Substring(0, relPath.LastIndexOf(@"\"));
						string[] dirs = subDirPath.Split(@"\".ToCharArray());
						string dirToPass = "";

						foreach(string d in dirs)
						{
							if (d != "")
							{
								dirToPass = dirToPass + @"\" + d;
								//Check and see if the current directory exists
								if (!Directory.Exists(destination + dirToPass))
								{
									//Create the sub directory
									config.WriteToLogFile("Created directory \"" + destination + dirToPass + "\"", true);
									Directory.CreateDirectory(destination + @"\" + dirToPass);
								}
							}
						}
					}

					FileInfo source1	 = new FileInfo(fileInfo.Path);

					bool copy = false;


					// Progress moves by size/100 before the copy decision, matching the directory
					// copy path.
					if (m_progressBar != null)
					{
						m_progressBar.Value += (int)(fileInfo.Size/100);
					}
					if (File.Exists(destination + @"\" + relPath))
					{
						FileInfo file=new FileInfo(destination + @"\" + relPath);
						file.Attributes=FileAttributes.Normal;
					}
					if (File.Exists(destination + @"\" + relPath) && config.ActiveProfile.OverwriteTarget == true)
					{
						//Check and see if the file that was supposed to be copied is newer
						//than the file that is being overwriten.
						//We check before a file should be copied in the configuration above
						//so that we can preserve React 4 'feature' of not erroring on 
						//non-existant destinations.
						if (m_infoPanel != null)
						{
							m_infoPanel.Text = "Detecting last modified date for " + fileInfo.FileName;
						}
						DateTime destModDate = new FileInfo(destination + @"\" + relPath).LastWriteTime.ToUniversalTime();
						DateTime sourceModDate = fileInfo.LastModDate.ToUniversalTime();
						
						if (destModDate < sourceModDate)
						{
							copy = true;
						}
						else
						{
							copy = false;
						}
					}
					else
					{
						copy = true;
					}

					if (copy)
					{
						m_filesCopied++;
						m_copiedFiles.Add(destination + @"\" + relPath);
						if (m_infoPanel != null)
						{
							m_infoPanel.Text = "Copying " + fileInfo.FileName;
						}
						File.Copy(fileInfo.Path, destination + @"\" + relPath, true);
						config.WriteToLogFile("Copied \"" + fileInfo.Path + "\" to \"" + destination + relPath + "\"", true);
						FileInfo f = new FileInfo(destination + @"\" + relPath);
						f.Attributes=FileAttributes.Normal;
					}
				}
                catch (System.Threading.ThreadAbortException)
                {
                    // Thread abort exceptions should occur on cancel, and we don't
                    // care where they happen, we just want to end the copy process if
                    // one does.
                }
				catch(Exception e)
				{
					config.WriteToLogFile("Failed to copy \"" + fileInfo.Path + "\"", true);
					m_failedFiles.Add(new FileFailInfo(fileInfo.FileName, fileInfo.Path, e.Message));
				}
			}
		}

		/// <summary>
		/// A "private" function that determines the total size of files being copied from a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="config">The configuration to use for the copy</param>
		/// <param name="projectConfig">The name of the visual studio project configuration to use</param>
		private void DetermineFileSizeVSProject(string source, Config config, string projectConfig)
		{
			if (File.Exists(source))
			{
				string sourceVSDir = source.Substring(0, source.LastIndexOf(@"\"));

				XmlTextReader reader = new XmlTextReader(source);
				// A null resolver keeps the reader from fetching external resources referenced by
				// the project file.
				reader.XmlResolver = null;
			
				while( ReadReader(reader) )
				{
					try
					{
						if (reader.IsStartElement())
						{
							if (reader.LocalName.ToLower() == "config")
							{
								// Only the Config element whose Name, lower-cased, equals
								// projectConfig is used, so projectConfig must be given in lower
								// case to match.
								if (reader.GetAttribute("Name").ToLower() == projectConfig)
								{
									string binRelDir = reader.GetAttribute("OutputPath");

									// Every masked file in the configuration's output folder is
									// collected, alongside the files named by File elements below.
									foreach(string s in Directory.GetFiles(sourceVSDir + @"\" + binRelDir))
									{
										FileInfo fileInfo = new FileInfo(s);

										bool fileMasked = false;

										foreach(Regex r in m_fileMasks)
										{
											if (r.IsMatch(fileInfo.Name))
											{
												fileMasked = true;
												break;
											}
										}

										if (fileMasked)
										{
											m_filesToCopy.Add(new FileCopyInfo(fileInfo.FullName, fileInfo.Name, 
												fileInfo.Length, fileInfo.LastWriteTime));
											config.WriteToLogFile("Retrieved information for \"" + fileInfo.FullName + "\"", true);
										}
									}
								}
							}
							else if (reader.LocalName.ToLower() == "file" && File.Exists(sourceVSDir + @"\" + reader.GetAttribute("RelPath")))
							{
								FileInfo fileInfo	= new FileInfo(sourceVSDir + @"\" + reader.GetAttribute("RelPath"));

								bool fileMasked = false;

								foreach(Regex r in m_fileMasks)
								{
									if (r.IsMatch(fileInfo.Name))
									{
										fileMasked = true;
										break;
									}
								}

								if (fileMasked)
								{
									m_filesToCopy.Add(new FileCopyInfo(fileInfo.FullName, fileInfo.Name, 
										fileInfo.Length, fileInfo.LastWriteTime));
									config.WriteToLogFile("Retrieved information for \"" + fileInfo.FullName + "\"", true);
								}
							}
						}
					}
					catch (Exception e)
					{
						// An element that cannot be read, such as a config without a name or with
						// a missing output folder, is passed over and said in the log.
						config.WriteToLogFile("Passed over an element of \"" + source + "\": " + e.Message, true);
					}
				}

				reader.Close();
			}
		}
		/// <summary>
		/// A "private" function that copies specified files from one directory to another based on settings
		/// within a visual studio project file.
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="destination">The destination for the copy</param>
		/// <param name="overwriteOlderOnly">Indicates whether the overwrite target should be set</param>
		/// <param name="copyEmptyDirectories">Indicates whether empty directories should be copied</param>
		private void CopyFilesVSProjectUnattended(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			string sourceVSDir = source.Substring(0, source.LastIndexOf(@"\"));

			foreach(FileCopyInfo fileInfo in m_filesToCopy)
			{
				try
				{
					string relPath = fileInfo.Path.Replace(sourceVSDir + @"\", "");

					//Check and see if the file has an RelPath (such as Webpage.aspx.cs)
					if (relPath.LastIndexOf(@"\") > 0)
					{
						//If it does, determine the which directories to create relative to the
						//root VS project directory

						string subDirPath = relPath.Substring(0, relPath.LastIndexOf(@"\"));
						string[] dirs = subDirPath.Split(@"\".ToCharArray());
						string dirToPass = "";

						foreach(string d in dirs)
						{
							if (d != "")
							{
								dirToPass = dirToPass + @"\" + d;
								//Check and see if the current directory exists
								if (!Directory.Exists(destination + dirToPass))
								{
									//Create the sub directory
									Directory.CreateDirectory(destination + @"\" + dirToPass);
								}
							}
						}
					}

					FileInfo source1	 = new FileInfo(fileInfo.Path);

					bool copy = false;


					if (File.Exists(destination + @"\" + relPath))
					{
						FileInfo file=new FileInfo(destination + @"\" + relPath);
						file.Attributes=FileAttributes.Normal;
					}
					if (File.Exists(destination + @"\" + relPath) && overwriteOlderOnly == true)
					{
						//Check and see if the file that was supposed to be copied is newer
						//than the file that is being overwriten.
						//We check before a file should be copied in the configuration above
						//so that we can preserve React 4 'feature' of not erroring on 
						//non-existant destinations.
						DateTime destModDate = new FileInfo(destination + @"\" + relPath).LastWriteTime.ToUniversalTime();
						DateTime sourceModDate = fileInfo.LastModDate.ToUniversalTime();
						
						if (destModDate < sourceModDate)
						{
							copy = true;
						}
						else
						{
							copy = false;
						}
					}
					else
					{
						copy = true;
					}

					if (copy)
					{
						m_filesCopied++;
						m_copiedFiles.Add(destination + @"\" + relPath);
						File.Copy(fileInfo.Path, destination + @"\" + relPath, true);
						FileInfo f = new FileInfo(destination + @"\" + relPath);
						f.Attributes=FileAttributes.Normal;
					}
				}
                catch (System.Threading.ThreadAbortException)
                {
                    // Thread abort exceptions should occur on cancel, and we don't
                    // care where they happen, we just want to end the copy process if
                    // one does.
                }
				catch(Exception e)
				{
					m_failedFiles.Add(new FileFailInfo(fileInfo.FileName, fileInfo.Path, e.Message));
				}
			}
		}

		/// <summary>
		/// A "private" function that determines the total size of files being copied from a directory
		/// </summary>
		/// <param name="source">The source directory or file</param>
		/// <param name="projectConfig">The name of the visual studio project configuration to use</param>
		private void DetermineFileSizeVSProjectUnattended(string source, string projectConfig)
		{
			if (File.Exists(source))
			{
				string sourceVSDir = source.Substring(0, source.LastIndexOf(@"\"));

				XmlTextReader reader = new XmlTextReader(source);
				reader.XmlResolver = null;
			
				while( ReadReader(reader) )
				{
					try
					{
						if (reader.IsStartElement())
						{
							if (reader.LocalName.ToLower() == "config")
							{
								if (reader.GetAttribute("Name").ToLower() == projectConfig)
								{
									string binRelDir = reader.GetAttribute("OutputPath");

									foreach(string s in Directory.GetFiles(sourceVSDir + @"\" + binRelDir))
									{
										FileInfo fileInfo = new FileInfo(s);

										bool fileMasked = false;

										foreach(Regex r in m_fileMasks)
										{
											if (r.IsMatch(fileInfo.Name))
											{
												fileMasked = true;
												break;
											}
										}

										if (fileMasked)
										{
											m_filesToCopy.Add(new FileCopyInfo(fileInfo.FullName, fileInfo.Name, 
												fileInfo.Length, fileInfo.LastWriteTime));
										}
									}
								}
							}
							else if (reader.LocalName.ToLower() == "file" && File.Exists(sourceVSDir + @"\" + reader.GetAttribute("RelPath")))
							{
								FileInfo fileInfo	= new FileInfo(sourceVSDir + @"\" + reader.GetAttribute("RelPath"));

								bool fileMasked = false;

								foreach(Regex r in m_fileMasks)
								{
									if (r.IsMatch(fileInfo.Name))
									{
										fileMasked = true;
										break;
									}
								}

								if (fileMasked)
								{
									m_filesToCopy.Add(new FileCopyInfo(fileInfo.FullName, fileInfo.Name, 
										fileInfo.Length, fileInfo.LastWriteTime));
								}
							}
						}
					}
					catch 
					{
					}
				}

				reader.Close();
			}
		}

		/// <summary>
		/// This function is a fix for VS webdeploy projects that include Web Forms but not datasets/typed datasets.
		/// </summary>
		/// <param name="reader">The reader to use</param>
		/// <returns>Whether the break error was acceptable or shouldreread</returns>
		private bool ReadReader(XmlTextReader reader)
		{
			bool returnVal = false;

			try
			{
				returnVal = reader.Read();
			}
			catch 
			{
				// On a read error the reader is retried recursively. If the error repeats at the
				// same point the recursion never ends and exhausts the stack.
				returnVal = ReadReader(reader);
			}

			return returnVal;

		}
		#endregion
	}
}

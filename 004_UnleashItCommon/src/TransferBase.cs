using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using UnleashIt.Common.Collections;
using UnleashIt.Common.DataCollection;

namespace UnleashIt.Common
{
	/// <summary>
	/// Base class for deployment transfers.  Provides support for the
	/// traversal of a folder for inclusion in a deployment, the identification of files to include
	/// from collected folders, and the support for both the Visual Studio Project and Directory
	/// deployment methods.
	/// </summary>
	public class TransferBase
	{
		///<summary>Method to return information during traversal of folder for deployment</summary>
		public event FileTransferEventHandler FileInfoCollected;

		///<summary>Method to return information when copy process begins for a file to be deployed</summary>
		public event FileTransferEventHandler FileStartCopying;

		///<summary>Method to return information after copy process of a file during deployment is finished</summary>
		public event FileTransferEventHandler FileCopied;

		///<summary>Method to return information after file has been backed up</summary>
		public event FileTransferEventHandler FileBackedUp;

		///<summary>Method to return information after file has been restored</summary>
		public event FileTransferEventHandler FileRestored;

		///<summary>Method to notify that the FileInfoCollected event has fired</summary>
		protected virtual void OnFileInfoCollected(FileTransferEventArgs e)
		{
			// The null check skips raising the event when there are no subscribers.
			if (FileInfoCollected != null)
				FileInfoCollected(this, e);
		}

		///<summary>Method to notify that the FileStartCopying event has fired</summary>
		protected virtual void OnFileStartCopying(FileTransferEventArgs e)
		{
			if (FileStartCopying != null)
				FileStartCopying(this, e);
		}

		///<summary>Method to notify that the FileCopied event has fired</summary>
		protected virtual void OnFileCopied(FileTransferEventArgs e)
		{
			if (FileCopied != null)
				FileCopied(this, e);
		}

		///<summary>Method to notify that the OnFileBackedUp event has fired</summary>
		protected virtual void OnFileBackedUp(FileTransferEventArgs e)
		{
			if (FileBackedUp != null)
				FileBackedUp(this, e);
		}

		///<summary>Method to notify that the OnFileRestored event has fired</summary>
		protected virtual void OnFileRestored(FileTransferEventArgs e)
		{
			if (FileRestored != null)
				FileRestored(this, e);
		}

		private FileFailInfoCollection m_failedFiles;
		///<summary>Returns a FileFailInfoCollection object of FileFailInfo objects of files that
		///failed during the traversal to identify files to be used during deployment.</summary>
		public FileFailInfoCollection FailedFiles
		{
			get{ return m_failedFiles; }
		}

		private FileCopyInfoCollection m_copiedFiles;
		///<summary>Returns a FileCopyInfoCollection object of FileCopyInfo objects of files that
		///are identified to be used during the deployment</summary>
		public FileCopyInfoCollection CopiedFiles
		{
			get{ return m_copiedFiles; }
		}

		private FileCopyInfoCollection	m_filesToCopy;
		///<summary>Returns a FileCopyInfoCollection object of FileCopyInfo objects of files that
		///are identified to be used during the deployment</summary>
		public FileCopyInfoCollection FilesToCopy
		{
			get{ return m_filesToCopy; }
		}

		private FolderCopyInfoCollection	m_foldersToInclude;
		///<summary>Returns a FolderCopyInfoCollection object of FolderCopyInfo objects of folders that
		///are identified to be used during the deployment</summary>
		public FolderCopyInfoCollection FoldersToInclude
		{
			get{ return m_foldersToInclude; }
		}

		private RegexMaskCollection m_regexFileMasks;
		private RegexMaskCollection m_regexFoldersToExcludeMasks;

		///<summary>Returns a string value that specifies what type of deployment source was used</summary>
		private	string	m_deploySourceType;
		public string DeploySourceType
		{
			get{ return m_deploySourceType; }
		}

		///<summary>Returns a string value that specifies the type of deployment destination (local, ftp, or ftps)</summary>
		public virtual string DeployDestinationType
		{
			// The base class reports an empty destination type. Subclasses override it with their
			// own.
			get{ return ""; }
		}

		///<summary>Returns the size of the directory that will be copied</summary>
		public long DirectorySize
		{
			get
			{
				long size = 0;
				// The total is taken from the current FilesToCopy, so it is 0 until RetrieveFiles
				// has run.
				foreach (FileCopyInfo fci in FilesToCopy)
					size += fci.Size;
				return size;
			}
		}

		///<summary>Constructor that builds the regular expression masks for file types and folders to be excluded from use</summary>
		public TransferBase(MaskCollection fileMasks, MaskCollection foldersToExcludeMasks)
		{
			m_failedFiles = new FileFailInfoCollection();
			m_copiedFiles = new FileCopyInfoCollection();
			m_filesToCopy = new FileCopyInfoCollection();
			m_foldersToInclude = new FolderCopyInfoCollection();
			m_regexFileMasks = new RegexMaskCollection();
			m_regexFoldersToExcludeMasks = new RegexMaskCollection();
			// The masks are compiled once here. Only selected masks are used, and with none
			// selected FileMatch is always false, so no file is ever included.
			BuildFileMasksRegex(fileMasks);
			BuildFolderMasksRegex(foldersToExcludeMasks);
		}

		///<summary>Public method that begins the traversal of a directory to build the FoldersToInclude collection</summary>
		public void RetrieveFolders(string baseDir)
		{
			// Both folder sources start from an empty list, so calling this again replaces the
			// previous result rather than adding to it.
			m_foldersToInclude.Clear();
			// The base folder is added with the relative path "\" before traversal, because
			// TraverseFolders only adds subfolders.
			m_foldersToInclude.Add(new FolderCopyInfo(baseDir, @"\"));
			TraverseFolders(baseDir, baseDir);
		}

		///<summary>Public method that begins the traversal of the folders referenced in a Visual Studio
		///project file to build the FoldersToInclude collection</summary>
		public void RetrieveFolders(string vsProjectLocation, string vsProjectConfig)
		{
			m_foldersToInclude.Clear();
			TraverseFoldersForVS(vsProjectLocation, vsProjectConfig);
		}

		///<summary>Public method that begins the traversal of the base directory to build the FilesToCopy collection
		///using the folders from the FoldersToInclude collection</summary>
		public void RetrieveFiles(string source)
		{
			// FilesToCopy is cleared here, but FailedFiles and CopiedFiles are not cleared by any
			// member of this class.
			m_filesToCopy.Clear();
			TraverseFiles(source);
		}

		///<summary>Public method that begins the traversal of the folders referenced in a Visual Studio
		///project file to build the FilesToCopy collection using the FoldersToInclude collection</summary>
		public void RetrieveFiles(string source, string vsProjectConfig)
		{
			m_filesToCopy.Clear();
			TraverseFiles(source, vsProjectConfig);
		}

		///<summary>Public method that begins the traversal the base directory to identify folders to backup</summary>
		public void Backup(string source, string destination)
		{
			TraverseForBackup(source, destination);
		}

		///<summary>Public method that deploys a Directory</summary>
		public void Transfer(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			m_deploySourceType = "Directory";
			// The deployment is recorded with the source type "Directory" before any copying
			// starts.
			Collect.CollectDeployment(DeploySourceType, DeployDestinationType);
			TraverseForTransfer(source, destination, overwriteOlderOnly, copyEmptyDirectories);
		}

		///<summary>Public method that deploys a Visual Sutdio Project</summary>
		public void Transfer(string source, string vsProjectConfig, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			m_deploySourceType = "VisualStudioProject";
			// The source type is set before the collect call so that DeploySourceType already
			// holds the new value when it is read.
			Collect.CollectDeployment(DeploySourceType, DeployDestinationType);
			TraverseForTransfer(source, vsProjectConfig, destination, overwriteOlderOnly, copyEmptyDirectories);
		}

		///<summary>Public method that begins the traversal the destination directory to identify
		///added or removed files to restore from the backup folder</summary>
		public void Restore(string source, string destination)
		{
			TraverseForRestore(source, destination);
		}

		///<summary>Returns the path of a file to deploy relative to the deployment's base folder, with '/' between
		///its parts, through the included folder that holds the file</summary>
		protected string RelativePath(FileCopyInfo file)
		{
			string filePath = file.Path.Replace('\\', '/');
			string fileFolder = filePath.Substring(0, filePath.LastIndexOf('/')).ToLower();
			string relativePath = file.FileName;
			foreach (FolderCopyInfo folder in FoldersToInclude)
			{
				if (folder.Path.Replace('\\', '/').TrimEnd('/').ToLower() == fileFolder)
				{
					relativePath = folder.ShortName + "/" + file.FileName;
					break;
				}
			}
			return string.Join("/", relativePath.Split(new char[] {'\\', '/'}, StringSplitOptions.RemoveEmptyEntries));
		}

		#region _Mask Methods_
		///<summary>Method that takes in a file name and checks to see if it matches
		///any of the file type masks regular expressions</summary>
		protected bool FileMatch(string fileName)
		{
			bool contain = false;
			foreach (Regex item in this.m_regexFileMasks)
			{
				if ( item.IsMatch(fileName))
				{
					contain = true;
					break;
				}
			}
			return contain;
		}

		///<summary>Method that takes in a folder name and checks to see if it matches
		///any of the folder masks regular expressions</summary>
		protected bool FolderMatch(string folderName)
		{
			bool contain = false;
			// A folder name that matches any selected exclude mask is excluded.
			foreach (Regex item in this.m_regexFoldersToExcludeMasks)
			{
				if ( item.IsMatch(folderName))
				{
					contain = true;
					break;
				}
			}
			return contain;
		}

		///<summary>Method that checks to see if a build action is part of an action to include as identified in the
		///config</summary>
		protected bool MatchBuildAction(string action, Config config)
		{
			bool found = false;
			foreach (string item in config.BuildActions)
			{
				// A file without a BuildAction attribute has none of the listed build actions.
				if (action != null && item.Replace(" ", "").ToLower() == action.Replace(" ", "").ToLower())
				{
					found = true;
					break;
				}
			}

			return found;
		}
		#endregion

		///<summary>Virtual method for override in derived classes</summary>
		protected virtual void TraverseForBackup(string source, string destination)
		{}

		///<summary>Virtual method for override in derived classes</summary>
		protected virtual void TraverseForTransfer(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{}

		///<summary>Virtual method for override in derived classes</summary>
		protected virtual void TraverseForTransfer(string source, string vsProjectConfig, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{}

		///<summary>Virtual method for override in derived classes</summary>
		protected virtual void TraverseForRestore(string source, string destination)
		{}

		#region _Private Methods_
		///<summary>Method that builds regular expression masks for file types from MaskCollection object</summary>
		private void BuildFileMasksRegex(MaskCollection fileMasks)
		{
			m_regexFileMasks.Clear();

			string sPattern;
			Regex rex;
			Regex rexSpecial;
			foreach (Mask item in fileMasks)
			{
				if (item.IsSelected)
				{
					// Anchored at both ends, so a mask must match the whole file name, not just
					// part of it.
					sPattern = "^";
					rexSpecial = new Regex(@"[^A-Za-z0-9\*\?_]", RegexOptions.IgnoreCase);
					foreach (char c in item.ItemMask.ToCharArray())
					{
						if (rexSpecial.Match(c.ToString()).Success)
							sPattern += @"\";
						sPattern += c;
					}
					sPattern += "$";
					// Each '*' matches any run of characters, so "*.cs" gives "^.*\.cs$". Each '?'
					// matches zero or one character, so "a?c" accepts both "ac" and "abc". Any
					// character other than a letter, a digit, '*', '?' or '_' is escaped first, so
					// "." in a mask is matched literally.
					sPattern = sPattern.Replace("*", ".*");
					sPattern = sPattern.Replace("?", ".?");
					// Lowering the pattern has no effect on matching because the regex also uses
					// IgnoreCase.
					sPattern = sPattern.ToLower();
					rex = new Regex(sPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
					this.m_regexFileMasks.Add(rex);
				}
			}
		}

		///<summary>Method that builds regular expression masks for folders to be excluded from MaskCollection object</summary>
		private void BuildFolderMasksRegex(MaskCollection foldersToExcludeMasks)
		{
			m_regexFoldersToExcludeMasks.Clear();

			string sPattern;
			Regex rex;
			Regex rexSpecial;
			foreach (Mask item in foldersToExcludeMasks)
			{
				if (item.IsSelected)
				{
					sPattern = "^";
					rexSpecial = new Regex(@"[^A-Za-z0-9\*\?_]", RegexOptions.IgnoreCase);
					foreach (char c in item.ItemMask.ToCharArray())
					{
						if (rexSpecial.Match(c.ToString()).Success)
							sPattern += @"\";
						sPattern += c;
					}
					sPattern += "$";
					// Same wildcard rules as the file masks: "*" becomes ".*" and "?" becomes
					// ".?", so "obj*" excludes "obj" and "objects".
					sPattern = sPattern.Replace("*", ".*");
					sPattern = sPattern.Replace("?", ".?");
					sPattern = sPattern.ToLower();
					rex = new Regex(sPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
					this.m_regexFoldersToExcludeMasks.Add(rex);
				}
			}
		}

		///<summary>Method that traverses the deployment folders to build a FolderCopyInfoCollection object</summary>
		private void TraverseFolders(string source, string baseDir)
		{
			if (Directory.Exists(source))
			{
				DirectoryInfo dir;
				foreach (string folder in Directory.GetDirectories(source))
				{
					dir = new DirectoryInfo(folder);
					if (!FolderMatch(dir.Name))
					{
						// The relative path is made by removing every occurrence of baseDir from
						// the full path. A folder listed here has already passed FolderMatch, and
						// recursion happens only below it, so an excluded folder also cuts off its
						// whole subtree.
						m_foldersToInclude.Add(new FolderCopyInfo(folder, folder.Replace(baseDir, "")));
						TraverseFolders(folder, baseDir);
					}
				}
			}
		}

		///<summary>Method that traverses the folders referenced in a Visual Studio Project File to build a FolderCopyInfoCollection</summary>
		private void TraverseFoldersForVS(string source, string vsProjectConfig)
		{
			StreamReader read;
			MemoryStream mem;
			StreamWriter write;
			XmlTextReader xml;
			if (File.Exists(source))
			{
				// The project folder is the part of the path before the last backslash. A path
				// with no backslash makes LastIndexOf return -1, and Substring then throws.
				string folder = source.Substring(0, source.LastIndexOf(@"\"));
				read = File.OpenText(source);
				mem = new MemoryStream();
				// The project text is re-encoded as UTF-8 into memory, so the XML reader parses
				// bytes that match the encoding they were written in.
				write = new StreamWriter(mem, System.Text.Encoding.UTF8);
				write.Write(read.ReadToEnd());
				read.Close();
				write.Flush();
				mem.Position = 0;
				xml = new XmlTextReader(mem);
				// With no resolver, external entities and DTDs named in the project file are not
				// fetched.
				xml.XmlResolver = null;

				try
				{
					while (xml.Read())
					{
						if (xml.IsStartElement())
						{
							if (xml.LocalName.ToLower() == "config")
							{
								// A config without a name is passed over: it names none.
								if (String.Compare(xml.GetAttribute("Name"), vsProjectConfig, true) == 0)
								{
									string configPath = xml.GetAttribute("OutputPath");
									// The output folder is added only once, and only when none of
									// its path segments is an excluded folder name.
									if (!m_foldersToInclude.Contains(folder + @"\" + configPath) && AllSubdirsGood(configPath))
										m_foldersToInclude.Add(new FolderCopyInfo(folder + @"\" + configPath, configPath));
								}
							}

							else if (xml.LocalName.ToLower() == "file")
							{
								if (File.Exists(folder + @"\" + xml.GetAttribute("RelPath")))
								{
									FileInfo fi = new FileInfo(folder + @"\" + xml.GetAttribute("RelPath"));
									// The relative path is the file's folder with the project
									// folder text removed. A file in the project folder itself
									// gives "", and AllSubdirsGood passes it because empty
									// segments are skipped.
									if (!m_foldersToInclude.Contains(fi.DirectoryName) && AllSubdirsGood(fi.DirectoryName.Replace(folder, "")))
										m_foldersToInclude.Add(new FolderCopyInfo(fi.DirectoryName, fi.DirectoryName.Replace(folder, "")));
								}
							}
						}
					}
				}
				catch(Exception exc)
				{
					// A parse error stops reading, but folders found before the error are kept.
					Trace.WriteLine(exc.Message);
				}

				xml.Close();
				mem.Close();
				write.Close();
			}
		}

		///<summary>Method that checks for all directories in the path for bad folders</summary>
		private bool AllSubdirsGood(string dirName)
		{
			string[] subDirs = dirName.Split(@"\/".ToCharArray());
			bool allGood = true;

			foreach (string subDir in subDirs)
			{
				// Empty segments, such as the ones produced by leading, trailing or doubled
				// backslashes, are ignored rather than checked against the masks.
				if (subDir.Trim().Length > 0 && FolderMatch(subDir))
				{
					allGood = false;
					break;
				}
			}

			return allGood;
		}

		///<summary>Method that traverses the directories to build a FileCopyInfoCollection using the FolderCopyInfoCollection</summary>
		private void TraverseFiles(string source)
		{
			if (Directory.Exists(source))
			{
				// Files are taken only from folders already in FoldersToInclude, so
				// RetrieveFolders must run first. Recursion still goes into every subfolder, even
				// excluded ones, because an included folder can sit below a folder that was not
				// listed.
				if (m_foldersToInclude.Contains(source))
				{
					FileInfo file;
					foreach (string fileName in Directory.GetFiles(source))
					{
						file = new FileInfo(fileName);
						if (FileMatch(file.Name))
						{
							m_filesToCopy.Add(new FileCopyInfo(file.FullName, file.Name, file.Length, file.LastWriteTime));
							Trace.WriteLine("Retrieved information for \"" + fileName + "\"");
						}
					}
				}

				foreach (string folder in Directory.GetDirectories(source))
				{
					TraverseFiles(folder);
				}
			}
		}

		///<summary>Method that traverses the folders to include from a FolderCopyInfoCollection and references the Visual Studio Project file
		///to build a FileCopyInfoCollection</summary>
		private void TraverseFiles(string source, string vsProjectConfig)
		{
			StreamReader read;
			MemoryStream mem;
			StreamWriter write;
			XmlTextReader xml;

			if (File.Exists(source))
			{
				// The config is created new here. Only build actions listed in config.BuildActions
				// are accepted.
				Config config = new Config();
				string folder = source.Substring(0, source.LastIndexOf(@"\"));
				read = File.OpenText(source);
				mem = new MemoryStream();
				write = new StreamWriter(mem, System.Text.Encoding.UTF8);
				write.Write(read.ReadToEnd());
				read.Close();
				write.Flush();
				mem.Position = 0;
				xml = new XmlTextReader(mem);
				xml.XmlResolver = null;

				try
				{
					while (xml.Read())
					{
						if (xml.IsStartElement())
						{
							if (xml.LocalName.ToLower() == "config")
							{
								if (String.Compare(xml.GetAttribute("Name"), vsProjectConfig, true) == 0)
								{
									string configPath = xml.GetAttribute("OutputPath");
									// Files in the output folder are checked against the file
									// masks only, not against build actions.
									if (m_foldersToInclude.Contains(folder + @"\" + configPath))
									{
										foreach (string fileName in Directory.GetFiles(folder + @"\" + configPath))
										{
											FileInfo fi = new FileInfo(fileName);
											if (FileMatch(fi.Name))
											{
												FileCopyInfo fci = new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime);
												OnFileInfoCollected(new FileTransferEventArgs(fci, false));
												m_filesToCopy.Add(fci);
											}
										}
									}
								}
							}

							else if (xml.LocalName.ToLower() == "file" && File.Exists(folder + @"\" + xml.GetAttribute("RelPath")))
							{
								FileInfo file = new FileInfo(folder + @"\" + xml.GetAttribute("RelPath"));
								string buildAction = xml.GetAttribute("BuildAction");

								// A project file must be in an included folder, match a file mask,
								// and have a listed build action. MatchBuildAction ignores spaces
								// and case, so "Embedded Resource" matches "embeddedresource".
								if (m_foldersToInclude.Contains(file.DirectoryName) && FileMatch(file.Name) && MatchBuildAction(buildAction, config))
								{
									FileCopyInfo fci = new FileCopyInfo(file.FullName, file.Name, file.Length, file.LastWriteTime);
									OnFileInfoCollected(new FileTransferEventArgs(fci, false));
									m_filesToCopy.Add(fci);
								}
							}
						}
					}
				}

				catch(Exception exc)
				{
					// Files collected before a parse error stay in FilesToCopy.
					Trace.WriteLine(exc.Message);
				}

				xml.Close();
				mem.Close();
				write.Close();
			}
		}
		#endregion
	}
}

/*
 * Packs a chosen set of files into one zip archive, in two passes over shared state. A size pass
 * walks a folder tree or reads a project file, and fills m_filesToCopy with every file whose name
 * matches one of the Extensions masks. In the attended directory case, that pass only takes files
 * from folders that an earlier ForFolders pass listed. A copy pass then creates the archive,
 * writes each selected file as one entry and records what was packed and what failed. Both
 * Traverse overloads rebuild the mask regexes first, and the selection and counters persist until
 * Reset clears them.
 */
using System;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace pelbeDex.Apps.WebDeploy.Common
{
    /// <summary>
    /// The attended overload reports to the form controls passed to it; the unattended overload
    /// touches no controls and writes no log.
    /// </summary>
    public sealed class ZipMethods : ITransferMethods
    {
        #region Declarations
        /// <summary>
        /// Wildcard masks such as *.aspx; an empty array leaves m_fileMasks empty, so no file
        /// matches and every size pass selects nothing.
        /// </summary>
        private string[] m_extensions = new string[0];
        /// <summary>
        /// FileFailInfo records, one per file whose packing threw, each holding the exception
        /// message.
        /// </summary>
        private ArrayList m_failedFiles = new ArrayList();
        /// <summary>
        /// The attended Traverse sets these controls at its start and clears them at its end, so
        /// they are held only for that call.
        /// </summary>
        private ProgressBar m_progressBar = null;
        private int m_filesCopied = 0;
        private StatusBarPanel m_infoPanel = null;
        /// <summary>
        /// Packed file names with backslashes; in directory mode they keep a leading backslash, for
        /// example \bin\site.dll.
        /// </summary>
        private ArrayList m_copiedFiles = new ArrayList();
        /// <summary>
        /// Open only during a copy pass; set to null once a cancel has closed it, which the finally
        /// in Traverse checks.
        /// </summary>
        private ZipOutputStream m_zipStream;
        /// <summary>
        /// One checksum object reused for every entry, reset before each file.
        /// </summary>
        private Crc32 m_crc;
        /// <summary>
        /// Filled by the size passes and read by the copy passes; a second size pass without Reset
        /// appends the same files again.
        /// </summary>
        private FileCopyInfoList m_filesToCopy = new FileCopyInfoList();
        /// <summary>
        /// Folder path and relative name pairs; the attended directory size pass selects only files
        /// lying directly inside a listed folder.
        /// </summary>
        private FolderCopyInfoList m_foldersToInclude = new FolderCopyInfoList();
        /// <summary>
        /// Compiled regexes built from m_extensions, rebuilt at the start of each Traverse.
        /// </summary>
        private ArrayList m_fileMasks = new ArrayList();
        #endregion
        #region Properties and Indexers
        public string[] Extensions
        {
            get{return m_extensions;}
            set{m_extensions = value;}
        }
        public FileCopyInfoList FilesToCopy
        {
            get{return m_filesToCopy;}
        }
        /// <summary>
        /// Recomputed on each read by summing the selected files' sizes, and 0 when nothing is
        /// selected. The attended copy pass steps the progress bar by Size / 100 per file, so a
        /// Maximum of DirectorySize / 100 or more is never exceeded.
        /// </summary>
        public long DirectorySize
        {
            get
            {
                long size = 0;

                foreach(FileCopyInfo file in FilesToCopy)
                {
                    size += file.Size;
                }
                return size;
            }
        }
        public FolderCopyInfoList FoldersToInclude
        {
            get{return m_foldersToInclude;}
        }
        /// <summary>
        /// Incremented before the file is read, so a file that then fails to read or write is still
        /// counted.
        /// </summary>
        public int FilesCopied
        {
            get{return m_filesCopied;}
        }
        public ArrayList FailedFiles
        {
            get{return m_failedFiles;}
        }
        public ArrayList CopiedFiles
        {
            get{return m_copiedFiles;}
        }
        #endregion
        #region Methods (public)
        /// <summary>
        /// ForFolders and ForSize only gather information, while ForCopy writes the archive to
        /// destinationFile; a project source has no ForFolders pass.
        /// </summary>
        public void Traverse(string source, string destinationFile, TraverseType type, ProgressBar progressBar, StatusBarPanel infoPanel, Config config, SourceType sourceType, string projectConfig)
        {
            m_progressBar = progressBar;
            m_infoPanel = infoPanel;

            // Masks are rebuilt from Extensions on every call, so a change made between passes
            // takes effect.
            BuildExtensionRegex();

            switch(sourceType)
            {
                case SourceType.None:
                case SourceType.Directory:
                    switch(type)
                    {
                        case TraverseType.ForFolders:
                            // The root is listed under the relative name \, and each subfolder
                            // follows with a name relative to source.
                            m_foldersToInclude.Add(new FolderCopyInfo(source, @"\"));
                            TraverseDirectory(source, source);
                            break;
                        case TraverseType.ForSize:
                            TraverseDirectoryForSize(source, config);
                            break;
                        case TraverseType.ForCopy:
							// Only a copy pass reports usage, and only when the configuration
							// allows it.
							if (config.SendUsageInformation)
							{
								UsageCollection.CollectDeployment(SourceType.Directory.ToString(), "ZipFile");
							}

                            // An existing archive is removed first, so the new one holds only this
                            // run's entries.
                            if (File.Exists(destinationFile))
                            {
                                File.Delete(destinationFile);
                            }
                            m_crc = new Crc32();
                            m_zipStream = new ZipOutputStream(File.Create(destinationFile));
                            // Deflate level 5 on the library's 0 to 9 scale.
                            m_zipStream.SetLevel(5);
                            try
                            {
                                // Entry names start empty at the root and grow by one folder name
                                // per level of recursion.
                                TraverseDirectoryForCopy(source, "", config);
                            }
                            finally
                            {
                                // Finish writes the zip central directory; if it is skipped, the
                                // file cannot be opened as an archive. A walk that fails is
                                // finished too; a cancel has already closed the stream.
                                if (m_zipStream != null)
                                {
                                    m_zipStream.Finish();
                                    m_zipStream.Close();
                                }
                            }
                            break;
                    }
                    break;
                // For a project, source is the project file itself, and its folder becomes the
                // base for relative entry names.
                case SourceType.VisualStudioProject:
                    switch(type)
                    {
                        case TraverseType.ForSize:
                            // projectConfig is compared with a lower-cased Name attribute, so it
                            // matches only when passed in lower case.
                            DetermineFileSizeVSProject(source, config, projectConfig);
                            break;
                        case TraverseType.ForCopy:
							if (config.SendUsageInformation)
							{
								UsageCollection.CollectDeployment(SourceType.VisualStudioProject.ToString(), "ZipFile");
							}

                            if (File.Exists(destinationFile))
                            {
                                File.Delete(destinationFile);
                            }
                            m_crc = new Crc32();
                            m_zipStream = new ZipOutputStream(File.Create(destinationFile));
                            m_zipStream.SetLevel(5);
                            CopyFilesVSProject(source, config);
                            m_zipStream.Finish();
                            m_zipStream.Close();
                            break;
                    }
                    break;
            }

            m_progressBar = null;
            m_infoPanel = null;
        }
        /// <summary>
        /// Runs the same passes without form controls, log writes or a folder filter; a ForFolders
        /// request matches no case and does nothing.
        /// </summary>
        public void Traverse(string source, string destinationFile, TraverseType type, bool overwriteOlderOnly, bool copyEmptyDirectories, SourceType sourceType, string projectConfig)
        {
            BuildExtensionRegex();

            // A fresh Config is read here only to decide whether to report the deployment.
            Config config = new Config();

            switch(sourceType)
            {
                case SourceType.None:
                case SourceType.Directory:
                    switch(type)
                    {
                        case TraverseType.ForSize:
                            // Every matching file in the whole tree is selected; FoldersToInclude
                            // is not consulted.
                            TraverseUnattendedForSize(source);
                            break;
                        case TraverseType.ForCopy:
							if (config.SendUsageInformation)
							{
								UsageCollection.CollectDeployment(sourceType.ToString(), "ZipFile");
							}

							if (File.Exists(destinationFile))
                            {
                                File.Delete(destinationFile);
                            }
                            m_crc = new Crc32();
                            m_zipStream = new ZipOutputStream(File.Create(destinationFile));
                            m_zipStream.SetLevel(5);
                            try
                            {
                                // Entries are named relative to source, as in the attended walk.
                                TraverseUnattendedForCopy(source, "", overwriteOlderOnly, copyEmptyDirectories);
                            }
                            finally
                            {
                                // a walk that fails still finishes and closes the archive
                                m_zipStream.Finish();
                                m_zipStream.Close();
                            }
                            break;
                    }
                    break;
                case SourceType.VisualStudioProject:
                    switch(type)
                    {
                        case TraverseType.ForSize:
                            DetermineFileSizeVSProjectUnattended(source, projectConfig);
                            break;
                        case TraverseType.ForCopy:
                            if (config.SendUsageInformation)
                            {
                                UsageCollection.CollectDeployment(SourceType.VisualStudioProject.ToString(), "ZipFile");
                            }

                            if (File.Exists(destinationFile))
                            {
                                File.Delete(destinationFile);
                            }
                            m_crc = new Crc32();
                            m_zipStream = new ZipOutputStream(File.Create(destinationFile));
                            m_zipStream.SetLevel(5);
                            CopyFilesVSProjectUnattended(source);
                            m_zipStream.Finish();
                            m_zipStream.Close();
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Clears the selection, the copied files and counters between runs.
        /// </summary>
        public void Reset()
        {
            m_filesCopied = 0;
            m_copiedFiles.Clear();
            m_failedFiles.Clear();
            // Must be cleared before a new size pass, since the size passes only append to the
            // selection.
            m_filesToCopy.Clear();
            m_foldersToInclude.Clear();
            m_fileMasks.Clear();
        }
        public void DeleteCopiedFiles()
        {
        }
        #endregion

        #region Methods (private)
        /// <summary>
        /// Turns each wildcard mask into an anchored, case-insensitive regex. Every character other
        /// than a word character (letter, digit, _), * or ? is escaped first; then * becomes .* and ? becomes .?. For
        /// example, "*.aspx" becomes ^.*\.aspx$. Because of .?, a ? also matches no character at
        /// all.
        /// </summary>
        private void BuildExtensionRegex()
        {
            // Cleared first so that a later Traverse drops the patterns of earlier masks.
            this.m_fileMasks.Clear();

            // Matches one character that is neither a word character nor * nor ?; each such
            // character gets a backslash before it.
            Regex reSpecial = new Regex(@"[^\w\*\?]", RegexOptions.Compiled);

            foreach(string mask in m_extensions)
            {
                string pattern = "^";

                foreach(char c in mask.ToCharArray())
                {
                    if (reSpecial.Match(c.ToString()).Success)
                    {
                        pattern += @"\";
                    }
                    pattern += c;
                }

                pattern += "$";

                // The wildcard swap runs after escaping, and since * and ? are never escaped, each
                // one becomes a wildcard. For example, file?.txt becomes ^file.?\.txt$, which
                // matches both file.txt and file1.txt. Lower-casing leaves the meaning unchanged
                // because matching ignores case.
                pattern = pattern.Replace("*", ".*").Replace("?", ".?").ToLower();
                Regex newRe = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                m_fileMasks.Add(newRe);
            }
        }
        /// <summary>
        /// Example: with baseDir C:\site, folder C:\site\bin is listed as \bin and C:\site\bin\x as
        /// \bin\x. A source that does not exist adds nothing.
        /// </summary>
        private void TraverseDirectory(string source, string baseDir)
        {
            if (Directory.Exists(source))
            {
                foreach(string folder in Directory.GetDirectories(source))
                {
                    m_foldersToInclude.Add(new FolderCopyInfo(folder, folder.Replace(baseDir, "")));
                    TraverseDirectory(folder, baseDir);
                }
            }
        }
        /// <summary>
        /// Walks the folders on disk rather than the selection, so folder nesting decides entry
        /// names and a selected file no longer on disk is passed over without a record.
        /// </summary>
        private void TraverseDirectoryForCopy(string source, string destination, Config config)
        {
            bool copyFile = false;

            foreach(string file in Directory.GetFiles(source))
            {
                copyFile = false;

                // Only files found in the selection are packed; the lookup uses the path exactly
                // as GetFiles returns it.
                copyFile = m_filesToCopy.Contains(file);

                if (copyFile)
                {
                    FileCopyInfo fileToCopy = (FileCopyInfo)m_filesToCopy[m_filesToCopy.IndexOf(file)];

                    try
                    {
                        // Steps the bar by whole hundreds of bytes: a 250-byte file adds 2, and a
                        // 99-byte file adds 0. A step past Maximum throws, and the file is then
                        // recorded as failed.
                        m_progressBar.Value += (int)(fileToCopy.Size / 100);
                        m_filesCopied++;
                        m_copiedFiles.Add(destination + @"\" + fileToCopy.FileName);
                        m_infoPanel.Text = "Compressing " + fileToCopy.CurrentFileName;

                        // The whole file is loaded into memory, so the largest file that can be
                        // packed is limited by available memory and by array size.
                        byte[] buffer = File.ReadAllBytes(fileToCopy.Path);

                        // Example: at the root destination is empty, so \index.aspx loses its
                        // leading backslash and becomes index.aspx. One folder down, \bin\site.dll
                        // becomes bin/site.dll, because zip names use forward slashes.
                        string strFilename = destination + @"\" + fileToCopy.FileName;
                        if (strFilename.StartsWith(@"\"))
                        {
                            strFilename = strFilename.Substring(1);
                        }
                        strFilename = strFilename.Replace(@"\", @"/");
                        ZipEntry entry = new ZipEntry(strFilename);
                        // Date, size and CRC are set on the entry before PutNextEntry, from the
                        // selection's recorded date and the bytes just read.
                        entry.DateTime = fileToCopy.LastModDate;
                        entry.Size = buffer.Length;

                        // The one Crc32 object is shared by every entry, and Update accumulates,
                        // so without Reset each CRC would include the earlier files.
                        m_crc.Reset();
                        m_crc.Update(buffer);
                        entry.Crc = m_crc.Value;
                        m_zipStream.PutNextEntry(entry);
                        m_zipStream.Write(buffer, 0, buffer.Length);
                        config.WriteToLogFile("Wrote \"" + file + "\" to the zip file", true);
                    }
                    catch(System.Threading.ThreadAbortException)
                    {
                        // The stream is finished, closed and nulled here; the runtime raises the
                        // abort again after this block, so the walk ends.
                        m_zipStream.Flush();
                        m_zipStream.Finish();
                        m_zipStream.Close();
                        m_zipStream = null;
                    }
                    catch(Exception ex)
                    {
                        config.WriteToLogFile("Failed to write \"" + file + "\" to the zip file", true);
                        // The failure is logged and recorded, and the walk carries on with the
                        // next file.
                        m_failedFiles.Add(new FileFailInfo(fileToCopy.FileName, fileToCopy.Path, ex.Message));
                    }
                }
            }
            // Subfolders are visited after the current folder's files, so each folder's entries
            // are written together.
            foreach(string folder in Directory.GetDirectories(source))
            {
                DirectoryInfo dir = new DirectoryInfo(folder);
                TraverseDirectoryForCopy(folder, destination + @"\" + dir.Name, config);
            }
        }
        /// <summary>
        /// Every subfolder is visited whether or not its parent is listed, so a listed folder
        /// inside an unlisted one still adds its files.
        /// </summary>
        private void TraverseDirectoryForSize(string source, Config config)
        {
            if (Directory.Exists(source))
            {
                // Only files directly inside a listed folder are considered; the lookup is by the
                // folder's full path.
                if (m_foldersToInclude.Contains(source))
                {
                    foreach(string file in Directory.GetFiles(source))
                    {
                        FileInfo fi = new FileInfo(file);

                        bool match = false;
                        // A file is kept when any mask matches its bare name, not its path.
                        foreach(Regex re in m_fileMasks)
                        {
                            if (re.IsMatch(fi.Name))
                            {
                                match = true;
                                break;
                            }
                        }

                        if (match)
                        {
                            m_filesToCopy.Add(new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime));
                            config.WriteToLogFile("Retrieved information for \"" + file + "\"", true);
                        }
                    }
                }
                foreach(string folder in Directory.GetDirectories(source))
                {
                    DirectoryInfo dir = new DirectoryInfo(folder);
                    TraverseDirectoryForSize(folder, config);
                }
            }
        }
        /// <summary>
        /// Names and packs entries the same way as TraverseDirectoryForCopy, without progress,
        /// status or log output and without the abort handling.
        /// </summary>
        private void TraverseUnattendedForCopy(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
        {
            bool copyFile = false;

            foreach(string file in Directory.GetFiles(source))
            {
                copyFile = false;

                copyFile = this.m_filesToCopy.Contains(file);

                if (copyFile)
                {
                    FileCopyInfo fileToCopy = (FileCopyInfo)m_filesToCopy[m_filesToCopy.IndexOf(file)];

                    try
                    {
                        m_filesCopied++;
                        m_copiedFiles.Add(destination + @"\" + fileToCopy.FileName);

                        byte[] buffer = File.ReadAllBytes(fileToCopy.Path);

                        string strFilename = destination + @"\" + fileToCopy.FileName;
                        if (strFilename.StartsWith(@"\"))
                        {
                            strFilename = strFilename.Substring(1);
                        }
                        strFilename = strFilename.Replace(@"\", @"/");
                        ZipEntry entry = new ZipEntry(strFilename);
                        entry.DateTime = fileToCopy.LastModDate;
                        entry.Size = buffer.Length;

                        m_crc.Reset();
                        m_crc.Update(buffer);
                        entry.Crc = m_crc.Value;
                        m_zipStream.PutNextEntry(entry);
                        m_zipStream.Write(buffer, 0, buffer.Length);
                    }
                    catch(Exception ex)
                    {
                        m_failedFiles.Add(new FileFailInfo(fileToCopy.FileName, fileToCopy.Path, ex.Message));
                    }
                }
            }
            foreach(string folder in Directory.GetDirectories(source))
            {
                DirectoryInfo dir = new DirectoryInfo(folder);
                TraverseUnattendedForCopy(folder, destination + @"\" + dir.Name, overwriteOlderOnly, copyEmptyDirectories);
            }
        }
        private void TraverseUnattendedForSize(string source)
        {
            if (Directory.Exists(source))
            {
                foreach(string file in Directory.GetFiles(source))
                {
                    FileInfo fi = new FileInfo(file);

                    bool match = false;
                    foreach(Regex re in m_fileMasks)
                    {
                        if (re.IsMatch(fi.Name))
                        {
                            match = true;
                            break;
                        }
                    }

                    if (match)
                    {
                        m_filesToCopy.Add(new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime));
                    }
                }
                foreach(string folder in Directory.GetDirectories(source))
                {
                    DirectoryInfo dir = new DirectoryInfo(folder);
                    TraverseUnattendedForSize(folder);
                }
            }
        }

        /// <summary>
        /// Entry names are the file paths relative to the folder of the project file. A path
        /// outside that folder keeps its full path, less its root, as the entry name.
        /// </summary>
        private void CopyFilesVSProject(string source, Config config)
        {
            // source must contain a backslash, or LastIndexOf returns -1 and Substring throws
            // before any file is read. Example: C:\proj\web.csproj gives C:\proj.
            string baseDir = source.Substring(0, source.LastIndexOf(@"\"));

            // Iterates the selection itself rather than the disk, so entries follow the order in
            // which the size pass added files.
            foreach(FileCopyInfo fileToCopy in m_filesToCopy)
            {
                try
                {
                    // Example: C:\proj\bin\web.dll becomes bin\web.dll, which CleanName below
                    // turns into bin/web.dll.
                    string relativeFile = fileToCopy.Path.Replace(baseDir + @"\", "");
                    // Same progress step as the directory walk: Size / 100, truncated.
                    m_progressBar.Value += (int)(fileToCopy.Size / 100);
                    m_filesCopied++;
                    m_copiedFiles.Add(relativeFile);

                    byte[] buffer = File.ReadAllBytes(fileToCopy.Path);

                    // No CRC, size or date is set here, so the library fills them in. The entry
                    // name takes forward slashes and loses any root, as zip names must.
                    ZipEntry entry = new ZipEntry(ZipEntry.CleanName(relativeFile));

                    m_zipStream.PutNextEntry(entry);
                    m_zipStream.Write(buffer, 0, buffer.Length);
                    config.WriteToLogFile("Wrote \"" + fileToCopy.Path + "\" to the zip file", true);
                }
                catch(System.Threading.ThreadAbortException)
                {
                }
                catch(Exception ex)
                {
                    config.WriteToLogFile("Failed to copy \"" + fileToCopy.Path + "\"", true);
                    m_failedFiles.Add(new FileFailInfo(fileToCopy.FileName, fileToCopy.Path, ex.Message));
                }
            }
        }
        /// <summary>
        /// Scans the project file one element at a time. A config element whose Name matches
        /// projectConfig contributes the top-level files of its OutputPath folder. Each file
        /// element contributes the file at its RelPath under the project folder, if that file
        /// exists. Only files whose names match a mask are selected, and each is logged.
        /// </summary>
        private void DetermineFileSizeVSProject(string source, Config config, string projectConfig)
        {
            if (File.Exists(source))
            {
                string baseDir = source.Substring(0, source.LastIndexOf(@"\"));
                XmlTextReader reader = new XmlTextReader(source);
                // With no resolver, external resources that the document refers to are not loaded.
                reader.XmlResolver = null;
                while(this.ReadReader(reader))
                {
                    // Any error while handling one element is swallowed, so a missing attribute or
                    // folder skips only that element and the scan goes on.
                    try
                    {
                        // IsStartElement first moves past whitespace and comments to the next
                        // content node, then tests it.
                        if (reader.IsStartElement())
                        {
                            // Element names are compared in lower case, so Config and config both
                            // match.
                            if (reader.LocalName.ToLower() == @"config")
                            {
                                if (reader.GetAttribute("Name").ToLower() == projectConfig)
                                {
                                    string outPath = reader.GetAttribute("OutputPath");
                                    // GetFiles lists only the output folder's own files, not those
                                    // in its subfolders.
                                    foreach(string file in Directory.GetFiles(baseDir + @"\" + outPath))
                                    {
                                        FileInfo fi = new FileInfo(file);

                                        bool match = false;
                                        foreach(Regex re in m_fileMasks)
                                        {
                                            if (re.IsMatch(fi.Name))
                                            {
                                                match = true;
                                                break;
                                            }
                                        }

                                        if (match)
                                        {
                                            m_filesToCopy.Add(new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime));
                                            config.WriteToLogFile("Retrieved information for \"" + fi.FullName + "\"", true);
                                        }
                                    }
                                }
                            }
                            else if (reader.LocalName.ToLower() == @"file")
                            {
                                // RelPath is joined to the project folder, and a file element
                                // whose path is not on disk is skipped.
                                if (File.Exists(baseDir + @"\" + reader.GetAttribute("RelPath")))
                                {
                                    FileInfo fi = new FileInfo(baseDir + @"\" + reader.GetAttribute("RelPath"));

                                    bool match = false;
                                    foreach(Regex re in m_fileMasks)
                                    {
                                        if (re.IsMatch(fi.Name))
                                        {
                                            match = true;
                                            break;
                                        }
                                    }

                                    if (match)
                                    {
                                        m_filesToCopy.Add(new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime));
                                        config.WriteToLogFile("Retrieved information for \"" + fi.FullName + "\"", true);
                                    }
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
        /// Works like CopyFilesVSProject without progress or logging; entry names are built the
        /// same way.
        /// </summary>
        private void CopyFilesVSProjectUnattended(string source)
        {
            string baseDir = source.Substring(0, source.LastIndexOf(@"\"));

            foreach(FileCopyInfo fileToCopy in m_filesToCopy)
            {
                try
                {
                    string relativeFile = fileToCopy.Path.Replace(baseDir + @"\", "");
                    m_filesCopied++;
                    m_copiedFiles.Add(relativeFile);

                    byte[] buffer = File.ReadAllBytes(fileToCopy.Path);

                    ZipEntry entry = new ZipEntry(ZipEntry.CleanName(relativeFile));

                    m_zipStream.PutNextEntry(entry);
                    m_zipStream.Write(buffer, 0, buffer.Length);
                }
                catch(System.Threading.ThreadAbortException)
                {
                }
                catch(Exception ex)
                {
                    m_failedFiles.Add(new FileFailInfo(fileToCopy.FileName, fileToCopy.Path, ex.Message));
                }
            }
        }
        /// <summary>
        /// Works like DetermineFileSizeVSProject, with the same scan and selection rules and
        /// nothing written to the log.
        /// </summary>
        private void DetermineFileSizeVSProjectUnattended(string source, string projectConfig)
        {
            if (File.Exists(source))
            {
                string baseDir = source.Substring(0, source.LastIndexOf(@"\"));
                XmlTextReader reader = new XmlTextReader(source);
                reader.XmlResolver = null;
                while(this.ReadReader(reader))
                {
                    try
                    {
                        if (reader.IsStartElement())
                        {
                            if (reader.LocalName.ToLower() == @"config")
                            {
                                // As in the attended scan, projectConfig must already be lower
                                // case to match.
                                if (reader.GetAttribute("Name").ToLower() == projectConfig)
                                {
                                    string outPath = reader.GetAttribute("OutputPath");
                                    foreach(string file in Directory.GetFiles(baseDir + @"\" + outPath))
                                    {
                                        FileInfo fi = new FileInfo(file);

                                        bool match = false;
                                        foreach(Regex re in m_fileMasks)
                                        {
                                            if (re.IsMatch(fi.Name))
                                            {
                                                match = true;
                                                break;
                                            }
                                        }

                                        if (match)
                                        {
                                            m_filesToCopy.Add(new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime));
                                        }
                                    }
                                }
                            }
                            else if (reader.LocalName.ToLower() == @"file")
                            {
                                if (File.Exists(baseDir + @"\" + reader.GetAttribute("RelPath")))
                                {
                                    FileInfo fi = new FileInfo(baseDir + @"\" + reader.GetAttribute("RelPath"));

                                    bool match = false;
                                    foreach(Regex re in m_fileMasks)
                                    {
                                        if (re.IsMatch(fi.Name))
                                        {
                                            match = true;
                                            break;
                                        }
                                    }

                                    if (match)
                                    {
                                        m_filesToCopy.Add(new FileCopyInfo(fi.FullName, fi.Name, fi.Length, fi.LastWriteTime));
                                    }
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
        /// A Read that throws is retried through a recursive call, so a read error moves the scan
        /// on to the following node instead of stopping it. The loop in the callers ends when a
        /// Read returns false.
        /// </summary>
        private bool ReadReader(XmlTextReader reader)
        {
            bool success = false;

            try
            {
                success = reader.Read();
            }
            catch
            {
                success = this.ReadReader(reader);
            }

            return success;
        }
        #endregion
    }
}

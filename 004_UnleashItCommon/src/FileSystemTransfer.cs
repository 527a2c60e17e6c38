#region Using directives
using System;
using System.IO;

using UnleashIt.Common.Collections;
#endregion

namespace UnleashIt.Common
{
	/// <summary>
	/// Deploys to a folder: each file to copy goes to its path relative to the source, under the
	/// destination folder. Backup keeps the files that the deploy will overwrite, and Restore puts
	/// them back and removes the files that the deploy added.
	/// </summary>
	public class FileSystemTransfer : TransferBase
	{
		public override string DeployDestinationType
		{
			get
			{
				return "Directory";
			}
		}

		public FileSystemTransfer(MaskCollection fileMasks, MaskCollection foldersToExcludeMasks) : base(fileMasks, foldersToExcludeMasks) { }

		protected override void TraverseForTransfer(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			base.TraverseForTransfer(source, destination, overwriteOlderOnly, copyEmptyDirectories);

			//folders that hold a file are made as the file is copied
			if (copyEmptyDirectories)
			{
				foreach (FolderCopyInfo folder in this.FoldersToInclude)
					Directory.CreateDirectory(destination + "\\" + folder.ShortName);
			}

			foreach (FileCopyInfo fileInfo in this.FilesToCopy)
			{
				string target = Path.Combine(destination, RelativePath(fileInfo));
				try
				{
					OnFileStartCopying(new FileTransferEventArgs(fileInfo, false));

					bool copy = !(overwriteOlderOnly && File.Exists(target) && File.GetLastWriteTimeUtc(target) >= fileInfo.LastModDate.ToUniversalTime());
					if (copy)
					{
						//recorded before it is written, so that a cancel in the copy restores it too
						this.CopiedFiles.Add(fileInfo);
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						File.Copy(fileInfo.Path, target, true);
						File.SetAttributes(target, FileAttributes.Normal);
						System.Diagnostics.Trace.WriteLine("Copied \"" + fileInfo.Path + "\" to \"" + target + "\"");
					}

					OnFileCopied(new FileTransferEventArgs(fileInfo, copy));
				}
				catch (System.Threading.ThreadAbortException)
				{
				}
				catch (Exception e)
				{
					this.CopiedFiles.Remove(fileInfo);
					System.Diagnostics.Trace.WriteLine("Failed to copy \"" + fileInfo.Path + "\"");
					this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, fileInfo.Path, e.Message));
				}
			}
		}

		protected override void TraverseForTransfer(string source, string vsProjectConfig, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			base.TraverseForTransfer(source, vsProjectConfig, destination, overwriteOlderOnly, copyEmptyDirectories);

			//the included folders already hold the paths relative to the project's folder
			this.TraverseForTransfer(source.Substring(0, source.LastIndexOf("\\")), destination, overwriteOlderOnly, copyEmptyDirectories);
		}

		protected override void TraverseForBackup(string source, string destination)
		{
			base.TraverseForBackup(source, destination);

			foreach (FileCopyInfo fileInfo in this.FilesToCopy)
			{
				string relativePath = RelativePath(fileInfo);
				string target = Path.Combine(source, relativePath);
				string backup = Path.Combine(destination, relativePath);
				if (File.Exists(target))
				{
					try
					{
						Directory.CreateDirectory(Path.GetDirectoryName(backup));
						File.Copy(target, backup, true);
						OnFileBackedUp(new FileTransferEventArgs(fileInfo, true));
					}
					catch (Exception e)
					{
						this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, target, e.Message));
					}
				}
			}
		}

		protected override void TraverseForRestore(string source, string destination)
		{
			base.TraverseForRestore(source, destination);

			foreach (FileCopyInfo fileInfo in this.CopiedFiles)
			{
				string relativePath = RelativePath(fileInfo);
				string backup = Path.Combine(source, relativePath);
				string target = Path.Combine(destination, relativePath);
				try
				{
					//a file with a backup had been overwritten, any other was added by the deploy
					if (File.Exists(backup))
						File.Copy(backup, target, true);
					else
						File.Delete(target);
					OnFileRestored(new FileTransferEventArgs(fileInfo, false));
				}
				catch (Exception e)
				{
					this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, target, e.Message));
				}
			}
		}
	}
}

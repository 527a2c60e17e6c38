/*
 * Packs the files of a transfer into a single zip archive at the destination path. After the base
 * traversal, each entry in FilesToCopy is read whole and stored under its path relative to the
 * source, with a CRC-32 checksum. Each success is added to CopiedFiles and each failure to
 * FailedFiles. The Visual Studio overload zips the whole folder that holds the project file.
 */
#region Using directives
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

using UnleashIt.Common.Collections;
#endregion

namespace UnleashIt.Common
{
	public class ZipTransfer : TransferBase
	{
		public override string DeployDestinationType
		{
			get
			{
				return "ZipFile";
			}
		}

		public ZipTransfer(MaskCollection fileMasks, MaskCollection foldersToExcludeMasks) : base(fileMasks, foldersToExcludeMasks) { }

		protected override void TraverseForTransfer(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			base.TraverseForTransfer(source, destination, overwriteOlderOnly, copyEmptyDirectories);

			if (File.Exists(destination))
			{
				File.Delete(destination); //delete the old archive file
			}
			
			Crc32 crc32 = new Crc32();
			ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(destination));
			// Level 5 on the 0 to 9 scale of SharpZipLib sets how much compression time is spent
			// against archive size.
			zipOutputStream.SetLevel(5);
			
			//the archive is finished and closed even when a cancel aborts this thread
			try
			{
				foreach (FileCopyInfo fileInfo in this.FilesToCopy)
				{
					FileStream fileStream = null;
					// An abort is not recorded as a failure: the runtime rethrows it at the end of
					// the empty handler, which ends the loop.
					try
					{
						OnFileStartCopying(new FileTransferEventArgs(fileInfo, false));
						
						fileStream = File.Open(fileInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
						// The whole file is buffered so the CRC-32 can be computed before the
						// entry is written.
						byte[] bytes = new byte[fileStream.Length];
						fileStream.Read(bytes, 0, bytes.Length);

						// For example, source C:\site and path C:\site\img\a.gif give \img\a.gif
						// here, and img/a.gif after the next two steps.
						string fileName = fileInfo.Path.Replace(source, "");
						
						//make sure the zip filename doesn't start with a backslash
						if (fileName.StartsWith("\\"))
						{
							fileName = fileName.Substring(1);
						}

						//zip requires '/' instead of '\\' in the names
						fileName = fileName.Replace("\\", "/");
						
						ZipEntry entry = new ZipEntry(fileName);
						entry.DateTime = fileInfo.LastModDate;
						entry.Size = fileStream.Length;
						fileStream.Close();
						
						crc32.Reset();
						crc32.Update(bytes);
						entry.Crc = crc32.Value;
						
						// Size and Crc are set before PutNextEntry so that the entry header
						// carries them.
						zipOutputStream.PutNextEntry(entry);
						
						zipOutputStream.Write(bytes, 0, bytes.Length);

						this.CopiedFiles.Add(fileInfo);
						
						OnFileCopied(new FileTransferEventArgs(fileInfo, true));

						System.Diagnostics.Trace.WriteLine("Wrote \"" + fileInfo.Path + "\" to the zip file");
					}
					catch (System.Threading.ThreadAbortException)
					{
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLine("Failed to write \"" + fileInfo.Path + "\" to the zip file");
						// The failure is recorded with the exception message, and the loop moves
						// on to the next file.
						this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, fileInfo.Path, e.Message));
					}
					finally
					{
						if (fileStream != null)
							fileStream.Close();
					}
				}
			}
			finally
			{
				// Finish writes the central directory of the archive, so the zip can be opened
				// even after an abort.
				zipOutputStream.Finish();
				
				zipOutputStream.Close();
				zipOutputStream = null;
			}
		}

		protected override void TraverseForTransfer(string source, string vsProjectConfig, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			base.TraverseForTransfer(source, vsProjectConfig, destination, overwriteOlderOnly, copyEmptyDirectories);
			
			//we want the visual studio project dir, as we need the whole thing
			string sourceDir = source.Substring(0, source.LastIndexOf("\\"));
	
			// The base traversal therefore runs twice: once in the project form above, and again
			// inside the directory overload.
			this.TraverseForTransfer(sourceDir, destination, overwriteOlderOnly, copyEmptyDirectories);
		}
	}
}

#region Using directives
using System;
using System.IO;

using Xceed.Ftp;
using XenoCode.User;

using UnleashIt.Common.Collections;
#endregion

namespace UnleashIt.Common
{
	/// <summary>
	/// Deploys to the remote folder of an FTP profile: each file to copy goes to its path relative
	/// to the source. Backup downloads the files that the deploy will overwrite into a local folder,
	/// and Restore uploads them back and deletes the files that the deploy added.
	/// </summary>
	public class FtpTransfer : TransferBase
	{
		private FtpProfile		m_ftpProfile;
		private XCryptEngine	m_crypto;

		public override string DeployDestinationType
		{
			get
			{
				return "FTP";
			}
		}

		public FtpTransfer(MaskCollection fileMasks, MaskCollection foldersToExcludeMasks, FtpProfile ftpProfile) : base(fileMasks, foldersToExcludeMasks)
		{
			m_ftpProfile = ftpProfile;
			m_crypto = new XCryptEngine(XCryptEngine.AlgorithmType.TripleDES);
		}

		protected override void TraverseForTransfer(string source, string destination, bool overwriteOlderOnly, bool copyEmptyDirectories)
		{
			base.TraverseForTransfer(source, destination, overwriteOlderOnly, copyEmptyDirectories);

			FtpClient client = Connect();
			try
			{
				//folders that hold a file are made as the file is sent
				if (copyEmptyDirectories)
				{
					foreach (FolderCopyInfo folder in this.FoldersToInclude)
						client.CreateFolder(RemotePath(destination, folder.ShortName));
				}

				foreach (FileCopyInfo fileInfo in this.FilesToCopy)
				{
					string remoteFile = RemotePath(destination, RelativePath(fileInfo));
					try
					{
						OnFileStartCopying(new FileTransferEventArgs(fileInfo, false));

						bool copy = !(overwriteOlderOnly && client.FileExists(remoteFile) && client.GetFileDateTime(remoteFile) >= fileInfo.LastModDate.ToUniversalTime());
						if (copy)
						{
							//recorded before it is sent, so that a cancel in the transfer restores it too
							this.CopiedFiles.Add(fileInfo);
							client.SendFile(fileInfo.Path, remoteFile);
							System.Diagnostics.Trace.WriteLine("Sent \"" + fileInfo.Path + "\" to \"" + remoteFile + "\"");
						}

						OnFileCopied(new FileTransferEventArgs(fileInfo, copy));
					}
					catch (System.Threading.ThreadAbortException)
					{
					}
					catch (Exception e)
					{
						this.CopiedFiles.Remove(fileInfo);
						System.Diagnostics.Trace.WriteLine("Failed to send \"" + fileInfo.Path + "\"");
						this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, fileInfo.Path, e.Message));
					}
				}
			}
			finally
			{
				client.Disconnect();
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

			FtpClient client = Connect();
			try
			{
				foreach (FileCopyInfo fileInfo in this.FilesToCopy)
				{
					string relativePath = RelativePath(fileInfo);
					string remoteFile = RemotePath(source, relativePath);
					string backup = Path.Combine(destination, relativePath);
					try
					{
						if (client.FileExists(remoteFile))
						{
							Directory.CreateDirectory(Path.GetDirectoryName(backup));
							client.ReceiveFile(remoteFile, backup);
							OnFileBackedUp(new FileTransferEventArgs(fileInfo, true));
						}
					}
					catch (Exception e)
					{
						this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, remoteFile, e.Message));
					}
				}
			}
			finally
			{
				client.Disconnect();
			}
		}

		protected override void TraverseForRestore(string source, string destination)
		{
			base.TraverseForRestore(source, destination);

			FtpClient client = Connect();
			try
			{
				foreach (FileCopyInfo fileInfo in this.CopiedFiles)
				{
					string relativePath = RelativePath(fileInfo);
					string backup = Path.Combine(source, relativePath);
					string remoteFile = RemotePath(destination, relativePath);
					try
					{
						//a file with a backup had been overwritten, any other was added by the deploy
						if (File.Exists(backup))
							client.SendFile(backup, remoteFile);
						else
							client.DeleteFile(remoteFile);
						OnFileRestored(new FileTransferEventArgs(fileInfo, false));
					}
					catch (Exception e)
					{
						this.FailedFiles.Add(new FileFailInfo(fileInfo.FileName, remoteFile, e.Message));
					}
				}
			}
			finally
			{
				client.Disconnect();
			}
		}

		///<summary>Connects and logs in to the profile's server. FtpProfile's own getters refuse to decrypt, so the
		///stored values are decrypted here with the engine that encrypted them.</summary>
		private FtpClient Connect()
		{
			FtpClient client = new FtpClient();
			client.PassiveTransfer = m_ftpProfile.PassiveTransfer;
			client.Connect(m_crypto.Decrypt(m_ftpProfile.EncryptedServerAddress), m_ftpProfile.Port);
			client.Login(m_crypto.Decrypt(m_ftpProfile.EncryptedUserName), m_crypto.Decrypt(m_ftpProfile.EncryptedPassword));
			return client;
		}

		///<summary>The remote path of a relative path under the profile's remote folder and the given destination</summary>
		private string RemotePath(string destination, string relativePath)
		{
			string remoteFolder = m_crypto.Decrypt(m_ftpProfile.EncryptedRemoteFolder);
			string path = string.Join("/", (remoteFolder + "/" + destination + "/" + relativePath).Split(new char[] {'\\', '/'}, StringSplitOptions.RemoveEmptyEntries));
			return remoteFolder.StartsWith("/") ? "/" + path : path;
		}
	}
}

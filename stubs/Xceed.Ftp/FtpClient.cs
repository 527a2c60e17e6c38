// Stand-in for the commercial Xceed FTP library (Xceed.Ftp), which no registry serves. It holds
// only the members that Unleash It calls and hands the FTP work to the FluentFTP package; every
// failure surfaces as Xceed.Ftp.FtpException.
using System;
using System.Net;
using FluentFTP;

namespace Xceed.Ftp
{
	/// <summary>The library's licence key: a plain setting that nothing here checks.</summary>
	public class Licenser
	{
		public static string LicenseKey;
	}

	public class FtpException : Exception
	{
		public FtpException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	public delegate void FileTransferStatusEventHandler(object sender, FileTransferStatusEventArgs e);

	public class FileTransferStatusEventArgs : EventArgs
	{
		private long m_bytesTransferred;
		private long m_bytesTotal;
		private long m_bytesPerSecond;

		public FileTransferStatusEventArgs(long bytesTransferred, long bytesTotal, long bytesPerSecond)
		{
			m_bytesTransferred = bytesTransferred;
			m_bytesTotal = bytesTotal;
			m_bytesPerSecond = bytesPerSecond;
		}

		public long BytesTransferred
		{
			get { return m_bytesTransferred; }
		}

		public long BytesTotal
		{
			get { return m_bytesTotal; }
		}

		public long BytesPerSecond
		{
			get { return m_bytesPerSecond; }
		}

		public long BytesPercent
		{
			get { return m_bytesTotal <= 0 ? 100 : m_bytesTransferred * 100 / m_bytesTotal; }
		}
	}

	public class FtpClient
	{
		private FluentFTP.FtpClient m_client;
		private bool m_passiveTransfer = true;

		public event FileTransferStatusEventHandler FileTransferStatus;

		public bool PassiveTransfer
		{
			set { m_passiveTransfer = value; }
		}

		public void Connect(string hostName)
		{
			Connect(hostName, 21);
		}

		public void Connect(string hostName, int port)
		{
			// Only builds the FluentFTP client; the connection itself opens in Login, so a
			// PassiveTransfer set after Connect still applies, whereas Xceed's own Connect opens
			// the connection to the server at once.
			m_client = new FluentFTP.FtpClient(hostName, port);
		}

		public void Login(string userName, string password)
		{
			Run(delegate
			{
				m_client.Credentials = new NetworkCredential(userName, password);
				m_client.Config.DataConnectionType = m_passiveTransfer ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT;
				m_client.Config.TimeConversion = FtpDate.UTC;
				m_client.Connect();
			});
		}

		public void Disconnect()
		{
			if (m_client != null && m_client.IsConnected)
				m_client.Disconnect();
		}

		public void ReceiveFile(string remoteFile, string localFile)
		{
			Run(delegate
			{
				long total = m_client.GetFileSize(remoteFile);
				Check(m_client.DownloadFile(localFile, remoteFile, FtpLocalExists.Overwrite, FtpVerify.None, delegate(FtpProgress progress)
				{
					if (FileTransferStatus != null)
						FileTransferStatus(this, new FileTransferStatusEventArgs(progress.TransferredBytes, total, (long)progress.TransferSpeed));
				}), remoteFile);
			});
		}

		public void SendFile(string localFile, string remoteFile)
		{
			Run(delegate { Check(m_client.UploadFile(localFile, remoteFile, FtpRemoteExists.Overwrite, true), remoteFile); });
		}

		public void DeleteFile(string remoteFile)
		{
			Run(delegate { m_client.DeleteFile(remoteFile); });
		}

		public void CreateFolder(string remoteFolder)
		{
			Run(delegate { m_client.CreateDirectory(remoteFolder, true); });
		}

		public bool FileExists(string remoteFile)
		{
			bool exists = false;
			Run(delegate { exists = m_client.FileExists(remoteFile); });
			return exists;
		}

		public DateTime GetFileDateTime(string remoteFile)
		{
			DateTime modified = DateTime.MinValue;
			Run(delegate { modified = m_client.GetModifiedTime(remoteFile); });
			return modified;
		}

		private static void Check(FtpStatus status, string remoteFile)
		{
			if (status == FtpStatus.Failed)
				throw new FtpException("The transfer of '" + remoteFile + "' failed.", null);
		}

		private static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (FtpException)
			{
				throw;
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException != null && e is FluentFTP.Exceptions.FtpException ? e.InnerException : e;
				throw new FtpException(inner.Message, e);
			}
		}
	}
}

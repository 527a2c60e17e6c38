using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using FluentFTP;

namespace pelbeDex.Apps.WebDeploy.Common.FTP
{
	/// <summary>
	/// A failed FTP command, with the server's or the connection's message.
	/// </summary>
	public class FTPException : Exception
	{
		public FTPException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// An FTP session for FtpMethods, handing the work to FluentFTP. Paths may be written with
	/// backslashes, as WebDeploy builds them; they go to the server with slashes. Names without a
	/// path are taken in the current remote directory.
	/// </summary>
	public class FTPClient
	{
		private FtpClient m_client;

		/// <summary>
		/// Opens the connection to the server, so a wrong host or port fails here.
		/// </summary>
		public FTPClient(string remoteHost, int port)
		{
			Run(delegate
			{
				using (TcpClient probe = new TcpClient(remoteHost, port))
				{
				}
			});
			m_client = new FtpClient(remoteHost, port);
			m_client.Config.TimeConversion = FtpDate.UTC;
		}

		public FTPTransferType TransferType
		{
			set
			{
				FtpDataType type = (value == FTPTransferType.ASCII) ? FtpDataType.ASCII : FtpDataType.Binary;
				m_client.Config.UploadDataType = type;
				m_client.Config.DownloadDataType = type;
			}
		}

		public void Login(string user, string password)
		{
			Run(delegate
			{
				m_client.Credentials = new NetworkCredential(user, password);
				m_client.Connect();
			});
		}

		public void Quit()
		{
			if (m_client != null && m_client.IsConnected)
				m_client.Disconnect();
		}

		public void Chdir(string directory)
		{
			Run(delegate { m_client.SetWorkingDirectory(Remote(directory)); });
		}

		public void Mkdir(string directory)
		{
			Run(delegate { m_client.CreateDirectory(Remote(directory)); });
		}

		public void Delete(string remoteFile)
		{
			Run(delegate { m_client.DeleteFile(Remote(remoteFile)); });
		}

		public void Put(string localPath, string remoteFile)
		{
			Run(delegate { Check(m_client.UploadFile(localPath, Remote(remoteFile)), remoteFile); });
		}

		public void Get(string localPath, string remoteFile)
		{
			Run(delegate { Check(m_client.DownloadFile(localPath, Remote(remoteFile)), remoteFile); });
		}

		public DateTime ModTime(string remoteFile)
		{
			DateTime modified = DateTime.MinValue;
			Run(delegate { modified = m_client.GetModifiedTime(Remote(remoteFile)); });
			return modified;
		}

		/// <summary>The names of the files in the current remote directory (the mask "*.*" takes them all).</summary>
		public string[] Dir(string mask)
		{
			return List(FtpObjectType.File);
		}

		/// <summary>The names of the directories in the current remote directory.</summary>
		public string[] Dir(bool directories)
		{
			return List(FtpObjectType.Directory);
		}

		private string[] List(FtpObjectType type)
		{
			ArrayList names = new ArrayList();
			Run(delegate
			{
				foreach (FtpListItem item in m_client.GetListing())
				{
					if (item.Type == type)
						names.Add(item.Name);
				}
			});
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>The path with slashes, and no empty parts between them.</summary>
		private static string Remote(string path)
		{
			string remote = string.Join("/", path.Split(new char[] {'\\', '/'}, StringSplitOptions.RemoveEmptyEntries));
			return (path.StartsWith("\\") || path.StartsWith("/")) ? "/" + remote : remote;
		}

		private static void Check(FtpStatus status, string remoteFile)
		{
			if (status == FtpStatus.Failed)
				throw new FTPException("The transfer of '" + remoteFile + "' failed.", null);
		}

		private static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (FTPException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new FTPException(e.InnerException != null ? e.InnerException.Message : e.Message, e);
			}
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnleashIt.Tests
{
	/// <summary>
	/// A local FTP server (Debian's python3-pyftpdlib) on 127.0.0.1 serving a folder, stopped on Dispose.
	/// </summary>
	public sealed class FtpServer : IDisposable
	{
		public const string User = "deploy";
		public const string Password = "deploy-pass";
		public readonly int Port;
		public readonly string Folder;
		private readonly Process m_process;

		public FtpServer(string folder) : this(folder, FreePort(), User, Password)
		{
		}

		public FtpServer(string folder, int port, string user, string password)
		{
			Folder = folder;
			Port = port;
			Directory.CreateDirectory(folder);
			m_process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
				"-m pyftpdlib -i 127.0.0.1 -p " + Port + " -u " + user + " -P \"" + password + "\" -d \"" + folder + "\" -w")
				{ UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
			// Both pipes are drained asynchronously so the server never stalls on full output
			// buffers.
			m_process.BeginErrorReadLine();
			m_process.BeginOutputReadLine();
			// Up to 100 tries 100 ms apart, about ten seconds, before giving up.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (TcpClient client = new TcpClient("127.0.0.1", Port))
						return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new InvalidOperationException("The FTP server did not start.");
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			if (!m_process.HasExited)
				m_process.Kill();
			m_process.WaitForExit(5000);
		}
	}
}

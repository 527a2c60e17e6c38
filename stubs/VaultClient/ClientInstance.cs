// Stand-in for SourceGear Vault's client libraries (VaultClientNetLib, VaultClientOperationsLib),
// whose client and server can't be had here. The "server" is the local folder that the setting
// UNLEASHIT_VAULT_SERVER (an environment variable) names: one subfolder per repository, and a
// users.txt with a "name password" line per user. Login checks the user; ListRepositories,
// FindFolderRecursive and Get list and copy the folders for real.
using System;
using System.Collections;
using System.IO;

using VaultClientNetLib;
using VaultClientNetLib.ClientService;

namespace VaultClientNetLib
{
	public class VaultConnection
	{
		public enum AccessLevelType
		{
			Client
		}

		private string m_username;

		public VaultConnection(string username)
		{
			m_username = username;
		}

		public string Username
		{
			get { return m_username; }
		}
	}
}

namespace VaultClientNetLib.ClientService
{
	public class VaultRepositoryInfo
	{
		private int m_repID;
		private string m_repName;

		public VaultRepositoryInfo(int repID, string repName)
		{
			m_repID = repID;
			m_repName = repName;
		}

		public int RepID
		{
			get { return m_repID; }
		}

		public string RepName
		{
			get { return m_repName; }
		}

		/// <summary>
		/// This stub gives the repository name here, whereas real Vault gives a unique identifier
		/// string of the repository, not its name.
		/// </summary>
		public string UniqueRepID
		{
			get { return m_repName; }
		}
	}
}

namespace VaultClientOperationsLib
{
	public enum ConnectionStateType
	{
		Unconnected,
		ConnectionActive,
		LoggedIn
	}

	public enum MakeWritableType
	{
		MakeWritable_All
	}

	public enum SetFileTimeType
	{
		SetFileTime_Checkin
	}

	public enum MergeType
	{
		NoMerge
	}

	public class ClientInstance
	{
		private string m_serverFolder;
		private ConnectionStateType m_state = ConnectionStateType.Unconnected;
		private VaultConnection m_connection;
		private VaultRepositoryInfo[] m_repositories;
		private int m_activeRepositoryID = -1;
		private VaultClientTreeCache m_treeCache = new VaultClientTreeCache();

		public void Init(VaultConnection.AccessLevelType accessLevel)
		{
			m_serverFolder = Environment.GetEnvironmentVariable("UNLEASHIT_VAULT_SERVER");
		}

		public void Login(string url, string username, string password)
		{
			if (m_serverFolder == null || !File.Exists(Path.Combine(m_serverFolder, "users.txt")))
				throw new InvalidOperationException("The Vault server at " + url + " can't be reached.");

			foreach (string line in File.ReadAllLines(Path.Combine(m_serverFolder, "users.txt")))
			{
				string[] parts = line.Split(new char[] {' '}, 2);
				if (parts.Length == 2 && parts[0] == username && parts[1] == password)
				{
					m_connection = new VaultConnection(username);
					m_state = ConnectionStateType.LoggedIn;
					return;
				}
			}
			throw new UnauthorizedAccessException("The user name or password is wrong.");
		}

		public void Logout()
		{
			m_state = ConnectionStateType.Unconnected;
		}

		public ConnectionStateType ConnectionStateType
		{
			get { return m_state; }
		}

		public VaultConnection Connection
		{
			get { return m_connection; }
		}

		public void ListRepositories(ref VaultRepositoryInfo[] repositories)
		{
			string[] folders = Directory.GetDirectories(m_serverFolder);
			Array.Sort(folders);
			repositories = new VaultRepositoryInfo[folders.Length];
			for (int i = 0; i < folders.Length; i++)
				repositories[i] = new VaultRepositoryInfo(i + 1, Path.GetFileName(folders[i]));
			m_repositories = repositories;
		}

		public void SetActiveRepositoryID(int repID, string username, string uniqueRepID, bool doRefresh, bool updateKnownChangesAll)
		{
			m_activeRepositoryID = repID;
		}

		public int ActiveRepositoryID
		{
			get { return m_activeRepositoryID; }
		}

		public VaultClientRepository Repository
		{
			get { return new VaultClientRepository(Path.Combine(m_serverFolder, m_repositories[m_activeRepositoryID - 1].RepName)); }
		}

		public VaultClientTreeCache TreeCache
		{
			get { return m_treeCache; }
		}

		/// <summary>Copies the folder's files into its working folder.</summary>
		public void Get(VaultClientFolder folder, bool recursive, bool ignoreLocalChanges, MakeWritableType makeWritable, SetFileTimeType setFileTime, MergeType merge, object fileList)
		{
			string workingFolder = m_treeCache.GetWorkingFolder(folder.FullPath);
			if (workingFolder == null)
				throw new InvalidOperationException("No working folder is set for " + folder.FullPath + ".");
			Copy(folder.LocalPath, workingFolder, recursive);
		}

		private static void Copy(string from, string to, bool recursive)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
			if (recursive)
			{
				foreach (string folder in Directory.GetDirectories(from))
					Copy(folder, Path.Combine(to, Path.GetFileName(folder)), true);
			}
		}
	}

	public class VaultClientRepository
	{
		private string m_folder;

		public VaultClientRepository(string folder)
		{
			m_folder = folder;
		}

		public VaultClientFolder Root
		{
			get { return new VaultClientFolder("$", m_folder); }
		}
	}

	public class VaultClientFolder
	{
		private string m_fullPath;
		private string m_localPath;

		public VaultClientFolder(string fullPath, string localPath)
		{
			m_fullPath = fullPath;
			m_localPath = localPath;
		}

		public string FullPath
		{
			get { return m_fullPath; }
		}

		internal string LocalPath
		{
			get { return m_localPath; }
		}

		/// <summary>The folder at a repository path such as $/Web/Site, or null.</summary>
		public VaultClientFolder FindFolderRecursive(string path)
		{
			string folder = Path.Combine(m_localPath, path.TrimStart('$').Trim('/').Replace('/', Path.DirectorySeparatorChar));
			return Directory.Exists(folder) ? new VaultClientFolder(path, folder) : null;
		}
	}

	/// <summary>The working folders of the repository paths.</summary>
	public class VaultClientTreeCache
	{
		private Hashtable m_workingFolders = new Hashtable();

		public string GetWorkingFolder(string path)
		{
			return (string)m_workingFolders[path];
		}

		public void SetWorkingFolder(string path, string localFolder)
		{
			if (localFolder == null)
				m_workingFolders.Remove(path);
			else
				m_workingFolders[path] = localFolder;
		}
	}
}

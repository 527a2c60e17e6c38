// Stand-in for Visual SourceSafe's COM library (SourceSafeTypeLib), which can't be had here. The
// database is the folder that holds the srcsafe.ini that Open names; its users are the ini's
// "User = name password" lines; a project $/A/B is that folder's A/B, and Get copies its files.
using System;
using System.IO;

namespace SourceSafeTypeLib
{
	[Flags]
	public enum VSSFlags
	{
		VSSFLAG_USERRONO = 1,
		VSSFLAG_TIMEMOD = 8,
		VSSFLAG_REPREPLACE = 128,
		VSSFLAG_RECURSYES = 8192,
		VSSFLAG_FORCEDIRNO = 16384
	}

	public interface IVSSItem
	{
		/// <summary>Copies the item's files into the local folder, with its subprojects when the flags say VSSFLAG_RECURSYES.</summary>
		void Get(ref string local, int flags);
	}

	public class VSSDatabase
	{
		private string m_folder;

		public void Open(string srcSafeIni, string username, string password)
		{
			if (!File.Exists(srcSafeIni))
				throw new FileNotFoundException("The SourceSafe database \"" + srcSafeIni + "\" was not found.", srcSafeIni);

			bool listed = false;
			foreach (string line in File.ReadAllLines(srcSafeIni))
			{
				string[] parts = line.Split('=');
				if (parts.Length == 2 && parts[0].Trim().ToLower() == "user")
				{
					string[] user = parts[1].Trim().Split(new char[] {' '}, 2);
					if (user[0].ToLower() == username.ToLower() && user.Length == 2 && user[1] == password)
						listed = true;
				}
			}
			if (!listed)
				throw new UnauthorizedAccessException("The user \"" + username + "\" is not a user of this SourceSafe database, or the password is wrong.");

			m_folder = Path.GetDirectoryName(Path.GetFullPath(srcSafeIni));
		}

		/// <summary>Ends the session: the database must be opened again before its items are read.</summary>
		public void Close()
		{
			m_folder = null;
		}

		public IVSSItem get_VSSItem(string spec, bool deleted)
		{
			string folder = Path.Combine(m_folder, spec.TrimStart('$').Trim('/').Replace('/', Path.DirectorySeparatorChar));
			if (!Directory.Exists(folder))
				throw new DirectoryNotFoundException("The SourceSafe project \"" + spec + "\" does not exist.");
			return new VSSItem(folder);
		}

		private class VSSItem : IVSSItem
		{
			private string m_folder;

			public VSSItem(string folder)
			{
				m_folder = folder;
			}

			public void Get(ref string local, int flags)
			{
				Copy(m_folder, local, (flags & (int)VSSFlags.VSSFLAG_RECURSYES) != 0);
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
	}
}

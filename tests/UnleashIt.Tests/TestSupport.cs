using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnleashIt.Tests
{
	/// <summary>
	/// A fresh temp folder for each test, which is also the user's settings folder (XDG_CONFIG_HOME).
	/// </summary>
	public abstract class TempFolderTest : IDisposable
	{
		protected readonly string Root;

		protected TempFolderTest()
		{
			Root = Path.Combine(Path.GetTempPath(), "unleashit-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
		}

		protected string SettingsFolder
		{
			get { return Path.Combine(Root, "config", "UnleashIt"); }
		}

		/// <summary>Writes a file under Root, creating its folders, and returns its full path.</summary>
		protected string Write(string relativePath, string text)
		{
			string path = Path.Combine(Root, relativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		public virtual void Dispose()
		{
			try { Directory.Delete(Root, true); } catch (IOException) { }
		}
	}
}

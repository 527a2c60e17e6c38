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

namespace UnleashIt.Tests
{
	/// <summary>Runs the built programs in bin/ as a user runs them: under Mono, with MONO_IOMAP=all.</summary>
	public static class Programs
	{
		public static readonly string Bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Programs).Assembly.Location), "..", "..", "..", "bin"));

		/// <summary>Starts a program; its output is kept for the test only when asked (a program it starts holds the same streams).</summary>
		public static System.Diagnostics.Process Start(string exe, string arguments, bool redirect = true)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments)
				{ UseShellExecute = false, RedirectStandardOutput = redirect, RedirectStandardError = redirect, WorkingDirectory = Bin };
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			return System.Diagnostics.Process.Start(info);
		}

		/// <summary>
		/// Runs a program to its end and returns what it printed. Started from this many-threaded test
		/// process, a program now and then never ends (run alone it always does): it is started once more.
		/// </summary>
		public static string Run(string exe, string arguments)
		{
			for (int attempt = 1; ; attempt++)
			{
				using (System.Diagnostics.Process process = Start(exe, arguments))
				{
					System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
					System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
					if (process.WaitForExit(60000))
						return output.Result + error.Result;
					process.Kill();
					Assert.True(attempt < 2, exe + " did not end");
				}
			}
		}
	}
}

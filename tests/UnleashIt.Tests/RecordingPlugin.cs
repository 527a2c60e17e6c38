using System;
using System.IO;
using System.Windows.Forms;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using UnleashIt.Extensibility;

namespace UnleashIt.Tests
{
	/// <summary>
	/// A plug-in that writes each call it gets to the file named by UNLEASHIT_TEST_PLUGIN_LOG and
	/// cancels at the point named by UNLEASHIT_TEST_PLUGIN_CANCEL. The GUI loads it from a copy of
	/// this assembly in its Plugins folder, so it tells the test through a file.
	/// </summary>
	public class RecordingPlugin : IDeployment
	{
		public static readonly Guid PluginID = new Guid("0F5C2A7E-8D0B-4C55-9B0E-6A4E2F1D3C21");

		private static bool Record(string call)
		{
			File.AppendAllText(Environment.GetEnvironmentVariable("UNLEASHIT_TEST_PLUGIN_LOG"), call + Environment.NewLine);
			return call.StartsWith(Environment.GetEnvironmentVariable("UNLEASHIT_TEST_PLUGIN_CANCEL") ?? "-");
		}

		public bool StartDeployment(Profile profile) { return Record("Start " + profile.ProfileName); }
		public bool PreDeploy(Profile profile, FileCopyInfoCollection filesToBeDeployed) { return Record("Pre " + filesToBeDeployed.Count); }
		public bool FileDeploying(Profile profile, FileCopyInfo fileInformation) { return Record("File " + fileInformation.FileName); }
		public void PostDeploy(Profile profile, FileCopyInfoCollection filesDeployed, FileFailInfoCollection filesFailedToDeploy) { Record("Post " + filesDeployed.Count); }
		public void ShowConfiguration(IWin32Window parent, Profile profile) { }
		public string Description { get { return "Records its calls"; } }
		public Guid ID { get { return PluginID; } }
		public string Name { get { return "Recording"; } }
		public bool HasConfiguration { get { return false; } }
	}
}

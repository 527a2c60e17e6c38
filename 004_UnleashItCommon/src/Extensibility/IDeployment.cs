using System;
using System.Windows.Forms;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt.Extensibility
{
	/// <summary>
	/// A deployment plug-in. Unleash It calls it at four points of a deploy for each profile that
	/// activates it; a call that returns true cancels the deploy.
	/// </summary>
	public interface IDeployment
	{
		/// <summary>Before anything is collected.</summary>
		bool StartDeployment(Profile profile);

		/// <summary>After the files to deploy are collected; the plug-in may remove some.</summary>
		bool PreDeploy(Profile profile, FileCopyInfoCollection filesToBeDeployed);

		/// <summary>As each file is deployed.</summary>
		bool FileDeploying(Profile profile, FileCopyInfo fileInformation);

		/// <summary>After the deploy, with its copied and failed files.</summary>
		void PostDeploy(Profile profile, FileCopyInfoCollection filesDeployed, FileFailInfoCollection filesFailedToDeploy);

		void ShowConfiguration(IWin32Window parent, Profile profile);

		string Description { get; }

		Guid ID { get; }

		string Name { get; }

		bool HasConfiguration { get; }
	}
}

using System;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt
{
	/// <summary>
	/// The files that a deployment is about to copy: OK goes on, Cancel stops the deployment.
	/// </summary>
	public class frmFilesToCopy : frmFileList
	{
		public frmFilesToCopy(FileCopyInfoCollection files) : base("Unleash It - Files to Copy", files.Count + " file(s) will be deployed. Click OK to go on, or Cancel to stop the deployment.", true, "File", "Path")
		{
			foreach (FileCopyInfo file in files)
				AddRow(file.FileName, file.Path);
		}
	}
}

using System;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt
{
	/// <summary>
	/// The folders that a deployment takes its files from: OK goes on, Cancel stops the deployment.
	/// </summary>
	public class frmFoldersToInclude : frmFileList
	{
		public frmFoldersToInclude(FolderCopyInfoCollection folders) : base("Unleash It - Folders to Include", folders.Count + " folder(s) will be deployed. Click OK to go on, or Cancel to stop the deployment.", true, "Folder", "Path")
		{
			foreach (FolderCopyInfo folder in folders)
				AddRow(folder.ShortName, folder.Path);
		}
	}
}

using System;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt
{
	/// <summary>
	/// The files that the last deployment copied.
	/// </summary>
	public class frmCopiedFiles : frmFileList
	{
		public frmCopiedFiles(FileCopyInfoCollection files) : base("Unleash It - Copied Files", files.Count + " file(s) were copied by the last deployment.", false, "File", "Path")
		{
			foreach (FileCopyInfo file in files)
				AddRow(file.FileName, file.Path);
		}
	}
}

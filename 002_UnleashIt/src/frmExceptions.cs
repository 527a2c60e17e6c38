using System;

using UnleashIt.Common;
using UnleashIt.Common.Collections;

namespace UnleashIt
{
	/// <summary>
	/// The files that the last deployment could not copy or restore, with their errors.
	/// </summary>
	public class frmExceptions : frmFileList
	{
		public frmExceptions(FileFailInfoCollection files) : base("Unleash It - Exceptions", files.Count + " file(s) failed in the last deployment.", false, "File", "Path", "Error")
		{
			foreach (FileFailInfo file in files)
				AddRow(file.FileName, file.FullName, file.Exception);
		}
	}
}

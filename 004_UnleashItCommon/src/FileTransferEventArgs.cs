using System;

namespace UnleashIt.Common
{
	/// <summary>
	/// The file that a transfer event tells of, and whether it has been copied.
	/// </summary>
	public class FileTransferEventArgs : EventArgs
	{
		private FileCopyInfo	m_file;
		private bool			m_copied;

		public FileTransferEventArgs(FileCopyInfo file, bool copied)
		{
			m_file		= file;
			m_copied	= copied;
		}

		public FileCopyInfo File
		{
			get { return m_file; }
		}

		public bool Copied
		{
			get { return m_copied; }
		}
	}
}

using System;

namespace UnleashIt.Common
{
	/// <summary>
	/// Records one file that could not be copied; all values are set once and cannot change.
	/// </summary>
	public class FileFailInfo
	{
		#region Properties

		private string m_fileName;
		private string m_fullName;
		private string m_exception;

		public string FileName
		{
			get
			{
				return m_fileName;
			}
		}

		public string FullName
		{
			get
			{
				return m_fullName;
			}
		}

		/// <summary>
		/// Holds the error as text, not as an Exception object.
		/// </summary>
		public string Exception
		{
			get
			{
				return m_exception;
			}
		}

		#endregion

		#region Constructors

		/// <param name="fileName">The name of the file that was not copied.</param>
		/// <param name="fullName">The full name of the file that was not copied.</param>
		/// <param name="exception">The exception string.</param>
		public FileFailInfo(string fileName, string fullName,string exception)
		{
			m_fileName = fileName;
			m_fullName = fullName;
			m_exception = exception;
		}

		#endregion
	}
}

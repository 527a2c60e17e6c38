/*
 * Holds one file's path, size and last-modified time for a copy, plus two names: CurrentFileName
 * keeps the name given at construction, while FileName can be changed afterwards.
 */
using System;

namespace UnleashIt.Common
{
	public sealed class FileCopyInfo
	{
		#region Internal Members

		private string m_path;
		private string m_currentFileName;
		private string m_fileName;
		private long m_size;
		private DateTime m_lastModDate;

		#endregion

		#region Properties

		/// <summary>
		/// FileCopyInfoList matches on this value, ignoring case.
		/// </summary>
		public string Path
		{
			get
			{
				return m_path;
			}
		}

		public string CurrentFileName
		{
			get
			{
				return m_currentFileName;
			}
		}

		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		public long Size
		{
			get
			{
				return m_size;
			}
		}

		public DateTime LastModDate
		{
			get
			{
				return m_lastModDate;
			}
		}

		#endregion
		
		#region Constructors

		public FileCopyInfo(string path,string fileName,long size,DateTime lastModDate)
		{
			m_path = path;
			// Both names start out equal, but only FileName has a setter, so CurrentFileName keeps
			// the constructed name after FileName changes.
			m_currentFileName = fileName;
			m_fileName = fileName;
			m_size = size;
			m_lastModDate = lastModDate;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The path: FileCopyInfoList compares an item through its ToString, so an element finds itself.
		/// </summary>
		public override string ToString()
		{
			return m_path;
		}

		#endregion
	}
}

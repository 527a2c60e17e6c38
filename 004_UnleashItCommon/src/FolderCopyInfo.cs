namespace UnleashIt.Common
{
	/// <summary>
	/// Unlike FileCopyInfo, both values can be changed after construction.
	/// </summary>
	public class FolderCopyInfo
	{
		#region Internal Members

		private string m_path;
		private string m_shortName;

		#endregion

		#region Properties

		/// <summary>
		/// Changing Path changes how FolderCopyInfoList finds this entry.
		/// </summary>
		public string Path
		{
			get
			{
				return m_path;
			}
			set
			{
				m_path = value;
			}
		}

		public string ShortName
		{
			get
			{
				return m_shortName;
			}
			set
			{
				m_shortName = value;
			}
		}

		#endregion

		#region Constructors

		public FolderCopyInfo(string path,string shortName)
		{
			m_path = path;
			m_shortName = shortName;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The path: FolderCopyInfoList compares an item through its ToString, so an element finds itself.
		/// </summary>
		public override string ToString()
		{
			return m_path;
		}

		#endregion
	}
}

using System;

namespace UnleashIt.Common
{
	/// <summary>
	/// A file mask (such as "*.aspx") or a folder-exclude mask (such as "_vti_*") of a profile,
	/// with its check.
	/// </summary>
	public sealed class Mask
	{
		#region Private Variables

		private string	m_itemMask;
		private bool	m_isSelected;

		#endregion

		#region Constructors

		public Mask(string itemMask, bool isSelected)
		{
			m_itemMask		= itemMask;
			m_isSelected	= isSelected;
		}

		public Mask(ProfilesDataSet.FileMaskRow maskRow) : this(maskRow.ItemMask, maskRow.IsSelected)
		{
		}

		public Mask(ProfilesDataSet.FolderMaskRow maskRow) : this(maskRow.ItemMask, maskRow.IsSelected)
		{
		}

		#endregion

		#region Public Methods

		public Mask Copy()
		{
			return new Mask(m_itemMask, m_isSelected);
		}

		#endregion

		#region Public Properties

		public string ItemMask
		{
			get { return m_itemMask; }
		}

		public bool IsSelected
		{
			get { return m_isSelected; }
		}

		#endregion
	}
}

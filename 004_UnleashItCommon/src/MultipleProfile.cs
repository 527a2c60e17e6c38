/*
 * Builds a named group of profiles either empty from a name or from a MultipleProfileRow of the
 * profiles data set. In the row case, each SelectedMultipleProfilesRow becomes a new Profile made
 * from its ProfileRow, added in the order the rows are returned. ToString gives the name, so lists
 * that show the object show that name.
 */
using System;

using UnleashIt.Common.Collections;

namespace UnleashIt.Common
{
	/// <summary>
	/// A named set of profiles that are deployed one after another.
	/// </summary>
	public sealed class MultipleProfile
	{
		#region Private Variables

		private string				m_profileName;
		private bool				m_isDefaultProfile;
		private ProfileCollection	m_selectedProfiles;

		#endregion

		#region Constructors

		/// <summary>
		/// Chains to the name constructor first, so m_selectedProfiles exists before the loop adds
		/// to it.
		/// </summary>
		public MultipleProfile(ProfilesDataSet.MultipleProfileRow multProfileRow) : this(multProfileRow.ProfileName)
		{
			m_isDefaultProfile = multProfileRow.IsDefaultProfile;

			foreach (ProfilesDataSet.SelectedMultipleProfilesRow selectedRow in multProfileRow.GetSelectedMultipleProfilesRows())
				m_selectedProfiles.Add(new Profile(selectedRow.ProfileRow));
		}

		public MultipleProfile(string profileName)
		{
			m_profileName		= profileName;
			m_selectedProfiles	= new ProfileCollection();
		}

		#endregion

		#region Public Methods

		public override string ToString()
		{
			return m_profileName;
		}

		#endregion

		#region Public Properties

		public string ProfileName
		{
			get { return m_profileName; }
		}

		public bool IsDefaultProfile
		{
			get { return m_isDefaultProfile; }
			set { m_isDefaultProfile = value; }
		}

		/// <summary>
		/// Returns the held collection itself, so callers that add or remove profiles change this
		/// object.
		/// </summary>
		public ProfileCollection SelectedProfiles
		{
			get { return m_selectedProfiles; }
		}

		#endregion
	}
}

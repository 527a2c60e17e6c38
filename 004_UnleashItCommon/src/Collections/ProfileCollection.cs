namespace UnleashIt.Common.Collections
{
	public class ProfileCollection : TypedList<Profile>, IProfileList
	{
		/// <summary>
		/// The index of the profile of that name, or -1.
		/// </summary>
		public int IndexOf(string profileName)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ProfileName == profileName)
					return i;
			}
			return -1;
		}

		IProfileEnumerator IProfileCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IProfileEnumerator
		{
			public Enumerator(ProfileCollection list) : base(list)
			{
			}
		}
	}
}

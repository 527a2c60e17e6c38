/*
 * Holds Mask items, optionally presized to a given capacity, and hands out an IMaskEnumerator that
 * casts each stored item to Mask.
 */
namespace UnleashIt.Common.Collections
{
	public class MaskCollection : TypedList<Mask>, IMaskList
	{
		public MaskCollection()
		{
		}

		public MaskCollection(int capacity) : base(capacity)
		{
		}

		IMaskEnumerator IMaskCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IMaskEnumerator
		{
			public Enumerator(MaskCollection list) : base(list)
			{
			}
		}
	}
}

/*
 * Holds MultipleProfile items; the interface enumerator wraps this list's ArrayList enumerator and
 * returns each item cast to MultipleProfile.
 */
namespace UnleashIt.Common.Collections
{
	public class MultipleProfileCollection : TypedList<MultipleProfile>, IMultipleProfileList
	{
		IMultipleProfileEnumerator IMultipleProfileCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IMultipleProfileEnumerator
		{
			public Enumerator(MultipleProfileCollection list) : base(list)
			{
			}
		}
	}
}

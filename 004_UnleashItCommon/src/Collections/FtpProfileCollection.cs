/*
 * Holds FtpProfile items; its interface enumerator wraps the ArrayList enumerator, so changing the
 * list during a walk throws.
 */
namespace UnleashIt.Common.Collections
{
	public class FtpProfileCollection : TypedList<FtpProfile>, IFtpProfileList
	{
		IFtpProfileEnumerator IFtpProfileCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IFtpProfileEnumerator
		{
			public Enumerator(FtpProfileCollection list) : base(list)
			{
			}
		}
	}
}

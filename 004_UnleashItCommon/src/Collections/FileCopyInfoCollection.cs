/*
 * Exposes a FileCopyInfoList through the IFileCopyInfo interfaces, enumerating with a private
 * TypedEnumerator built over this list.
 */
namespace UnleashIt.Common.Collections
{
	public class FileCopyInfoCollection : FileCopyInfoList, IFileCopyInfoList
	{
		IFileCopyInfoEnumerator IFileCopyInfoCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IFileCopyInfoEnumerator
		{
			public Enumerator(FileCopyInfoCollection list) : base(list)
			{
			}
		}
	}
}

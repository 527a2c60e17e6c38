/*
 * Exposes a FolderCopyInfoList through the IFolderCopyInfo interfaces, enumerating with a private
 * TypedEnumerator built over this same list.
 */
namespace UnleashIt.Common.Collections
{
	public class FolderCopyInfoCollection : FolderCopyInfoList, IFolderCopyInfoList
	{
		IFolderCopyInfoEnumerator IFolderCopyInfoCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IFolderCopyInfoEnumerator
		{
			public Enumerator(FolderCopyInfoCollection list) : base(list)
			{
			}
		}
	}
}

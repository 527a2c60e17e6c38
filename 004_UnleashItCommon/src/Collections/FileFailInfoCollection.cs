/*
 * A list of FileFailInfo whose interface enumerator walks the underlying ArrayList and casts each
 * item back to FileFailInfo.
 */
namespace UnleashIt.Common.Collections
{
	public class FileFailInfoCollection : TypedList<FileFailInfo>, IFileFailInfoList
	{
		IFileFailInfoEnumerator IFileFailInfoCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IFileFailInfoEnumerator
		{
			public Enumerator(FileFailInfoCollection list) : base(list)
			{
			}
		}
	}
}

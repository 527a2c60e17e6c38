/*
 * Read-only view of FolderCopyInfo items: a count, a synchronization handle, an array copy and a
 * typed enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IFolderCopyInfoCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(FolderCopyInfo[] array, int arrayIndex);
		IFolderCopyInfoEnumerator GetEnumerator();
	}
}

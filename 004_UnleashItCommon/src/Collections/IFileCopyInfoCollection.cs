/*
 * Read-only view of FileCopyInfo items: a count, a synchronization handle, an array copy and a
 * typed enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IFileCopyInfoCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(FileCopyInfo[] array, int arrayIndex);
		IFileCopyInfoEnumerator GetEnumerator();
	}
}

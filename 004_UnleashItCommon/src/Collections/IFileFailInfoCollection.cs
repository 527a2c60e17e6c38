/*
 * Read-only view of FileFailInfo items: a count, a synchronization handle, an array copy and a
 * typed enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IFileFailInfoCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(FileFailInfo[] array, int arrayIndex);
		IFileFailInfoEnumerator GetEnumerator();
	}
}

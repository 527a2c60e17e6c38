/*
 * Read-only view of MultipleProfile items: a count, a synchronization handle, an array copy and a
 * typed enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IMultipleProfileCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(MultipleProfile[] array, int arrayIndex);
		IMultipleProfileEnumerator GetEnumerator();
	}
}

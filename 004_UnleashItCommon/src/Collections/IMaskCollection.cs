/*
 * Read-only view of Mask items: a count, a synchronization handle, an array copy and a typed
 * enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IMaskCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(Mask[] array, int arrayIndex);
		IMaskEnumerator GetEnumerator();
	}
}

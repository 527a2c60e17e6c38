/*
 * Read-only view of Profile items: a count, a synchronization handle, an array copy and a typed
 * enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IProfileCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(Profile[] array, int arrayIndex);
		IProfileEnumerator GetEnumerator();
	}
}

/*
 * Read-only view of Regex objects: a count, a synchronization handle, an array copy and a typed
 * enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IRegexCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(System.Text.RegularExpressions.Regex[] array, int arrayIndex);
		IRegexEnumerator GetEnumerator();
	}
}

/*
 * Read-only view of FtpProfile items: a count, a synchronization handle, an array copy and a typed
 * enumerator.
 */
namespace UnleashIt.Common.Collections {
	public interface IFtpProfileCollection {
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }
		void CopyTo(FtpProfile[] array, int arrayIndex);
		IFtpProfileEnumerator GetEnumerator();
	}
}

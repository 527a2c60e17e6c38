/*
 * Typed cursor over FolderCopyInfo items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IFolderCopyInfoEnumerator {
		FolderCopyInfo Current { get; }
		bool MoveNext();
		void Reset();
	}
}

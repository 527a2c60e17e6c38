/*
 * Typed cursor over FileCopyInfo items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IFileCopyInfoEnumerator {
		FileCopyInfo Current { get; }
		bool MoveNext();
		void Reset();
	}
}

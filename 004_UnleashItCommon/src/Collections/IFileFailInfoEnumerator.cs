/*
 * Typed cursor over FileFailInfo items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IFileFailInfoEnumerator {
		FileFailInfo Current { get; }
		bool MoveNext();
		void Reset();
	}
}

/*
 * Typed cursor over Profile items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IProfileEnumerator {
		Profile Current { get; }
		bool MoveNext();
		void Reset();
	}
}

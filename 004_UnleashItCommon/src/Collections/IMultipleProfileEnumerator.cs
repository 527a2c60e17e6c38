/*
 * Typed cursor over MultipleProfile items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IMultipleProfileEnumerator {
		MultipleProfile Current { get; }
		bool MoveNext();
		void Reset();
	}
}

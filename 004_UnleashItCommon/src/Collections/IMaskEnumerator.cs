/*
 * Typed cursor over Mask items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IMaskEnumerator {
		Mask Current { get; }
		bool MoveNext();
		void Reset();
	}
}

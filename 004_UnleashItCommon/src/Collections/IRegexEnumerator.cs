/*
 * Typed cursor over Regex objects: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IRegexEnumerator {
		System.Text.RegularExpressions.Regex Current { get; }
		bool MoveNext();
		void Reset();
	}
}

/*
 * Typed cursor over FtpProfile items: MoveNext advances, Reset rewinds, Current reads.
 */
namespace UnleashIt.Common.Collections {
	public interface IFtpProfileEnumerator {
		FtpProfile Current { get; }
		bool MoveNext();
		void Reset();
	}
}

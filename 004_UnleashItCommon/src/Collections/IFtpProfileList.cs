/*
 * Adds indexed, mutable access to an FtpProfile collection. Add returns the new item's index, and
 * the two flags report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IFtpProfileList : IFtpProfileCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		FtpProfile this[int index] {get; set;}
		int Add(FtpProfile value);
		void Clear();
		bool Contains(FtpProfile value);
		int IndexOf(FtpProfile value);
		void Insert(int index, FtpProfile value);
		void Remove(FtpProfile value);
		void RemoveAt(int index);
	}
}

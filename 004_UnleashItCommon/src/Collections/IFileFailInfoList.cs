/*
 * Adds indexed, mutable access to a FileFailInfo collection. Add returns the new item's index, and
 * IsFixedSize and IsReadOnly report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IFileFailInfoList : IFileFailInfoCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		FileFailInfo this[int index] {get; set;}
		int Add(FileFailInfo value);
		void Clear();
		bool Contains(FileFailInfo value);
		int IndexOf(FileFailInfo value);
		void Insert(int index, FileFailInfo value);
		void Remove(FileFailInfo value);
		void RemoveAt(int index);
	}
}

/*
 * Adds indexed, mutable access to a FileCopyInfo collection. Add returns the new item's index, and
 * IsFixedSize and IsReadOnly report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IFileCopyInfoList : IFileCopyInfoCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		FileCopyInfo this[int index] {get; set;}
		int Add(FileCopyInfo value);
		void Clear();
		bool Contains(FileCopyInfo value);
		int IndexOf(FileCopyInfo value);
		void Insert(int index, FileCopyInfo value);
		void Remove(FileCopyInfo value);
		void RemoveAt(int index);
	}
}

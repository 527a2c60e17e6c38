/*
 * Adds indexed, mutable access to a FolderCopyInfo collection. Add returns the new item's index,
 * and IsFixedSize and IsReadOnly report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IFolderCopyInfoList : IFolderCopyInfoCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		FolderCopyInfo this[int index] {get; set;}
		int Add(FolderCopyInfo value);
		void Clear();
		bool Contains(FolderCopyInfo value);
		int IndexOf(FolderCopyInfo value);
		void Insert(int index, FolderCopyInfo value);
		void Remove(FolderCopyInfo value);
		void RemoveAt(int index);
	}
}

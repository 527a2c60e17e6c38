/*
 * Adds indexed, mutable access to a MultipleProfile collection. Add returns the new item's index,
 * and IsFixedSize and IsReadOnly report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IMultipleProfileList : IMultipleProfileCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		MultipleProfile this[int index] {get; set;}
		int Add(MultipleProfile value);
		void Clear();
		bool Contains(MultipleProfile value);
		int IndexOf(MultipleProfile value);
		void Insert(int index, MultipleProfile value);
		void Remove(MultipleProfile value);
		void RemoveAt(int index);
	}
}

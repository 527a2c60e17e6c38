/*
 * Adds indexed, mutable access to a Mask collection. Add returns the new item's index, and the two
 * flags report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IMaskList : IMaskCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		Mask this[int index] {get; set;}
		int Add(Mask value);
		void Clear();
		bool Contains(Mask value);
		int IndexOf(Mask value);
		void Insert(int index, Mask value);
		void Remove(Mask value);
		void RemoveAt(int index);
	}
}

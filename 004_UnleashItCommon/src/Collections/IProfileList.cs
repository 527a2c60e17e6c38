/*
 * Adds indexed, mutable access to a Profile collection. Add returns the new item's index, and the
 * two flags report which changes are allowed.
 */
namespace UnleashIt.Common.Collections {
	public interface IProfileList : IProfileCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		Profile this[int index] {get; set;}
		int Add(Profile value);
		void Clear();
		bool Contains(Profile value);
		int IndexOf(Profile value);
		void Insert(int index, Profile value);
		void Remove(Profile value);
		void RemoveAt(int index);
	}
}

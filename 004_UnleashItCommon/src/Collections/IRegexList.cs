/*
 * Adds indexed, mutable access to a collection of System.Text.RegularExpressions.Regex objects.
 * Add returns the new item's index, and IsFixedSize and IsReadOnly report whether items may be
 * added, removed or replaced.
 */
namespace UnleashIt.Common.Collections {
	public interface IRegexList : IRegexCollection {
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
		System.Text.RegularExpressions.Regex this[int index] {get; set;}
		int Add(System.Text.RegularExpressions.Regex value);
		void Clear();
		bool Contains(System.Text.RegularExpressions.Regex value);
		int IndexOf(System.Text.RegularExpressions.Regex value);
		void Insert(int index, System.Text.RegularExpressions.Regex value);
		void Remove(System.Text.RegularExpressions.Regex value);
		void RemoveAt(int index);
	}
}

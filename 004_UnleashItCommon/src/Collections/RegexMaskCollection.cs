/*
 * Holds Regex objects; the interface enumerator walks the underlying ArrayList and returns each
 * item cast back to Regex.
 */
namespace UnleashIt.Common.Collections
{
	public class RegexMaskCollection : TypedList<System.Text.RegularExpressions.Regex>, IRegexList
	{
		IRegexEnumerator IRegexCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : TypedEnumerator, IRegexEnumerator
		{
			public Enumerator(RegexMaskCollection list) : base(list)
			{
			}
		}
	}
}

/*
 * Subtracts a running key from each character and raises the key by 1789 after every character.
 * For example, with key 0 the first character is shifted by 0 and the second by 1789.
 */
using XenoCode.User.Attributes;
namespace Decoding
{
	[Marker(1)]
	public class HelperDecoder
	{
		[Marker(16)]
		public static string Decode(string text, int key)
		{
			char[] array = text.ToCharArray();
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (char)((int)array[i] - key);
				key += 1789;
			}
			return new string(array);
		}
	}
}

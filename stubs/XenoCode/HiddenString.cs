// Stand-in for the string class that the XenoCode obfuscator writes into the programs it hides
// strings in. It decodes nothing: the text comes back as it was given.
namespace xed3d7768b7546353
{
	public class x1110bdd110cdcea4
	{
		public static string _d574bb1a8f3e9cbc(string text, int key)
		{
			return text;
		}
	}
}

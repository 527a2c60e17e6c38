// Stand-in for the XenoCode obfuscator's marker attribute (XenoCode.User.Attributes.MarkerAttribute),
// which can't be had. It only carries its number.
using System;

namespace XenoCode.User.Attributes
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class MarkerAttribute : Attribute
	{
		public MarkerAttribute(int marker)
		{
		}
	}
}

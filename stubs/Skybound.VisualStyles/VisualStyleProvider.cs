// Stand-in for the Skybound VisualStyles library, which no registry serves: the members the
// forms call, over Windows Forms' own visual styles.
using System.ComponentModel;
using System.Windows.Forms;

namespace Skybound.VisualStyles
{
	public class VisualStyleProvider : Component
	{
		public static void EnableVisualStyles()
		{
			Application.EnableVisualStyles();
		}

		/// <summary>
		/// Once EnableVisualStyles has run, Windows Forms draws its standard controls in the visual
		/// style by itself, so there is nothing left to do for a control.
		/// </summary>
		public void SetVisualStyleSupport(Control control, bool value)
		{
		}
	}

	public class VisualStyleLinkLabel : LinkLabel
	{
	}
}

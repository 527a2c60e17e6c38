using System;
using System.Windows.Forms;

namespace UnleashIt
{
	/// <summary>
	/// Starts the Unleash It window.
	/// </summary>
	public class Startup
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Skybound.VisualStyles.VisualStyleProvider.EnableVisualStyles();
			Application.Run(new frmMain());
		}
	}
}

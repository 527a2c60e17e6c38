using System;
using System.Windows.Forms;

namespace UnleashIt.Conversion
{
	/// <summary>
	/// Summary description for Startup.
	/// </summary>
	public class Startup
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Visual styles must be enabled before the form is created and run.
			Skybound.VisualStyles.VisualStyleProvider.EnableVisualStyles();
			Application.Run(new frmMain());
		}
	}
}

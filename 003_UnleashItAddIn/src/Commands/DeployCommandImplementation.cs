using System;

using EnvDTE;

namespace UnleashIt.AddIn.Commands
{
	public class DeployCommandImplementation
	{
		/// <summary>
		/// This method is called from the QueryStatus method of <see cref="UnleashIt.AddIn.Connect" />
		/// to query the state of our command.
		/// </summary>
		/// <param name="application">IDE instance</param>
		/// <returns>A value describing the state of the command</returns>
		[CLSCompliant(false)]
		public vsCommandStatus QueryStatus(_DTE application)
		{
			vsCommandStatus		ret = vsCommandStatus.vsCommandStatusSupported;

			// Outside the solution explorer the command stays supported but disabled, so the
			// button is drawn greyed out.
			if (application.ActiveWindow.Type == vsWindowType.vsWindowTypeSolutionExplorer)
			{
				// Loop through each of the selected items, see if one of them is a project.
				// If it's a project, we want to enable the command.  Easy enough!

				for (int i = 1; i <= application.SelectedItems.Count; i++)
				{
					SelectedItem		item = application.SelectedItems.Item(i);
	
					if (item.Project != null)
					{
						ret |= vsCommandStatus.vsCommandStatusEnabled;
						break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// This method is called if the IDE executes the command,
		/// where our status was the value returned from the <see cref="DeployCommandImplementation.QueryStatus" /> method.
		/// </summary>
		/// <param name="application">IDE instance</param>
		[CLSCompliant(false)]
		public void Execute(_DTE application)
		{
			// Stays empty if no selected item is a project, and the deploy dialog then receives an
			// empty path.
			string		projfile = "";
			string		cfg = application.Solution.SolutionBuild.ActiveConfiguration.Name;

			// Only the first selected project is deployed; any further selected projects are
			// ignored.
			for (int i = 1; i <= application.SelectedItems.Count; i++)
			{
				SelectedItem		item = application.SelectedItems.Item(i);

				if (item.Project != null)
				{
					projfile = item.Project.FullName;
					break;
				}
			}

			UnleashIt.Common.Config			config = new UnleashIt.Common.Config();
			UnleashIt.AddIn.Gui.frmDeploy	frm = new Gui.frmDeploy(config, projfile, cfg);

			frm.ShowDialog();
			frm.Dispose();
		}
	}
}

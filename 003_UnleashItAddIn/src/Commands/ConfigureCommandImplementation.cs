using System;
using System.Windows.Forms;
using System.Threading;

using EnvDTE;

namespace UnleashIt.AddIn.Commands
{
	public class ConfigureCommandImplementation
	{
		// Mutex for preventing two instances of the Configure dialog
		// from being opened at once.
		private Mutex	m_objMutex;
		private	bool	m_bInstanceIsOwnerOfMutex;

		/// <summary>
		/// This method is called from the QueryStatus method of <see cref="UnleashIt.AddIn.Connect" />
		/// to query the state of our command.
		/// </summary>
		/// <param name="application">IDE instance</param>
		/// <returns><see cref="EnvDTE.vsCommandStatus" /> values
		/// indicating whether the command should be hidden, disabled, or enabled.
		/// <para>
		/// Also, a combination of flags can be returned, such as
		/// <code>vsCommandStatusSupported | vsCommandStatusEnabled</code>.
		/// </para></returns>
		[CLSCompliant(false)]
		public vsCommandStatus QueryStatus(_DTE application)
		{
			// A status of unsupported or 0 will result in the button not being drawn.
			return vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
		}

		/// <summary>
		/// This method is called if the IDE executes the command,
		/// where our status was the value returned from
		/// the <see cref="ConfigureCommandImplementation.QueryStatus" />
		/// method.
		/// </summary>
		/// <param name="application">Main IDE instance</param>
		[CLSCompliant(false)]
		public void Execute(_DTE application)
		{
			// This command cannot allow the user to open two instances of
			// the Options dialog.  We need to block such behavior.
			//
			// Mutexes are the only reliable way to do this.

			this.m_objMutex = new Mutex(true, this.GetType().FullName, out this.m_bInstanceIsOwnerOfMutex);
			// The mutex is named after this type's full name, so it is seen by every Visual Studio
			// process on the machine, not just this instance.
			if (this.m_bInstanceIsOwnerOfMutex == false)
			{
				// This instance does not own the mutex, so it only closes its handle and must not
				// release it.
				this.m_objMutex.Close();
				this.m_objMutex = null;

				// Tell the user that they cannot open two instances of the configuration dialog.

				MessageBox.Show(
					"The configuration dialog is already open for" + Environment.NewLine + "a different instance of Visual Studio.",
					"Unleash It", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return;
			}

			// The mutex is given up however the dialog ends, so that no instance stays locked out.
			try
			{
				// Read the current configuration.
				Common.Config			config = new UnleashIt.Common.Config();
				Common.Profile			current = null;

				// Trying to locate the quick deploy profile.
				foreach (UnleashIt.Common.Profile prof in config.Profiles)
				{
					// The match ignores case but not spacing, so a profile renamed with extra spaces
					// is no longer found.
					if (prof.ProfileName.ToLower() == "quick deploy profile")
					{
						current = prof; break;
					}
				}

				//
				// Display the configuration dialog.
				//

				if (current != null)
				{
					UnleashIt.frmConfigureProfile frm;
					frm = new UnleashIt.frmConfigureProfile(config, current);

					DialogResult			res;

					res = frm.ShowDialog();
					frm.Dispose();
					// Changes are written only on OK; cancelling discards edits made to the in-memory
					// config.
					if (res == DialogResult.OK)
					{
						// Save the updated configuration.
						config.Save();
					}
				}
				else
				{
					MessageBox.Show(
						"Unable to locate the quick deploy profile.",
						"Unleash It", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			finally
			{
				// Release must come before Close, and only from the owning thread; releasing an
				// unowned mutex throws.
				if (this.m_bInstanceIsOwnerOfMutex)
				{
					this.m_objMutex.ReleaseMutex();
					this.m_bInstanceIsOwnerOfMutex = false;
				}

				this.m_objMutex.Close();
				this.m_objMutex = null;
			}
		}
	}
}

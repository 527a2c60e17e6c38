/*
 * Add-in entry point for Visual Studio: on UI setup it registers two named commands, and
 * afterwards routes the IDE's status queries and executions for them to the Configure and Deploy
 * implementations created with this object. The DTE stored in OnConnection is handed to every
 * call, so OnConnection must run before QueryStatus or Exec. Commands are matched by their full
 * names from CommandIDs; any other name is left alone.
 */
using System;

using EnvDTE;
using Extensibility;

using UnleashIt.AddIn.Commands;

namespace UnleashIt.AddIn
{
	/// <summary>
	/// The object Visual Studio loads the add-in through: it registers the Configure and Deploy
	/// commands and hands their status queries and executions to the command implementations.
	/// </summary>
	public class Connect : IDTExtensibility2, IDTCommandTarget
	{
		private _DTE							m_application;
		private EnvDTE.AddIn					m_addInInstance;
		private ConfigureCommandImplementation	m_configure = new ConfigureCommandImplementation();
		private DeployCommandImplementation		m_deploy = new DeployCommandImplementation();

		#region IDTExtensibility2 Members

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			m_application = (_DTE)application;
			m_addInInstance = (EnvDTE.AddIn)addInInst;

			// The named commands are created once, when Visual Studio sets up the add-in's UI.
			if (connectMode == ext_ConnectMode.ext_cm_UISetup)
			{
				object[] contextGuids = new object[] { };
				// The flags are distinct bits, so their sum is the same as their bitwise OR:
				// supported and enabled.
				int status = (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;

				// Registered by short ID; QueryStatus and Exec receive the full command name,
				// hence the comparisons with the FullID constants.
				m_application.Commands.AddNamedCommand(m_addInInstance, CommandIDs.Configure, "Configure Unleash It...", "Configures the Quick Deploy Profile", true, 0, ref contextGuids, status);
				m_application.Commands.AddNamedCommand(m_addInInstance, CommandIDs.Deploy, "Unleash It", "Deploys the selected project", true, 0, ref contextGuids, status);
			}
		}

		public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
		{
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		public void OnStartupComplete(ref Array custom)
		{
		}

		public void OnBeginShutdown(ref Array custom)
		{
		}

		#endregion

		#region IDTCommandTarget Members

		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			// Status is set only when no text is asked for; otherwise, as for an unknown command,
			// the caller's status is left unchanged.
			if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				if (commandName == CommandIDs.ConfigureFullID)
					status = m_configure.QueryStatus(m_application);
				else if (commandName == CommandIDs.DeployFullID)
					status = m_deploy.QueryStatus(m_application);
			}
		}

		public void Exec(string commandName, vsCommandExecOption executeOption, ref object variantIn, ref object variantOut, ref bool handled)
		{
			// handled stays false for other options or command names, so the IDE knows this add-in
			// did not run them.
			handled = false;
			if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
			{
				if (commandName == CommandIDs.ConfigureFullID)
				{
					m_configure.Execute(m_application);
					handled = true;
				}
				else if (commandName == CommandIDs.DeployFullID)
				{
					m_deploy.Execute(m_application);
					handled = true;
				}
			}
		}

		#endregion
	}
}

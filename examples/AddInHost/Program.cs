using System;
using System.Collections;

using EnvDTE;
using Extensibility;

using UnleashIt.AddIn;
using UnleashIt.AddIn.Commands;

namespace AddInHost
{
	/// <summary>
	/// Loads the add-in as Visual Studio does and runs one of its commands on a project.
	/// usage: AddInHost.exe configure | deploy PROJECT-FILE CONFIGURATION
	/// </summary>
	public class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			ArrayList added = new ArrayList();
			_DTE dte = DteStandIn.Create(vsWindowType.vsWindowTypeSolutionExplorer, args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : "Release", added);

			Connect connect = new Connect();
			Array custom = new object[0];
			connect.OnConnection(dte, ext_ConnectMode.ext_cm_UISetup, null, ref custom);
			Console.WriteLine("Commands added: " + string.Join(", ", (string[])added.ToArray(typeof(string))));

			// Any first argument other than "deploy" picks the configure command.
			string command = args[0] == "deploy" ? CommandIDs.DeployFullID : CommandIDs.ConfigureFullID;
			vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
			object text = null;
			connect.QueryStatus(command, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			Console.WriteLine(command + ": " + status);

			object variantIn = null, variantOut = null;
			bool handled = false;
			connect.Exec(command, vsCommandExecOption.vsCommandExecOptionDoDefault, ref variantIn, ref variantOut, ref handled);
		}
	}
}

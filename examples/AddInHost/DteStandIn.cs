// Stand-in for Visual Studio, the host that loads the add-in, which can't run here: a DTE made with
// RealProxy that answers only the members the add-in reads (ActiveWindow.Type, SelectedItems with
// a Project.FullName, Solution.SolutionBuild.ActiveConfiguration.Name, Commands.AddNamedCommand).
using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

using EnvDTE;

namespace AddInHost
{
	public class DteStandIn : RealProxy
	{
		private Hashtable m_answers;

		private DteStandIn(Type type, Hashtable answers) : base(type)
		{
			m_answers = answers;
		}

		/// <summary>Answers a call from the table: a value, or a function of the call's arguments.</summary>
		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage)message;
			object answer = m_answers[call.MethodName];
			Func<object[], object> function = answer as Func<object[], object>;
			if (function != null)
				answer = function(call.Args);
			return new ReturnMessage(answer, call.Args, call.ArgCount, call.LogicalCallContext, call);
		}

		private static T Make<T>(Hashtable answers)
		{
			return (T)new DteStandIn(typeof(T), answers).GetTransparentProxy();
		}

		/// <summary>
		/// A DTE whose active window is of the given type, with the project file selected (none when
		/// null) and the given active build configuration; the names of the commands the add-in adds
		/// go to addedCommands.
		/// </summary>
		public static _DTE Create(vsWindowType windowType, string projectFile, string configurationName, IList addedCommands)
		{
			Project project = Make<Project>(new Hashtable { { "get_FullName", projectFile } });
			SelectedItem item = Make<SelectedItem>(new Hashtable { { "get_Project", project } });
			SelectedItems items = Make<SelectedItems>(new Hashtable { { "get_Count", projectFile == null ? 0 : 1 }, { "Item", item } });
			SolutionConfiguration configuration = Make<SolutionConfiguration>(new Hashtable { { "get_Name", configurationName } });
			SolutionBuild build = Make<SolutionBuild>(new Hashtable { { "get_ActiveConfiguration", configuration } });
			Commands commands = Make<Commands>(new Hashtable { { "AddNamedCommand", new Func<object[], object>(args => { addedCommands.Add(args[1]); return null; }) } });

			return Make<_DTE>(new Hashtable
			{
				{ "get_ActiveWindow", Make<Window>(new Hashtable { { "get_Type", windowType } }) },
				{ "get_SelectedItems", items },
				{ "get_Solution", Make<Solution>(new Hashtable { { "get_SolutionBuild", build } }) },
				{ "get_Commands", commands }
			});
		}
	}
}

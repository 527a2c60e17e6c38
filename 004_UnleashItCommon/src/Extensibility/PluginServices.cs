using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace UnleashIt.Extensibility
{
	/// <summary>
	/// Finds the deployment plug-ins in the DLLs of the Plugins folder beside the program.
	/// </summary>
	public class PluginServices
	{
		/// <summary>
		/// A plug-in found in a DLL of the Plugins folder.
		/// </summary>
		public class DeployPlugin
		{
			private IDeployment	m_plugin;

			public DeployPlugin(IDeployment plugin)
			{
				m_plugin = plugin;
			}

			public IDeployment Plugin
			{
				get { return m_plugin; }
			}
		}

		public static DeployPlugin[] FindDeploymentPlugins()
		{
			ArrayList plugins = new ArrayList();
			string pluginFolder = Application.StartupPath + "\\Plugins";

			if (Directory.Exists(pluginFolder))
			{
				foreach (string file in Directory.GetFiles(pluginFolder, "*.dll"))
				{
					try
					{
						foreach (Type type in Assembly.LoadFrom(file).GetTypes())
						{
							if (type.IsPublic && !type.IsAbstract && typeof(IDeployment).IsAssignableFrom(type))
								plugins.Add(new DeployPlugin((IDeployment)Activator.CreateInstance(type)));
						}
					}
					catch (Exception e)
					{
						// a DLL that is not a plug-in, or can't be loaded, is passed over
						System.Diagnostics.Trace.WriteLine("Unable to load plugins from \"" + file + "\": " + e.Message);
					}
				}
			}

			return (DeployPlugin[])plugins.ToArray(typeof(DeployPlugin));
		}
	}
}

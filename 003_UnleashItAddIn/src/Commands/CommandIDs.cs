/*
 * Holds string constants naming two commands, each in short and fully qualified form.
 */
namespace UnleashIt.AddIn.Commands
{
	public sealed class CommandIDs
	{
		public const string Configure		= "Configure";
		public const string Deploy			= "Deploy";

		/// <summary>
		/// Each full ID is the matching short name prefixed with "UnleashIt.AddIn.", so change them
		/// together.
		/// </summary>
		public const string ConfigureFullID	= "UnleashIt.AddIn.Configure";
		public const string DeployFullID	= "UnleashIt.AddIn.Deploy";

		private CommandIDs(){}
	}
}

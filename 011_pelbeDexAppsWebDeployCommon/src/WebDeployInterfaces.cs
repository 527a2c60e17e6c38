/*
 * Declares the contract a transfer backend implements: one Traverse overload reports to form
 * controls, the other takes plain flags for unattended runs. Enums name the destination kinds, the
 * traversal passes and the source kinds.
 */
using System.Windows.Forms;

namespace pelbeDex.Apps.WebDeploy.Common
{
	public interface ITransferMethods
	{
		void Traverse(string source, string destination, TraverseType type, ProgressBar progressBar, StatusBarPanel infoPanel, Config config, SourceType sourceType, string projectConfig);
		void Traverse(string source, string destination, TraverseType type, bool overwriteOlderOnly, bool copyEmptyDirectories, SourceType sourceType, string projectConfig);
		void Reset();
		void DeleteCopiedFiles();
	}

	public enum DestinationType
	{
		None,
		Directory,
		Ftp,
		ZipFile
	}

	public enum TraverseType
	{
		ForFolders,
		ForSize,
		ForBackup,
		ForCopy,
		ForRestore
	}

	public enum SourceType
	{
		None,
		Directory,
		VisualStudioProject
	}
}

/*
 * Enumerations naming what a transfer reads from, where it writes to, and which purpose a folder
 * traversal serves.
 */
namespace UnleashIt.Common
{
    public enum SourceType
    {
        None,
        Directory,
        VisualStudioProject,
        SourceSolution
    }

    public enum DestinationType
    {
        None,
        Directory,
        Ftp,
        ZipFile,
        Multiple
    }


    public enum TraverseType
    {
        ForFolders,
        ForSize,
        ForBackup,
        ForCopy,
        ForRestore
    }
}

namespace UnleashIt.Common
{
    public enum SourceType
    {
        None,
        Directory,
        VisualStudioProject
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
}

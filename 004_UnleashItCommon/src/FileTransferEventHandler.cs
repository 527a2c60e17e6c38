/*
 * Callback signature for file transfer events, carrying the sender and FileTransferEventArgs.
 */
namespace UnleashIt.Common
{
    public delegate void FileTransferEventHandler(object sender, FileTransferEventArgs e);
}

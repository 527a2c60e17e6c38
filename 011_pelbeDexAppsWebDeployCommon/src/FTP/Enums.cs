/*
 * Numeric codes for an FTP transfer's data format and for its active or passive connection mode.
 */
namespace pelbeDex.Apps.WebDeploy.Common.FTP
{
	public enum FTPTransferType {ASCII = 1, BINARY = 2};
	public enum FTPConnectMode {ACTIVE = 1, PASV = 2};
}

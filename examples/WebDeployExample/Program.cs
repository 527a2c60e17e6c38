using System;
using pelbeDex.Apps.WebDeploy.Common;

namespace WebDeployExample
{
	/// <summary>
	/// Deploys a folder's *.aspx and *.gif files with WebDeploy's unattended Traverse: to a folder,
	/// to a zip file and, given a server, over FTP; then saves WebDeploy's profiles to a file and
	/// loads them back.
	/// usage: WebDeployExample.exe SOURCE TARGET-FOLDER ZIP-FILE PROFILES-FILE [SERVER PORT USER PASSWORD REMOTE-FOLDER]
	/// </summary>
	public class Program
	{
		static void Deploy(ITransferMethods methods, string source, string destination)
		{
			methods.Traverse(source, destination, TraverseType.ForSize, false, false, SourceType.Directory, "");
			methods.Traverse(source, destination, TraverseType.ForCopy, false, false, SourceType.Directory, "");
		}

		static void Main(string[] args)
		{
			string[] masks = { "*.aspx", "*.gif" };

			SystemMethods system = new SystemMethods();
			system.Extensions = masks;
			Deploy(system, args[0], args[1]);
			Console.WriteLine("Copied " + system.FilesCopied + " file(s) to " + args[1]);

			ZipMethods zip = new ZipMethods();
			zip.Extensions = masks;
			Deploy(zip, args[0], args[2]);
			Console.WriteLine("Wrote " + args[2]);

			if (args.Length > 8)
			{
				FtpProfile server = new FtpProfile(args[4], args[6], args[7], args[8], int.Parse(args[5]));
				FtpMethods ftp = new FtpMethods();
				ftp.Extensions = masks;
				ftp.Traverse(args[0], "", TraverseType.ForSize, false, false, server, SourceType.Directory, "");
				ftp.Traverse(args[0], "", TraverseType.ForCopy, false, false, server, SourceType.Directory, "");
				Console.WriteLine("Sent " + ftp.FilesCopied + " file(s) to " + args[4]);
			}

			Config config = new Config();
			config.Save(args[3], config.ConfigLocation);
			config.Load(args[3], config.ConfigLocation);
			Console.WriteLine("Saved and loaded " + config.Profiles.Count + " WebDeploy profile(s) with " + args[3]);
		}
	}
}

/*
 * Sends install, uninstall, deployment, download and notification records to a remote
 * usage-collection service. Install, uninstall and deployment first build a Config, which reads
 * and may write the settings files, and they send only when usage reporting is enabled. Download
 * and notification records skip that check. Every exception is swallowed, so reporting never
 * reaches the caller.
 */
using System;
using System.Data.SqlClient;
using pelbeDex.Apps.WebDeploy.Common.CollectionService;

namespace UnleashIt.Common.DataCollection
{
	public class Collect
	{
		public static void CollectInstall()
		{
			try
			{
				Config config = new Config();
				if (config.SendUsageInformation)       
				{
					UsageCollection usage = new UsageCollection();
					usage.CollectInstall(GetOSName(), Config.ApplicationVersion.ToString());
				}
			}
			catch (Exception)
			{
			}
		}

		public static void CollectUninstall()
		{
			try
			{
				Config config = new Config();
				if (config.SendUsageInformation)       
				{
					UsageCollection usage = new UsageCollection();
					usage.CollectUninstall(GetOSName(), Config.ApplicationVersion.ToString());
				}
			}
			catch (Exception)
			{
			}
		}

		public static void CollectDeployment(string sourceType, string destinationType)
		{
			try
			{
				Config config = new Config();
				if (config.SendUsageInformation)       
				{
					UsageCollection usage = new UsageCollection();
					// Starts an asynchronous call with no callback or state, so the result is
					// never observed.
					usage.BeginCollectDeployment(GetOSName(), Config.ApplicationVersion.ToString(), sourceType, destinationType, null, null);
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Sends without reading the usage setting.
		/// </summary>
		public static void CollectDownload()
		{
			try
			{
				UsageCollection usage = new UsageCollection();
				usage.BeginCollectDownload(GetOSName(), Config.ApplicationVersion.ToString(), null, null);
			}
			catch
			{}
		}

		/// <summary>
		/// Forwards the given name, email, URL and flag straight to the service, without reading
		/// the usage setting.
		/// </summary>
		public static void InsertNotification(string firstName, string lastName, string email, string url, bool notify)
		{
			try
			{
				UsageCollection usage = new UsageCollection();
				usage.InsertNotificationDownload(firstName, lastName, email, url, notify);
			}
			catch
			{}
		}

		/// <summary>
		/// Maps the platform and version numbers to a display name and adds the full version
		/// string. For example, NT 5.1 gives "Windows XP, 5.1…", and a combination it does not list
		/// gives "Unknown, " followed by the version.
		/// </summary>
		static string GetOSName()
		{
			OperatingSystem os = Environment.OSVersion;
			string osName = "Unknown";

			switch(os.Platform)
			{
				case PlatformID.Win32Windows:
					switch(os.Version.Minor)
					{
						case 0:
							osName = "Windows 95";
							break;
						case 10:
							osName = "Windows 98";
							break;
						case 90:
							osName = "Windows ME";
							break;
					}
					break;
				case PlatformID.Win32NT:
					switch(os.Version.Major)
					{
						case 3:
							osName = "Windws NT 3.51";
							break;
						case 4:
							osName = "Windows NT 4";
							break;
						case 5:
							if(os.Version.Minor==0)
								osName = "Windows 2000";
							else if (os.Version.Minor==1)
								osName = "Windows XP";
							else if (os.Version.Minor==2)
								osName = "Windows Server 2003";
							break;
						case 6:
							osName = "Longhorn";
							break;
					}
					break;
			}

			return(osName + ", " + os.Version.ToString());
		}
	}
}

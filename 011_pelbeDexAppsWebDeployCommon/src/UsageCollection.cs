/*
 * Sends install, uninstall and deployment reports through the client class of the same name in
 * CollectionService, each tagged with an operating system description and the application version.
 * Install and uninstall reports go out only when the configuration allows it, while the deployment
 * report leaves that check to its callers. Every exception is swallowed, so reporting never
 * interrupts the caller.
 */
using System;
using pelbeDex.Apps.WebDeploy.Common.CollectionService;

namespace pelbeDex.Apps.WebDeploy.Common
{
    public class UsageCollection
    {

        public static void CollectInstall()
        {
            try
            {
                Config config = new Config();

                if (config.SendUsageInformation)
                {
                    CollectionService.UsageCollection uc = new CollectionService.UsageCollection();

					uc.CollectInstall(GetOS(), Config.ApplicationVersion.ToString());
                }
            }
            catch(Exception)
            {}
        }

        public static void CollectUninstall()
        {
			try
			{
				Config config = new Config();

				if (config.SendUsageInformation)
				{
					CollectionService.UsageCollection uc = new CollectionService.UsageCollection();

					uc.CollectUninstall(GetOS(), Config.ApplicationVersion.ToString());
				}
			}
			catch(Exception)
			{}
        }

        /// <summary>
        /// Does not read the configuration itself; the zip copy passes check SendUsageInformation
        /// before calling.
        /// </summary>
        public static void CollectDeployment(string sourceType, string destinationType)
        {
			try
			{
                CollectionService.UsageCollection uc = new CollectionService.UsageCollection();

				// Starts the call with null for the last two arguments; no result is read here.
				uc.BeginCollectDeployment(GetOS(), Config.ApplicationVersion.ToString(), sourceType, destinationType, null, null);
			}
			catch
			{}
        }

        /// <summary>
        /// Returns a known release name, or Unknown, then a comma and the runtime's own text for
        /// Environment.OSVersion; for example, NT 5.1 gives Windows XP followed by that text.
        /// </summary>
        private static string GetOS()
        {
            OperatingSystem os = Environment.OSVersion;
            string SystemVersion = "Unknown";

            PlatformID id = os.Platform;

            switch(id)
            {
                case PlatformID.Win32Windows:
                    // The 9x family is told apart by minor version 0, 10 or 90; any other minor
                    // stays Unknown.
                    switch(os.Version.Minor)
                    {
                        case 0:
                            SystemVersion = "Windows 95";
                            break;
                        case 10:
                            SystemVersion = "Windows 98";
                            break;
                        case 90:
                            SystemVersion = "Windows ME";
                            break;
                    }
                    break;
                case PlatformID.Win32NT:
                    switch(os.Version.Major)
                    {
                        case 3:
                            SystemVersion = "Windws NT 3.51";
                            break;
                        case 4:
                            SystemVersion = "Windows NT 4";
                            break;
                        case 5:
                            // Major 5 with minor 0 is Windows 2000; any other 5.x, such as 5.1 or
                            // 5.2, is labelled Windows XP, and majors above 5 stay Unknown.
                            if (os.Version.Minor == 0)
                            {
                                SystemVersion = "Windows 2000";
                            }
                            else
                            {
                                SystemVersion = "Windows XP";
                            }
                            break;
                    }
                    break;
            }

            return SystemVersion + ", " + os.ToString();
        }
    }
}

// Stand-in for the maker's usage-collection web service, which can't be had. Unleash It calls it
// as UsageCollection and WebDeploy's library as CollectionService.UsageCollection: each call
// appends one line (method and arguments) to usage.log in the user's UnleashIt settings folder.
using System;
using System.IO;

namespace pelbeDex.Apps.WebDeploy.Common.CollectionService
{
	public class UsageCollection
	{
		public void CollectInstall(string os, string version)
		{
			Log("CollectInstall", os, version);
		}

		public void CollectUninstall(string os, string version)
		{
			Log("CollectUninstall", os, version);
		}

		public IAsyncResult BeginCollectDeployment(string os, string version, string sourceType, string destinationType, AsyncCallback callback, object state)
		{
			Log("CollectDeployment", os, version, sourceType, destinationType);
			return null;
		}

		public IAsyncResult BeginCollectDownload(string os, string version, AsyncCallback callback, object state)
		{
			Log("CollectDownload", os, version);
			return null;
		}

		public void InsertNotificationDownload(string firstName, string lastName, string email, string url, bool notify)
		{
			Log("InsertNotificationDownload", firstName, lastName, email, url, notify.ToString());
		}

		private static void Log(string method, params string[] arguments)
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnleashIt");
			Directory.CreateDirectory(folder);
			File.AppendAllText(Path.Combine(folder, "usage.log"), method + "(" + string.Join(", ", arguments) + ")" + Environment.NewLine);
		}
	}
}

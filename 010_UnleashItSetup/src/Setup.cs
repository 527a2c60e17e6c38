/*
 * Dispatches on the first command-line switch, compared case-insensitively: /install saves a new
 * Config and records the install, /uninstall records removal, /remove deletes the settings folder,
 * /detect writes a status file, and /notify stores a four-argument notification. No arguments does
 * nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnleashIt.Common;
using UnleashIt.Common.DataCollection;

namespace UnleashIt.Setup
{
	public class Setup
	{
		[STAThread]
		private static void Main( string[] args )
		{
			if ( args.Length == 0 )
				return;

			if ( args[0].ToLower() == "/install" )
			{
				Config config = new Config();

				// Usage collection is on only when the second argument is /collect; a missing or
				// different second argument turns it off.
				if ( args.Length > 1 && args[1].ToLower() == "/collect" )
					config.SendUsageInformation = true;
				else
					config.SendUsageInformation = false;

				config.Save();

				Collect.CollectInstall();
			}
			else if ( args[0].ToLower() == "/uninstall" )
				Collect.CollectUninstall();
			else if ( args[0].ToLower() == "/remove" )
			{
				Config config = new Config();

				string settingsDirectory = "";

				// Keeps everything before the last backslash, so C:\Data\App\profile.xml yields
				// C:\Data\App, which is deleted recursively.
				settingsDirectory = config.ProfileLocation.Substring( 0, config.ProfileLocation.LastIndexOf( "\\" ) );

				if ( Directory.Exists( settingsDirectory ) )
					Directory.Delete( settingsDirectory, true );
			}
			else if ( args[0].ToLower() == "/detect" )
			{
				string fileName = args[1];

				try
				{
					Process[] processes = Process.GetProcessesByName( "UnleashIt-GUI" );

					// One or more matching processes count as running.
					if ( processes.Length >= 1 )
						WriteMessage( "1", fileName );
					else
						// 2 Unleash It is not running
						WriteMessage( "2", fileName );
				}
				catch
				{
					// 3 something went terribly wrong
					WriteMessage( "3", fileName );
				}
			}
			else if ( args[0].ToLower() == "/notify" )
			{
				string aboutID = args[1];
				string aboutTitle = args[2];
				string aboutInfo = args[3];
				string aboutURL = args[4];

				Collect.InsertNotification( aboutID, aboutTitle, aboutInfo, aboutURL, true );
			}
		}

		private static void WriteMessage( string message, string file )
		{
			// An empty file name writes nothing.
			if ( file.Length > 0 )
			{
				// CreateText overwrites any existing file, so only the latest status remains.
				TextWriter writer = File.CreateText( file );

				writer.WriteLine( "[Running]" );
				writer.WriteLine( "Message=" + message );
				writer.Close();
			}
		}

	}
}

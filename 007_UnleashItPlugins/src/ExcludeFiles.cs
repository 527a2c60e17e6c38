/*
 * Deployment plugin that drops files from a deployment when their name matches an entry saved for
 * the current profile. It reads the XML file that frmExcludeConfig writes, located under the
 * user's application-data folder. Only PreDeploy acts on that file; the other IDeployment hooks
 * return false or do nothing. The file is read again from disk on each PreDeploy, so changes saved
 * in the dialog apply to the next deployment. ShowConfiguration opens that dialog for the given
 * profile.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using UnleashIt.Extensibility;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using UnleashIt.Plugins.Configuration;

namespace UnleashIt.Plugins
{
    public class ExcludeFiles : IDeployment
    {
        /// <summary>
        /// Full path built once in the constructor; PreDeploy reads it and ShowConfiguration hands
        /// it to the dialog.
        /// </summary>
        private string m_pathToConfig;

        private const string CONFIG_DIR = @"UnleashIt";
        private const string CONFIG_FILE_NAME = "ExcludeFiles-Plugin.xml";

        public ExcludeFiles()
        {
            // If the application-data folder is X:\Data, the path becomes
            // X:\Data\UnleashIt\ExcludeFiles-Plugin.xml.
            m_pathToConfig = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\" + CONFIG_DIR + @"\" + CONFIG_FILE_NAME;
        }

        /// <summary>
        /// Same lookup as the dialog's: the first Profile under ExcludeFiles whose name attribute
        /// matches exactly, or null.
        /// </summary>
        private static XmlNode FindProfile(XmlDocument xdoc, string profileName)
        {
            foreach (XmlNode node in xdoc.SelectNodes("/ExcludeFiles/Profile"))
            {
                XmlAttribute nameAttribute = node.Attributes["name"];
                if (nameAttribute != null && nameAttribute.Value == profileName)
                {
                    return node;
                }
            }

            return null;
        }

        #region IDeployment Members

        public bool StartDeployment(UnleashIt.Common.Profile profile)
        {
            return false;
        }

        public bool PreDeploy(UnleashIt.Common.Profile profile, UnleashIt.Common.Collections.FileCopyInfoCollection filesToBeDeployed)
        {
            // Loops over this copy so that entries can be removed from filesToBeDeployed without
            // disturbing the loop.
            FileCopyInfo[] copyFileAry = new FileCopyInfo[filesToBeDeployed.Count];
            filesToBeDeployed.CopyTo(copyFileAry);

            if (File.Exists(m_pathToConfig))
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(m_pathToConfig);

                XmlNode excludeFilesNode = FindProfile(xdoc, profile.ProfileName);

                if (excludeFilesNode != null)
                {

                    XmlNodeList fileNames = excludeFilesNode.SelectNodes(".//FileName");

                    foreach (FileCopyInfo fInfo in copyFileAry)
                    {
                        foreach (XmlNode fName in fileNames)
                        {
                            // Comparison ignores case: an entry web.config removes a file whose
                            // FileName is Web.Config.
                            if (fName.InnerText.ToLower() == fInfo.FileName.ToLower())
                            {
                                filesToBeDeployed.Remove(fInfo);
                                // Stops at the first matching entry, so each file is removed at
                                // most once.
                                break;
                            }
                        }
                    }
                }
            }

            // Returns false whether or not files were removed; the exclusion works by changing the
            // passed collection.
            return false;
        }

        public bool FileDeploying(UnleashIt.Common.Profile profile, FileCopyInfo fileInformation)
        {
            return false;
        }

        public string Description
        {
            get
            {
                return "This plugin will exclude certain files from a deployment by name.";
            }
        }

        public System.Guid ID
        {
            get
            {
                // A fixed GUID, the same on every call.
                return new Guid("D483B5F6-707B-46d8-9871-86F358F4C909");
            }
        }

        public string Name
        {
            get
            {
                return "Exclude Certain Files";
            }
        }

        public bool HasConfiguration
        {
            get
            {
                return true;
            }
        }

        public void PostDeploy(UnleashIt.Common.Profile profile, UnleashIt.Common.Collections.FileCopyInfoCollection filesDeployed, UnleashIt.Common.Collections.FileFailInfoCollection filesFailedToDeploy)
        {

        }

        public void ShowConfiguration(IWin32Window parent, UnleashIt.Common.Profile profile)
        {
            // The dialog saves the file itself, and its result is not checked here; Dispose runs
            // once the modal call returns.
            Configuration.frmExcludeConfig dlg = new UnleashIt.Plugins.Configuration.frmExcludeConfig(m_pathToConfig, profile.ProfileName);
            dlg.ShowDialog(parent);
            dlg.Dispose();
        }

        #endregion
    }
}

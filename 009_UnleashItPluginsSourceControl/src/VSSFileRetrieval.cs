/*
 * Pulls a Visual SourceSafe folder into a profile's local source directory when a deployment
 * starts, acting as a deployment plugin for the host. Each profile's user name, password, server
 * path and folder path are stored TripleDES-encrypted in an XML file under the user's application
 * data folder, with one Profile element per profile name under a VSS root. ShowConfiguration
 * writes these settings from a dialog, and LoadProfile reads them back into four shared fields.
 * StartDeployment and ShowConfiguration each call LoadProfile first so those fields match the
 * profile being handled, and FindProfileNode locates a profile's element for both.
 */
using System;
using System.Windows.Forms;

using SourceSafeTypeLib;
using System.Xml;
using System.IO;

using UnleashIt.Plugins.SourceControl.Configuration;
using UnleashIt.Common;
using UnleashIt.Extensibility;
using XenoCode.User;

namespace UnleashIt.Plugins.SourceControl
{
    public class VSSFileRetrieval : IDeployment
    {
        #region private variables
        private const string CONFIG_DIR = "UnleashIt";
        private const string CONFIG_FILE_NAME = "VSS-Plugin.xml";
        /// <summary>
        /// Saving in ShowConfiguration needs the UnleashIt subfolder of the roaming application
        /// data folder to exist already, because nothing here creates it.
        /// </summary>
        private string m_pathToConfig = Environment.GetFolderPath(
            Environment.SpecialFolder.ApplicationData) + @"\UnleashIt\" + 
            CONFIG_FILE_NAME;
        
        // This is going to be our hardcoded encryption key.
        private const string KEY = "{ENCRYPTION-KEY-PLACEHOLDER}";
        /// <summary>
        /// Filled only by LoadProfile and read by StartDeployment and ShowConfiguration; null means
        /// the value was absent from the file.
        /// </summary>
        private string m_serverPath, m_userName, m_password, m_folderPath;
        #endregion

        #region regular methods
        public bool StartDeployment(Profile profile)
        {
            bool success = false; // Stores our success/failure state
            VSSDatabase db = null; // Holds our connection to our VSS database
            string localPath; // For storing our local dest data.

            // Get the local directory from the profile
            if (profile.LastUsedSource == SourceType.Directory) {
                localPath = profile.LastUsedSourceDirectory;    
            }
            else if (profile.LastUsedSource == SourceType.VisualStudioProject) {
                localPath = Path.GetDirectoryName(profile.LastUsedSourceProject);
            }
            else {
                throw new Exception("Not a valid source type was selected.");
            }

            // Only this profile's entries are kept, so a profile without settings is refused below
            // even after another profile was loaded by this same instance.
            this.LoadProfile(profile);

            try {
                // A missing file, profile or element leaves a field null, so the throw happens
                // before any connection; the finally block still runs but skips Close because db
                // is null.
                if (string.IsNullOrEmpty(m_userName) || string.IsNullOrEmpty(m_password) ||
                    string.IsNullOrEmpty(m_serverPath) || string.IsNullOrEmpty(m_folderPath)) {
                    throw new Exception("Missing Information");
                }

                // Open the database.
                db = new VSSDatabase();
                db.Open(m_serverPath, m_userName, m_password);

                // The false argument asks for the item as it currently exists, not a deleted one.
                IVSSItem item = db.get_VSSItem(m_folderPath, false);
                // Setup our flags for the get
                int flags = System.Convert.ToInt32(VSSFlags.VSSFLAG_RECURSYES | VSSFlags.VSSFLAG_FORCEDIRNO) |
                    System.Convert.ToInt32(VSSFlags.VSSFLAG_USERRONO) |
                    System.Convert.ToInt32(VSSFlags.VSSFLAG_REPREPLACE) |
                    System.Convert.ToInt32(VSSFlags.VSSFLAG_TIMEMOD);

                // Now...let's get all the files!
                item.Get(ref localPath, flags);
            } catch (Exception) {
                throw;
            } finally {
                // The connection is closed whether the get succeeds or throws.
                if (db != null) {
                    db.Close();
                }
            }
            return success;
        }
        #endregion

        #region interface implementations
        /// <summary>
        /// These hooks do nothing with their arguments; all of the retrieval happens in
        /// StartDeployment.
        /// </summary>
        public bool PreDeploy(Profile profile, Common.Collections.FileCopyInfoCollection filesToBeDeployed)
        {
            return false;
        }
        public bool FileDeploying(Profile profile, FileCopyInfo fileInformation)
        {
            return false;
        }
        public void ShowConfiguration(IWin32Window parent, Profile profile)
        {
            // Prefills the dialog with the stored values, or nulls for a profile with no saved
            // settings.
            this.LoadProfile(profile);


            frmConfigureVSS frm = new frmConfigureVSS(m_userName, m_password,
                m_serverPath, m_folderPath);
            // Only OK writes the file; cancelling leaves it untouched.
            if (frm.ShowDialog(parent) == DialogResult.OK) {
                // Grab the data and put it into our XML
                XmlDocument xml = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xml.XmlResolver = null;
                XCryptEngine xCrypt = new XCryptEngine(XCryptEngine.AlgorithmType.TripleDES);


                // Doesn't exist == We need to create the base stuff
                if (!File.Exists(m_pathToConfig)) {
                    XmlDeclaration xmldecl = xml.CreateXmlDeclaration("1.0", "utf-8", "yes");
                    xml.AppendChild(xmldecl);

                    XmlNode root = xml.CreateElement("VSS");
                    xml.AppendChild(root);
                }
                else {
                    // Doesn't matter. Removing all nodes and 
                    // reloading.
                    xml.Load(m_pathToConfig);
                }

                // An existing element for this profile is reused, otherwise a new one is appended
                // under the root.
                XmlNode profileNode = FindProfileNode(xml, profile.ProfileName);
                if (profileNode == null) {
                    profileNode = xml.CreateElement("Profile");
                    xml.DocumentElement.AppendChild(profileNode);
                }
                // Remove any children
                profileNode.RemoveAll();

                // The name always gets added back in
                XmlAttribute attrib = xml.CreateAttribute("name");
                attrib.Value = profile.ProfileName;
                profileNode.Attributes.Append(attrib);

                XmlNode node = xml.CreateElement("Username");
                // Each value is encrypted on its own with the same algorithm and key that
                // LoadProfile uses to decrypt, so changing one side means changing both.
                node.InnerText = xCrypt.Encrypt(frm.UserName, KEY);

                profileNode.AppendChild(node);

                node = xml.CreateElement("Password");
                node.InnerText = xCrypt.Encrypt(frm.Password, KEY);

                profileNode.AppendChild(node);

                node = xml.CreateElement("ServerPath");
                node.InnerText = xCrypt.Encrypt(frm.Server, KEY);

                profileNode.AppendChild(node);

                node = xml.CreateElement("FolderPath");
                node.InnerText = xCrypt.Encrypt(frm.FolderPath, KEY);

                profileNode.AppendChild(node);

                // Rewrites the whole file, including every other profile's element.
                xml.Save(m_pathToConfig);
            }
        }

        public string Description
        {
            get { return "This plugin will, at the start of a deployment, retrieve the latest source files for a project using Visual Source Safe as its Source Control server."; }
        }

        public Guid ID
        {
            // Returns the same Guid on every call.
            get { return new Guid("48F62E51-7441-4866-8AA8-65E4C177F8D4"); }
        }

        public string Name
        {
            get { return "Visual Source Safe File Retrieval"; }
        }

        public bool HasConfiguration
        {
            get { return true; }
        }

        /// <summary>
        /// Nothing happens after a deployment.
        /// </summary>
        public void PostDeploy(Profile profile, Common.Collections.FileCopyInfoCollection filesDeployed, Common.Collections.FileFailInfoCollection filesFailedToDeploy)
        {

        }
        #endregion

        #region private functions
        /// <summary>
        /// Loads the information from the configuration file into our variables
        /// </summary>
        private void LoadProfile(Profile profile)
        {
            // Nothing is kept from a profile loaded before.
            m_serverPath = m_userName = m_password = m_folderPath = null;
            // Without the file all four fields stay null.
            if (File.Exists(m_pathToConfig)) {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(m_pathToConfig);

                XmlNode node = FindProfileNode(xml, profile.ProfileName);
                XCryptEngine xCrypt = new XCryptEngine(XCryptEngine.AlgorithmType.TripleDES);
                // Each element is optional, and a missing one leaves its field null, which
                // StartDeployment then rejects.
                if (node != null) {
                    // We found our node. Get ourselves as much data as we can
                    XmlNode node2 = node.SelectSingleNode("./Username");
                    if (node2 != null) {
                        m_userName = xCrypt.Decrypt(node2.InnerText, KEY);
                    }

                    node2 = node.SelectSingleNode("./Password");
                    if (node2 != null) {
                        m_password = xCrypt.Decrypt(node2.InnerText, KEY);
                    }

                    node2 = node.SelectSingleNode("./ServerPath");
                    if (node2 != null) {
                        m_serverPath = xCrypt.Decrypt(node2.InnerText, KEY);
                    }

                    node2 = node.SelectSingleNode("./FolderPath");
                    if (node2 != null) {
                        m_folderPath = xCrypt.Decrypt(node2.InnerText, KEY);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the profile node with the given name without building an XPath literal from it
        /// </summary>
        private static XmlNode FindProfileNode(XmlDocument xml, string profileName)
        {
            // Only Profile elements directly under the VSS root are checked; the name must match
            // exactly and case-sensitively, and the first match wins if names repeat.
            foreach (XmlNode candidate in xml.SelectNodes("/VSS/Profile")) {
                XmlAttribute nameAttribute = candidate.Attributes["name"];
                if (nameAttribute != null && nameAttribute.Value == profileName) {
                    return candidate;
                }
            }
            return null;
        }
        #endregion
    }
}

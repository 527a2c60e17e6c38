using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using VaultAPI = UnleashIt.Plugins.SourceControl.VaultAPI;
using VaultClientOperationsLib;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using UnleashIt.Extensibility;
using XenoCode.User;

namespace UnleashIt.Plugins.SourceControl
{
    /// <summary>
    /// This plugins gets the latest version of the selected project
    /// from the Vault server
    /// </summary>
    public class VaultFileRetrieval : IDeployment
    {
        #region BEGIN: Private Contstants
        /// <summary>
        /// The settings file is shared by all users in CommonApplicationData and holds one Profile
        /// node per deployment profile.
        /// </summary>
        private const string CONFIG_DIR = "UnleashIt";
        private const string CONFIG_FILE_NAME = "Vault-Plugin.xml";
        /// <summary>
        /// The same key encrypts on save and decrypts on load; changing it makes existing settings
        /// files unreadable.
        /// </summary>
        private const string KEY = "REPLACE_WITH_ENCRYPTION_KEY";
        #endregion

        #region BEGIN: Instance variables
        /// <summary>
        /// Computed per instance from a fixed folder, so ShowConfiguration and StartDeployment
        /// always read and write the same file.
        /// </summary>
        private string m_pathToConfig = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + CONFIG_DIR + @"\" + CONFIG_FILE_NAME;
        private string m_server = string.Empty;
        private string m_userName = string.Empty;
        private string m_password = string.Empty;
        private string m_repository = string.Empty;
        private string m_folderPath = string.Empty;
        private bool m_sslEnabled;
        #endregion

        #region BEGIN: Construction/Destruction
        public VaultFileRetrieval()
        {
        }
        #endregion
 
        #region BEGIN: Methods
        /// <summary>
        /// Gets the latest file versions from the selected Vault server/repository
        /// </summary>
        /// <param name="profile">The selected <see cref="UnleashIt.Common.Profile"/> object</param>
        /// <returns>True if successful, otherwise false</returns>
        public bool StartDeployment(Profile profile)
        {
            bool success = false;
            ClientInstance vaultClient = null;
            string sourcePath;
            
            // Vault defaults the project folder path as such:
            // <Current Vault Working Directory>/<Path Defined for this Vault Project Folder>
            // 
            // However, when dealing with the <see cref="UnleashIt.Extensibility.IDeployment.StartDeployment"/> method execution order,
            // the deployment takes place before this call to get the latest files.
            // There is no way around this.
            // 
            // This means that we can't use the values stored in the <see cref="UnleashIt.Common.Profile.LastUsedSourceDirectory"/>
            // or the <see cref="UnleashIt.Common.Profile.LastUsedSourceProject"/>.
            // So in this execution the values the deployment was done from are stored in the sourcePath
            // variable for this execution only.
            // 
            // Further more, since Vault does not have the ability (as of this writing) to set the cached
            // working directory with anything other than its UI, we can safely override the working directory for
            // this execution since we have saved it into the sourcePath variable and do not need it.
            // 
            // That's the only way to work around this limitation, otherwise, Vault will deploy
            // relative to its working directory, which might not exist for this profile.
            
            if (profile.LastUsedSource == SourceType.Directory)
            {
                // sourcePath becomes the target folder of the get; any source type other than
                // directory or project stops the deployment before any server contact.
                sourcePath = profile.LastUsedSourceDirectory;
            }
            else if (profile.LastUsedSource == SourceType.VisualStudioProject)
            {
                sourcePath = Path.GetDirectoryName(profile.LastUsedSourceProject);
            }
            else
            {
                throw new Exception("Not a valid source type was selected.");
            }
            
            // Fields are emptied before the profile is read, so the empty-field check below holds
            // for a profile without settings even after another was loaded.
            LoadProfile(profile);
            
            try 
            {
                // All five text settings must be present; the SSL flag defaults to false when
                // absent.
                if (this.m_userName.Length == 0 ||
                    this.m_password.Length == 0 ||
                    this.m_server.Length == 0 ||
                    this.m_repository.Length == 0 ||
                    this.m_folderPath.Length == 0)
                {
                    throw new Exception("Missing Information");
                }
                // A failed login, a missing repository or a failed get is rethrown to the caller;
                // Logout still runs in finally.
                vaultClient = VaultAPI.Login(this.m_userName, this.m_password, this.m_server, this.m_sslEnabled);
                
                // Find the repository on the server
                VaultAPI.FindRepository(vaultClient, this.m_repository);
                
                // Get the vault folder and find the working folder
                VaultClientFolder vaultProject = vaultClient.Repository.Root.FindFolderRecursive(this.m_folderPath);
                // The current mapping is saved first so it can be put back once the get has
                // written into sourcePath.
                string workingFolder = vaultClient.TreeCache.GetWorkingFolder(this.m_folderPath);
                
                // Set the working folder
                vaultClient.TreeCache.SetWorkingFolder(this.m_folderPath, sourcePath);

                try
                {
                    // Get the latest contents from the server
                    vaultClient.Get(vaultProject, true, true
                        , VaultClientOperationsLib.MakeWritableType.MakeWritable_All   // Make working copy read/write
                        , VaultClientOperationsLib.SetFileTimeType.SetFileTime_Checkin // Use unmodified file time
                        , VaultClientOperationsLib.MergeType.NoMerge
                        , null);
                }
                finally
                {
                    // Restore the working folder, whether the get went through or not
                    vaultClient.TreeCache.SetWorkingFolder(this.m_folderPath, workingFolder);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                VaultAPI.Logout(vaultClient);
            }
            // success is never set, so this method always returns false even when the get
            // completes.
            return success;
        }
        
        /// <summary>
        /// Not used by this plugin
        /// </summary>
        /// <returns>false</returns>
        public bool PreDeploy(Profile profile, FileCopyInfoCollection filesToBeDeployed)
        {
            return false;
        }

        /// <summary>
        /// Not used by this plugin
        /// </summary>
        /// <returns>false</returns>
        public bool FileDeploying(Profile profile, FileCopyInfo fileInformation)
        {
            return false;
        }

        /// <summary>
        /// Not used by this plugin
        /// </summary>
        public void PostDeploy(Profile profile, FileCopyInfoCollection filesDeployed, FileFailInfoCollection filesFailedToDeploy)
        {
        }

        /// <summary>
        /// Show the configuration dialog for this plugin
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="profile">The selected <see cref="UnleashIt.Common.Profile"/> object</param>
        public void ShowConfiguration(IWin32Window parent, Profile profile)
        {
            // Current settings are loaded so the dialog opens with the stored values for this
            // profile.
            LoadProfile(profile);
            
            UnleashIt.Plugins.SourceControl.Configuration.frmConfigureVault f = new UnleashIt.Plugins.SourceControl.Configuration.frmConfigureVault(this.m_userName, this.m_password, this.m_server, this.m_repository, this.m_folderPath, m_sslEnabled);
            if (f.ShowDialog(parent) == DialogResult.OK)
            {
                // Create an XML document to save the settings
                XmlDocument doc = new XmlDocument();
                // Encryption uses Rijndael with the fixed KEY, matching what LoadProfile decrypts.
                XCryptEngine xenc = new XCryptEngine(XCryptEngine.AlgorithmType.Rijndael);

                // Load the xml file if it exists, otherwise create a new one
                if (!File.Exists(this.m_pathToConfig))
                {
                    // Create the xml declaration
                    XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
                    // A new file gets a declaration and a "Vault" root, which FindProfileNode's
                    // "/Vault/Profile" path requires.
                    doc.AppendChild(dec);
                    // Add a root
                    XmlNode root = doc.CreateElement("Vault");
                    doc.AppendChild(root);
                }
                else
                {
                    doc.Load(this.m_pathToConfig);
                }

                // Check for the existance of the profile node
                XmlNode profileNode = FindProfileNode(doc, profile.ProfileName);
                if (profileNode == null)
                {
                    profileNode = doc.CreateElement("Profile");
                    // New profiles are appended, so the file keeps one node per profile name.
                    doc.DocumentElement.AppendChild(profileNode);
                }

                // Append the name attribute
                profileNode.RemoveAll();
                XmlAttribute attr = doc.CreateAttribute("name");
                attr.Value = profile.ProfileName;
                profileNode.Attributes.Append(attr);

                XmlNode node = doc.CreateElement("Username");
                node.InnerText = xenc.Encrypt(f.UserName, KEY);
                profileNode.AppendChild(node);
                node = doc.CreateElement("Password");
                node.InnerText = xenc.Encrypt(f.Password, KEY);
                profileNode.AppendChild(node);
                node = doc.CreateElement("Server");
                node.InnerText = xenc.Encrypt(f.Server, KEY);
                profileNode.AppendChild(node);
                node = doc.CreateElement("Repository");
                node.InnerText = xenc.Encrypt(f.Repository, KEY);
                profileNode.AppendChild(node);
                node = doc.CreateElement("FolderPath");
                node.InnerText = xenc.Encrypt(f.FolderPath, KEY);
                profileNode.AppendChild(node);
                node = doc.CreateElement("SSLEnabled");
                // SSLEnabled is stored in plain text as "True" or "False" so bool.Parse in
                // LoadProfile can read it back.
                node.InnerText = f.EnableSSL.ToString();
                profileNode.AppendChild(node);

                // Save the settings
                doc.Save(this.m_pathToConfig);
            }
        }

        /// <summary>
        /// Finds the stored node for the named profile
        /// </summary>
        /// <param name="doc">The settings document</param>
        /// <param name="profileName">The profile name to look for</param>
        /// <returns>The profile node, or null if there is none</returns>
        private static XmlNode FindProfileNode(XmlDocument doc, string profileName)
        {
            foreach (XmlNode candidate in doc.SelectNodes("/Vault/Profile"))
            {
                XmlAttribute nameAttr = candidate.Attributes["name"];
                // Names are compared exactly; the first node with a matching name is used and any
                // later duplicates are ignored.
                if (nameAttr != null && nameAttr.Value == profileName)
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Load the profile information based on the existance of this profile in the XML storeage file
        /// </summary>
        /// <param name="profile">The <see cref="UnleashIt.Common.Profile"/> to load for</param>
        private void LoadProfile(Profile profile) 
        {
            // Nothing is kept from a profile loaded before.
            this.m_server = this.m_userName = this.m_password = this.m_repository = this.m_folderPath = string.Empty;
            this.m_sslEnabled = false;
            // Load the profile
            if (File.Exists(this.m_pathToConfig))
            {
                XmlDocument doc = new XmlDocument();
                // A malformed file throws here, and so does a bad value in the decrypt or parse
                // calls below; the exception reaches the caller.
                doc.Load(this.m_pathToConfig);

                XmlNode profileNode = FindProfileNode(doc, profile.ProfileName);
                XCryptEngine xenc = new XCryptEngine(XCryptEngine.AlgorithmType.Rijndael);
                if (profileNode != null)
                {
                    XmlNode node = profileNode.SelectSingleNode("./Username");
                    if (node != null)
                    {
                        this.m_userName = xenc.Decrypt(node.InnerText, KEY);
                    }
                    node = profileNode.SelectSingleNode("./Password");
                    if (node != null)
                    {
                        this.m_password = xenc.Decrypt(node.InnerText, KEY);
                    }
                    node = profileNode.SelectSingleNode("./Server");
                    if (node != null)
                    {
                        this.m_server = xenc.Decrypt(node.InnerText, KEY);
                    }
                    node = profileNode.SelectSingleNode("./Repository");
                    if (node != null)
                    {
                        this.m_repository = xenc.Decrypt(node.InnerText, KEY);
                    }
                    node = profileNode.SelectSingleNode("./FolderPath");
                    if (node != null)
                    {
                        this.m_folderPath = xenc.Decrypt(node.InnerText, KEY);
                    }
                    node = profileNode.SelectSingleNode("./SSLEnabled");
                    if (node != null)
                    {
                        // bool.Parse accepts only "True" or "False" in any case, and throws on
                        // anything else.
                        this.m_sslEnabled = bool.Parse(node.InnerText);
                    }
                }
            }
        }
        #endregion

        #region BEGIN: Properties
        /// <summary>
        /// Gets the plugin description
        /// </summary>
        public string Description
        {
            get { return "This plugin will, at the start of a deployment, retrieve the latest source files for a project using Vault as its Source Control server."; }
        }

        /// <summary>
        /// Gets the plugin ID
        /// </summary>
        public Guid ID
        {
            // The ID is fixed; changing it makes the host treat this as a different plugin.
            get { return new Guid("BFE674CE-F72E-4725-BFD9-2477F5BCF5E6"); }
        }

        /// <summary>
        /// Gets the plugin name
        /// </summary>
        public string Name
        {
            get { return "Vault 2.0.x File Retrieval"; }
        }

        /// <summary>
        /// Returns if this plugin has configurations
        /// </summary>
        public bool HasConfiguration
        {
            get { return true; }
        }
        #endregion
    }
}

using System;
using System.Windows.Forms;

using VaultClientNetLib;
using VaultClientOperationsLib;
using VaultClientNetLib.ClientService;

namespace UnleashIt.Plugins.SourceControl
{
    /// <summary>
    /// Wraps the Vault SDK for my own stuff
    /// </summary>
    internal sealed class VaultAPI
    {
        /// <summary>
        /// Logs in to the vault server using the provided credentials and
        /// returns the Vault client instance object to allow for other API calls
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="server">Server path</param>
        /// <param name="sslEnabled">Whether to connect over https</param>
        /// <returns>The Vault ClientInstance object</returns>
        public static ClientInstance Login(string userName, string password, string server, bool sslEnabled)
        {
            // If the leading lowercase characters don't match http or https,
            // then add http. Otherwise, do nothing
            if (!server.ToLower().StartsWith("http://") && !server.ToLower().StartsWith("https://"))
            {
                server = sslEnabled ? "https://" + server : "http://" + server;
            }
            else if (sslEnabled && !server.ToLower().StartsWith("https://"))
            {
                server = "https://" + server.Substring("http://".Length);
            }
            // The suffix test ignores case, so "/vaultservice" already present is not doubled; a
            // trailing slash is dropped first.
            server = server.TrimEnd('/');
            if (!server.ToLower().EndsWith("/vaultservice"))
            {
                server += @"/VaultService";
            }

            ClientInstance vaultClient = new ClientInstance();

            try
            {
                vaultClient.Init(VaultClientNetLib.VaultConnection.AccessLevelType.Client);
                vaultClient.Login(server, userName, password);
            }
            catch (Exception)
            {
                // The exception is rethrown, so callers never receive a half-initialised client
                // and their null check in Logout skips it.
                vaultClient = null;
                throw;
            }
            return vaultClient;
        }

        public static void Logout(ClientInstance client)
        {
            // Logout is only attempted in a logged-in or active state, so it can be called from
            // finally blocks after any failure.
            if (client != null && (client.ConnectionStateType == VaultClientOperationsLib.ConnectionStateType.LoggedIn || client.ConnectionStateType == VaultClientOperationsLib.ConnectionStateType.ConnectionActive))
            {
                client.Logout();
            }
        }

        /// <summary>
        /// Find a repository on the server and set it for use
        /// if found, otherwise throw an error
        /// </summary>
        public static void FindRepository(ClientInstance client, string repositoryName)
        {
            VaultRepositoryInfo[] zRepositories = null;
            bool found = false;
            client.ListRepositories(ref zRepositories);
            foreach (VaultRepositoryInfo repo in zRepositories)
            { 
                // Unlike the repository dialog, this match ignores case; the first match wins.
                if (string.Compare(repo.RepName, repositoryName, true) == 0)
                {
                    client.SetActiveRepositoryID(repo.RepID, client.Connection.Username, repo.UniqueRepID, true, true);
                    found = true;
                    break;
                }
            }

            // A miss is told by the loop, so an earlier active repository does not mask it.
            if (!found)
            {
                throw new Exception(String.Format("Repository {0} not found", repositoryName));
            }
        }

        /// <summary>
        /// Returns the available repositories on the Vault server that is logged into this client instance
        /// </summary>
        /// <param name="client">The Vault client instance</param>
        /// <returns>A collection of VaultRepositoryInfo objects</returns>
        public static VaultRepositoryInfo[] GetRepositories(ClientInstance client)
        {
            VaultRepositoryInfo[] zRepositories = null;
            client.ListRepositories(ref zRepositories);
            return zRepositories;
        }
    }
}

using XenoCode.User;

namespace pelbeDex.Apps.WebDeploy.Common
{
    /// <summary>
    /// The FTP profile class.
    /// </summary>
    public sealed class FtpProfile
    {
        #region Private members

        private int m_ftpProfileID;
        private string m_serverAddress;
        private string m_userName;
        private string m_password;
        private string m_remoteFolder;
        private int m_port;

        private XCryptEngine m_crypto;

        #endregion

        /// <summary>
        /// The to string override.
        /// </summary>
        /// <returns>The server address for the FTP profile.</returns>
        public override string ToString()
        {
            return m_serverAddress;
        }

        /// <summary>
        /// Used to construct a single FTP profile from a row in the database.
        /// </summary>
        /// <param name="ftpRow">The row object.</param>
        public FtpProfile(ConfigOptionsDataSet.FtpProfileRow ftpRow)
        {
            // TripleDES must match the algorithm used when the row values were written, or the
            // values below will not decrypt.
            m_crypto = new XCryptEngine(XCryptEngine.AlgorithmType.TripleDES);

            m_ftpProfileID = ftpRow.FtpProfileID;
            // Server address, user name and password are always decrypted, so these columns must
            // hold encrypted text in the row.
            m_serverAddress = m_crypto.Decrypt(ftpRow.ServerAddress);
            m_userName = m_crypto.Decrypt(ftpRow.Username);
            m_password = m_crypto.Decrypt(ftpRow.Password);
            // A blank or whitespace-only remote folder is skipped and the field stays null;
            // trimming only tests the stored text, and decryption still uses the untrimmed value.
            if (ftpRow.RemoteFolder.Trim() != "") m_remoteFolder = m_crypto.Decrypt(ftpRow.RemoteFolder);

            // Port is stored unencrypted, unlike the text fields.
            m_port = ftpRow.Port;
        }

        /// <summary>
        /// Constructer used to build a new FTP profile.
        /// </summary>
        /// <param name="serverAddress">The server address (FTP.CONTOSO.COM) for the server (no protocol in address).</param>
        /// <param name="userName">The username that will be used to log in.</param>
        /// <param name="password">The password that will be used to log in.</param>
        /// <param name="remoteFolder">Folder where for the documents must go on the FTP server.</param>
        /// <param name="port">The port number to use when connecting to the ftp server (generally 21).</param>
        public FtpProfile(string serverAddress, string userName, string password, string remoteFolder, int port)
        {
            // Values given here are kept as plain text; no crypto engine is created, so this
            // object holds no m_crypto.
            m_serverAddress = serverAddress;
            m_userName = userName;
            m_password = password;
            m_remoteFolder = remoteFolder;
            m_port = port;
        }

        private FtpProfile()
        {
        }

        /// <summary>
        /// The copy gets plain-text values and FtpProfileID 0, and it has no crypto engine, because
        /// the private constructor does not create one.
        /// </summary>
        public FtpProfile Copy()
        {
            FtpProfile newProfile = new FtpProfile();

            newProfile.ServerAddress = this.ServerAddress;
            newProfile.RemoteFolder = this.RemoteFolder;
            newProfile.UserName = this.UserName;
            newProfile.Password = this.Password;
            newProfile.Port = this.Port;

            return newProfile;
        }

        /// <summary>
        /// Unique ID for FTP profile row.
        /// </summary>
        public int FtpProfileID
        {
            // Read-only; set only when the profile is loaded from a row.
            get
            {
                return m_ftpProfileID;
            }
        }

        /// <summary>
        /// FTP server address.
        /// </summary>
        public string ServerAddress
        {
            get
            {
                return m_serverAddress;
            }
            set
            {
                m_serverAddress = value;
            }
        }

        /// <summary>
        /// Username used to authenticate to FTP server (saved encrypted in database).
        /// </summary>
        public string UserName
        {
            get
            {
                return m_userName;
            }
            set
            {
                m_userName = value;
            }
        }

        /// <summary>
        /// Password used to authenticate to FTP server (saved encrypted in database).
        /// </summary>
        public string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                m_password = value;
            }
        }

        /// <summary>
        /// Remote folder on ftp server (saved encrypted in database).
        /// </summary>
        public string RemoteFolder
        {
            get
            {
                return m_remoteFolder;
            }
            set
            {
                m_remoteFolder = value;
            }
        }

        /// <summary>
        /// Port used to connect to FTP server.
        /// </summary>
        public int Port
        {
            get
            {
                return m_port;
            }
            set
            {
                m_port = value;
            }
        }
    }
}

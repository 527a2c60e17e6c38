/*
 * Holds one FTP connection profile. The server address, user name, password and remote folder are
 * kept only in the form returned by a Triple DES XCryptEngine, while the ID, name, port and
 * passive flag are kept as given. Profiles come either from a ProfilesDataSet row, whose columns
 * are copied untouched, or from plain values that the second constructor encrypts. Public setters
 * encrypt on the way in. Public getters go through Decrypt, which walks the call stack and throws
 * a SecurityException unless one of the listed methods is a caller, while the Encrypted*
 * properties return the stored form directly.
 */
using System;
using XenoCode.User;

namespace UnleashIt.Common
{
	public sealed class FtpProfile
	{
		/// <summary>
		/// The display text is the profile name, which both constructors replace with the server
		/// address when the given name is empty.
		/// </summary>
		public override string ToString()
		{
			return m_name;
		}


		/// <summary>
		/// Row values are stored as they are, so the address, user name, password and folder
		/// columns must already be in the encrypted form that the getters decrypt.
		/// </summary>
		public FtpProfile( ProfilesDataSet.FtpProfileRow ftpRow )
		{
			this.m_crypto = new XCryptEngine( XCryptEngine.AlgorithmType.TripleDES );

			m_ftpProfileID	= ftpRow.FtpProfileID;
			m_name			= ftpRow.Name;
			if( ftpRow.Name.Length <= 0 )
			{
				m_name		= ftpRow.ServerAddress;
			}
			m_serverAddress	= ftpRow.ServerAddress;
			m_userName		= ftpRow.Username;
			m_password		= ftpRow.Password;
			// A blank or whitespace-only folder leaves m_remoteFolder null instead of storing the
			// row text.
			if( ftpRow.RemoteFolder.Trim() != "" )
			{
				m_remoteFolder	= ftpRow.RemoteFolder;
			}
			m_port			= ftpRow.Port;
			m_passiveTransfer	= ftpRow.PassiveTransfer;
		}

		
		public FtpProfile( string name, 
						   string serverAddress, 
						   string userName, 
						   string password, 
						   string remoteFolder,
						   int port, 
						   bool passiveTransfer)
		{
			this.m_crypto = new XCryptEngine( XCryptEngine.AlgorithmType.TripleDES );

			this.m_name				= name;
			// An empty name falls back to the server address in its encrypted form.
			if( name.Length <= 0 )
				this.m_name			= m_crypto.Encrypt( serverAddress );
			this.m_serverAddress	= m_crypto.Encrypt( serverAddress );
			this.m_userName			= m_crypto.Encrypt( userName );
			this.m_password			= m_crypto.Encrypt( password );
			this.m_remoteFolder		= m_crypto.Encrypt( remoteFolder );
			this.m_port				= port;
			this.m_passiveTransfer	= passiveTransfer;
		}

		/// <summary>
		/// Used by Copy, which fills every field itself; the engine is still created so the copy's
		/// getters and setters have one.
		/// </summary>
		private FtpProfile()
		{
			this.m_crypto = new XCryptEngine( XCryptEngine.AlgorithmType.TripleDES );
		}

		/// <summary>
		/// Creates a 'deep' copy of this object.
		/// </summary>
		/// <returns>A copy of this object</returns>
		public FtpProfile Copy()
		{
			// Fields are copied as stored, so encrypted values stay encrypted and no Decrypt call
			// or stack check takes place; the ID is kept, so the copy refers to the same profile.
			FtpProfile copy	= new FtpProfile();
			copy.m_ftpProfileID		= this.m_ftpProfileID;
			copy.m_name				= this.m_name;
			copy.m_serverAddress	= this.m_serverAddress;
			copy.m_userName			= this.m_userName;
			copy.m_password			= this.m_password;
			copy.m_remoteFolder		= this.m_remoteFolder;
			copy.m_port				= this.m_port;
			copy.m_passiveTransfer	= this.m_passiveTransfer;
			return copy;
		}

		public int FtpProfileID
		{
			get	{ return m_ftpProfileID; }
			internal set { m_ftpProfileID = value; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public string ServerAddress
		{
			get { return Decrypt( m_serverAddress ); }
			// Only the encrypted value is stored; reading it back goes through the caller check in
			// Decrypt.
			set { m_serverAddress = m_crypto.Encrypt( value ); }
		}

		/// <summary>
		/// Note that this will return the encrypted server address -- 
		/// and should only be called internally.  This method is only 
		/// to be used by the DB operations class.
		/// </summary>
		internal string EncryptedServerAddress
		{
			get { return m_serverAddress; }
		}

		public string UserName
		{
			get { return Decrypt( m_userName ); }
			set { m_userName = m_crypto.Encrypt( value ); }
		}

		/// <summary>
		/// See warning on ServerAddress.EncryptedServerAddress.
		/// </summary>
		internal string EncryptedUserName
		{
			get { return m_userName; }
		}

		public string Password
		{
			get { return Decrypt( m_password ); }
			set { m_password = m_crypto.Encrypt( value ); }
		}

		/// <summary>
		/// See warning on ServerAddress.EncryptedServerAddress.
		/// </summary>
		internal string EncryptedPassword
		{
			get { return m_password; }
		}

		public string RemoteFolder
		{
			get { return Decrypt( m_remoteFolder ); }
			set { m_remoteFolder = m_crypto.Encrypt( value ); }
		}

		/// <summary>
		/// See warning on ServerAddress.EncryptedServerAddress.
		/// </summary>
		internal string EncryptedRemoteFolder
		{
			get { return m_remoteFolder; }
		}


		public int Port
		{
			get { return m_port; }
			set { m_port = value; }
		}

		public bool PassiveTransfer
		{
			get { return m_passiveTransfer; }
			set	{ m_passiveTransfer	= value; }
		}

		/// <summary>
		/// Decrypts only when some frame on the current call stack, at any depth, belongs to a
		/// listed method, and throws otherwise. For example, DataRetriever.GetFtpProfiles reading
		/// Password passes because its frame sits below the getter, while the same read from any
		/// unlisted caller chain throws a SecurityException.
		/// </summary>
		private string Decrypt( string encryptedValue )
		{
			// verify that the calling method is allowed to perform this operation....
			bool isAllowed = false;
			// Passing false leaves out file and line information, which the name comparison does
			// not use.
			System.Diagnostics.StackTrace neverCallMeStackTrace = new System.Diagnostics.StackTrace( false );
			for (int stackTraceIndex = 0; stackTraceIndex < neverCallMeStackTrace.FrameCount; stackTraceIndex++)
			{
				System.Diagnostics.StackFrame neverCallMeStackFrame = neverCallMeStackTrace.GetFrame(stackTraceIndex);
				System.Reflection.MethodBase method = neverCallMeStackFrame.GetMethod();

				// Matching compares full type names and method names as strings, so renaming a
				// listed type or method makes calls from it fail this check.
				if( (method.DeclaringType.FullName == "UnleashIt.Common.DBOperations" && method.Name == "ExecuteQuery_UpdateFtpProfile")  ||
					(method.DeclaringType.FullName == "UnleashIt.Data.DataRetriever" && method.Name == "GetFtpProfiles" )  ||
					(method.DeclaringType.FullName == "UnleashIt.Common.FtpProfile" && 
						(method.Name == "EncryptedServerAddress"  ||
						 method.Name == "EncryptedUserName"  ||
						 method.Name == "EncryptedPassword"  ||
						 method.Name == "EncryptedRemoteFolder")))
				{
					isAllowed = true;
					break;
				}
			}
			if( isAllowed )
			{
				return m_crypto.Decrypt( encryptedValue );
			}
			else
			{
				throw new System.Security.SecurityException( "The calling routine does not have access to decrypt these values.");
			}
		}

		#region Data Members

		private int		m_ftpProfileID;
		private string	m_name;
		private string	m_serverAddress;
		private string	m_userName;
		private string	m_password;
		private string	m_remoteFolder;
		private int		m_port;
		private bool	m_passiveTransfer;

		/// <summary>
		/// Each instance creates its own engine, and the stored values are read back through an
		/// engine of the same algorithm.
		/// </summary>
		private XCryptEngine	m_crypto;

		#endregion
	}
}

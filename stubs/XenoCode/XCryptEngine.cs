// Stand-in for the XenoCode obfuscator's runtime encryption engine (XenoCode.User.XCryptEngine),
// which can't be had. Real TripleDES or Rijndael over the text, Base64 out; the one-argument
// calls use the engine's own fixed key.
using System;
using System.Security.Cryptography;
using System.Text;

namespace XenoCode.User
{
	public class XCryptEngine
	{
		public enum AlgorithmType
		{
			TripleDES,
			Rijndael
		}

		private const string ENGINE_KEY = "XenoCode.User.XCryptEngine";

		private AlgorithmType m_algorithm;

		public XCryptEngine(AlgorithmType algorithm)
		{
			m_algorithm = algorithm;
		}

		public string Encrypt(string text)
		{
			return Encrypt(text, ENGINE_KEY);
		}

		public string Decrypt(string text)
		{
			return Decrypt(text, ENGINE_KEY);
		}

		public string Encrypt(string text, string key)
		{
			using (SymmetricAlgorithm algorithm = CreateAlgorithm(key))
			{
				byte[] data = Encoding.UTF8.GetBytes(text == null ? "" : text);
				return Convert.ToBase64String(algorithm.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}

		public string Decrypt(string text, string key)
		{
			if (text == null || text.Length == 0)
				return "";

			using (SymmetricAlgorithm algorithm = CreateAlgorithm(key))
			{
				byte[] data = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(algorithm.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}

		private SymmetricAlgorithm CreateAlgorithm(string key)
		{
			SymmetricAlgorithm algorithm = (m_algorithm == AlgorithmType.TripleDES) ? (SymmetricAlgorithm)TripleDES.Create() : Rijndael.Create();
			byte[] hash;
			using (SHA256 sha = SHA256.Create())
				hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));

			byte[] keyBytes = new byte[algorithm.KeySize / 8];
			byte[] iv = new byte[algorithm.BlockSize / 8];
			Array.Copy(hash, keyBytes, keyBytes.Length);
			Array.Copy(hash, hash.Length - iv.Length, iv, 0, iv.Length);
			algorithm.Key = keyBytes;
			algorithm.IV = iv;
			return algorithm;
		}
	}
}

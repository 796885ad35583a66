using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Common.Cryptography
{
	/// <summary>
	/// AES with a key derived from the password (PBKDF2, a fixed salt when none is given). A random iv
	/// is put in front of the cipher text, and the result is Base64 text; the iv parameter is not read.
	/// </summary>
	public static class AES
	{
		private static readonly byte[] defaultSalt = Encoding.UTF8.GetBytes("ClawGameSaltV1..");

		public static string Encrypt(string plainText, string password, byte[] salt = null, byte[] iv = null)
		{
			using (Aes aes = CreateAes(password, salt))
			{
				byte[] plain = Encoding.UTF8.GetBytes(plainText);
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
				return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
			}
		}

		public static string Decrypt(string cipherText, string password, byte[] salt = null, byte[] iv = null)
		{
			byte[] all = Convert.FromBase64String(cipherText);
			using (Aes aes = CreateAes(password, salt))
			{
				int start = aes.BlockSize / 8;
				aes.IV = all.Take(start).ToArray();
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(all, start, all.Length - start);
				return Encoding.UTF8.GetString(plain);
			}
		}

		private static Aes CreateAes(string password, byte[] salt)
		{
			Aes aes = Aes.Create();
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt ?? defaultSalt, 10000, HashAlgorithmName.SHA256, 32);
			return aes;
		}
	}
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// AES (256 bit, CBC, PKCS7), as Base64 of a fresh IV followed by the cipher text. The node
	/// messages (UTF-8 text) and the API bodies (NetworkCodec) are encrypted with it. The key is
	/// this program's own, shared with the server stand-in (stubs/WizardServer).
	/// </summary>
	public static class CryptAES
	{
		private const int IV_SIZE = 16;

		//共有鍵の元
		private const string KEY_SOURCE = "Cute.CryptAES.SharedKey";

		private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes(KEY_SOURCE));

		/// <summary>
		/// Node送信データの暗号化
		/// </summary>
		public static string encryptForNode(string text)
		{
			return Encrypt(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Node受信データの復号
		/// </summary>
		public static string decryptForNode(string text)
		{
			return Encoding.UTF8.GetString(Decrypt(text));
		}

		internal static string Encrypt(byte[] plain)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
				byte[] all = new byte[IV_SIZE + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, IV_SIZE);
				Buffer.BlockCopy(cipher, 0, all, IV_SIZE, cipher.Length);
				return Convert.ToBase64String(all);
			}
		}

		/// <summary>
		/// Throws FormatException for text that is not Base64 and CryptographicException for
		/// data not encrypted with the shared key.
		/// </summary>
		internal static byte[] Decrypt(string text)
		{
			byte[] all = Convert.FromBase64String(text);
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				byte[] iv = new byte[IV_SIZE];
				Buffer.BlockCopy(all, 0, iv, 0, IV_SIZE);
				byte[] cipher = new byte[all.Length - IV_SIZE];
				Buffer.BlockCopy(all, IV_SIZE, cipher, 0, cipher.Length);
				return aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
			}
		}
	}
}

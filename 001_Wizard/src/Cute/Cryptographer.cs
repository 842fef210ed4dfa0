using System;
using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Hashes that the server compares instead of the plain text (the transition code's password)
	/// and that the asset cache checks its files by.
	/// </summary>
	public static class Cryptographer
	{
		/// <summary>
		/// MD5 of the UTF-8 text, as 32 lower-case hex digits.
		/// </summary>
		public static string MakeMd5(string text)
		{
			return MakeMd5(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// MD5 of the bytes, as 32 lower-case hex digits.
		/// </summary>
		public static string MakeMd5(byte[] data)
		{
			return Convert.ToHexStringLower(MD5.HashData(data));
		}
	}
}

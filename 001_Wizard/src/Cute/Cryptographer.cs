using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Hashes that the server compares instead of the plain text (the transition code's password).
	/// </summary>
	public static class Cryptographer
	{
		/// <summary>
		/// MD5 of the UTF-8 text, as 32 lower-case hex digits.
		/// </summary>
		public static string MakeMd5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder builder = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					builder.Append(b.ToString("x2"));
				}
				return builder.ToString();
			}
		}
	}
}

using System;
using System.IO;
using UnityEngine;

namespace Wizard.Scripts.UI.Maintenance
{
	/// <summary>
	/// カードマスターのローカルファイル
	/// The last card master the server sent is kept as its JSON text with its hash beside it, so
	/// the next load can send the hash and be answered without the master when nothing changed.
	/// Until the server has sent one, the card master shipped with the program (data/card_master.json,
	/// in the same form as the server's answer) stands in for it.
	/// </summary>
	public static class CardMasterLocalFileUtility
	{
		private const string CARD_MASTER_FILE_NAME = "card_master.json";
		private const string CARD_MASTER_HASH_FILE_NAME = "card_master_hash.txt";

		/// <summary>
		/// 同梱のカードマスター (サーバーの応答と同じ形: card_master_hash と card_master)
		/// </summary>
		public static string BundledCardMasterPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "data", CARD_MASTER_FILE_NAME); }
		}

		private static string LocalDirectory
		{
			get { return Application.persistentDataPath; }
		}

		private static string CardMasterPath
		{
			get { return Path.Combine(LocalDirectory, CARD_MASTER_FILE_NAME); }
		}

		private static string HashPath
		{
			get { return Path.Combine(LocalDirectory, CARD_MASTER_HASH_FILE_NAME); }
		}

		/// <summary>
		/// 保存済みのカードマスターのハッシュ. Empty when none is kept.
		/// </summary>
		public static string GetCardMasterHash()
		{
			return File.Exists(HashPath) && File.Exists(CardMasterPath) ? File.ReadAllText(HashPath) : string.Empty;
		}

		/// <summary>
		/// 保存済みのカードマスター (JSONテキスト). Null when none is kept.
		/// </summary>
		public static string LoadCardMaster()
		{
			return File.Exists(CardMasterPath) ? File.ReadAllText(CardMasterPath) : null;
		}

		public static void SaveCardMaster(string hash, string cardMasterJson)
		{
			Directory.CreateDirectory(LocalDirectory);
			File.WriteAllText(CardMasterPath, cardMasterJson);
			File.WriteAllText(HashPath, hash ?? string.Empty);
		}

		public static void DeleteAllCardMasterLocalFile()
		{
			if (File.Exists(CardMasterPath))
			{
				File.Delete(CardMasterPath);
			}
			if (File.Exists(HashPath))
			{
				File.Delete(HashPath);
			}
		}
	}
}

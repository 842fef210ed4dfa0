/*
 * PostParams is the base request body, carrying Steam and viewer ids. NetworkUtil decides which
 * error codes get a system error message.
 */
using UnityEngine;

namespace Cute
{
	//引数に付与して渡すデータはこちら
	public class PostParams{
		public ulong steam_id;
		public string viewer_id = string.Empty;
	}
		
	public static class NetworkUtil {

		//ユーザーに対してシステムエラーのメッセージを出すエラーコードの最大値
		public const int SYSTEM_ERROR_MAX = 1000;


		/// <summary>
		/// Returns true for codes 0 to 1000 and 2200 to 2299, both ends included. For example, 1000
		/// and 2250 return true, while 1001 and -1 return false.
		/// </summary>
		public static bool IsSystemError( int errorCode )
		{
			//ユーザーに対してシステムエラーのメッセージを出すエラーコードの範囲
			//全API共通エラーコード(0-1000)とゲーム毎のエラーコードを設定
			const int GAME_SYSTEM_ERROR_MIN = 2200;
			const int GAME_SYSTEM_ERROR_MAX = 2299;
				
			if (0 <= errorCode && errorCode <= SYSTEM_ERROR_MAX) {
				return true;
			}

			if (GAME_SYSTEM_ERROR_MIN <= errorCode && errorCode <= GAME_SYSTEM_ERROR_MAX) { 
				return true;
			}

			return false;
		}


	}
}

/*
 * Converts strings to and from Base64, turning text into bytes with a character encoding picked by
 * name when the instance is built.
 */
using UnityEngine;
using System;
using System.Text;
using Cute;

namespace Cute
{
	public class Base64str {

		//BASE64エンコーディングクラス
		private System.Text.Encoding enc;

		public Base64str(string encStr) {
			this.enc = System.Text.Encoding.GetEncoding(encStr);
		}


		/// <summary>
		/// 指定文字列をＢＡＳＥ64エンコード
		/// </summary>
		/// <param name="str">変換したい文字列</param>
		/// <returns>ＢＡＳＥ64エンコード結果</returns>
		public string Encode(string str) {
			// With UTF-8, "abc" becomes the bytes 61 62 63, which encode to "YWJj".
			return System.Convert.ToBase64String(this.enc.GetBytes(str));
		}


		/// <summary>
		/// 指定文字列をＢＡＳＥ64デコード
		/// </summary>
		/// <param name="str">エンコード済み文字列</param>
		/// <returns>ＢＡＳＥ64デコード結果</returns>
		public string Decode(string str) {
			return this.enc.GetString(System.Convert.FromBase64String(str));
		}
	}
}

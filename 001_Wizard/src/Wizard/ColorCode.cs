/*
 * Loads a master text of colon-separated id and HTML color pairs into a static table, then returns
 * colors by id. BuildData must run before Get returns anything but the fallback.
 */
using static Cute.Toolbox;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public static class ColorCode
	{
		#region Const
		public const string MASTER_NAME = "color_code";
		/// <summary>
		/// マスタデータで項目の区切りに使用している文字.
		/// </summary>
		private const char INFO_DELIMITER = ':';
		#endregion

		#region メンバ変数
		private static Dictionary<eColorCodeId, Color> _colorCodeDic = new Dictionary<eColorCodeId, Color>();
		#endregion

		public static void BuildData()
		{
			TextAsset textAsset = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(MASTER_NAME, Cute.ResourcesManager.AssetLoadPathType.MasterEtc, true), true, false) as TextAsset;
			// 各項目はコロンで区切られている
			var infos = textAsset.text.Trim().Replace("\r", string.Empty).Split('\n');

			foreach (var info in infos)
			{
				var data = info.Split(INFO_DELIMITER);
				eColorCodeId colorCode;
				// If the id does not parse, colorCode holds the enum's default value, so that row
				// is stored under that key. Later rows overwrite earlier rows with the same id.
				System.Enum.TryParse<eColorCodeId>(data[0], out colorCode);
				Color color = new Color();
				ColorUtility.TryParseHtmlString(data[1], out color);
				_colorCodeDic[colorCode] = color;
			}
		}

		/// <summary>
		/// 登録されている色番号から色を返す.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static Color Get(eColorCodeId id)
		{
			Color color;
			if (_colorCodeDic.TryGetValue(id, out color))
			{
				return color;
			}

			// Ids missing from the loaded table come back as red.
			return Color.red;
		}
	}
}

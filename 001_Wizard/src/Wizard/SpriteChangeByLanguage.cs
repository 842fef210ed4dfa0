/*
 * On start, picks the sprite name configured for the current text language and applies it to the
 * attached UISprite, but only when that sprite's atlas contains a sprite of that name.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// スプライトを言語設定で指定されたスプライトへ変更するスクリプト.
	/// </summary>
	public class SpriteChangeByLanguage : MonoBehaviour
	{
		#region classes
		/// <summary>
		/// 言語ごとのスプライト情報
		/// </summary>
		[System.Serializable]
		class SpriteLanguage
		{
			public Global.LANG_TYPE languageType;

			public string name = string.Empty;
		}
		#endregion


		#region serialize
		[SerializeField]
		SpriteLanguage[] _spriteLanguageArray;
		#endregion


		// Use this for initialization
		void Start()
		{
			UISprite sprite = GetComponent<UISprite>();

			string targetSpriteName = string.Empty;
			string langType = CustomPreference.GetTextLanguage();

			for (int i = 0; i < _spriteLanguageArray.Length; i++)
			{
				// The enum member name is compared with the language string; the loop has no
				// break, so if several entries share a language the last one wins.
				if (_spriteLanguageArray[i].languageType.ToString() == langType)
				{
					targetSpriteName = _spriteLanguageArray[i].name;
				}
			}

			for (int i = 0; i < sprite.atlas.spriteList.Count; i++)
			{
				if (sprite.atlas.spriteList[i].name == targetSpriteName)
				{
					sprite.spriteName = targetSpriteName;
					break;
				}
			}
		}

	}
}

/*
 * On start, picks the texture configured for the current text language and assigns it to the
 * attached UITexture, leaving the existing texture in place when no entry matches.
 */
using Cute;
using static Wizard.Global;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// テクスチャを言語設定で指定されたテクスチャへ変更するスクリプト.
	/// </summary>
	public class TextureChangeByLanguage : MonoBehaviour
	{
		#region classes
		/// <summary>
		/// 言語ごとのテクスチャ情報
		/// </summary>
		[System.Serializable]
		class TextureLanguage
		{
			public LANG_TYPE languageType;

			public Texture texture;
		}
		#endregion


		#region serialize
		/// <summary>
		/// テクスチャリスト
		/// </summary>
		[SerializeField]
		TextureLanguage[] _textureLanguageArray;
		#endregion

		// Use this for initialization
		void Start()
		{
			UITexture textureTarget = GetComponent<UITexture>();

			Texture texture = null;
			string langType = CustomPreference.GetTextLanguage();

			for (int i = 0; i < _textureLanguageArray.Length; i++)
			{
				// Matching uses the enum member name; without a break, the last entry for a
				// language wins, and if that entry has no texture assigned it counts as no match.
				if (_textureLanguageArray[i].languageType.ToString() == langType)
				{
					texture = _textureLanguageArray[i].texture;
				}
			}

			if (texture == null)
			{
				return;
			}

			textureTarget.mainTexture = texture;
		}

	}
}

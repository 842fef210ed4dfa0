/*
 * One card kind placed in a list or deck: its object, owned counts and arranged count, with
 * helpers that look up per-format limits and set the card's shown number and shading.
 */
using UnityEngine;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// カード一覧・デッキに並べるカード1種類。カードのオブジェクトと、所持枚数(本体とスポットカード)、
	/// 並べている枚数を持つ。
	/// </summary>
	public class CardObject
	{
		public int ids;
		public GameObject CardObj;
		/// <summary>所持枚数(スポットカードを除く)</summary>
		public int MainCardNum;
		/// <summary>スポットカードの枚数</summary>
		public int SubCardNum;
		/// <summary>並べている枚数(デッキの中の枚数など)</summary>
		public int TotalCardNum;

		public CardObject(int cardId, GameObject cardObj)
		{
			ids = cardId;
			CardObj = cardObj;
		}

		/// <summary>フォーマットでデッキに入れられる同じカードの枚数</summary>
		public static int SameKindNumMaxFormat(int cardId, Format format, IFormatBehavior formatBehavior)
		{
			// Reads the limit from the card's master parameters in the format behavior's card
			// master.
			return CardMaster.GetInstance(formatBehavior.CardMasterUseType).GetCardParameterFromId(cardId).GetSameKindNumMaxInFormat(format, formatBehavior);
		}

		private CardListTemplate Template
		{
			get { return CardObj.GetComponent<CardListTemplate>(); }
		}

		/// <summary>通常の見た目に戻す</summary>
		public void ResetMaterial()
		{
			Template.AttachShaders(CardMaster.UseType.Default);
		}

		/// <summary>
		/// 分解の画面のカードの表示。所持枚数のうち選んでいない残りを出し、全て選んだ、メンテナンス中、
		/// 未入手(スポットカードのみ)のカードは灰色にする。
		/// </summary>
		public void UpdateCardInfoDestruct(GameObject cardInfoOriginal, int owned, int selected, bool isMaintenance, bool unearned)
		{
			MainCardNum = owned;
			CardListTemplate template = Template;
			int rest = owned - selected;
			template.SetNum(rest);
			// A card with nothing left to choose is grayed: owning 3 with 3 selected leaves 0, and
			// a negative rest is grayed too.
			if (rest <= 0 || isMaintenance || unearned)
			{
				template.AttachGrayShader();
			}
			else
			{
				template.AttachShaders(CardMaster.UseType.Default);
			}
		}
	}
}

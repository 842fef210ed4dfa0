using System;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Opens the card packs just bought: the pack of the gacha is shown, a tap opens it and shows
	/// the drawn cards, and a further tap goes back to the scene it came from. With opening
	/// skipped, or with no pack to show, the scene lists the cards at once.
	/// </summary>
	public class CardPackManager : MonoBehaviour
	{
		private const string CARD_PACK_PREFAB_PATH = "Prefab/Gacha/CardPack_";

		[SerializeField]
		private Transform _packParent;

		private CardDetailUI _cardDetail;
		private UIManager.ViewScene _returnScene;
		private GameObject _pack;

		/// <summary>
		/// True when the packs were not opened one by one; the scene then lists all the cards.
		/// </summary>
		public bool IsSkipped { get; private set; }

		public void Init(bool isSkipOpen, CardDetailUI cardDetail, UIManager.ViewScene returnScene, Action onReady)
		{
			IsSkipped = isSkipOpen;
			_cardDetail = cardDetail;
			_returnScene = returnScene;
			onReady.Call();
		}

		public void StartInstantiateCardPack(PackConfig packConfig)
		{
			var prefab = IsSkipped ? null : Resources.Load(CARD_PACK_PREFAB_PATH + packConfig.parent_gacha_id) as GameObject;
			if (prefab == null)
			{
				IsSkipped = true;
				Finish();
				return;
			}
			_pack = Instantiate(prefab, _packParent != null ? _packParent : transform);
			UIEventListener.Get(_pack).onClick = go => OpenPack();
		}

		private void OpenPack()
		{
			var cards = Data.PackOpen.data.pack_list;
			UIManager.GetInstance().CardLoadGachaPack(_pack, cards.Select(card => card.card_id).ToList(), _pack.layer, true, cards.Count > 0 ? cards[0].SleeveId : 3000011);
			UIEventListener.Get(_pack).onClick = go => Finish();
		}

		private void Finish()
		{
			if (_pack != null)
			{
				Destroy(_pack);
				_pack = null;
			}
			if (_cardDetail != null)
			{
				_cardDetail.CloseDefault(false);
			}
			// The screen that opened the packs is kept, with their result, when it is the one to go back to.
			UIManager.ChangeViewSceneParam param = UIManager.GetInstance().IsCurrentScene(_returnScene) ? new UIManager.ChangeViewSceneParam { IsSimpleChange = true } : null;
			UIManager.GetInstance().ChangeViewScene(_returnScene, param);
		}
	}
}

/*
 * Displays one row of the deck introduction list. Initialize fills the labels, format icon,
 * per-type card counts, cost curve and top-card header texture from one IntroductionData. It also
 * wires the button so that a click plays a sound and passes that data to the OnClick handler set
 * by the owner. Rows can be initialized again with other data. Pressing the button plays a scale
 * tween while compensating the collider size. GetCardMaterialPath is static, so the list owner can
 * build top-card load paths without a row.
 */
using System;
using System.Collections;

using static Cute.Toolbox;
using Cute;
using UnityEngine;

using Wizard;

public class DeckIntroductionItem : MonoBehaviour
{
	/// <summary>
	/// レギュレーションアイコン
	/// </summary>
	private const string FORMAT_ICON_ROTATION = "icon_rotation_s";
	private const string FORMAT_ICON_UNLIMITED = "icon_unlimited_s";

	[SerializeField]
	private CostCurveUI _costCurve = null;
	[SerializeField]
	private UILabel _deckName = null;
	[SerializeField]
	private UISprite _formatIcon = null;
	[SerializeField]
	private UILabel _playerName = null;
	[SerializeField]
	private UILabel _deckDetail = null;
	[SerializeField]
	private UILabel _followerCount = null;
	[SerializeField]
	private UILabel _amuletCount = null;
	[SerializeField]
	private UILabel _spellCount = null;
	[SerializeField]
	private UITexture _cardTexture = null;
	[SerializeField]
	private UIButton _button = null;
	[SerializeField]
	private TweenScale _buttonAnimationTween = null;

	private DeckIntroductionTask.IntroductionData _data = null;

	public Action<DeckIntroductionTask.IntroductionData> OnClick { get; set; }

	public void Initialize(DeckIntroductionTask.IntroductionData data)
	{
		_data = data;
		_deckName.text = data.Deck.GetDeckName();
		_playerName.text = data.PlayerName;
		_deckDetail.text = data.Detail;

		// 対戦時に使用されているレギュレーションを表示する
		_formatIcon.spriteName = (data.Deck.Format == Format.Rotation) ?
			FORMAT_ICON_ROTATION : FORMAT_ICON_UNLIMITED;

		// カードの種類別の枚数を取得する
		int followerCount, spellCount, amuletCount;
		GetCardCountEachType(data.Deck, out followerCount, out spellCount, out amuletCount);

		_followerCount.text = followerCount.ToString();
		_spellCount.text = spellCount.ToString();
		_amuletCount.text = amuletCount.ToString();

		// デッキ情報の初期化
		_costCurve.Initialize(FormatBehaviorManager.GetDefaultBehaviour(data.Deck.Format).CardMasterUseType);
		// The cost curve is set up for the card master use type of the deck's format before it
		// receives the deck's card ids.
		_costCurve.Refresh(data.Deck.GetCardIdList().ToArray());

		// Cleared first so that a reused row does not keep the handler from an earlier Initialize.
		_button.onClick.Clear();
		_button.onClick.Add(new EventDelegate(() =>
		{
			OnClickButton();
		}));

		var texturePath = GetBattleLogTexturePath(data.TopCardId);
		_cardTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(texturePath);
	}

	private void Start()
	{
		// アニメーションを行う
		UIEventListener.Get(_button.gameObject).onPress += delegate(GameObject g, bool b)
		{
			StartCoroutine(ButtonAnimation());
		};
	}

	private IEnumerator ButtonAnimation()
	{
		// ボタンにアタッチしてあるボックスコライダー
		var btn = _button.GetComponent<BoxCollider>();

		// アニメーションのTweenで設定してあるサイズ
		var tweenToSize = _buttonAnimationTween.to;

		// 当たり判定のデフォルトサイズ
		var defaultSize = btn.size;

		// アニメ後の当たり判定のボックスサイズ
		var scaleSize = new Vector3(btn.size.x / tweenToSize.x, btn.size.y / tweenToSize.y, btn.size.z / tweenToSize.z);

		if (!_buttonAnimationTween)
		{
			yield break;
		}

		_buttonAnimationTween.PlayForward();
		// The collider size is divided by the tween's target scale so that its world size stays
		// the same while scaled. For example, a width of 200 with a target x of 0.9 becomes about
		// 222, which scales back to 200.
		btn.size = scaleSize;

		// Waits while the primary mouse button is held, then reverses the tween and restores the
		// collider.
		while (Input.GetMouseButton(0))
		{
			yield return null;
		}

		_buttonAnimationTween.PlayReverse();
		btn.size = defaultSize;
	}

	/// <summary>
	/// The path uses the ResourceCardId of the entry for the card's NormalCardId. Cards whose
	/// CharType is not NORMAL use the spell material type, unless IsMutationCardCheck is true for
	/// their BaseCardId.
	/// </summary>
	public static string GetCardMaterialPath(int cardId)
	{
		var cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);

		var paramBase = cardMaster.GetCardParameterFromId(cardId);
		var param = cardMaster.GetCardParameterFromId(paramBase.NormalCardId);

		var type = Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial;

		if (cardMaster.GetCardParameterFromId(cardId).CharType != CardBasePrm.CharaType.NORMAL &&
			!CardMaster.IsMutationCardCheck(cardMaster.GetCardParameterFromId(cardId).BaseCardId))
		{
			type = Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial;
		}

		return Toolbox.ResourcesManager.GetAssetTypePath(param.ResourceCardId.ToString(),
			type);
	}

	private static string GetBattleLogTexturePath(int cardId)
	{
		var cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);

		var type = Cute.ResourcesManager.AssetLoadPathType.UnitHeader;
		// A 0 is appended to the resource id string; for example, 1234 becomes 12340.
		var cardIdString = cardMaster.GetCardParameterFromId(cardId).ResourceCardId.ToString() + "0";

		// Uses the same split as GetCardMaterialPath, but chooses between the unit and other
		// header types.
		if (cardMaster.GetCardParameterFromId(cardId).CharType == CardBasePrm.CharaType.NORMAL ||
			CardMaster.IsMutationCardCheck(cardMaster.GetCardParameterFromId(cardId).BaseCardId))
		{
			type = Cute.ResourcesManager.AssetLoadPathType.UnitHeader;
		}
		else
		{
			type = Cute.ResourcesManager.AssetLoadPathType.OtherHeader;
		}

		return Toolbox.ResourcesManager.GetAssetTypePath(cardIdString, type, true);
	}

	/// <summary>
	/// 種類別にカードの枚数を取得する。
	/// </summary>
	/// <param name="deck"></param>
	/// <param name="followerCount"></param>
	/// <param name="spellCount"></param>
	/// <param name="amuletCount"></param>
	private void GetCardCountEachType(DeckData deck,
		out int followerCount, out int spellCount, out int amuletCount)
	{
		var cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);

		int followerNum = 0;
		int spellNum = 0;
		int amuletNum = 0;

		var cardIdList = deck.GetCardIdList();
		// Each id in the list counts once. Types other than the four handled here are not counted,
		// so the three totals can add up to less than the list length.
		foreach (var cardId in cardIdList)
		{
			switch (cardMaster.GetCardParameterFromId(cardId).CharType)
			{
				// フォロワー
				case CardBasePrm.CharaType.NORMAL:
					followerNum += 1;
					break;
				// スペル
				case CardBasePrm.CharaType.SPELL:
					spellNum += 1;
					break;
				// アミュレット・聖句アミュレット
				case CardBasePrm.CharaType.FIELD:
				case CardBasePrm.CharaType.CHANT_FIELD:
					amuletNum += 1;
					break;
				default:
					break;
			}
		}

		followerCount = followerNum;
		spellCount = spellNum;
		amuletCount = amuletNum;
	}

	private void OnClickButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		OnClick.Call(_data);
	}
}

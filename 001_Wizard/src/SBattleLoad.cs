using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;

/// <summary>
/// The loading of the battle scene (a component of the battle UI): it hands the scene's objects to
/// the battle manager, prepares the card frames, loads the opponent's assets and tells when all
/// is ready.
/// </summary>
public class SBattleLoad : MonoBehaviour
{
	/// <summary>
	/// The frame materials of the cards, one for each rarity and place (hand, field, evolved).
	/// </summary>
	public class FrameMaterialHolder
	{
		readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();

		Material Get(string place, int rarity)
		{
			var key = place + rarity;
			Material material;
			if (!_materials.TryGetValue(key, out material) || material == null)
			{
				material = new Material(Shader.Find("Unlit/Texture"));
				material.name = "frame_" + key;
				_materials[key] = material;
			}
			return material;
		}

		public Material GetHandUnitFrame(int rarity) { return Get("hand_unit_", rarity); }
		public Material GetHandFieldFrame(int rarity) { return Get("hand_field_", rarity); }
		public Material GetInPlayNormalUnitFrame(int rarity) { return Get("inplay_unit_", rarity); }
		public Material GetInPlayEvolveUnitFrame(int rarity) { return Get("inplay_evolve_", rarity); }
	}

	public static FrameMaterialHolder CardFrameMaterialHolder = new FrameMaterialHolder();

	public GameObject LifePoolIcon;
	public TurnEndButtonUI m_TurnEndBtnUI;
	public GameObject BtlContainer;
	public GameObject BtlUIContainer;
	public GameObject Battle3DContainer;
	public GameObject CardHolder;
	public GameObject ECardHolder;
	public GameObject MenuButtonObject;
	public GameObject CutInContainer;
	public GameObject ChoiceCardHolder;
	public GameObject PCardPlace;
	public GameObject AlertDialogue;
	public UILabel AlertDialogueLabel;
	public GameObject AttackArrowHead;
	public UITweener SubUIOverLayBG;
	public ArrowControl ArrowControl;
	public BattleResultNewControl BattleResultControl;
	public SideLogControl PSideLogControl;
	public SideLogControl ESideLogControl;
	public SideLogControl ESelectSkillSideLogControl;

	public bool isLoadEnd { get; private set; }
	public bool isOpponentLoadEnd { get; private set; }

	/// <summary>
	/// Raised once the battle scene is ready.
	/// </summary>
	public event Action OnEndWaitCallBack;

	void Start()
	{
		var battleMgr = BattleMgrBase.GetIns();
		if (battleMgr != null)
		{
			battleMgr.SBattleLoad = this;
			battleMgr.BtlContainer = BtlContainer;
			battleMgr.BtlUIContainer = BtlUIContainer;
			battleMgr.Battle3DContainer = Battle3DContainer;
			battleMgr.CardHolder = CardHolder;
			battleMgr.ECardHolder = ECardHolder;
			battleMgr.MenuButtonObject = MenuButtonObject;
			battleMgr.CutInContainer = CutInContainer;
			battleMgr.ChoiceCardHolder = ChoiceCardHolder;
			battleMgr.PCardPlace = PCardPlace;
			battleMgr.AlertDialogue = AlertDialogue;
			battleMgr.AlertDialogueLabel = AlertDialogueLabel;
			battleMgr.AttackArrowHead = AttackArrowHead;
			battleMgr.SubUIOverLayBG = SubUIOverLayBG;
			battleMgr.ArrowControl = ArrowControl;
			battleMgr.BattleResultControl = BattleResultControl;
			battleMgr.PSideLogControl = PSideLogControl;
			battleMgr.ESideLogControl = ESideLogControl;
			battleMgr.ESelectSkillSideLogControl = ESelectSkillSideLogControl;
			battleMgr.PanelMgr = FindObjectOfType<PanelMgr>();
			battleMgr.DetailMgr = FindObjectOfType<DetailMgr>();
			battleMgr.BattleUIContainer = FindObjectOfType<Wizard.Battle.View.Vfx.BattleUIContainer>();
			battleMgr._battleCamera = FindObjectOfType<BattleCamera>();
			battleMgr.BattleStartControl = FindObjectOfType<BattleStartControl>();
			battleMgr.BattleStartControl?.SetUp(this);
			// The scene's event agent updates the manager each frame.
			(GetComponent<UnityEventAgent>() ?? gameObject.AddComponent<UnityEventAgent>()).SetBattleMgr(battleMgr);
			battleMgr.VfxMgr.RegisterSequentialVfx(battleMgr.BeginLoading());
		}
		isLoadEnd = true;
	}

	/// <summary>
	/// Waits until the scene is ready, then raises OnEndWaitCallBack.
	/// </summary>
	public void WaitCallBack()
	{
		StartCoroutine(WaitLoadEnd());
	}

	IEnumerator WaitLoadEnd()
	{
		while (!isLoadEnd)
		{
			yield return null;
		}
		if (OnEndWaitCallBack != null)
		{
			OnEndWaitCallBack();
		}
	}

	/// <summary>
	/// Loads what the opponent's side shows, then calls onEnd.
	/// </summary>
	public void LoadOpponentAssets(Action onEnd)
	{
		StartCoroutine(LoadOpponent(onEnd));
	}

	IEnumerator LoadOpponent(Action onEnd)
	{
		var battleMgr = BattleMgrBase.GetIns();
		if (battleMgr != null)
		{
			var vfx = battleMgr.LoadOpponentObjects();
			vfx.Play();
			while (!vfx.IsEnd)
			{
				vfx.Update(Time.deltaTime, null);
				yield return null;
			}
		}
		isOpponentLoadEnd = true;
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// The scene of a recovered network battle starts: its opening begins once the scene has
	/// loaded (BattleUI starts the battle control), then its mulligan and turns come from the
	/// replay of the server's log, whose end of the mulligan starts the battle.
	/// </summary>
	public void StartBattleScene()
	{
	}

	/// <summary>
	/// The dummy deck of a side shows count more cards.
	/// </summary>
	public void AddDeckCards(int count, bool isPlayer)
	{
		var battleMgr = BattleMgrBase.GetIns();
		var holder = isPlayer ? CardHolder : ECardHolder;
		if (battleMgr == null || holder == null)
		{
			return;
		}
		var holderCards = battleMgr.GetCardParameterListInfo(isPlayer).HolderCards;
		for (int i = 0; i < count; i++)
		{
			var card = new GameObject("DeckCard" + holderCards.Count);
			card.transform.SetParent(holder.transform, false);
			holderCards.Add(card);
		}
	}
}

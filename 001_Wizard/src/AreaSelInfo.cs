/*
 * Shows the clear rewards of one chapter in up to three reward slots, after preloading the card
 * objects and images they need. LoadClearPresent runs first for a list of chapters: it rebuilds
 * the slots, gathers unique card ids and asset paths, and starts a coroutine that waits for both
 * loads, wires each card to a shared card detail view and hands the cards to the slots. _isLoadEnd
 * gates this: it is false while a load runs and is read through GetLoadEnd. SetClearPresent then
 * fills the slots for one chapter, sorts them into card, sleeve and other tables, sizes the
 * background and places the acquired label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class AreaSelInfo : MonoBehaviour
{
	/// <summary>
	/// Fills the slots for one chapter. A null chapter or a null reward array leaves everything as
	/// it was, and an empty array hides this panel. Rewards are placed by index, so reward j goes
	/// to slot j.
	/// </summary>
	public void SetClearPresent(AreaSelectUI.ChapterData chapterData)
	{
		if (chapterData == null)
		{
			return;
		}
		if (chapterData.Reward == null)
		{
			return;
		}
		if (chapterData.Reward.Length > 0)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
			return;
		}
		// The chapter's clear flag is passed to each shown slot and decides whether the acquired
		// label appears.
		bool isAcquired = chapterData.IsCleared;
		// All slots start hidden, so slots filled for an earlier chapter with more rewards do not
		// stay visible.
		for (int i = 0; i < this._clearRewardList.Count; i++)
		{
			this._clearRewardList[i].gameObject.SetActive(false);
		}
		// Holds the card ids already shown. A repeated card reward is skipped and its slot stays
		// hidden. Example: rewards card 100, card 100, item give slot 0 the card, leave slot 1
		// hidden and give slot 2 the item.
		List<long> canDuplicateIds = new List<long>();
		for (int j = 0; j < chapterData.Reward.Length; j++)
		{
			if (chapterData.Reward[j] != null)
			{
				// Rewards beyond the slot count are dropped; LoadClearPresent creates three slots.
				if (j >= this._clearRewardList.Count)
				{
					break;
				}
				if (chapterData.Reward[j].reward_type == 5 /* card */)
				{
					if (canDuplicateIds.Contains(chapterData.Reward[j].RewardUserGoodsId))
					{
						continue;
					}
					canDuplicateIds.Add(chapterData.Reward[j].RewardUserGoodsId);
				}
				this._clearRewardList[j].gameObject.SetActive(true);
				this._clearRewardList[j].ShowReward(
					(UserGoods.Type)chapterData.Reward[j].reward_type,
					chapterData.Reward[j].RewardUserGoodsId,
					chapterData.Reward[j].reward_number,
					isAcquired
				);
			}
		}
		// RepositionRewards must run first. It re-parents the slots and lays out the tables, and
		// SetAcquiredLabel reads the slots' world positions afterwards.
		RepositionRewards();
		SetRewardBackgroundWidth();
		SetAcquiredLabel(isAcquired);
	}

	/// <summary>
	/// Loads the reward assets for every chapter in stageDataList so that later SetClearPresent
	/// calls find them ready. Each call first releases the previous load, creates a fresh card
	/// detail view and replaces the slots with three new ones.
	/// </summary>
	public void LoadClearPresent(List<AreaSelectUI.ChapterData> stageDataList)
	{
		// A call made while an earlier load is still running is ignored. The gate reopens either
		// below, when there is nothing to load, or at the end of LoadClearPresentInner.
		if (!this._isLoadEnd)
		{
			return;
		}
		this._isLoadEnd = false;
		ReleaseClearPresent();
		if (CardDetailPrefab != null)
		{
			this._cardDetail = UnityEngine.Object.Instantiate<CardDetailUI>(CardDetailPrefab);
			this._cardDetail.transform.parent = CardDetailRoot.transform;
			this._cardDetail.transform.localPosition = Vector3.zero;
			this._cardDetail.transform.localScale = Vector3.one;
			this._cardDetail.OnClose = new Action(OnCardDetailClose);
			this._cardDetail.gameObject.SetActive(false);
			this._cardDetail.Initialize(this._cardDetail.gameObject.layer, Wizard.CardMaster.UseType.Default, null);
			this._cardDetail.IsShowFlavorTextButton = true;
			this._cardDetail.IsShowVoiceButton = true;
			this._cardDetail.IsShowEvolutionButton = true;
		}
		// The old slot objects are destroyed before the list is cleared and 3 new slots are made.
		for (int i = 0; i < this._clearRewardList.Count; i++)
		{
			UnityEngine.Object.Destroy(this._clearRewardList[i].gameObject);
		}
		this._clearRewardList.Clear();
		for (int i = 0; i < 3; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this._tableRoot.gameObject, this._clearRewardPrefab);
			AreaSelectClearReward component = gameObject.GetComponent<AreaSelectClearReward>();
			this._clearRewardList.Add(component);
		}
		// Card ids to load and asset paths to load, each deduplicated across all chapters. Ids are
		// cast to int for the card loader, and card rewards add no path.
		List<int> list = new List<int>(2);
		List<string> list2 = new List<string>();
		StoryInfoData.StoryReward storyReward = null;
		for (int j = 0; j < stageDataList.Count; j++)
		{
			for (int k = 0; k < stageDataList[j].Reward.Length; k++)
			{
				// Reward types 4, 6, 8, 7 and 10 each map their id to a path under a different
				// asset load type. Any other type leaves str empty and adds nothing.
				string str = string.Empty;
				storyReward = stageDataList[j].Reward[k];
				if (storyReward != null)
				{
					if (storyReward.reward_type == 5)
					{
						if (!list.Contains((int)storyReward.RewardUserGoodsId))
						{
							list.Add((int)storyReward.RewardUserGoodsId);
						}
					}
					else if (storyReward.reward_type == 4)
					{
						string userGoodsImageName = UserGoods.GetUserGoodsImageName(UserGoods.Type.Item, storyReward.RewardUserGoodsId);
						str = Cute.Toolbox.ResourcesManager.GetAssetTypePath(userGoodsImageName, Cute.ResourcesManager.AssetLoadPathType.Item, false);
					}
					else if (storyReward.reward_type == 6)
					{
						// The sleeve id is first resolved to an existing one, and both the texture
						// path and the master lookup use the resolved id.
						long existingSleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(storyReward.RewardUserGoodsId);
						str = Cute.Toolbox.ResourcesManager.GetAssetTypePath(existingSleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false);
						Sleeve sleeve = Wizard.Data.Master.SleeveMgr.Get(existingSleeveId);
						// Premium sleeves append their extra paths straight into list2 by ref,
						// outside the duplicate check below.
						if (sleeve.IsPremiumSleeve)
						{
							UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref list2, sleeve);
						}
					}
					else if (storyReward.reward_type == 8)
					{
						str = Cute.Toolbox.ResourcesManager.GetAssetTypePath(storyReward.RewardUserGoodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S, false);
					}
					else if (storyReward.reward_type == 7)
					{
						str = Cute.Toolbox.ResourcesManager.GetAssetTypePath(storyReward.RewardUserGoodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, false);
					}
					else if (storyReward.reward_type == 10)
					{
						str = Cute.Toolbox.ResourcesManager.GetAssetTypePath(storyReward.RewardUserGoodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, false);
					}
					if (str != string.Empty && !list2.Contains(str))
					{
						list2.Add(str);
					}
				}
			}
		}
		// With nothing to load, the gate reopens at once and no coroutine starts.
		if (list.Count == 0 && list2.Count == 0)
		{
			this._isLoadEnd = true;
		}
		else
		{
			base.StartCoroutine(this.LoadClearPresentInner(list, list2));
		}
	}

	/// <summary>
	/// Starts the card load and the asset load side by side, then resumes every frame until both
	/// finish. The card condition applies only when card ids were requested. Afterwards it prepares
	/// each loaded card object and gives the card list to all three slots before reopening the
	/// gate.
	/// </summary>
	private IEnumerator LoadClearPresentInner(List<int> cardidlist, List<string> rewardPathList)
	{
		UIManager uiMgr = UIManager.GetInstance();
		UIBase_CardManager uiCardMgr = uiMgr.getUIBase_CardManager();
		bool isLoadRewardEnd = false;
		this._loadFileList.Clear();
		bool isLoadCard = cardidlist.Count > 0;
		if (isLoadCard)
		{
			int value = LayerMask.NameToLayer("FrontUI");
			uiMgr.CardLoadSelect(base.gameObject, cardidlist, value, true, null, false, Wizard.CardMaster.UseType.Default);
		}
		// The completion callback records the loaded paths in _loadFileList, so
		// ReleaseClearPresent can remove the same asset group later.
		base.StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(rewardPathList, delegate()
		{
			this._loadFileList.AddRange(rewardPathList);
			isLoadRewardEnd = true;
		}, true));
		while ((isLoadCard && (!uiCardMgr.getCreateEndFlag() || !uiCardMgr.isAssetAllReady)) || !isLoadRewardEnd)
		{
			yield return null;
		}
		this._cardObjList = uiMgr.getCardList2DObjs();
		GameObject cardObj = null;
		BoxCollider coll = null;
		UIEventListener eventListener = null;
		if (this._cardObjList != null)
		{
			for (int i = 0; i < this._cardObjList.Count; i++)
			{
				cardObj = this._cardObjList[i].CardObj;
				if (!(cardObj == null))
				{
					// Each card is hidden here; the slots receive the whole list through Init
					// below.
					cardObj.SetActive(false);
					// Raises the depth of every texture, label and sprite under the card by 50, so
					// in NGUI's depth ordering they draw above widgets left at lower depths.
					foreach (UITexture uitexture in cardObj.GetComponentsInChildren<UITexture>(true))
					{
						uitexture.depth += 50;
					}
					foreach (UILabel uilabel in cardObj.GetComponentsInChildren<UILabel>(true))
					{
						uilabel.depth += 50;
					}
					foreach (UISprite uisprite in cardObj.GetComponentsInChildren<UISprite>(true))
					{
						uisprite.depth += 50;
					}
					cardObj.GetComponent<CardListTemplate>().HideNum();
					// A 175 by 230 collider and a click listener make the card tappable. A tap
					// calls the detail view's OnPushCardDetailOn with the card's GameObject.
					coll = cardObj.AddComponent<BoxCollider>();
					coll.size = AreaSelInfo.CLEARPRESENT_CARD_COLLISIONSIZE;
					eventListener = cardObj.AddComponent<UIEventListener>();
					eventListener.onClick = new UIEventListener.VoidDelegate(this._cardDetail.OnPushCardDetailOn);
				}
			}
		}
		// LoadClearPresent creates these three slots before this coroutine starts.
		for (int k = 0; k < 3; k++)
		{
			this._clearRewardList[k].Init(this._cardObjList, this._cardObjEvacuationRoot);
		}
		this._isLoadEnd = true;
		yield break;
	}

	/// <summary>
	/// Undoes a load by destroying the card detail view and the card objects, then removing the
	/// asset group recorded by the load callback. It runs at the start of each LoadClearPresent, so
	/// reloads do not pile up objects.
	/// </summary>
	public void ReleaseClearPresent()
	{
		if (this._cardDetail != null)
		{
			UnityEngine.Object.Destroy(this._cardDetail.gameObject);
			this._cardDetail = null;
		}
		if (this._cardObjList != null)
		{
			for (int i = 0; i < this._cardObjList.Count; i++)
			{
				UnityEngine.Object.Destroy(this._cardObjList[i].CardObj.gameObject);
			}
			this._cardObjList.Clear();
		}
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this._loadFileList);
		this._loadFileList.Clear();
	}

	private void OnCardDetailClose()
	{
	}

	/// <summary>
	/// Sorts each visible slot into the card, sleeve or other table by reward type and shows only
	/// the tables that received a slot. Each slot is appended as the last child, which keeps slot
	/// order. Active tables are laid out before the root table so the root sees their final sizes.
	/// </summary>
	private void RepositionRewards()
	{
		for (int i = 0; i < this._tableRewardsCategory.Length; i++)
		{
			this._tableRewardsCategory[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < this._clearRewardList.Count; j++)
		{
			if (this._clearRewardList[j].gameObject.activeSelf)
			{
				AreaSelInfo.eTableCategory eTableCategory;
				UserGoods.Type rewardGoodsType = this._clearRewardList[j].RewardGoodsType;
				if (rewardGoodsType != UserGoods.Type.Card)
				{
					if (rewardGoodsType != UserGoods.Type.Sleeve)
					{
						eTableCategory = AreaSelInfo.eTableCategory.OTHER;
					}
					else
					{
						eTableCategory = AreaSelInfo.eTableCategory.SLEEVE;
					}
				}
				else
				{
					eTableCategory = AreaSelInfo.eTableCategory.CARD;
				}
				Transform transform = this._clearRewardList[j].gameObject.transform;
				transform.SetParent(this._tableRewardsCategory[(int)eTableCategory].transform);
				transform.SetAsLastSibling();
				this._tableRewardsCategory[(int)eTableCategory].gameObject.SetActive(true);
			}
		}
		for (int num = 0; num < this._tableRewardsCategory.Length; num++)
		{
			if (this._tableRewardsCategory[num].gameObject.activeInHierarchy)
			{
				this._tableRewardsCategory[num].Reposition();
			}
		}
		this._tableRoot.Reposition();
		// Index 0 is the card table. When it is shown, the root moves to the card position and
		// every other table is shifted 16 units left of where the layout put it. Example: a sleeve
		// table laid out at x 200 ends at 184.
		if (this._tableRewardsCategory[0].gameObject.activeInHierarchy)
		{
			this._tableRoot.transform.localPosition = this.REWARD_TABLE_CARD_POSITION;
			for (int k = 0; k < this._tableRewardsCategory.Length; k++)
			{
				if (k != 0)
				{
					Vector3 localPosition = this._tableRewardsCategory[k].transform.localPosition;
					localPosition.x += AreaSelInfo.TABLE_CONTAINS_CARD_REWARD_OFFSET_X;
					this._tableRewardsCategory[k].transform.localPosition = localPosition;
				}
			}
		}
		else
		{
			this._tableRoot.transform.localPosition = this.REWARD_TABLE_DEFAULT_POSITION;
		}
	}

	/// <summary>
	/// Width is 250 plus 90 times the summed weights of the shown slots, cast to int. Example:
	/// three slots of weight 1 give 250 + 270 = 520, and a single degree slot gives 250 + 180 =
	/// 430.
	/// </summary>
	private void SetRewardBackgroundWidth()
	{
		float num = 0f;
		for (int i = 0; i < this._clearRewardList.Count; i++)
		{
			if (this._clearRewardList[i].gameObject.activeInHierarchy)
			{
				UserGoods.Type rewardGoodsType = this._clearRewardList[i].RewardGoodsType;
				// Throws KeyNotFoundException for a shown type missing from the dictionary.
				num += this.REWARD_BG_OFFSET_MAGNIFICATION[rewardGoodsType];
			}
		}
		int num2 = 250 + (int)(90f * num);
		this._spriteRewardBackground.width = num2;
	}

	/// <summary>
	/// The label is hidden when the chapter is not cleared. Otherwise it is centred between the
	/// world x of the leftmost and rightmost shown slots and set to the table root's local y. It
	/// sits 10 lower when every shown slot is a degree.
	/// </summary>
	private void SetAcquiredLabel(bool isAcquired)
	{
		this._labelAcquired.gameObject.SetActive(isAcquired);
		if (!isAcquired)
		{
			return;
		}
		float num = float.MaxValue;
		float num2 = float.MinValue;
		bool flag = true;
		for (int i = 0; i < this._clearRewardList.Count; i++)
		{
			if (this._clearRewardList[i].gameObject.activeInHierarchy)
			{
				Transform rewardTransform = this._clearRewardList[i].GetRewardTransform();
				num = Mathf.Min(num, rewardTransform.position.x);
				num2 = Mathf.Max(num2, rewardTransform.position.x);
				if (this._clearRewardList[i].RewardGoodsType != UserGoods.Type.Degree)
				{
					flag = false;
				}
			}
		}
		Vector3 position = this._labelAcquired.transform.position;
		position.x = Mathf.Lerp(num, num2, 0.5f);
		this._labelAcquired.transform.position = position;
		Vector3 localPosition = this._labelAcquired.transform.localPosition;
		localPosition.y = this._tableRoot.transform.localPosition.y + ((!flag) ? 0f : AreaSelInfo.LABEL_ONLY_DEGREE_OFFSET_Y);
		this._labelAcquired.transform.localPosition = localPosition;
	}

	/// <summary>
	/// True when no load is in progress. It starts true so the first LoadClearPresent proceeds.
	/// </summary>
	public bool GetLoadEnd()
	{
		return this._isLoadEnd;
	}

	/// <summary>
	/// Puts the panel back at its on-screen x of 120, keeping y and z.
	/// </summary>
	public void ResetInfoPosition()
	{
		base.gameObject.transform.localPosition = new Vector3(120f, base.gameObject.transform.localPosition.y, base.gameObject.transform.localPosition.z);
	}

	/// <summary>
	/// Slides the panel to x 120 when isIn is set, or to x -1000 otherwise, over 0.5 seconds or
	/// instantly when isImmediate is set.
	/// </summary>
	public void MoveToScreen(bool isIn, bool isImmediate)
	{
		float posX;
		if (isIn)
		{
			posX = 120f;
		}
		else
		{
			posX = -1000f;
		}
		AreaSelectUI.MoveToScreenObj(base.gameObject, posX, (!isImmediate) ? 0.5f : 0f);
	}

	/// <summary>
	/// Resolves a reward's display name from its type id and goods id. Lookups that find nothing,
	/// and types not listed, return an empty string.
	/// </summary>
	public static string GetPresentItemName(int itemID, long userGoodsId)
	{
		switch ((UserGoods.Type)itemID)
		{
		case UserGoods.Type.RedEther:
		case UserGoods.Type.Rupy:
		{
			SystemText systemText = Wizard.Data.SystemText;
			// The text key is read from CLEARPRESENT_NAME at the raw type id, so that table's
			// entries must line up with these two enum values.
			return systemText.Get(AreaSelInfo.CLEARPRESENT_NAME[itemID]);
		}
		case UserGoods.Type.Item:
		{
			Item item = Wizard.Data.Master.ItemList.Find((Item data) => data.UserGoodsId == userGoodsId);
			return (item != null) ? item.name : string.Empty;
		}
		case UserGoods.Type.Sleeve:
		{
			Sleeve sleeve = Wizard.Data.Master.SleeveMgr.Get(userGoodsId);
			return (sleeve != null) ? sleeve.sleeve_name : string.Empty;
		}
		case UserGoods.Type.Emblem:
		{
			Emblem emblem = Wizard.Data.Master.EmblemMgr.Get(userGoodsId);
			return (emblem != null) ? emblem._name : string.Empty;
		}
		case UserGoods.Type.Degree:
		{
			Degree degree = Wizard.Data.Master.DegreeMgr.Get((int)userGoodsId);
			return (degree != null) ? degree._name : string.Empty;
		}
		case UserGoods.Type.Skin:
		{
			// Skin names come from the class character data, with the goods id used as the
			// character id.
			ClassCharacterMasterData charaPrmByCharaId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId((int)userGoodsId);
			return (charaPrmByCharaId != null) ? charaPrmByCharaId.chara_name : string.Empty;
		}
		case UserGoods.Type.SpotCardPoint:
			return Wizard.Data.SystemText.Get("Common_0161");
		default:
			return string.Empty;
		}
	}

	public static string GetPresentItemSpriteName(int itemID)
	{
		// Ids outside the table return an empty name instead of throwing.
		if (itemID < 0 || itemID >= AreaSelInfo.CLEARPRESENT_THUMBNAIL_SPRITENAME.Length)
		{
			return string.Empty;
		}
		return AreaSelInfo.CLEARPRESENT_THUMBNAIL_SPRITENAME[itemID];
	}

	private const float LEFTSTAGEINFO_X_IN = 120f;

	private const float LEFTSTAGEINFO_X_OUT = -1000f;

	private const int CLEARPRESENT_MAX = 3;

	private const float TABLE_CONTAINS_CARD_REWARD_OFFSET_X = -16f;

	private const int REWARD_BG_BASIC_WIDTH = 250;

	private const int REWARD_BG_OFFSET_WIDTH_PER_GOODS = 90;

	private const float LABEL_ONLY_DEGREE_OFFSET_Y = -10f;

	[SerializeField]
	private GameObject _clearRewardPrefab;

	[SerializeField]
	private UITable _tableRoot;

	/// <summary>
	/// Indexed by eTableCategory, so it needs one table each for CARD, SLEEVE and OTHER, in that
	/// order.
	/// </summary>
	[SerializeField]
	private UITable[] _tableRewardsCategory = new UITable[3];

	[SerializeField]
	private GameObject _cardObjEvacuationRoot;

	[SerializeField]
	private UISprite _spriteRewardBackground;

	[SerializeField]
	private UILabel _labelAcquired;

	private readonly Vector3 REWARD_TABLE_DEFAULT_POSITION = new Vector3(45f, -85.3f, 0f);

	private readonly Vector3 REWARD_TABLE_CARD_POSITION = new Vector3(28.5f, -85.3f, 0f);

	/// <summary>
	/// Per-type width weights used by SetRewardBackgroundWidth; each weight is multiplied by 90
	/// units.
	/// </summary>
	private readonly Dictionary<UserGoods.Type, float> REWARD_BG_OFFSET_MAGNIFICATION = new Dictionary<UserGoods.Type, float>
	{
		{ UserGoods.Type.Degree, 2f },
		{ UserGoods.Type.Card, 1.2f },
		{ UserGoods.Type.Sleeve, 1.2f },
		{ UserGoods.Type.Skin, 1.2f },
		{ UserGoods.Type.RedEther, 1f },
		{ UserGoods.Type.Rupy, 1f },
		{ UserGoods.Type.SpotCardPoint, 1f },
		{ UserGoods.Type.Item, 1f },
		{ UserGoods.Type.Emblem, 1f }
	};

	private List<AreaSelectClearReward> _clearRewardList = new List<AreaSelectClearReward>();

	/// <summary>
	/// Card objects from the last load. ReleaseClearPresent destroys them and empties the list.
	/// </summary>
	private List<UIBase_CardManager.CardObjData> _cardObjList = new List<UIBase_CardManager.CardObjData>();

	/// <summary>
	/// Asset paths of the last completed reward load, removed as one group on release.
	/// </summary>
	private List<string> _loadFileList = new List<string>();

	private bool _isLoadEnd = true;

	private const int CLEARPRESENT_CARD_DEPTHOFFSET = 50;

	private const int CLEARPRESENT_RESOURCELIST_CAPACITY = 2;

	private static readonly Vector3 CLEARPRESENT_CARD_COLLISIONSIZE = new Vector3(175f, 230f, 1f);

	/// <summary>
	/// Both name tables are indexed by the raw reward type id; positions with no entry hold an
	/// empty string.
	/// </summary>
	private static readonly string[] CLEARPRESENT_NAME = new string[]
	{
		string.Empty,
		"Common_0205",
		string.Empty,
		"Common_0201",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"Common_0115"
	};

	private static readonly string[] CLEARPRESENT_THUMBNAIL_SPRITENAME = new string[]
	{
		string.Empty,
		"thumbnail_liquid",
		string.Empty,
		"thumbnail_crystal",
		string.Empty,
		string.Empty,
		"thumbnail_card",
		"thumbnail_emblem",
		"thumbnail_title",
		"thumbnail_rupy"
	};

	[SerializeField]
	private GameObject CardDetailRoot;

	[SerializeField]
	private CardDetailUI CardDetailPrefab;

	private CardDetailUI _cardDetail;

	/// <summary>
	/// The values are indices into _tableRewardsCategory, and MAX equals the table count.
	/// </summary>
	private enum eTableCategory
	{
		CARD,
		SLEEVE,
		OTHER,
		MAX
	}
}

/*
 * Builds the my-page card display from a deck and shows one enlarged detail card for the selected
 * card. Update steps _cardViewState from 0 to 3. It first picks a deck: the last battle deck from
 * PlayerPrefsWrapper, else the first displayable custom deck, else a default deck. It has
 * UIManager create that deck's cards and lays them on a circle under CardOyaObj. It then requests
 * the first spell, follower and amulet of the deck and clones each into a detail card under
 * CardDetailTweenObj. After that, UpdateSelectCard reads the selected index from cardMoveManager,
 * and settingCard fills the matching detail card's labels and materials and hides the other two;
 * ChangeEvoDisplay flips a follower between base and evolved values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using Wizard;

public class MyPageCenterCard : MonoBehaviour
{
	public MyPageCardDetail CardDetail
	{
		get
		{
			return this.m_CardDetail;
		}
	}

	/// <summary>
	/// True once Update has left state 1, which happens in the same frame that initCard lays out
	/// the circle; DetailInit waits on this before cloning detail cards.
	/// </summary>
	public bool CardLoadFinish
	{
		get
		{
			return this._cardViewState >= 2;
		}
	}

	private void Awake()
	{
		// Resolved once and passed to every UIManager load request, so all cards created here get
		// this layer.
		this._circleCardLayer = LayerMask.NameToLayer(this.CIRCLE_VIEW_LAYER_NAME);
	}

	private void Start()
	{
		Vector3 localPosition = this.CardDetailTweenObj.transform.localPosition;
		localPosition.y = 800f;
		this.CardDetailTweenObj.transform.localPosition = localPosition;
		// Captured here so MoveInCameraCard has a rest position to tween back to.
		this.SaveCameraFirstPosition();
	}

	private void SaveCameraFirstPosition()
	{
		// Only the first capture counts: MoveInCameraCard calls this too, and a later capture
		// could record the camera while it is still offset by 2000.
		if (this._cameraPositionInitializeEnd)
		{
			return;
		}
		this._cameraCardPos = this.CameraCard.transform.localPosition;
		this._cameraPositionInitializeEnd = true;
	}

	/// <summary>
	/// Runs from Update state 1 once UIManager reports its cards are created. Resetting _scene to 0
	/// blocks UpdateSelectCard until InstantiateCards sets it to 1. Resetting _previousCenterCardId
	/// to -1 keeps settingCard from skipping the first card as unchanged.
	/// </summary>
	private void initCard()
	{
		// Old circle cards and the recorded asset paths are released before the new list replaces
		// them.
		if (this._cardList != null)
		{
			this.CardAllDelete();
		}
		this._cardList = UIManager.GetInstance().getCardListObjs();
		this._isAfterEvo = false;
		if (this._followerCardObj != null)
		{
			UnityEngine.Object.Destroy(this._followerCardObj.gameObject);
		}
		if (this._spellCardObj != null)
		{
			UnityEngine.Object.Destroy(this._spellCardObj.gameObject);
		}
		if (this._amuletCardObj != null)
		{
			UnityEngine.Object.Destroy(this._amuletCardObj.gameObject);
		}
		this._scene = 0;
		this._previousCenterCardId = -1;
		this.InstantiateCards();
	}

	/// <summary>
	/// Places each card on a circle of radius 2650 around CardOyaObj at equal steps, turns it to
	/// face the centre and disables its box colliders.
	/// </summary>
	private void InstantiateCards()
	{
		for (int i = 0; i < this._cardList.Count; i++)
		{
			GameObject cardObj = this._cardList[i].CardObj;
			BoxCollider[] componentsInChildren = cardObj.GetComponentsInChildren<BoxCollider>();
			foreach (BoxCollider boxCollider in componentsInChildren)
			{
				boxCollider.enabled = false;
			}
			cardObj.transform.parent = this.CardOyaObj.transform;
			cardObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			// The step uses integer division: with 40 cards it is 360 / 40 = 9, so card 0 sits at
			// -90 degrees, which MoveAngle maps to (0, 0, -2650), and card 1 sits at -81 degrees.
			// With 7 cards the step is 51, so the last gap is 54 degrees instead of 51. An empty
			// list never enters the loop, so the division never runs with zero.
			cardObj.transform.localPosition = this.MoveAngle(cardObj.transform.localPosition, (float)(i * (360 / this._cardList.Count) + -90), 2650f);
			cardObj.transform.LookAt(this.CardOyaObj.transform);
			cardObj.SetActive(true);
		}
		// Applies the initial lift and scale, then moves _scene to 1 so UpdateSelectCard starts
		// responding.
		this.SetCardTransform();
		this._scene++;
	}

	/// <summary>
	/// Coroutine started from Update state 2. It waits until the selection cards exist, the circle
	/// is laid out and MyPageMenu exists. It then clones the first card of each type into a detail
	/// card.
	/// </summary>
	private IEnumerator DetailInit(int cardIndex = 0)
	{
		while (UIManager.GetInstance().getSelectCardListObjs() == null)
		{
			yield return null;
		}
		while (!this.CardLoadFinish)
		{
			yield return null;
		}
		while (MyPageMenu.Instance == null)
		{
			yield return null;
		}
		List<UIBase_CardManager.CardObjData> detailCards = UIManager.GetInstance().getSelectCardListObjs();
		// Asset paths gathered by the loads are moved into this object's list so CardAllDelete can
		// release them. The shared list is cleared so the same paths are not collected twice.
		this._cardListAssetPath.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
		Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
		Material BaseTexture = UIManager.GetInstance().getUIBase_CardManager().GetUIBaseSleeveTexture();
		for (int i = 0; i < detailCards.Count; i++)
		{
			// Each branch runs only while its slot is still empty, so the first card of each type
			// wins. The loop stops once all three slots are filled; a deck with no amulet leaves
			// _amuletCardObj null.
			this._currentCardType = Wizard.CardMaster.GetInstance(CardMaster.UseType.Default).GetCardParameterFromId(detailCards[i].ids).CharType;
			if (this._amuletCardObj == null && (this._currentCardType == CardBasePrm.CharaType.FIELD || this._currentCardType == CardBasePrm.CharaType.CHANT_FIELD))
			{
				this.CardInitAmulet(i, detailCards, BaseTexture);
			}
			if (this._spellCardObj == null && this._currentCardType == CardBasePrm.CharaType.SPELL)
			{
				this.CardInitSpell(i, detailCards, BaseTexture);
			}
			if (this._followerCardObj == null && this._currentCardType == CardBasePrm.CharaType.NORMAL)
			{
				this.CardInitFollower(i, detailCards, BaseTexture);
			}
			if (this._followerCardObj != null && this._spellCardObj != null && this._amuletCardObj != null)
			{
				break;
			}
		}
		// The source objects are no longer needed once cloned; the clones created by
		// NGUITools.AddChild remain under CardDetailTweenObj.
		for (int j = 0; j < detailCards.Count; j++)
		{
			UnityEngine.Object.Destroy(detailCards[j].CardObj);
			detailCards[j] = null;
		}
		// Shows the card the menu currently has selected, which may be -1; settingCard ignores
		// negative indices.
		this.settingCard(cardIndex, false);
		yield break;
	}

	/// <summary>
	/// Puts a freshly cloned card at the origin of its parent with a scale of 510, 510, 200. It
	/// also resets its "CardBase" child to the global base offset and rotation. Transform.Find
	/// returns null when that child is missing, so the next line would then throw.
	/// </summary>
	private void CardBaseInit(Transform card)
	{
		card.transform.localPosition = new Vector3(0f, 0f, 0f);
		card.transform.localScale = new Vector3(510f, 510f, 200f);
		card.transform.localEulerAngles = Vector3.zero;
		Transform transform = card.Find("CardBase");
		transform.localPosition = Global.CARD_BASE_POS;
		transform.localRotation = Quaternion.Euler(Global.CARD_BASE_ROT);
		transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Clones the amulet card and caches its cost and name labels, enabling their containers. It
	/// gives the base the sleeve material, resets the transform and sets up the field-frame
	/// specular. The spell and follower versions follow the same steps with their own names and
	/// assets; the follower one also caches attack and life labels.
	/// </summary>
	private void CardInitAmulet(int i, List<UIBase_CardManager.CardObjData> detailCards, Material BaseTexture)
	{
		GameObject gameObject = null;
		GameObject specularObj = null;
		Material specularMaterial = null;
		Cute.ResourcesManager toolbox = Cute.Toolbox.ResourcesManager;
		Texture specularTexture = null;
		Texture specularTexture2 = null;
		this._amuletCardObj = NGUITools.AddChild(this.CardDetailTweenObj, detailCards[i].CardObj.gameObject);
		gameObject = this._amuletCardObj;
		gameObject.gameObject.SetActive(true);
		gameObject.name = "AmmuletCard";
		this._amuletCardTransform = gameObject.transform;
		this._amuletCostLabel = this._amuletCardTransform.Find("Cost(Clone)/CostLabel").GetComponent<UILabel>();
		this._amuletCardTransform.Find("Cost(Clone)").gameObject.SetActive(true);
		this._amuletNameLabel = this._amuletCardTransform.Find("Name(Clone)/NameLabel").GetComponent<UILabel>();
		this._amuletCardTransform.Find("Name(Clone)").gameObject.SetActive(true);
		this._amuletCardTransform.Find("CardBase").GetComponent<MeshRenderer>().material = BaseTexture;
		this.CardBaseInit(this._amuletCardTransform);
		specularObj = this._amuletCardTransform.Find("SpecularField").gameObject;
		specularMaterial = toolbox.LoadObject<Material>(toolbox.GetAssetTypePath("FieldCardFrameSpecularMat", Cute.ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus, true), true, false);
		specularTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Field_a_3", Cute.ResourcesManager.AssetLoadPathType.CardFrameTextureCommon, true), true, false);
		specularTexture2 = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Field_n_3", Cute.ResourcesManager.AssetLoadPathType.CardFrameTextureCommon, true), true, false);
		this.CardInitSpecular(specularObj, specularMaterial, specularTexture, specularTexture2);
	}

	private void CardInitSpell(int i, List<UIBase_CardManager.CardObjData> detailCards, Material BaseTexture)
	{
		GameObject gameObject = null;
		GameObject specularObj = null;
		Material specularMaterial = null;
		Cute.ResourcesManager toolbox = Cute.Toolbox.ResourcesManager;
		Texture specularTexture = null;
		Texture specularTexture2 = null;
		this._spellCardObj = NGUITools.AddChild(this.CardDetailTweenObj, detailCards[i].CardObj.gameObject);
		gameObject = this._spellCardObj;
		gameObject.gameObject.SetActive(true);
		gameObject.name = "SpellCard";
		this._spellCardTransform = gameObject.transform;
		this._spellCostLabel = this._spellCardTransform.Find("Cost(Clone)/CostLabel").GetComponent<UILabel>();
		this._spellCardTransform.Find("Cost(Clone)").gameObject.SetActive(true);
		this._spellNameLabel = this._spellCardTransform.Find("Name(Clone)/NameLabel").GetComponent<UILabel>();
		this._spellCardTransform.Find("Name(Clone)").gameObject.SetActive(true);
		this._spellCardTransform.Find("CardBase").GetComponent<MeshRenderer>().material = BaseTexture;
		this.CardBaseInit(this._spellCardTransform);
		specularObj = this._spellCardTransform.Find("SpecularSpell").gameObject;
		specularMaterial = toolbox.LoadObject<Material>(toolbox.GetAssetTypePath("SpellCardFrameSpecularMat", Cute.ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus, true), true, false);
		specularTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Spell_a_3", Cute.ResourcesManager.AssetLoadPathType.CardFrameTextureCommon, true), true, false);
		specularTexture2 = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Spell_n_3", Cute.ResourcesManager.AssetLoadPathType.CardFrameTextureCommon, true), true, false);
		this.CardInitSpecular(specularObj, specularMaterial, specularTexture, specularTexture2);
	}

	private void CardInitFollower(int i, List<UIBase_CardManager.CardObjData> detailCards, Material BaseTexture)
	{
		GameObject gameObject = null;
		GameObject specularObj = null;
		Material specularMaterial = null;
		Cute.ResourcesManager toolbox = Cute.Toolbox.ResourcesManager;
		Texture specularTexture = null;
		Texture specularTexture2 = null;
		this._followerCardObj = NGUITools.AddChild(this.CardDetailTweenObj, detailCards[i].CardObj.gameObject);
		gameObject = this._followerCardObj;
		gameObject.gameObject.SetActive(true);
		gameObject.name = "FollowerCard";
		this._followerTransform = gameObject.transform;
		this._followerAtkLabel = this._followerTransform.Find("Atk(Clone)/AtkLabel").GetComponent<UILabel>();
		this._followerAtkLabel.gameObject.SetActive(true);
		this._followerTransform.Find("Atk(Clone)").gameObject.SetActive(true);
		this._followerLifeLabel = this._followerTransform.Find("Life(Clone)/LifeLabel").GetComponent<UILabel>();
		this._followerTransform.Find("Life(Clone)").gameObject.SetActive(true);
		this._followerCostLabel = this._followerTransform.Find("Cost(Clone)/CostLabel").GetComponent<UILabel>();
		this._followerTransform.Find("Cost(Clone)").gameObject.SetActive(true);
		this._followerNameLabel = this._followerTransform.Find("Name(Clone)/NameLabel").GetComponent<UILabel>();
		this._followerTransform.Find("Name(Clone)").gameObject.SetActive(true);
		this._followerTransform.Find("CardBase").GetComponent<MeshRenderer>().material = BaseTexture;
		this.CardBaseInit(this._followerTransform);
		specularObj = this._followerTransform.Find("SpecularUnit").gameObject;
		specularMaterial = toolbox.LoadObject<Material>(toolbox.GetAssetTypePath("UnitCardFrameSpecularMat", Cute.ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus, true), true, false);
		specularTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Unit_a_4", Cute.ResourcesManager.AssetLoadPathType.CardFrameTextureCommon, true), true, false);
		specularTexture2 = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Unit_n_4", Cute.ResourcesManager.AssetLoadPathType.CardFrameTextureCommon, true), true, false);
		this.CardInitSpecular(specularObj, specularMaterial, specularTexture, specularTexture2);
	}

	/// <summary>
	/// Turns the specular mesh 180 degrees around Y and rebinds the material's shader to the one
	/// found by the same name. Reading renderer.material after assigning it yields the renderer's
	/// own instance, so the two textures are set on that instance and not on the loaded asset. The
	/// layer value is used as given.
	/// </summary>
	private void CardInitSpecular(GameObject specularObj, Material specularMaterial, Texture specularTexture0, Texture specularTexture1)
	{
		if (specularObj != null)
		{
			specularObj.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			specularMaterial.shader = Shader.Find(specularMaterial.shader.name);
			specularObj.GetComponent<MeshRenderer>().material = specularMaterial;
			specularObj.GetComponent<MeshRenderer>().material.SetTexture("_AOREFSPEC", specularTexture0);
			specularObj.GetComponent<MeshRenderer>().material.SetTexture("_BumpMap", specularTexture1);
			specularObj.SetActive(true);
			specularObj.layer = 18;
		}
	}

	/// <summary>
	/// True as soon as DetailInit has created at least one detail card.
	/// </summary>
	public bool canMyPageCardMove()
	{
		return this._followerCardObj != null || this._spellCardObj != null || this._amuletCardObj != null;
	}

	/// <summary>
	/// Acts only after the circle is laid out (_scene 1), when something is selected, and when the
	/// index changed since the last call. _oldIndex starts at 0, and DetailInit has already shown
	/// the initial selection.
	/// </summary>
	public void UpdateSelectCard()
	{
		if (this._scene != 1)
		{
			return;
		}
		int nowSelIndex = this.cardMoveManager.getNowSelIndex();
		if (nowSelIndex <= -1)
		{
			return;
		}
		if (this._oldIndex == nowSelIndex)
		{
			return;
		}
		// Read before _oldIndex is overwritten. IsAfterEvolution ignores its argument and returns
		// the current flag. If the follower was showing evolved values, the new card is redrawn
		// even when it shares the same id, which restores its base values.
		bool forceGraphicChange = this.IsAfterEvolution(this._oldIndex);
		this._oldIndex = nowSelIndex;
		this.settingCard(nowSelIndex, forceGraphicChange);
	}

	/// <summary>
	/// Ignores indices outside _cardList and repeats of the shown id unless forced. Otherwise it
	/// updates CardDetail with the card's NormalCardId, fills the labels of the detail card for its
	/// type and hides the other two. It then copies the circle card's art onto that detail card.
	/// </summary>
	private void settingCard(int nowIndex, bool forceGraphicChange = false)
	{
		if (nowIndex < 0 || nowIndex >= this._cardList.Count)
		{
			return;
		}
		int ids = this._cardList[nowIndex].ids;
		if (this._previousCenterCardId == ids && !forceGraphicChange)
		{
			return;
		}
		this._previousCenterCardId = ids;
		CardParameter cardParameterFromId = CardMaster.GetInstance(CardMaster.UseType.Default).GetCardParameterFromId(ids);
		this.CardDetail.UpdateCardData(cardParameterFromId.NormalCardId);
		this._currentCardType = cardParameterFromId.CharType;
		switch (this._currentCardType)
		{
		case CardBasePrm.CharaType.NORMAL:
			// Only the follower branch clears the evolved flag, since only followers switch to
			// evolved values.
			this._isAfterEvo = false;
			this._followerAtkLabel.text = this._cardList[nowIndex].Atks;
			this._followerLifeLabel.text = this._cardList[nowIndex].lifes;
			this._followerCostLabel.text = this._cardList[nowIndex].Cost;
			this._followerNameLabel.text = this._cardList[nowIndex].Names;
			Global.SetRepositionNameLabel(this._followerNameLabel, this._cardList[nowIndex].Names, false);
			this._followerCardObj.gameObject.SetActive(false);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._followerAtkLabel, this._cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._followerCostLabel, this._cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._followerLifeLabel, this._cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(this._followerNameLabel, this._cardList[nowIndex].isPremiere);
			this._followerCardObj.gameObject.SetActive(true);
			if (this._spellCardObj != null)
			{
				this._spellCardObj.gameObject.SetActive(false);
			}
			if (this._amuletCardObj != null)
			{
				this._amuletCardObj.gameObject.SetActive(false);
			}
			break;
		case CardBasePrm.CharaType.SPELL:
			this._spellNameLabel.text = this._cardList[nowIndex].Names;
			Global.SetRepositionNameLabel(this._spellNameLabel, this._cardList[nowIndex].Names, false);
			this._spellCostLabel.text = this._cardList[nowIndex].Cost;
			this._spellCardObj.gameObject.SetActive(false);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._spellCostLabel, this._cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(this._spellNameLabel, this._cardList[nowIndex].isPremiere);
			this._spellCardObj.gameObject.SetActive(true);
			if (this._followerCardObj != null)
			{
				this._followerCardObj.gameObject.SetActive(false);
			}
			if (this._amuletCardObj != null)
			{
				this._amuletCardObj.gameObject.SetActive(false);
			}
			break;
		case CardBasePrm.CharaType.FIELD:
		case CardBasePrm.CharaType.CHANT_FIELD:
			this._amuletNameLabel.text = this._cardList[nowIndex].Names;
			Global.SetRepositionNameLabel(this._amuletNameLabel, this._cardList[nowIndex].Names, false);
			this._amuletCostLabel.text = this._cardList[nowIndex].Cost;
			this._amuletCardObj.gameObject.SetActive(false);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._amuletCostLabel, this._cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(this._amuletNameLabel, this._cardList[nowIndex].isPremiere);
			this._amuletCardObj.gameObject.SetActive(true);
			if (this._followerCardObj != null)
			{
				this._followerCardObj.gameObject.SetActive(false);
			}
			if (this._spellCardObj != null)
			{
				this._spellCardObj.gameObject.SetActive(false);
			}
			break;
		}
		Transform transform = this._cardList[nowIndex].CardObj.transform;
		GameObject gameObject = null;
		LODGroup lodgroup = null;
		LODGroup lodgroup2 = null;
		CardBasePrm.CharaType currentCardType = this._currentCardType;
		switch (currentCardType)
		{
		case CardBasePrm.CharaType.NORMAL:
			gameObject = this._followerCardObj.gameObject;
			lodgroup = transform.GetComponent<LODGroup>();
			lodgroup2 = this._followerTransform.GetComponent<LODGroup>();
			break;
		case CardBasePrm.CharaType.SPELL:
			gameObject = this._spellCardObj.gameObject;
			lodgroup = transform.GetComponent<LODGroup>();
			lodgroup2 = this._spellCardTransform.GetComponent<LODGroup>();
			break;
		default:
			if (currentCardType == CardBasePrm.CharaType.FIELD || currentCardType == CardBasePrm.CharaType.CHANT_FIELD)
			{
				gameObject = this._amuletCardObj.gameObject;
				lodgroup = transform.GetComponent<LODGroup>();
				lodgroup2 = this._amuletCardTransform.GetComponent<LODGroup>();
			}
			break;
		}
		// lods belongs to the detail clone and lods2 to the circle card. For each LOD level,
		// renderer 0 of the clone takes the circle card's shared materials, so the clone shows the
		// selected card's art. The loop count comes from the clone's LODs.
		LOD[] lods = lodgroup2.GetLODs();
		LOD[] lods2 = lodgroup.GetLODs();
		for (int i = 0; i < lods.Length; i++)
		{
			LOD lod = lods[i];
			LOD lod2 = lods2[i];
			lod.renderers[0].sharedMaterials = lod2.renderers[0].sharedMaterials;
		}
		gameObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Recomputes every circle card's height and scale from its current world z. Cards with z below
	/// -7.3 are lifted and enlarged by an easeInExpo of how far past -7.3 they are; cards at or
	/// above -7.3 get 0. For example, z = -7.8 gives an input of 0.5, y becomes 100 times the eased
	/// value, and x and y scale move from 80 toward 100 while z scale stays 64.
	/// </summary>
	public void SetCardTransform()
	{
		for (int i = 0; i < this._cardList.Count; i++)
		{
			float num;
			if (this._cardList[i].CardObj.transform.position.z < -7.3f)
			{
				Vector3 position = this._cardList[i].CardObj.transform.position;
				num = MotionUtils.GetEase(Mathf.Abs(position.z + 7.3f), MotionUtils.EaseType.easeInExpo);
			}
			else
			{
				num = 0f;
			}
			this._cardList[i].CardObj.transform.localPosition = new Vector3(this._cardList[i].CardObj.transform.localPosition.x, 100f * num, this._cardList[i].CardObj.transform.localPosition.z);
			this._cardList[i].CardObj.transform.localScale = this.CARD_SCALE_NORMAL + (this.CARD_SCALE_BIG - this.CARD_SCALE_NORMAL) * num;
		}
	}

	public void PlayCardRotationAnime(int index, bool isRightRotate)
	{
		base.StartCoroutine(this.RunCardRotationAnime(index, isRightRotate));
	}

	/// <summary>
	/// Resets the detail card's angle and waits one frame. It then snaps the holder to a Y angle of
	/// -90 for a right rotation or +90 for a left one, and tweens it back to 0 over 1.5 s with
	/// easeOutExpo.
	/// </summary>
	private IEnumerator RunCardRotationAnime(int index, bool isRightRotate)
	{
		this.CardDetail.ResetAngleCardObj();
		yield return null;
		if (isRightRotate)
		{
			this.CardDetailTweenObj.transform.rotation = Quaternion.Euler(new Vector3(this.CardDetailTweenObj.transform.rotation.x, -90f, this.CardDetailTweenObj.transform.rotation.z));
			iTween.RotateTo(this.CardDetailTweenObj.gameObject, iTween.Hash(new object[]
			{
				"y",
				0f,
				"time",
				1.5f,
				"easetype",
				iTween.EaseType.easeOutExpo
			}));
		}
		else
		{
			this.CardDetailTweenObj.transform.rotation = Quaternion.Euler(new Vector3(this.CardDetailTweenObj.transform.rotation.x, 90f, this.CardDetailTweenObj.transform.rotation.z));
			iTween.RotateTo(this.CardDetailTweenObj.gameObject, iTween.Hash(new object[]
			{
				"y",
				0f,
				"time",
				1.5f,
				"easetype",
				iTween.EaseType.easeOutExpo
			}));
		}
	}

	/// <summary>
	/// Switches the follower detail card between base and evolved values each time it is called for
	/// an evolvable index.
	/// </summary>
	public void ChangeEvoDisplay(int index)
	{
		if (!this.isEvo(index))
		{
			return;
		}
		if (index >= this._cardList.Count)
		{
			return;
		}
		if (index <= -1)
		{
			return;
		}
		// Renderer.materials returns a copy of the array, so the slots can be replaced here and
		// assigned back below. Slot 1 takes the card art (the third argument is true for the
		// evolved look), and slot 2 takes the class icon.
		LODGroup component = this._followerTransform.GetComponent<LODGroup>();
		LOD[] lods = component.GetLODs();
		Material[] materials = lods[0].renderers[0].materials;
		CardParameter cardParameterFromId = CardMaster.GetInstance(CardMaster.UseType.Default).GetCardParameterFromId(this._cardList[index].ids);
		if (!this._isAfterEvo)
		{
			this._isAfterEvo = true;
			this._followerCostLabel.text = this._cardList[index].Evo_Costs;
			this._followerLifeLabel.text = this._cardList[index].Evo_lifes;
			this._followerAtkLabel.text = this._cardList[index].Evo_Atks;
			this._followerNameLabel.text = this._cardList[index].Evo_Names;
			materials[1] = Cute.Toolbox.ResourcesManager.FindCardMaterial(cardParameterFromId.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, true, false);
		}
		else
		{
			this._isAfterEvo = false;
			this._followerCostLabel.text = this._cardList[index].Cost;
			this._followerLifeLabel.text = this._cardList[index].lifes;
			this._followerAtkLabel.text = this._cardList[index].Atks;
			this._followerNameLabel.text = this._cardList[index].Names;
			materials[1] = Cute.Toolbox.ResourcesManager.FindCardMaterial(cardParameterFromId.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, false, false);
		}
		materials[2] = CardCreatorBase.getSharedClassIconMaterial(this._cardList[index].clan);
		// Every LOD level gets the same materials, except slot 0, which keeps each renderer's own
		// first material.
		foreach (LOD lod in lods)
		{
			Renderer renderer = lod.renderers[0];
			materials[0] = renderer.materials[0];
			renderer.sharedMaterials = materials;
		}
	}

	public bool IsAfterEvolution(int index)
	{
		return this._isAfterEvo;
	}

	public bool isEvo(int index)
	{
		// The null and range checks run before the list is indexed, so out-of-range or negative
		// indices return false instead of throwing.
		return this._cardList != null && index < this._cardList.Count && index > -1 && this._cardList[index].EvolOk;
	}

	/// <summary>
	/// Moves a point by distance speed along an angle in degrees within the XZ plane, leaving y
	/// unchanged. For example, angle 0 with speed 2650 adds 2650 to x.
	/// </summary>
	private Vector3 MoveAngle(Vector3 my, float angle, float speed)
	{
		float num = Mathf.Cos(angle * 3.1415927f / 180f) * speed;
		float num2 = Mathf.Sin(angle * 3.1415927f / 180f) * speed;
		return new Vector3(my.x + num, my.y, my.z + num2);
	}

	/// <summary>
	/// Returns the same list object this component uses.
	/// </summary>
	public List<UIBase_CardManager.CardObjData> getCardList()
	{
		return this._cardList;
	}

	private void OnDestroy()
	{
		this.CardAllDelete();
	}

	/// <summary>
	/// Releases the asset group collected by DetailInit and destroys every circle card, nulling its
	/// list entry. It then replaces _cardList with an empty list, so later settingCard and isEvo
	/// calls see a count of 0. It also destroys the follower and spell detail clones and clears
	/// their fields.
	/// </summary>
	private void CardAllDelete()
	{
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this._cardListAssetPath);
		this._cardListAssetPath.Clear();
		if (this._cardList != null)
		{
			foreach (UIBase_CardManager.CardObjData cardObjData in this._cardList)
			{
				UnityEngine.Object.Destroy(cardObjData.CardObj);
			}
			for (int i = 0; i < this._cardList.Count; i++)
			{
				this._cardList[i] = null;
			}
		}
		this._cardList = new List<UIBase_CardManager.CardObjData>();
		UnityEngine.Object.Destroy(this._followerCardObj);
		this._followerCardObj = null;
		UnityEngine.Object.Destroy(this._spellCardObj);
		this._spellCardObj = null;
	}

	public void MoveInCameraCard()
	{
		this.SaveCameraFirstPosition();
		// The camera starts 2000 units above its rest position and eases back to it in local space
		// over 0.3 s.
		this.CameraCard.transform.localPosition = this._cameraCardPos + Vector3.up * 2000f;
		iTween.MoveTo(this.CameraCard.gameObject, iTween.Hash(new object[]
		{
			"position",
			this._cameraCardPos,
			"time",
			0.3f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeOutExpo
		}));
	}

	/// <summary>
	/// Tries to reload the deck used in the last battle. It returns true once a load request has
	/// gone to UIManager. The out format tells Update where to look next: Max after a default deck
	/// was stored, otherwise the stored format.
	/// </summary>
	private bool LoadLastBattleDeck(out Wizard.Format format)
	{
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
		bool isdefdeck = Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK);
		int num = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
		Wizard.Format format2 = (Wizard.Format)Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE);
		// Max and HoFOnlyMenu are not searched as deck formats, so they fall back to Unlimited.
		if (format2 == Wizard.Format.Max || format2 == Wizard.Format.HoFOnlyMenu)
		{
			format2 = Wizard.Format.Unlimited;
		}
		if (isdefdeck)
		{
			format = Wizard.Format.Max;
			if (dataMgr.GetDefaultDeckList().ContainsKey(num))
			{
				UIManager.GetInstance().MyPageHomeCardLoadDefaultDeck(base.gameObject, num, this._circleCardLayer);
				return true;
			}
		}
		else
		{
			format = format2;
			string value = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST);
			List<int> list = LitJson.JsonMapper.ToObject<List<int>>(value);
			long num2;
			bool flag = long.TryParse(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID), out num2);
			bool flag2 = false;
			// A stored list counts only when it holds exactly 40 ids and the stored sleeve id
			// parses as a long. Such a deck is rebuilt from the stored ids even when no custom
			// deck with that id still exists.
			if (list != null && list.Count == 40 && flag)
			{
				flag2 = true;
			}
			if (dataMgr.HasCustomDeckById(format2, num) || flag2)
			{
				DeckData deckData;
				if (flag2)
				{
					deckData = new DeckData(Wizard.Format.Max, false);
					long.TryParse(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID), out num2);
					list = UIManager.GetInstance().getUIBase_CardManager().SortIDList(list, CardMaster.UseType.Default);
					deckData.SetCardIdList(list);
					deckData.SetDeckSleeveID(num2);
					deckData.SetDeckIsComplete(true);
				}
				else
				{
					deckData = dataMgr.GetCustomDeck_UsingDeckId(num, format2);
				}
				// A deck that is not displayable is not loaded, and the method falls through to
				// return false.
				if (deckData.IsDisplayable())
				{
					UIManager.GetInstance().MyPageHomeCardLoadDeck(base.gameObject, deckData, this._circleCardLayer, format2);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Number of ids picked in Update state 1, one per type found, so at most 3.
	/// </summary>
	public int GetDetailCardCount()
	{
		return this._circleViewCardList.Count;
	}

	/// <summary>
	/// Each state waits for UIManager and then advances. State 1 makes CardLoadFinish true; state 3
	/// is final until ReloadCardCircle resets it.
	/// </summary>
	private void Update()
	{
		switch (this._cardViewState)
		{
		case 0:
			// Called every frame while the Wizard setup is still unfinished.
			UIManager.GetInstance().CreatFadeBlack();
			if (UIManager.GetInstance().IsWizardSetupFinish())
			{
				// Raises the view-change lock count; state 2 lowers it again once all cards exist.
				UIManager.GetInstance().Force_Increment_LockCountChangeView();
				this._cardViewState++;
				DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
				Wizard.Format format;
				if (this.LoadLastBattleDeck(out format))
				{
				}
				else
				{
					DeckData deckData = null;
					// The format is Max only after a stored default deck was not found, and in
					// that case custom decks are not searched.
					if (format != Wizard.Format.Max)
					{
						for (int i = 0; i < dataMgr.GetCustomDeckNum(format); i++)
						{
							DeckData deckData2 = dataMgr.GetCustomDeck_UsingOffset(format, i);
							if (deckData2.IsDisplayable())
							{
								deckData = deckData2;
								break;
							}
						}
					}
					if (deckData != null)
					{
						UIManager.GetInstance().MyPageHomeCardLoadDeck(base.gameObject, deckData, this._circleCardLayer, deckData.Format);
					}
					else
					{
						// Tries keys 0 to Count-1 and loads the first that exists. For example,
						// keys {1, 2} give a count of 2, so key 0 is tried, then key 1 is loaded.
						for (int j = 0; j < dataMgr.GetDefaultDeckList().Count; j++)
						{
							if (dataMgr.GetDefaultDeckList().ContainsKey(j))
							{
								UIManager.GetInstance().MyPageHomeCardLoadDefaultDeck(base.gameObject, j, this._circleCardLayer);
								break;
							}
						}
					}
				}
			}
			break;
		case 1:
			if (UIManager.GetInstance().isCardCreatEnd())
			{
				this._cardViewState++;
				this.initCard();
				List<UIBase_CardManager.CardObjData> cardListObjs = UIManager.GetInstance().getCardListObjs();
				this._circleViewCardList = new List<int>();
				bool flag = false;
				bool flag2 = false;
				bool flag3 = false;
				// Collects the first spell, follower and amulet id in deck order, so the list
				// order follows the deck rather than the type. The loop stops early once all three
				// are found.
				for (int k = 0; k < cardListObjs.Count; k++)
				{
					CardBasePrm.CharaType charType = Wizard.CardMaster.GetInstance(CardMaster.UseType.Default).GetCardParameterFromId(cardListObjs[k].ids).CharType;
					if (!flag && charType == CardBasePrm.CharaType.SPELL)
					{
						this._circleViewCardList.Add(cardListObjs[k].ids);
						flag = true;
					}
					if (!flag2 && charType == CardBasePrm.CharaType.NORMAL)
					{
						this._circleViewCardList.Add(cardListObjs[k].ids);
						flag2 = true;
					}
					if (!flag3 && (charType == CardBasePrm.CharaType.FIELD || charType == CardBasePrm.CharaType.CHANT_FIELD))
					{
						this._circleViewCardList.Add(cardListObjs[k].ids);
						flag3 = true;
					}
					if (flag2 && flag && flag3)
					{
						break;
					}
				}
				UIManager.GetInstance().CardLoadSelect(base.gameObject, this._circleViewCardList, this._circleCardLayer, false, null, true, CardMaster.UseType.Default);
			}
			break;
		case 2:
			if (UIManager.GetInstance().isCardCreatEnd())
			{
				this._cardViewState++;
				UIManager.GetInstance().Force_Decrement_LockCountChangeView();
				// The detail card opens on whatever the menu currently has selected.
				base.StartCoroutine(this.DetailInit(this.cardMoveManager.getNowSelIndex()));
			}
			break;
		}
	}

	/// <summary>
	/// Works only in the finished state. It clears the cards and restarts at state 0, so Update
	/// loads a deck again on the next frames.
	/// </summary>
	public void ReloadCardCircle()
	{
		if (this._cardViewState == 3)
		{
			this.CardAllDelete();
			this._cardViewState = 0;
		}
	}

	/// <summary>
	/// Centre of the card circle; circle cards are parented here and face it.
	/// </summary>
	public GameObject CardOyaObj;

	public GameObject CardDetailOya;

	/// <summary>
	/// Parent of the detail card clones; its Y rotation is animated when switching cards.
	/// </summary>
	[SerializeField]
	private GameObject CardDetailTweenObj;

	[SerializeField]
	private MyPageCardDetail m_CardDetail;

	/// <summary>
	/// Circle cards from UIManager, indexed by the menu's selection index.
	/// </summary>
	private List<UIBase_CardManager.CardObjData> _cardList;

	/// <summary>
	/// Detail clones, one per card type; each stays null until DetailInit finds a card of that
	/// type.
	/// </summary>
	private GameObject _followerCardObj;

	private GameObject _spellCardObj;

	private GameObject _amuletCardObj;

	private Transform _followerTransform;

	private Transform _spellCardTransform;

	private Transform _amuletCardTransform;

	private UILabel _followerCostLabel;

	private UILabel _followerLifeLabel;

	private UILabel _followerAtkLabel;

	private UILabel _followerNameLabel;

	private UILabel _spellNameLabel;

	private UILabel _spellCostLabel;

	private UILabel _amuletNameLabel;

	private UILabel _amuletCostLabel;

	/// <summary>
	/// Whether the shown follower currently shows evolved values; one flag for whichever follower
	/// is shown.
	/// </summary>
	private bool _isAfterEvo;

	/// <summary>
	/// Supplies the selected index through getNowSelIndex.
	/// </summary>
	[SerializeField]
	private MyPageCharaMenu cardMoveManager;

	[SerializeField]
	private GameObject CameraCard;

	private Vector3 _cameraCardPos;

	private bool _cameraPositionInitializeEnd;

	/// <summary>
	/// These four values name the states of _cardViewState, which Update compares as plain numbers.
	/// </summary>
	private const int CARD_VIEW_STATE_FIRST = 0;

	private const int CARD_VIEW_STATE_LOAD_WAIT = 1;

	private const int CARD_VIEW_STATE_CREATE_WAIT = 2;

	private const int CARD_VIEW_STATE_FINISH = 3;

	private int _cardViewState;

	private int _circleCardLayer;

	private readonly string CIRCLE_VIEW_LAYER_NAME = "MyPageCardList";

	private readonly Vector3 CARD_SCALE_NORMAL = new Vector3(80f, 80f, 64f);

	private readonly Vector3 CARD_SCALE_BIG = new Vector3(100f, 100f, 64f);

	private int _oldIndex;

	/// <summary>
	/// Asset paths taken over in DetailInit and released together by CardAllDelete.
	/// </summary>
	private List<string> _cardListAssetPath = new List<string>();

	/// <summary>
	/// MAX until a card type has been read.
	/// </summary>
	private CardBasePrm.CharaType _currentCardType = CardBasePrm.CharaType.MAX;

	private IList<int> _circleViewCardList = new List<int>();

	private const float CARD_ROTATION_ANIM_ANGLE_Y = 90f;

	private const float CARD_ROTATION_ANIM_TIME = 1.5f;

	private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;

	/// <summary>
	/// -1 before the first initCard, 0 while cards are being placed, 1 once selection updates are
	/// accepted.
	/// </summary>
	private int _scene = -1;

	/// <summary>
	/// Id currently shown by settingCard; -1 means none, so the next card always draws.
	/// </summary>
	private int _previousCenterCardId = -1;
}

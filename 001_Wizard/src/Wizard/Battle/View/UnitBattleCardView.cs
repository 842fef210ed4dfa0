/*
 * Displays a card with attack and life, fetching voice data from CardVoiceInfoCache. LoadResource
 * starts all of the card's asset loads side by side, and UnloadResource lowers the effect
 * reference counts those loads raised. Parameter updates write attack and life to both the field
 * and the normal label sets of CardTemplate, and ResetCardView restores base values and colours on
 * them. It also shows an attack-finished marker on the player's own cards and builds a frame
 * effect control that reads CardTemplate through a lambda.
 */
using Cute;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard.Battle.View
{
	using static Cute.Toolbox;
	public class UnitBattleCardView : BattleCardView
    {
        public UnitBattleCardView(BuildInfo buildInfo) : base(buildInfo)
		{
		}

        public override void InitializeVoiceInfo(int cardID)
        {
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle(CardInfo.CardId);
        }

        public override VfxBase LoadResource()
		{
			var vfxBase = base.LoadResource();

			// These loads do not depend on each other, so they run in parallel; the material is
			// applied inside the LoadAsset callback rather than in a later step.
			var parallelVfx = ParallelVfxPlayer.Create();
			parallelVfx.Register(vfxBase);

			var cardParameter = CardInfo.BaseParameter;
			var baseCardParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardParameter.NormalCardId);

			// The asset is requested by the normal card's resource ID, while the callback looks up
			// the material by this card's own resource ID.
			var loadUnitMaterialVfx = _resourceMgr.LoadAsset(baseCardParameter.ResourceCardId.ToString(), ResourcesManager.AssetLoadPathType.UnitCardMaterial, () =>
			{
				// 毎回商品カードのマテリアルから変異カードのマテリアル参照がとれないため、バトルカードがもっているマテリアルを使用して差し替えを行う。
				var material = ResourcesManager.FindCardMaterial(cardParameter.ResourceCardId, ResourcesManager.AssetLoadPathType.UnitCardMaterial);
				CardShaderDefine.ReplaceShader(material);
				var parentObj = GameObject.transform.Find("CardObj");
				UnitCardCreator.SetupUnitCardMaterialToCardMesh(parentObj, cardParameter, material);
			});
			parallelVfx.Register(loadUnitMaterialVfx);

			// Both the unevolved and the evolved attack effects are loaded up front, matching the
			// two decrements in UnloadResource.
			parallelVfx.Register(LoadAttackEffect(cardParameter.AtkEffectParameter, false));
			parallelVfx.Register(LoadAttackEffect(cardParameter.AtkEffectParameter, true));

			// Only the first evolution sound entry is loaded, as s/<name>.acb, and only when the
			// array is non-empty.
			if (cardParameter.EvolSePath.Length > 0)
			{
				var addResourcesVfx = _resourceMgr.LoadAsset("s/" + cardParameter.EvolSePath[0] + ".acb");
				parallelVfx.Register(addResourcesVfx);
			}

			// EvoSkillSe is read with the same index, so it must be at least as long as
			// EvoSkillEffectPath.
			for (int i = 0; i < cardParameter.EvoSkillEffectPath.Length; i++)
			{
				var path = cardParameter.EvoSkillEffectPath[i];
				var category = ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.Effect2D, true);
				var se = cardParameter.EvoSkillSe[i];
				var loadEffectBattleVfx = _resourceMgr.LoadEffectBattle(category, path, se);
				parallelVfx.Register(loadEffectBattleVfx);
			}

			return parallelVfx;
		}

		private VfxBase LoadAttackEffect(CardParameter.AttackEffectParameter attackEffectParameter, bool isEvolve)
		{
			// Loads one attack effect, unevolved or evolved according to isEvolve, together with
			// its matching sound.
			var path = attackEffectParameter.GetEffectPath(isEvolve);
			var category = ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.Effect2D, true);
			return _resourceMgr.LoadEffectBattle(category, path, attackEffectParameter.GetSe(isEvolve));
		}

		public override VfxBase UnloadResource()
		{
			var vfxBase = base.UnloadResource();

			// The decrements below mirror the effect loads in LoadResource: the two attack paths
			// plus each evolution skill path. They are skipped when IsLoadResorces is false.
			if (!IsLoadResorces)
			{
				return vfxBase;
			}

			var parallelVfx = ParallelVfxPlayer.Create();
			parallelVfx.Register(vfxBase);

			var cardParameter = CardInfo.BaseParameter;

			// エフェクトの参照カウンタをデクリメント
			var decrementNoEvoEffectBattleRefCountVfx = _resourceMgr.DecrementEffectBattleRefCount(cardParameter.AtkEffectParameter.GetEffectPath(false));
			parallelVfx.Register(decrementNoEvoEffectBattleRefCountVfx);

			var decrementEvoEffectBattleRefCountVfx = _resourceMgr.DecrementEffectBattleRefCount(cardParameter.AtkEffectParameter.GetEffectPath(true));
			parallelVfx.Register(decrementEvoEffectBattleRefCountVfx);

			for (int i = 0; i < cardParameter.EvoSkillEffectPath.Length; i++)
			{
				var path = cardParameter.EvoSkillEffectPath[i];
				var decrementEvoSkillEffectBattleRefCountVfx = _resourceMgr.DecrementEffectBattleRefCount(path);
				parallelVfx.Register(decrementEvoSkillEffectBattleRefCountVfx);
			}

			return parallelVfx;
		}

		public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
		{
			// カード効果で変更した能力値を更新.
			base.UpdateParameterView(offence, life, cost, name, isOnField);

			// ハンドに加えて手札の場合はリカバリー時に更新する。
			if (isRecovery)
			{
				// Hand labels are written directly only during recovery; the Update calls below
				// run every time.
				_handParameter._attackLabel.text = offence.ToString();
				_handParameter._lifeLabel.text = life.ToString();
				_handParameter._costLabel.text = cost.ToString();
			}

			// 能力値に依存した表示更新.
			UpdateOffence(offence);
			UpdateLife(life);
			UpdateCost(cost);
		}

		public override void UpdateOffence(int offence)
		{
			// フィールドカード.
			CardTemplate.AtkLabelTemp.text = offence.ToString();
			// 通常カード. 
			CardTemplate.NormalAtkLabelTemp.text = offence.ToString();
		}

		public override void UpdateLife(int life)
		{
			// フィールドカード.
			CardTemplate.LifeLabelTemp.text = life.ToString();
			// 通常カード.
			CardTemplate.NormalLifeLabelTemp.text = life.ToString();
		}

		// 通常カードとフィールドカードの両方の差分.
		public override void SetTillingAndOffset(Vector2 tilling, Vector2 offset)
		{
			// Renderer.materials gives each renderer its own material instances, so changing slot
			// 1 here does not reach other cards; both field meshes get the same tiling and offset.
			var parentObj = GameObject.transform.Find("CardObj");
			var normalMesh = parentObj.transform.Find("NormalField").GetComponent<MeshRenderer>();
			var evolMesh = parentObj.transform.Find("EvolField").GetComponent<MeshRenderer>();

			normalMesh.materials[1].mainTextureScale = tilling;
			normalMesh.materials[1].mainTextureOffset = offset;
			evolMesh.materials[1].mainTextureScale = tilling;
			evolMesh.materials[1].mainTextureOffset = offset;
		}

		public override VfxBase ShowAttackFinished()
		{
			// Only the player's own cards get the marker; opponent cards return NullVfx.
			if (!CardInfo.IsPlayer)
			{
				return NullVfx.GetInstance();
			}

			return InstantVfx.Create(() =>
			{
				// The marker is created once on first show and reused; later calls only reactivate
				// it.
				if (_attackFinished == null)
				{
					var objList = new List<GameObject>();

					// リソースロード.
					// 常にUI効果でロード実施.
					GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/AttackFinished");
					var prefab = GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/AttackFinished");

					_attackFinished = GameObject.Instantiate(prefab);

					// Atlasの割当.
					objList.Add(_attackFinished);
					UIManager.GetInstance().AttachAtlas(objList);

					// ぶら下げ.
					AttachChild("AttackFinished", _attackFinished, false);

					//! 座標と向きとスケールを調整.
					_attackFinished.transform.localPosition = new Vector3(0f, 0f, -0.1f);
					_attackFinished.transform.localEulerAngles = Vector3.zero;
					_attackFinished.transform.localScale = new Vector3(1, 1, 1);
				}

				_attackFinished.SetActive(true);
			});
		}

		public override void HideAttackFinished()
		{
			// Does nothing if the marker was never created.
			if (_attackFinished != null)
			{
				// アクティブオフ.
				_attackFinished.SetActive(false);
			}
		}

        public override VfxBase ResetCardView(CardParameter baseParameter)
        {
            // Restores the base cost through UpdateCostWithoutFixedUse, plus the base attack and
            // life. Both label sets get white text with the default attack and health frame
            // colours, then the base reset runs.
            UpdateCostWithoutFixedUse(baseParameter.Cost);
            UpdateOffence(baseParameter.Atk);
            CardTemplate.AtkLabelTemp.color = Color.white;
            CardTemplate.NormalAtkLabelTemp.color = Color.white;
            CardTemplate.AtkLabelTemp.effectColor = Global.CARD_LABEL_FRAME_ATTACK_COLOR;
            CardTemplate.NormalAtkLabelTemp.effectColor = Global.CARD_LABEL_FRAME_ATTACK_COLOR;
            UpdateLife(baseParameter.Life);
            CardTemplate.LifeLabelTemp.color = Color.white;
            CardTemplate.NormalLifeLabelTemp.color = Color.white;
            CardTemplate.LifeLabelTemp.effectColor = Global.CARD_LABEL_FRAME_HEALTH_COLOR;
            CardTemplate.NormalLifeLabelTemp.effectColor = Global.CARD_LABEL_FRAME_HEALTH_COLOR;

            return base.ResetCardView(baseParameter);
        }

        /// <summary>
        /// CardTemplate is passed as a lambda, so the control reads the template current at each
        /// use.
        /// </summary>
        protected override InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo) => new UnitInPlayCardFrameEffectControl(() => CardTemplate, buildInfo._getIsAbleToAttack, buildInfo._getIsUnableToAttackClass);

        public override void SetNormalLabelEnable(bool isEnable)
        {
            base.SetNormalLabelEnable(isEnable);
            // Also toggles the normal attack and life labels.
            CardTemplate.NormalAtkLabelTemp.enabled = isEnable;
            CardTemplate.NormalLifeLabelTemp.enabled = isEnable;
        }
    }
}

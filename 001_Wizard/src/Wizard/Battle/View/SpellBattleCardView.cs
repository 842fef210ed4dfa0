/*
 * Displays a card that shows only a cost and fetches its voice data from CardVoiceInfoCache by
 * CardInfo.CardId. LoadResource chains the base load, the spell material, the rarity material and
 * a final step that installs them on the mesh, in that order. Attack and life updates do nothing,
 * so parameter updates refresh only the cost. The in-play frame effect is a null control.
 */
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	public class SpellBattleCardView : BattleCardView
	{
		public SpellBattleCardView(BuildInfo buildInfo) : base(buildInfo)
		{
		}

        public override void InitializeVoiceInfo(int cardID)
        {
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle(CardInfo.CardId);
        }

        public override VfxBase LoadResource()
		{
			var vfxBase = base.LoadResource();
			var cardMaster = CardMaster.GetInstanceForBattle();

			// Sequential, so the final instant step runs only after the loads registered before
			// it.
			var sequentialVfx = SequentialVfxPlayer.Create();
			sequentialVfx.Register(vfxBase);

			var cardParameter = CardInfo.BaseParameter;
			// Found here and captured, so the lookup happens when LoadResource is called, not when
			// the step plays.
			var parentObj = GameObject.transform.Find("CardObj");

			var resourceCardId = cardMaster.GetCardParameterFromId(cardParameter.NormalCardId).ResourceCardId.ToString(); // CardMaster.UseType.Normalのカードから取得(CardMaster.UseType.Mutationで、.ResourceCardId が取れなかったため)
			// Mutation cards use the mutation spell material path and others the normal one, both
			// keyed by the normal card's resource ID.
			var assetTypePath = ResourcesManager.GetAssetTypePath(resourceCardId,
				(CardMaster.IsMutationCardCheck(cardParameter.BaseCardId)) ? Cute.ResourcesManager.AssetLoadPathType.MutationSpellCardMaterial : Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false);
			sequentialVfx.Register(new WaitLoadResourceVfx(new[] { assetTypePath }));

			sequentialVfx.Register(_resourceMgr.LoadRerityMaterial(true, true, cardParameter.Rarity));
			sequentialVfx.Register(InstantVfx.Create(() =>
			{
				var material = ResourcesManager.FindCardMaterial(cardParameter.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false, CardMaster.IsMutationCardCheck(cardParameter.BaseCardId));
				CardShaderDefine.ReplaceShader(material);

				var skillTransform = parentObj.Find("Skill");
				var lodGroup = skillTransform.GetComponent<LODGroup>();
				// レイヤー変更.
				UIManager.GetInstance().SetLayerRecursive(skillTransform, 10);

				var rerityMaterial = _resourceMgr.GetRerityMaterial(true, true, cardParameter.Rarity);
                SetupMaterialSelfShader(rerityMaterial);
                // The material order is rarity, card art, class icon; the same array goes to the
                // first renderer of every LOD level.
                var sharedMaterials = new[]{
					rerityMaterial,
					material,
					CardCreatorBase.getSharedClassIconMaterial(cardParameter.Clan)
				};
                foreach (var lod in lodGroup.GetLODs())
                {
                    lod.renderers[0].sharedMaterials = sharedMaterials;
                }
			}));

			return sequentialVfx;
		}

		public override VfxBase UnloadResource()
		{
			return base.UnloadResource();
		}

		public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
		{
			base.UpdateParameterView(offence, life, cost, name, isOnField);

			// ハンドに加えて手札の場合はリカバリー時に更新する。
			if (isRecovery)
			{
				// The hand cost label is written directly only during recovery; UpdateCost runs in
				// every case.
				_handParameter._costLabel.text = cost.ToString();
			}

			// 能力値に依存した表示更新.
			UpdateCost(cost);
		}

		public override void UpdateOffence(int offence)
		{
		}

		public override void UpdateLife(int life)
		{
		}

		protected override InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo) => new NullInPlayCardFrameEffectControl();
	}
}

/*
 * Battle card view for cards placed on the field. Voice info comes from the shared
 * CardVoiceInfoCache. Resource loading adds to the base load a wait on the spell-card asset
 * folder, a rarity material load, and a final step that fetches the card material, swaps its
 * shader and applies it to the card mesh. Offence and life display updates do nothing. Parameter
 * updates remove the chant count icon once the card is on the field, then always refresh the cost.
 */
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public class FieldBattleCardView : BattleCardView
    {
        #region Constructor

        public FieldBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
            // Sets the inherited playVoiceOnDeath flag for every view of this type.
            this.playVoiceOnDeath = true;
        }

        #endregion

        public override void InitializeVoiceInfo(int cardID)
        {
            // The cardID argument is not used; the lookup key is CardInfo.CardId, and the entry is
            // shared with other users of the cache.
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle(this.CardInfo.CardId);
        }

        // 発動数アイコン
        public GameObject ChantCountIcon { get; set; }

        public override VfxBase LoadResource()
        {
            // The base load is registered first, so the steps below run only after it finishes.
            VfxBase baseLoadResource = base.LoadResource();
            SequentialVfxPlayer loadResource = SequentialVfxPlayer.Create();
            loadResource.Register(baseLoadResource);

            CardParameter cardBaseParameter = this.CardInfo.BaseParameter;

            // スペルカードで使用するResourceのマテリアル番号
            string resourcePath = CardMaster.GetInstanceForBattle()
            .GetCardParameterFromId(cardBaseParameter.NormalCardId)
            .ResourceCardId.ToString();
            // The folder is derived from the ResourceCardId of the card's NormalCardId. The path
            // type is SpellCardBaseMutation when BaseCardId passes IsMutationCardCheck, and
            // SpellCard otherwise.
            string preFolderPath = Toolbox.ResourcesManager.GetAssetTypePath(resourcePath,
             CardMaster.IsMutationCardCheck(cardBaseParameter.BaseCardId) ? Cute.ResourcesManager.AssetLoadPathType.SpellCardBaseMutation : Cute.ResourcesManager.AssetLoadPathType.SpellCard
            );
            // Waits for that folder before the material lookup below runs.
            loadResource.Register(new WaitLoadResourceVfx(new string[] { preFolderPath }));
            // Loads the rarity material for the card's base rarity before the material lookup
            // step.
            loadResource.Register(_resourceMgr.LoadRerityMaterial(true, true, cardBaseParameter.Rarity));
            // Runs last in the sequence, after all the waits, so FindCardMaterial runs only once
            // those loads are done.
            loadResource.Register(InstantVfx.Create(() =>
            {

                //マテリアルカード画像のセット
                Material material = Toolbox.ResourcesManager.FindCardMaterial(
                    cardBaseParameter.ResourceCardId,
                    ResourcesManager.AssetLoadPathType.SpellCardMaterial,
                    false,
                    CardMaster.IsMutationCardCheck(cardBaseParameter.BaseCardId)
                );

                // The shader is replaced before the material is handed to the mesh setup.
                CardShaderDefine.ReplaceShader(material);

                // フィールドカードだけMeshChangeが必要
                Transform cardObject = this.GameObject.transform.Find("CardObj");
                FieldCardCreator.SetupFieldCardMaterialToCardMesh(
                    cardObject,
                    cardBaseParameter,
                    material
                );
            }));

            return loadResource;
        }

        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
            // isRecovery is always passed to the base as false; recovery is handled below by
            // writing the cost label directly.
            base.UpdateParameterView(offence, life, cost, name, isOnField, false);

            // アドブラ対応 ST-3002
            // フィールドに出したタイミングで、ここで発動数カウントを削除したい
            if (isOnField)
            {
                // Queued on ImmediateVfxMgr instead of being returned, so the chant count icon is
                // removed without the caller sequencing it.
                ImmediateVfxMgr.GetInstance().Register(new RemoveChantCountVfx(this));
            }

            // 発動数カウントを消したので、再度コストの更新処理を行う
            if (isRecovery)
            {
                // On recovery the label text is set at once from the raw cost, before UpdateCost
                // runs.
                this._handParameter._costLabel.text = cost.ToString();
            }

            // Runs on every call, whether or not the card is on the field or in recovery.
            this.UpdateCost(cost, true, true);
        }

        /// <summary>
        /// Left empty: attack changes are not shown on this view.
        /// </summary>
        public override void UpdateOffence(int offence)
        {
        }

        /// <summary>
        /// Left empty: life changes are not shown on this view.
        /// </summary>
        public override void UpdateLife(int life)
        {
        }

        public override void SetTillingAndOffset(Vector2 tilling, Vector2 offset)
        {
            //バフシェーダのタイリングをスキルデータから設定する -------------------ここから--
            Transform cardObject = this.GameObject.transform.Find("CardObj");
            // This needs a child named CardObj with a child named NormalField that has a
            // MeshRenderer, and that renderer needs at least two materials.
            var renderer = cardObject.transform.Find("NormalField").GetComponent<MeshRenderer>();
            // Only the second material (index 1) gets the tiling and offset.
            renderer.materials[1].mainTextureScale = tilling;
            renderer.materials[1].mainTextureOffset = offset;
            //バフシェーダ         ----------------------------------------------------------ここまで
        }
    }
}

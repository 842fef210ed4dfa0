/*
 * Shows, changes and hides a numeric chant-count label on a card in play. ShowChantCountVfx
 * registers instant steps that either create the icon or reuse it. To create it, the steps first
 * load the prefab, instantiate it and attach it under the card's wrap object. To reuse it, they
 * only set the label text and activate it. ChangeChantCountVfx adds a loaded effect and sound on
 * top of that. RemoveChantCountVfx only deactivates the icon, which keeps ChantCountIcon set so a
 * later show reuses the same object.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ShowChantCountVfx : VfxWithLoadingSequential
    {
        private static readonly string ICON_PREFAB_PATH = "UI/Battle/ChantCountLabel";

        public ShowChantCountVfx(BattleCardBase card, int count, IBattleResourceMgr resourceMgr)
        {
            // Negative counts are clamped, so a count of -2 is shown as "0".
            if (count < 0)
            {
                count = 0;
            }

            var fieldView = card.BattleCardView as FieldBattleCardView;
            // A view that is not a FieldBattleCardView, or a card not in play, gets no steps
            // registered, so the vfx plays nothing.
            if (fieldView == null ||
                card.IsInplay == false)
            {
                return;
            }

            if (fieldView.ChantCountIcon == null)
            {
                //詠唱カウントアイコンのプレハブをフィールドカードで使用する場合まだロードされていなければ、ロードしておく
                this.RegisterToMainVfx(InstantVfx.Create(() => { GameMgr.GetIns().GetPrefabMgr().Load(ICON_PREFAB_PATH); }));
                this.RegisterToMainVfx(InstantVfx.Create(() =>
                {
                    // The icon is checked again at play time, because it may have been created
                    // between construction and this step.
                    if (fieldView.ChantCountIcon == null)
                    {
                        var cardTemplate = card.BattleCardView.GameObject.GetComponent<CardTemplate>();
                        // Without a CardTemplate no icon is made and ChantCountIcon stays null, so
                        // the next show tries again.
                        if (cardTemplate != null)
                        {
                            var icon = NGUITools.AddChild(fieldView.ChantCountIcon, GameMgr.GetIns().GetPrefabMgr().Get(ICON_PREFAB_PATH));
                            icon.SetActive(true);
                            // The icon is re-parented under the card's wrap object at a fixed
                            // local offset with unit scale and no rotation, so it moves with the
                            // card.
                            icon.transform.parent = cardTemplate.CardWrapObjTemp.transform;
                            icon.transform.localPosition = new Vector3(21.5f, -20, -0.1f);
                            icon.transform.localScale = new Vector3(1, 1, 1);
                            icon.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                            // The number text lives on the icon's first child's UILabel. The
                            // prefab must keep that layout.
                            icon.transform.GetChild(0).GetComponent<UILabel>().text = count.ToString();

                            fieldView.ChantCountIcon = icon;
                        }
                    }
                    else
                    {
                        var icon = fieldView.ChantCountIcon;
                        icon.transform.GetChild(0).GetComponent<UILabel>().text = count.ToString();
                        icon.SetActive(true);
                    }
                }));
            }
            else
            {
                //詠唱カウントアイコンのプレハブをフィールドカードですでに表示している場合
                this.RegisterToMainVfx(InstantVfx.Create(() =>
                {
                    var icon = fieldView.ChantCountIcon;
                    icon.transform.GetChild(0).GetComponent<UILabel>().text = count.ToString();
                    icon.SetActive(true);
                }));
            }
        }
    }

    /// <summary>
    /// 詠唱カウントを変化させ、「CHANT_1」エフェクトを発生
    /// </summary>
    public class ChangeChantCountVfx : ShowChantCountVfx
    {
        public ChangeChantCountVfx(BattleCardBase card, int count, IBattleResourceMgr resourceMgr) : base(card, count, resourceMgr)
        {
            // This is registered as a loading vfx, so the chant effect and its sound are loaded in
            // addition to the base class's label steps.
            this.RegisterVfxWithLoading(
                new LoadAndPlayEffectVfx("stt_act_chant_1", "se_stt_act_chant_1", card.BattleCardView.Transform, 0));
        }
    }

    public class RemoveChantCountVfx : VfxBase
    {
        public FieldBattleCardView m_fieldView = null;

        public RemoveChantCountVfx(BattleCardView cardView)
        {
            m_fieldView = cardView as FieldBattleCardView;
        }

        public override void Play()
        {
            // The vfx ends at once without doing anything when the view is not a field card or no
            // icon was ever created.
            if (m_fieldView == null ||
                m_fieldView.ChantCountIcon == null)
            {
                IsEnd = true;

                return;
            }
            m_fieldView.ChantCountIcon.SetActive(false);
            IsEnd = true;

            return;
        }
    }
}

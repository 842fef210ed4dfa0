/*
 * Reveals the owning card as a skill preprocess whose IsRight always passes. Start records the
 * reveal in the battle log unless the battle is virtual. It then builds a sequential effect. On
 * the player's side this is a load-and-play effect with sound on the card's transform. On the
 * opponent's side the card is opened from hand and the draw-end effect runs. The hand is also
 * shuffled when this card is the last drawn open card.
 */
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using UnityEngine;

public class SkillPreprocessOpenCard : SkillPreprocessBase
{
    private static readonly string HAND_SKILL_1_EFFECT = "stt_act_handskill_1";
    private static readonly string HAND_SKILL_1_SE = "se_stt_act_handskill_1";

    private readonly BattleCardBase _ownerCard;
    /// <summary>
    /// Passed to LoadAndPlayEffectVfx along with the effect and sound names.
    /// </summary>
    private const float WAIT_TIME = 0.5f;

    public SkillPreprocessOpenCard(BattleCardBase ownerCard) => _ownerCard = ownerCard;

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return true;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        // Virtual battles skip the log, so only real play is recorded.
        if(!_ownerCard.SelfBattlePlayer.BattleMgr.IsVirtualBattle)
        {
            BattleLogManager.GetInstance().AddLogOpenCard(_ownerCard);
        }

        // PlayerEndDrawVfx takes a list, so the single owner card is wrapped in one.
        var sequence = new List<BattleCardBase>();
        sequence.Add(_ownerCard);
        var vfxExec = SequentialVfxPlayer.Create();
        // プレイヤーは出撃エフェクトを再生
        if (_ownerCard.SelfBattlePlayer.IsPlayer)
        {
            var activeTransform = _ownerCard.BattleCardView.GameObject.transform;
            vfxExec.Register(new LoadAndPlayEffectVfx(HAND_SKILL_1_EFFECT, HAND_SKILL_1_SE, activeTransform, WAIT_TIME, true));
        }
        //敵は今迄どおり
        else
        {
            vfxExec.Register(new OpenCardFromHandVfx(_ownerCard.BattleCardView, _ownerCard.IsLegend));
            vfxExec.Register(new PlayerEndDrawVfx(sequence));
            // 最後に引いたカードであればシャッフル演出を入れる
            if (_ownerCard == _ownerCard.LastDrawOpenCard)
            {
                vfxExec.Register(_ownerCard.SelfBattlePlayer.BattleView.HandView.ShuffleHand());
            }   
        }
        // Registered effects play in the order they were added.
        return vfxExec;
    }
}

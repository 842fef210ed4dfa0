/*
 * Builds a short effect sequence for a repeated skill from the timing string: "when_play" and
 * "when_destroy" each queue their own loaded effect and sound on the card's transform, followed by
 * a one-second wait. Any other string leaves the sequence empty, so it ends at once.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 「繰り返し処理」の効果演出
/// </summary>
public class RepeatSkillEffectVfx : SequentialVfxPlayer
{
    private readonly BattleCardView _cardView;

    const float WAIT_REPEAT_TIME = 1.0f;

    public RepeatSkillEffectVfx(BattleCardView cardView, string repeatTiming)
    {

        // 「プレイ時に」の場合
        if (repeatTiming == "when_play")
        {
            Register(new LoadAndPlayEffectVfx("btl_unique_loki_2",
                "se_btl_unique_loki_2",
                cardView.Transform,
                0.0f));
            Register(WaitVfx.Create(WAIT_REPEAT_TIME));
        }

        // 「破壊時に」の場合
        else if (repeatTiming == "when_destroy")
        {
            Register(new LoadAndPlayEffectVfx("btl_unique_twilightqueen_2",
                "se_btl_unique_twilightqueen_2",
                cardView.Transform,
                0.0f));
            Register(WaitVfx.Create(WAIT_REPEAT_TIME));
        }


    }
}

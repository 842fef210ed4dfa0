/*
 * Builds a sequential effect that plays a clan-change particle effect on a card, tinted to the new
 * clan's colour. The constructor registers three steps in order: load the effect and its sound,
 * recolour and play it at the card's transform, then wait 0.3 seconds. The loaded GameObject
 * reaches the play step only through a captured local, so loading must finish first. Nothing is
 * registered for an opponent's card in hand unless admin watch is on, or when the clan is NONE.
 */
using Wizard;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard;

public class ChangeAffiliationVfx : Wizard.Battle.View.Vfx.SequentialVfxPlayer
{
    private readonly BattleCardView _view;

    public ChangeAffiliationVfx(BattleCardBase card,CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe) 
    {
        GameObject effectGameObject  = null;
        _view = card.BattleCardView;
        // Admin watch counts as "mine", so a spectating admin sees the effect on the opponent's
        // hand cards too.
        bool isMine = card.IsPlayer || GameMgr.GetIns().IsAdminWatch;

        if ((!isMine && card.IsInHand)|| clan == CardBasePrm.ClanType.NONE)
        {
            return;
        }
        else
        {
            Register<WaitLoadEffectAndSetSeVfx>(new WaitLoadEffectAndSetSeVfx("cmn_card_classchange_1", "se_cmn_card_classchange_1",
                e => effectGameObject = e));
            Register<PlayEffectAndSeVfx>(new PlayEffectAndSeVfx(() =>
            {
                // The tint is applied when the play step runs, not at construction, because
                // effectGameObject is only set once loading completes.
                effectGameObject.GetComponent<Effect>().ChangeParticleColor(GetClanColor(clan));
                return effectGameObject;
            }, _view.Transform));
            Register<WaitVfx>(WaitVfx.Create(0.3f));
        }
    }

    private VfxBase ChangeEffectColor(Effect effect ,Color color)
    {
        return InstantVfx.Create(() =>
        {
            effect.ChangeParticleColor(color);
        }
            );
    }

    /// <summary>
    /// Maps a clan to a particle tint. ALL and any clan not listed fall back to white.
    /// </summary>
    private Color GetClanColor(CardBasePrm.ClanType clan)
    {
        switch (clan)
        {
            case CardBasePrm.ClanType.ALL: return Color.white;
            case CardBasePrm.ClanType.MIN: return new Color(0.2f, 1f, 0.8f);
            case CardBasePrm.ClanType.ROYAL: return new Color(1f, 0.9f, 0.5f);
            case CardBasePrm.ClanType.WITCH: return new Color(0.7f, 0.5f, 1);
            case CardBasePrm.ClanType.DRAGON: return new Color(1f, 0.5f, 0f);
            case CardBasePrm.ClanType.NECRO: return new Color(0.5f, 0.4f, 1);
            case CardBasePrm.ClanType.VAMPIRE: return new Color(1f, 0.2f, 0.2f);
            case CardBasePrm.ClanType.BISHOP: return new Color(0.5f, 0.7f, 1);
            default: return Color.white;
        }
    }
}

/*
 * Marks evolution as available on the EP panel. A single instant step plays the EP_4 effect at the
 * panel, preceded by the EP_3 effect only when firstEvolve is set, and switches the panel sprite
 * to the evolve-on icon. The panel must carry a UISprite.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class TurnStartEvolveVfx : SequentialVfxPlayer
    {
        private readonly UnityEngine.GameObject _epPanel;
        private readonly bool _firstEvolve;

        public TurnStartEvolveVfx(UnityEngine.GameObject epPanel, bool firstEvolve = false)
        {
            _epPanel = epPanel;
            _firstEvolve = firstEvolve;
            Register(EvolutionPossibleEffect());
        }

        private VfxBase EvolutionPossibleEffect()
        {
            return InstantVfx.Create(() =>
            {
                if (_firstEvolve)
                {
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_3, _epPanel.transform.position, null);
                }

                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_4, _epPanel.transform.position, null);

                _epPanel.GetComponent<UISprite>().spriteName = "battle_icon_evo_on";
            });
        }
    }
}

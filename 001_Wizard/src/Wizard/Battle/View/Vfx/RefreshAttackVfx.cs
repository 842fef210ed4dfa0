/*
 * Redraws a card's attack number in three views at once: the label on the field card, the label on
 * the card in hand, and the label in the enlarged hand detail. The constructor builds one
 * refresher per view. Each refresher gets a lambda that looks up its label when it runs, so a view
 * with no template or hand detail yields null instead of a stale label. Play runs every refresher
 * in enum order in a single call and then marks the effect finished. The two static color pickers
 * are public and are also used by the health refresh.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 攻撃力を更新するエフェクトを実行する
    /// </summary>
    public class RefreshAttackVfx : VfxBase
    {

        /// <summary>
        /// Indexes the refresher array. Max is not a target but the array length and the loop
        /// bound, so any new target must be added before it.
        /// </summary>
        private enum RefreshTarget
        {
            InField,    // フィールドに出たカード
            InHand,     // 手札（実物の）
            InHandParam,

            Max,
        }

        private RefreshCardParamBase[] _refresh;

        public RefreshAttackVfx(IBattleCardView _targetCardView, int _currentAtk, int _maxAtk, int _baseAtk, bool forceUpdate = false)
        {

            _refresh = new RefreshCardParamBase[(int)RefreshTarget.Max];

            // 場に出たカード
            _refresh[(int)RefreshTarget.InField] = new RefreshCardParamScaleColor(
                () => _targetCardView.CardTemplate != null ?
                      _targetCardView.CardTemplate.AtkLabelTemp : null,
                _currentAtk, _maxAtk, _baseAtk, forceUpdate,
                GetParameterTextColor,
                GetParameterAttackFrameColor
                );

            // 実際の手札にあるカード
            _refresh[(int)RefreshTarget.InHand] = new RefreshCardParamScale(
                () => _targetCardView.CardTemplate != null ?
                      _targetCardView.CardTemplate.NormalAtkLabelTemp : null,
                _currentAtk,
                forceUpdate
                );

            // 拡大UIの手札にあるカード
            _refresh[(int)RefreshTarget.InHandParam] = new RefreshCardParamScale(
                () => _targetCardView.HandParam != null ?
                      _targetCardView.HandParam._attackLabel : null,
                _currentAtk,
                forceUpdate
                );
        }

        public override void Play()
        {
            for (int i = 0; i < (int)RefreshTarget.Max; ++i)
            {
                _refresh[i].Exec();
            }

            IsEnd = true;
        }

        /// <summary>
        /// Picks the number color by checking in priority order: below max comes first, then above
        /// base, then below base, else the default. Example: base 3, max 4, current 3 gives the
        /// below-max color even though current equals base.
        /// </summary>
        public static Color GetParameterTextColor(int baseValue, int currentValue, int maxValue)
        {
            if (currentValue < maxValue)
            {
                return Global.CARD_PASSIVE_COLOR;
            }
            if (currentValue > baseValue)
            {
                return Global.CARD_BLESS_EFFECT_COLOR;
            }
            if (currentValue < baseValue)
            {
                return Global.CARD_POWERDOWN_EFFECT_COLOR;
            }

            return Global.CARD_DEFAULT_COLOR;
        }

        /// <summary>
        /// Only reductions change the frame. A value above base still gets the plain attack frame,
        /// because there is no branch for it.
        /// </summary>
        public static Color GetParameterAttackFrameColor(int baseValue, int currentValue, int maxValue)
        {
            if (currentValue < maxValue)
            {
                return Global.CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR;
            }
            if (currentValue < baseValue)
            {
                return Global.CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR;
            }
            return Global.CARD_LABEL_FRAME_ATTACK_COLOR;
        }
    }
}

/*
 * Redraws a card's life number in the field view, the in-hand view and the enlarged hand detail,
 * like the attack refresh but always without forcing the update. One constructor takes explicit
 * values. The other reads life, max life and base max life from the player's class card. Both go
 * through CreateRefresh, which fills the three refreshers. Play then runs them in order and marks
 * the effect finished in the same call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 体力を更新するエフェクトを実行する
    /// </summary>
    public class RefreshHealthVfx : VfxBase
    {

        private enum RefreshTarget
        {
            InField,    // フィールドに出たカード
            InHand,     // 手札（実物の）
            InHandParam,

            Max,
        }

        private RefreshCardParamBase[] _refresh;

        public RefreshHealthVfx(IBattleCardView _targetCardView, int _currentHealth, int _maxHealth, int _baseHealth)
        {
            CreateRefresh(_targetCardView, _currentHealth, _maxHealth, _baseHealth);
        }

        public RefreshHealthVfx(BattlePlayerBase battlePlayer)
        {
            var classCard = battlePlayer.Class;
            CreateRefresh(classCard.BattleCardView, classCard.Life, classCard.MaxLife, classCard.BaseMaxLife);
        }

        private void CreateRefresh(IBattleCardView view, int newLife, int maxLife, int baseLife)
        {
            _refresh = new RefreshCardParamBase[(int)RefreshTarget.Max];

            // 場に出たカード
            _refresh[(int)RefreshTarget.InField] = new RefreshCardParamScaleColor(
                () => view.CardTemplate != null ?
                      view.CardTemplate.LifeLabelTemp : null,
                newLife, maxLife, baseLife, false,
                RefreshAttackVfx.GetParameterTextColor,
                GetParameterHealthFrameColor
                );

            // 手札内のカード
            _refresh[(int)RefreshTarget.InHand] = new RefreshCardParamScale(
                () => view.CardTemplate != null ?
                      view.CardTemplate.NormalLifeLabelTemp : null,
                newLife, false
                );
            // 拡大UIの手札にあるカード
            _refresh[(int)RefreshTarget.InHandParam] = new RefreshCardParamScale(
                () => view.HandParam != null ?
                      view.HandParam._lifeLabel : null,
                newLife, false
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
        /// Uses the same priority as the attack frame: below max first, then below base, else the
        /// health frame. Example: base 5, max 5, current 3 gives the below-max frame.
        /// </summary>
        public static Color GetParameterHealthFrameColor(int baseValue, int currentValue, int maxValue)
        {
            if (currentValue < maxValue)
            {
                return Global.CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR;
            }
            if (currentValue < baseValue)
            {
                return Global.CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR;
            }
            return Global.CARD_LABEL_FRAME_HEALTH_COLOR;
        }
    }
}

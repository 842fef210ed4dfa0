/*
 * Handles a touch on a class card in battle. Start hides the detail panel once, and CheckIsEnd
 * ends the touch on release or, for the player's own card, once the press is held past the
 * threshold. On release it records whether the finger stayed within the drag distance, and only
 * then does End show the card's detail panel and send a select event; End returns no follow-up
 * processor.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public class ClassBuffTouchProcessor : ITouchProcessor
    {
        readonly BattleMgrBase _battleMgr;
        readonly BattlePlayer _battlePlayer;
        readonly BattleCardBase _touchClassCard;
        readonly InputMgr _inputMgr;

        /// <summary>
        /// Guards Start so a repeated call does not hide the panel again.
        /// </summary>
        bool _isOpen = false;
        bool _showDetailPanelOnEnd = false;

        const float CLICK_THRESHOLD = 0.15f;

        float _startTime;

        public ClassBuffTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchClass, InputMgr inputMgr)
        {
            _battleMgr = battleMgr;
            _battlePlayer = battleMgr.BattlePlayer;
            _touchClassCard = touchClass;
            _inputMgr = inputMgr;
            // Unscaled time keeps the threshold independent of Time.timeScale.
            _startTime = UnityEngine.Time.unscaledTime;
        }

        public virtual VfxBase Start()
        {
            if(_isOpen) return NullVfx.GetInstance();
            _isOpen = true;
            _battlePlayer.PlayerBattleView.HideDetailPanel();
            return NullVfx.GetInstance();
        }

        public virtual VfxBase Update(float dt, Camera camera)
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<ITouchProcessor> End()
        {
            if(_showDetailPanelOnEnd)
            {
                _battlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, _touchClassCard, DetailPanelControl.ShowRequest.NORMAL);
                EmitHandUtility.SendSelectObject(_battleMgr, _touchClassCard);
                return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
            }
            return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
        }

        public virtual bool CheckIsEnd()
        {
            if(IsEnd())
            {
                // Set only on release; if the touch instead ends by timing out, this stays false
                // and End shows nothing.
                _showDetailPanelOnEnd = !_inputMgr.IsOverDragDistanceInPlay();
                return true;
            }

            // クラスのバフはプレイヤー側のものしかタップしても無効なので、対象外とする
            if(_touchClassCard.IsPlayer && Time.unscaledTime > _startTime + CLICK_THRESHOLD)
            {
                // Example: a press starting at 2.00 s and still held at 2.16 s exceeds 2.15 s and
                // ends here.
                return true;
            }
            return false;
        }

        bool IsEnd()
        {
            return !_inputMgr.IsPress();
        }
    }
}

/*
 * A vfx whose IsEnd is false until either End is called or, on an Update, the OnCheckEnd callback
 * returns true; without a callback only End finishes it. Each Update and End refresh the player's
 * hand-card playability with false, and Update also refreshes the enemy's under admin watch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

namespace Wizard.Battle.View.Vfx
{
  public class CanNotTouchCardVfx : VfxBase
  {
    private bool _canTouchCard;

    public override bool IsEnd { get { return _canTouchCard; } protected set { } }

    public CanNotTouchCardVfx()
    {
      this._canTouchCard = false;
    }
    public CanNotTouchCardVfx(Func<bool> onCheckEnd)
    {
      this._canTouchCard = false;

      this.OnCheckEnd += onCheckEnd;
    }
    private event Func<bool> OnCheckEnd;

    public void End()
    {
      _canTouchCard = true;

      BattleMgrBase.GetIns().BattlePlayer.UpdateHandCardsPlayability(false);
    }

    public override void Update(float dt, List<IEffectVfx> effectVfxList)
    {
      if (!_canTouchCard && OnCheckEnd != null)
      {
        base.Update(dt, effectVfxList);

        // The callback is no longer called once it has returned true.
        _canTouchCard = OnCheckEnd();
      }

      BattleMgrBase.GetIns().BattlePlayer.UpdateHandCardsPlayability(false);
      if ( GameMgr.GetIns().IsAdminWatch )
      {
        BattleMgrBase.GetIns().BattleEnemy.UpdateHandCardsPlayability(false);
      }
    }
  }
}

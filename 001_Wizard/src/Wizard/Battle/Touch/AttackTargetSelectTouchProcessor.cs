/*
 * Runs the drag-to-attack gesture for one of the player's in-play cards. On touch start it begins
 * the attack arrow. It checks each focused enemy card against the attack rules and shows an alert
 * when a target is refused. On select it issues the attack through OperateMgr and queues its vfx.
 * Update runs each frame before the base update: under the custom mouse it records how the pointer
 * left its start position and handles double-click shortcuts, and in every mode it aborts on turn
 * end or disconnect. stopAttack and _mouseState decide when CheckIsEnd ends the gesture, and End
 * passes control to EvolutionProcessor if the evolve shortcut fired.
 */
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Card;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Dialog;
using Wizard.Dialog.Setting;

namespace Wizard.Battle.Touch
{
  public class AttackTargetSelectTouchProcessor : CardTouchProcessorBase
  {
    private readonly AttackSelectControl _attackSelectControl;
    private readonly BattlePlayerView _battlePlayerView;
    private readonly Prediction _prediction;
    /// <summary>
    /// Set when Update aborts the gesture (menu open, focus lost, quit dialog, turn over, forced
    /// end, disconnect, or a shortcut fired); once true, CheckIsEnd returns true and OnSelectTarget
    /// does nothing.
    /// </summary>
    public bool stopAttack;

    /// <summary>
    /// True only when the evolution double-click fired while the view was not selecting; End then
    /// returns EvolutionProcessor as the next processor.
    /// </summary>
    private bool evolve;
    /// <summary>
    /// Starts Idle and leaves it the first frame the pointer differs from _positionStart; nothing
    /// here sets it back to Idle, so shortcuts are only read before any movement.
    /// </summary>
    private MouseState _mouseState;
    private Vector2 _positionStart;

    public EvolutionSimpleProcessor EvolutionProcessor { get; set; }

    public AttackTargetSelectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, Prediction prediction)
      : base(battleMgr, touchCard, inputMgr)
    {
      // Candidate targets are the enemy class card plus the enemy's in-play cards.
      this._targetCards = battleMgr.BattleEnemy.ClassAndInPlayCardList;
      this._battlePlayerView = this._battlePlayer.PlayerBattleView;
      this._prediction = prediction;
      this._attackSelectControl = this._battlePlayerView.AttackSelectControl;

      _mouseState = MouseState.Idle;
      _positionStart = inputMgr.GetPos();
    }

    public override VfxBase Update(float dt, Camera camera)
    {
      if (BattleMgrBase.UseCustomMouse)
      {
        if (_battlePlayerView.IsMenuOpen || !UIManager.GetInstance().ApplicationHasFocus || UIManager.GetInstance().IsQuitDialog())
        {
          _lastFocusedObject = null;
          stopAttack = true;
          return NullVfx.GetInstance();
        }
        
        if (_mouseState == MouseState.Idle)
        {
          // Exact vector comparison, so any change counts: start (100,200) and now (101,200)
          // leaves Idle, as MoveHold if pressed, otherwise MoveFree.
          if ((Vector2)_inputMgr.GetPos() != _positionStart)
          {
            if (_inputMgr.IsPress())
            {
              _mouseState = MouseState.MoveHold;
            }
            else
            {
              _mouseState = MouseState.MoveFree;
            }
          }
          else
          {
            // Evolution is tested before the detail panel, so if both shortcuts are set to
            // DoubleClick, a double-click evolves.
            if (UseEvolutionShortcut())
            {
              stopAttack = true;
              evolve = !_battlePlayerView.IsSelecting;

              return NullVfx.GetInstance();
            }
            if (UseDetailShortcut())
            {
              stopAttack = true;
              evolve = false;

              _battlePlayerView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, _firstTouchCard, DetailPanelControl.ShowRequest.NORMAL);

              EmitHandUtility.SendSelectObject(_battleMgr, _firstTouchCard);

              return NullVfx.GetInstance();
            }
          }
        }
      }

      if (!_battlePlayer.IsSelfTurn || _battleMgr.TouchControl.IsForceEnd || _battleMgr.TouchControl.IsDisconnect)
      {
        _lastFocusedObject = null;
        stopAttack = true;
        return NullVfx.GetInstance();
      }

      this._battlePlayer.BattleView.AttackSelectControl.Update();

      // The arrow follows the mouse only while the card is still a valid attacker; the screen
      // point is taken at depth 2 in front of the camera.
      if (this._battleMgr.BattlePlayer.IsSelfTurn && this._firstTouchCard.IsInplay && this._firstTouchCard.Attackable &&
        this._firstTouchCard.IsPlayer && this._firstTouchCard.AreCanAttackConditionsFulfilled) {
        Vector3 mousePosition = Input.mousePosition;
        Vector3 screenPosition = new Vector3(mousePosition.x, mousePosition.y, 2);
        Vector3 vector3 = camera.ScreenToWorldPoint(screenPosition);
        this._battlePlayer.PlayerBattleView.DragArrow(this._battleMgr, this._battleMgr.AttackArrowHead, vector3);
      }

      return base.Update(dt, camera);
    }

    /// <summary>
    /// True only when the attacker has the cannot-attack-non-guard restriction and the target is a
    /// unit without guard; class cards and amulets never trigger it.
    /// </summary>
    public static bool CheckAttackToUnitNotHasGuardError(BattleCardBase attackCard, BattleCardBase targetCard)
    {
      if (!attackCard.SkillApplyInformation.IsSkillCantAtkUnitNotHasGuard)
      {
        return false;
      }
      if (!targetCard.IsUnit)
      {
        return false;
      }
      return !targetCard.SkillApplyInformation.IsGuard;
    }

    /// <summary>
    /// Returns true only when no alert type is set. A target that fails
    /// AreCanBeAttackedConditionsFulfilled or is not in play returns false with no alert. Later
    /// checks overwrite earlier ones: a quick attacker on the class gets None, but
    /// IsForceAttackUnit with an attackable enemy unit turns that into CannotAttackClass.
    /// IsSkillCantAtkUnit on a unit target is applied last and overrides everything.
    /// </summary>
    private bool AttackTargetSelectable(BattleCardBase attackCard, BattleCardBase targetCard)
    {
      var isTargetable = false;
      var isClassCard = false;
      PanelMgr.BattleAlertType alertType = PanelMgr.BattleAlertType.None;

      if (targetCard.AreCanBeAttackedConditionsFulfilled)
      {
        if (targetCard.IsInplay)
        {
          if (targetCard.IsField)
          {
            alertType = PanelMgr.BattleAlertType.CannotAttackAmulet;
          }
          else if (targetCard.CantBeFocusedAttack(attackCard))
          {
            alertType = PanelMgr.BattleAlertType.CannotAttackTarget;
          }
          else if (CheckAttackToUnitNotHasGuardError(attackCard, targetCard))
          {
            alertType = PanelMgr.BattleAlertType.CannotAttackNotHasGuard;
          }
          else
          {
            isClassCard = targetCard.IsClass;

            var hasGuardEnemy = HasGuardEnemy(attackCard, this._battleMgr.BattleEnemy);
            // Guard is not considered here; a unit counts if it can be focused and does not trip
            // the non-guard restriction.
            var hasAttackableUnit = this._battleMgr.BattleEnemy.InPlayCards.Any(c => c.IsUnit && !c.CantBeFocusedAttack(attackCard) && !CheckAttackToUnitNotHasGuardError(attackCard, c));
            // While a focusable guard exists, only a guard unit is a legal target; the class and
            // non-guard units get GuardExisted.
            if (hasGuardEnemy)
            {
              if (isClassCard || !targetCard.SkillApplyInformation.IsGuard)
              {
                alertType = PanelMgr.BattleAlertType.GuardExisted;
              }
            }
            else if (isClassCard)
            {
              // With no restriction, no quick and not the first turn, the type stays None and the
              // class can be attacked.
              if (attackCard.IsCantAttackClass)
              {
                alertType = PanelMgr.BattleAlertType.CannotAttackClass;
              }
              else if (attackCard.SkillApplyInformation.IsQuick)
              {
                alertType = PanelMgr.BattleAlertType.None;
              }
              else if (attackCard.IsFirstTurn)
              {
                alertType = PanelMgr.BattleAlertType.EvoButDrunk;
              }

              if (hasAttackableUnit && attackCard.SkillApplyInformation.IsForceAttackUnit)
              {
                alertType = PanelMgr.BattleAlertType.CannotAttackClass;
              }
            }

            if (attackCard.SkillApplyInformation.IsSkillCantAtkUnit && targetCard.IsUnit)
            {
              alertType = PanelMgr.BattleAlertType.CannotAttackGeneric;
            }
          }

          if (alertType == PanelMgr.BattleAlertType.None)
          {
            isTargetable = true;
          }
          else
          {
            isTargetable = false;

            // Alerts only appear while input is still active, so hovering after release does not
            // pop alerts; KeepAlertCard records which card caused the alert.
            if (IsShowAlert())
            {
              TouchControl.KeepAlertCard = targetCard;
              this._battlePlayerView.ShowAlert(alertType, isClassCard, null);
            }
          }
        }
      }

      return isTargetable;
    }

    private bool HasGuardEnemy(BattleCardBase attackCard, BattlePlayerBase battleEnemy)
    {
      // Ignore-guard attackers treat the board as guard-free, and guards that cannot be focused by
      // this attacker do not count.
      if (attackCard.SkillApplyInformation.IsIgnoreGuard)
      {
        return false;
      }

      foreach (BattleCardBase card in battleEnemy.InPlayCards)
      {
        if (card.SkillApplyInformation.IsGuard && !card.CantBeFocusedAttack(attackCard))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A null target cancels the selection. A card owned by the player only resets the attacker's
    /// rotation and cancels. An enemy target attacks only if it is selectable and the battle is
    /// neither over nor stopped. On any failure the selection is cancelled with false.
    /// </summary>
    private bool DragToAttack(BattleCardBase targetCard)
    {
      if (targetCard == null)
      {
        _attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);

        return false;
      }
      else
      {
        bool result = false;

        if (!targetCard.BattleCardView.CardInfo.IsPlayer)
        {
          if (!AttackTargetSelectable(this._firstTouchCard, targetCard))
          {
            result = false;
          }
          else if (!this._battleMgr.IsBattleEnd && !this._battleMgr.IsStopOperate)
          {
            // Prediction is cleared and the selection cancelled with true before Attack, so the
            // preview does not remain while the attack vfx plays.
            this._prediction.Clear();
            this._attackSelectControl.CancelAttackSelect(true, this._battleMgr.BattleEnemy);
            var vfx = this._battleMgr.OperateMgr.Attack(this._firstTouchCard, targetCard, true);
            _battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
            _battlePlayerView.ReleaseLockOnTarget();
            result = true;
          }
          else
          {
            result = false;
          }
        }
        else
        {
          this._firstTouchCard.BattleCardView.Transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        if (!result)
        {
          _attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
        }

        return result;
      }
    }

    protected override void SetupTouchProcessorEvents()
    {
      this.OnTouchStart += (() =>
      {
        this._battlePlayerView.DragArrowStart(this._battleMgr, this._firstTouchCard, this._battleMgr.AttackArrowHead);

        this._attackSelectControl.RegisterAttackInitiator(this._firstTouchCard, this._battleMgr.BattleEnemy);

        EmitHandUtility.ResetSelectedSlideCard(_battleMgr);
      });

      // Lock-on is released before re-checking, so at most one target is locked; a refused target
      // registers null so no stale target stays registered.
      this.OnFocusTarget += ((targetCard) =>
      {
        if (targetCard != null)
        {
          this._battlePlayerView.ReleaseLockOnTarget();

          if (AttackTargetSelectable(_firstTouchCard, targetCard))
          {
            this._battlePlayerView.LockOnAttackTarget(_firstTouchCard, targetCard);

            this._attackSelectControl.RegisterAttackTarget(targetCard.BattleCardView);

            this._prediction.Attack(_firstTouchCard, targetCard);

            EmitHandUtility.SendSlideObject(_battleMgr, NetworkBattleSender.SLIDE_OBJECT_TYPE.Attack, targetCard, _firstTouchCard);
          }
          else
          {
            this._attackSelectControl.RegisterAttackTarget(null);
          }
        }
        else
        {
          this._battlePlayerView.ReleaseLockOnTarget();

          this._battlePlayerView.HideAlertDialogue();

          this._prediction.Clear();
        }

        return NullVfx.GetInstance();
      });
      this.OnUnfocusTarget += ((targetCard) =>
      {
        this._battlePlayerView.ReleaseLockOnTarget();

        this._battlePlayerView.HideAlertDialogue();
        this._attackSelectControl.RegisterAttackTarget(null);
        this._prediction.Clear();

        return NullVfx.GetInstance();
      });
      this.OnNotSelectTarget += ((lastFocusedCard) =>
      {
        // Without the custom mouse, releasing on the attacker itself within the drag distance
        // counts as a tap and opens its detail panel.
        if (!BattleMgrBase.UseCustomMouse && lastFocusedCard == this._firstTouchCard && !this._inputMgr.IsOverDragDistanceInPlay())
        {
          this._battlePlayerView.ShowDetailPanel(this._battleMgr, this._battleMgr.OperateMgr, lastFocusedCard, DetailPanelControl.ShowRequest.NORMAL);

          EmitHandUtility.SendSelectObject(_battleMgr, lastFocusedCard);
        }
        this._battlePlayerView.DragArrowStop(this._battleMgr);

        this._attackSelectControl.CancelAttackSelect(false, this._battleMgr.BattleEnemy);

        // event EmitHand
        EmitHandUtility.SendSlideObject(_battleMgr, NetworkBattleSender.SLIDE_OBJECT_TYPE.Cancel, null, null);
      });
      this.OnSelectTarget += ((targetCard) =>
      {
        if (stopAttack) return NullVfx.GetInstance();
        // If the card can no longer be dragged, the arrow and selection are cleared without
        // attacking.
        if (TouchControl.CanInPlayCardBeDragged(this._firstTouchCard, this._battleMgr.BattlePlayer))
        {
          DragToAttack(targetCard);

          this._battlePlayerView.DragArrowStop(this._battleMgr);

          this._battleMgr.BattleUIContainer.EnableMenu();
        }
        else
        {
          this._battlePlayerView.DragArrowStop(this._battleMgr);
          this._attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
        }
        return NullVfx.GetInstance();
      });
    }

    /// <summary>
    /// Under the custom mouse, unless the pointer moved while held, the gesture is click-to-target
    /// and ends on the next click; otherwise it ends on release.
    /// </summary>
    public override bool CheckIsEnd()
    {
      if (BattleMgrBase.UseCustomMouse && _mouseState != MouseState.MoveHold)
      {
        return _inputMgr.IsClick() || stopAttack;
      }
      return !this._inputMgr.IsPress() || stopAttack;
    }

    /// <summary>
    /// Follows the same split as CheckIsEnd, so alerts show only while the gesture can still
    /// select.
    /// </summary>
    private bool IsShowAlert()
    {
      if (BattleMgrBase.UseCustomMouse && _mouseState != MouseState.MoveHold)
      {
        return !_inputMgr.IsNone();
      }
      return this._inputMgr.IsPress();
    }

    public override VfxWith<ITouchProcessor> End()
    {
      // The menu is re-enabled before base.End, whatever way the gesture ended.
      this._battleMgr.BattleUIContainer.EnableMenu();
      var vfxWith = base.End();
      if (evolve && EvolutionProcessor != null)
      {
        return new VfxWith<ITouchProcessor>(vfxWith.Vfx, EvolutionProcessor);
      }
      return vfxWith;
    }

    bool UseEvolutionShortcut()
    {
      return SettingBase.ShortcutEvolution == SettingBase.Shortcut.DoubleClick && _inputMgr.IsDoubleClick();
    }
    bool UseDetailShortcut()
    {
      return SettingBase.ShortcutDetailPanel == SettingBase.ShortcutDetail.DoubleClick && _inputMgr.IsDoubleClick();
    }

    private enum MouseState
    {
      Idle,
      MoveHold,
      MoveFree
    }
  }
}

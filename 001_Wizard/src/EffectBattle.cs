/*
 * Battle effect component: at Start, a SOLID-engine effect with no Animation assigned looks one
 * up, and the obsolete summon entry point only stores a start position and moves the object there.
 */
using UnityEngine;
using System;
using Cute;

public class EffectBattle : EffectIdx
{
    [HideInInspector]
    public EffectMgr.EngineType engineType { get; set; }
    [HideInInspector]
    public EffectMgr.MoveType moveType;
    [HideInInspector]
    public CriAtomSource ECriAtomSource;

    private Vector3 FromPos;

    public Animation AnimationObj;

    #region Life
    /// <summary>召喚演出開始.</summary>
    /// <remarks>Obsolete.</remarks>
    [Obsolete]
    public void PlaySummon(BattleCardBase card, Vector3 p0)
    {
        this.FromPos = p0;
        this.gameObject.transform.position = this.FromPos;
    }

    /// <summary>Start.</summary>
    void Start()
    {
        EffectMgr.EngineType engineType = this.engineType;
        if (engineType != EffectMgr.EngineType.SOLID)
        {
        }
        else if (this.AnimationObj == null)
        {
            // GetComponentInChildren also checks this object itself, so an Animation on the root
            // is found before any child's.
            this.AnimationObj = this.transform.GetComponentInChildren<Animation>();
        }
    }
    #endregion
}

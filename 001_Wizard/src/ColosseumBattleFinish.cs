/*
 * Serializable colosseum battle-finish response; its data carries total BP before, after and
 * maximum on MatchFinishBase.
 */
using System;

[Serializable]
public class ColosseumBattleFinish : HeaderData
{
	public ColosseumBattleFinishDetail data;
}


[Serializable]
public class ColosseumBattleFinishDetail : MatchFinishBase
{
	public int _totalBpBefore;
	public int _totalBpAfter;
	public int _totalBpMax;
}

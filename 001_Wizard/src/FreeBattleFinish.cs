/*
 * Response wrapper whose data carries integer battle_state and matching_state fields.
 */
using LitJson;

public class FreeBattleFinish : HeaderData
{
	public FreeBattleFinishDetail data;
}

public class FreeBattleFinishDetail
{
	public int battle_state;
	public int matching_state;
}

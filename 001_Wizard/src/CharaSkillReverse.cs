/// <summary>
/// 敵リーダーの反転表示 (DataMgr.GetEnemyBattleSkillReverse の値)
/// </summary>
public static class CharaSkillReverse
{
	public const int OFF = 0;
	public const int ON = 1;
}

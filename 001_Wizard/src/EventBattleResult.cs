/// <summary>
/// イベント(ルーム)の対戦の各ラウンドの結果。サーバーからは数値で届く(1が勝ち)。
/// </summary>
public enum EventBattleResult
{
	Win = 1,
}

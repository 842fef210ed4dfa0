/// <summary>
/// 練習の対戦終了の応答
/// </summary>
public class PracticeFinishDetail : MatchFinishBase
{
}

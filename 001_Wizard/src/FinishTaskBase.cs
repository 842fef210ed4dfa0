/*
 * Builds the end-of-battle parameters into Params and checks the server response: results are read
 * when result is 1 or when non-empty data came back.
 */
using LitJson;
using Wizard;

/// <summary>
/// 対戦終了を送るリクエストの共通部分。送るのは使ったクラス、ターン数、両者の進化回数で、
/// 結果は各モードのタスクが受け取る。
/// </summary>
public class FinishTaskBase : BaseTask
{
	private const string DATA = "data";

	/// <summary>使ったクラス</summary>
	protected int classId;

	public void SettingFinishBattleParameter(int classId, int totalTurn, int evolveCount, int enemyEvolveCount)
	{
		this.classId = classId;
		var param = new BattleFinishParam();
		param.class_id = classId;
		param.total_turn = totalTurn;
		param.evolve_count = evolveCount;
		param.enemy_evolve_count = enemyEvolveCount;
		Params = param;
	}

	/// <summary>返事に結果(data)が入っているか</summary>
	protected bool IsResponseDataExist(JsonData response)
	{
		// The data key must exist, be non-null and hold at least one element.
		return response != null && response.Keys.Contains(DATA) && response[DATA] != null && response[DATA].Count > 0;
	}

	/// <summary>結果を読めないエラーか。成功以外でも結果が入っていれば読む</summary>
	protected bool IsEffectiveErrorCode(int result)
	{
		// A result of 1 gives false. Any other result gives false when data came back and true
		// when it did not.
		return result != 1 && !IsResponseDataExist(ResponseData);
	}
}

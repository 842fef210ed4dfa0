using LitJson;

/// <summary>
/// フォーマット1つ分のユーザーランク
/// Read from one format of the server's user_rank (rank, battle_point, master_point and the
/// promotion match).
/// </summary>
public class UserRank : HeaderData
{
	/// <summary>
	/// グランドマスターの集計期間 (最大数)
	/// </summary>
	public const int GRAND_MASTER_PERIOD_MAX = 12;

	/// <summary>
	/// グランドマスター情報
	/// </summary>
	public class GrandMasterData
	{
		public int targetMasterPoint;
		public int targetMasterPointOfMonth;
		public int targetMasterPointOfPeriod;
		public int[] id = new int[GRAND_MASTER_PERIOD_MAX];
		public int[] periodNum = new int[GRAND_MASTER_PERIOD_MAX];
		public int[] masterPoint = new int[GRAND_MASTER_PERIOD_MAX];
	}

	/// <summary>
	/// グランドマスター (の集計) が行われているか
	/// </summary>
	public static bool IsGrandMasterAvailability;

	public int rank;
	public int battle_point;
	public int master_point;
	public UserPromotionMatch user_promotion_match = new UserPromotionMatch();
	public GrandMasterData grandMasterData = new GrandMasterData();

	/// <summary>
	/// Keys the answer leaves out keep their value.
	/// </summary>
	public void Initialize(JsonData data)
	{
		if (data == null)
		{
			return;
		}
		var keys = data.Keys;
		if (keys.Contains("rank")) { rank = data["rank"].ToInt(); }
		if (keys.Contains("battle_point")) { battle_point = data["battle_point"].ToInt(); }
		if (keys.Contains("master_point")) { master_point = data["master_point"].ToInt(); }
		if (keys.Contains("target_master_point")) { grandMasterData.targetMasterPoint = data["target_master_point"].ToInt(); }
		if (keys.Contains("user_promotion_match") && data["user_promotion_match"] != null && data["user_promotion_match"].Count > 0)
		{
			var match = data["user_promotion_match"];
			user_promotion_match.match_count = match["match_count"].ToInt();
			user_promotion_match.battle_result = match["battle_result"].ToInt();
			user_promotion_match.win = match["win"].ToInt();
			user_promotion_match.lose = match["lose"].ToInt();
			user_promotion_match.is_promotion = match["is_promotion"].ToInt() == 1;
		}
	}
}

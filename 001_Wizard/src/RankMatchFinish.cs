/*
 * Holds the result of a ranked match: the data field extends the shared match-finish base with
 * integer point, rank and win-streak values.
 */
using LitJson;
using Wizard.Scripts;

public class RankMatchFinish : HeaderData
{
    public RankMatchFinishDetail data;
}

public class RankMatchFinishDetail : MatchFinishBase
{
    public int before_battle_point;
    public int user_rank;
    public int battle_point;
    public int after_battle_point;
    public int before_master_point;
    public int master_point;
    public int after_master_point;
    public int successive_win_number;
    public int successive_win_bonus;
    public int user_rank_total_win_count;
}

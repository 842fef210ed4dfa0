/*
 * Wraps ranking data: a self flag and id, the period bounds as strings, and the entry list.
 */
using System.Collections.Generic;

public class RankingInfo : HeaderData
{
    public RankingInfoDetail data;
}

public class RankingInfoDetail
{
    public bool is_has_self;
    public int self_id;
    public string ranking_start_time;
    public string ranking_end_time;
    public List<RankingList> ranking_list;
}

/*
 * Holds a list of replay entries, each describing one past battle: its type and id, both sides'
 * class numbers, the opponent's display details, the result and the start time.
 */
using System;
using System.Collections.Generic;

public class ReplayInfo : HeaderData
{
    public List<ReplayInfoItem> Items;
}

public class ReplayInfoItem
{
    public int battle_type;	            //対戦タイプ 
    public long battle_id;	            //対戦ID (リングバッファ)
    public string opponent_name;	    //相手の名前
    public int class_id;	            //対象ユーザーマスターID
    public int opponent_class_id;	    //相手のマスター番号
    public string opponent_country_code;//相手の国旗
	public string opponent_emblem_id;   //相手の紋章
    public string opponent_degree_id;   //相手の位階
    public bool is_win;	                //勝敗
    public DateTime battle_start_time;	//対戦開始時刻

    /// <summary>
    /// The format is kept as an auto-property, unlike the public fields above.
    /// </summary>
    public Wizard.Format BattleFormat { set; get; }
}

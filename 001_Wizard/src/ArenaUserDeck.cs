/*
 * Serializable arena deck record extending HeaderData: mode, class character, card ids, completion
 * flag, opponent id and timestamp strings.
 */
using System;
using UnityEngine;

/// <summary>
/// ユーザーデッキデータ
/// </summary>
[Serializable]
public class ArenaUserDeck : HeaderData
{
	public int mode;
	public int class_chara_id;
	public int[] card_id_array;
	public int is_complete_deck;
	public int opponent_viewer_id;
	public string create_time;
	public string update_time;
	public string delete_time;
	public string affected_rows;
}

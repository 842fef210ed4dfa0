/*
 * Holds one searched user's profile fields, with last_play_time kept as an unparsed string.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// ユーザー詳細データ
/// </summary>
public class SearchUserDetail : HeaderData
{
	public int search_viewer_id;
	public string name;
	public int rank;
	public int emblem_id;
	public int degree_id;
	public string last_play_time;
}

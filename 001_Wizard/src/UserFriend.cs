/*
 * Builds a friend-list entry from one JSON object by reading six required fields and two optional
 * flags.
 */
using System;
using System.Linq;
using LitJson;

/// <summary>
/// フレンドリストで使われるユーザー情報構造
/// </summary>
public class UserFriend : HeaderData
{
	public int viewerId;
	public string name;
	public string countryCode;
	public int rank;
	public long emblemId;
	public int degreeId;

	public UserFriend( JsonData data )
	{
		viewerId = data["viewer_id"].ToInt();
		name = data["name"].ToString();
		countryCode = data["country_code"].ToString();
		rank = data["rank"].ToInt();
		emblemId = data[ "emblem_id" ].ToLong();
		degreeId = data[ "degree_id" ].ToInt();
		// When is_friend or is_guild_member is absent, the matching property keeps its default of
		// false.
		if ( data.Keys.Contains( "is_friend" ))
		{
			IsFriend = data[ "is_friend" ].ToBoolean();
		}
		if ( data.Keys.Contains( "is_guild_member" ) )
		{
			IsSameGuildMember = data[ "is_guild_member" ].ToBoolean();
		}
	}

	/// <summary>
	/// フレンド判定
	/// </summary>
	public bool IsFriend { get; private set; }

	/// <summary>
	/// ゲーム内ギルドが所属するギルドと同じならtrue
	/// </summary>
	public bool IsSameGuildMember { get; private set; }
}

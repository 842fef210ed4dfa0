/*
 * Holds the login-time user data in public fields. These cover profile, currencies, tutorial
 * progress, rank, cards, decks per format, owned cosmetics, card restrictions, login bonuses and
 * the next master-point reset time. Only the reprinted base card list and the special login bonus
 * list start as empty lists. Every other reference stays null until it is set.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;
using Wizard.UI.LoginBonus;

/// <summary>
/// ロード (ログイン時のユーザーデータ) の応答
/// Filled by LoadTask from the server's answer.
/// </summary>
public class LoadDetail
{
	public UserInfo user_info;
	public UserCrystalCount user_crystal_count;
	public UserTutorial user_tutorial;
	public UserConfig user_config;
	public UserRank[] user_rank;
	public List<RankInfo> rank_info_list;
	public List<ClassCharaExp> class_chara_exp_list;
	public List<UserCard> user_card_list;
	public List<DefaultDeck> default_deck_list;
	public List<long> acquired_emblem_list;
	public List<int> acquired_degree_list;
	public List<long> acquired_sleeve_list;
	public List<int> _acquiredSkinList;
	public List<int> loading_exclusion_card_list;
	/// <summary>ルートボックス規制 (PlayerStaticData.LootBoxType の順)</summary>
	public bool[] loot_box_reguration;
	public int _defaultEmblemId;
	public int _defaultDegreeId;
	public int ReceiveInviteCount;
	public int battle_recovery_status;
	public int _roomRecoveryStatus;

	public List<UnlimitedRestrictedCard> UnlimitedRestrictedCardList;
	public List<int> RotationCardSetList;
	public Dictionary<string, int> OverwriteGetRedEtherDict;
	public Dictionary<string, int> OverwriteUseRedEtherDict;
	/// <summary>
	/// Starts empty, so readers can iterate it even when nothing was filled in.
	/// </summary>
	public List<int> _reprintedBaseCardIds = new List<int>();

	/// <summary>フォーマット毎のデッキ (user_deck の配列)</summary>
	public JsonData UserDeckListRotation;
	public JsonData UserDeckListUnlimited;
	public JsonData UserDeckListPreRotation;

	// ログインボーナス
	public NormalData _normalLoginBonusData;
	public ContinuousData _continuousLoginBonusData;
	public List<SpecialData> _specialLoginBonusDataList = new List<SpecialData>();

	/// <summary>
	/// マスターポイントのランキング期間が次に切り替わる時刻
	/// </summary>
	public DateTime MasterResetNextTime;

	public bool IsExistLoginBonusData()
	{
		// Any one of normal data, continuous data or a non-empty special list is enough. An empty
		// special list alone gives false.
		return _normalLoginBonusData != null || _continuousLoginBonusData != null || _specialLoginBonusDataList.Count > 0;
	}
}

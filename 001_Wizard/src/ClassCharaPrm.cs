using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard;

/// <summary>
/// クラス毎のユーザーデータ (レベル・経験値・ランクマッチ戦績・使用中リーダー)
/// and the class-wide display helpers. The per-class data comes from the server's
/// user_class_list and user_rank_match_list through DataMgr.SetClassPrm.
/// </summary>
public class ClassCharaPrm
{
	/// <summary>
	/// リーダーのボイス種別
	/// </summary>
	public enum EmotionType
	{
		NULL = 0,
		SELECT,
		LEADER_SELECT,
		BATTLESTART_DIFF,
		BATTLESTART_SAME,
		EVOLUTION_1,
		EVOLUTION_2,
		EVOLUTION_3,
		DAMAGE_S_1,
		DAMAGE_S_2,
		DAMAGE_S_3,
		DAMAGE_L_1,
		DAMAGE_L_2,
		BATTLE_TIMEOVER,
		BATTLE_LOSE,
		WIN,
		LOSE,
		STORY_LOSE,
	}

	/// <summary>
	/// リーダーのモーション名
	/// </summary>
	public enum MotionType
	{
		idle,
		damage,
		extra,
		extra_2,
	}

	/// <summary>
	/// リーダーの表情名
	/// </summary>
	public enum FaceType
	{
		skin_01,
		skin_02,
	}

	// クラス色 (ClanType順: ニュートラル, エルフ, ロイヤル, ウィッチ, ドラゴン, ネクロマンサー, ヴァンパイア, ビショップ, ネメシス)
	private static readonly Color[] CLASS_LABEL_COLORS = new Color[]
	{
		new Color(0.8f, 0.8f, 0.8f),
		new Color(0.2f, 1f, 0.8f),
		new Color(1f, 0.9f, 0.5f),
		new Color(0.7f, 0.5f, 1f),
		new Color(1f, 0.5f, 0f),
		new Color(0.5f, 0.4f, 1f),
		new Color(1f, 0.2f, 0.2f),
		new Color(0.5f, 0.7f, 1f),
		new Color(0.4f, 0.8f, 1f),
	};

	public int ClassId { get; private set; }
	public int CurrentCharaId { get; private set; }
	private int _level = 1;
	private int _exp;
	private int _winCount;
	private int _battleCount;

	public ClassCharaPrm(int classId)
	{
		ClassId = classId;
	}

	/// <summary>
	/// user_class_list の1要素 (class_id, level, exp, chara_id)
	/// </summary>
	public void SetClassData(JsonData data)
	{
		_level = data["level"].ToInt();
		_exp = data["exp"].ToInt();
		if (data.Keys.Contains("chara_id"))
		{
			CurrentCharaId = data["chara_id"].ToInt();
		}
	}

	/// <summary>
	/// user_rank_match_list の1要素 (class_id, win_count, battle_count)
	/// </summary>
	public void SetRankMatchData(JsonData data)
	{
		_winCount = data["win_count"].ToInt();
		_battleCount = data["battle_count"].ToInt();
	}

	public int GetClassCharaLv() { return _level; }
	public void SetClassCharaLv(int level) { _level = level; }
	public int GetClassCharaExp() { return _exp; }
	public void SetClassCharaExp(int exp) { _exp = exp; }
	public int GetClassCharaWin() { return _winCount; }
	public void AddClassCharaWin() { _winCount++; }
	public int GetClassCharaBattleCount() { return _battleCount; }
	public void AddClassCharaBattleCount() { _battleCount++; }
	public void SetCurrentCharaId(int charaId) { CurrentCharaId = charaId; }

	/// <summary>
	/// クラスアイコンのスプライト名 (例: class_icon_03)
	/// </summary>
	public static string GetIconSpriteName(CardBasePrm.ClanType clan)
	{
		return "class_icon_" + ((int)clan).ToString("00");
	}

	/// <summary>
	/// クラス名
	/// </summary>
	public static string GetNameText(CardBasePrm.ClanType clan)
	{
		return DataMgr.GetClanName((int)clan);
	}

	/// <summary>
	/// ラベルをクラス色にする
	/// </summary>
	public static void SetClassLabelSetting(UILabel label, CardBasePrm.ClanType clan)
	{
		int index = (int)clan;
		label.color = (0 <= index && index < CLASS_LABEL_COLORS.Length) ? CLASS_LABEL_COLORS[index] : Color.white;
	}
}

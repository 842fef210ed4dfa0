/*
 * Holds a player's crystal, ether and currency balances and a list of special crystal offers read
 * from server JSON. SetUserCrystalCount copies the balances. ParseSpecialCrystal rebuilds the
 * offer list, giving each SpecialCrystalInfo the whole response so its remaining time is measured
 * against the header's server time. EnableSpecialCrystal, NeedNewIcon and GetCloseTimeLimit all
 * read that list, so ParseSpecialCrystal must run before any of them.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// スペシャルクリスタルの情報
/// </summary>
public class SpecialCrystalInfo
{
	/// <summary>
	/// responseData must be the full response, because RemainTime pairs this entry's end_time with
	/// data_headers.servertime from it.
	/// </summary>
	public SpecialCrystalInfo(JsonData json, JsonData responseData)
	{
		ProductId = json["product_id"].ToString();
		AvailablePurchaseCount = json["available_purchase_num"].ToInt();
		RemainTime = new Wizard.RemainTime(json["end_time"].ToString(), responseData["data_headers"]["servertime"].ToDouble());
		DialogTitle = json["dialog_top_title"].ToString();
		DialogBGImageFileName = json["dialog_top_img"].ToString();
		Status = json["status_id"].ToString();

		//特典対応カラム拡張フィールドの存在確認
		if (json.Keys.Contains("ex_dialog_img")) {
			EnableExtraResult = true;
			ExtraResultPurchaseCount = json["ex_dialog_condtion_available_purchase_num"].ToInt();
			ExtraResultDialogBGImageFileName = json["ex_dialog_img"].ToString();
			ResultDialogNextSceneClick = json["ex_dialog_click"].ToString();
			ResultDialogNextSceneStatus = json["ex_dialog_status"].ToString();
		} else {
			EnableExtraResult = false;
			ExtraResultPurchaseCount = -1;
			ExtraResultDialogBGImageFileName = string.Empty;
			ResultDialogNextSceneClick = string.Empty;
			ResultDialogNextSceneStatus = string.Empty;
		}

	}
	public string ProductId { get; private set; }
	public int AvailablePurchaseCount { get; private set; }
	public Wizard.RemainTime RemainTime { get; private set; }
	public string DialogTitle { get; private set; }
	public string DialogBGImageFileName { get; private set; }

	public bool EnableExtraResult { get; private set; }

	/// <summary>
	/// 追加演出に必要な購入回数
	/// ex_dialog_condtion_available_purchase_num
	/// </summary>
	public int ExtraResultPurchaseCount { get; private set; }

	/// <summary>
	/// 特典対応追加演出の背景
	/// </summary>
	public string ExtraResultDialogBGImageFileName { get; private set; }

	/// <summary>
	/// 特典対応獲得画面の遷移先文言
	/// </summary>
	public string ResultDialogNextSceneClick { get; private set; }

	/// <summary>
	/// 特典対応獲得画面の遷移先ステータスID
	/// </summary>
	public string ResultDialogNextSceneStatus { get; private set; }

	public string Status { get; private set; }
}

/// <summary>
/// ユーザーのクリスタル所持数
/// </summary>
public class UserCrystalCount : HeaderData
{
	public UserCrystalCount()
	{
	}

	private const string ORB_KEY = "orb";

	public int    total_crystal; // 合計クリスタル
	public int    free_crystal; // 無料クリスタル
	public int    charge_crystal; // 課金クリスタル
	public int    red_ether; // 赤エーテル
	public int    rupy; // 通貨
	public int _spotcardPoint; // スポットカードポイント
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	public string affected_rows; // 変化した行

	public int     last_payment_date = 0; // 最終課金日
	public string  _lastPaymentId;
	public int     _lastPaymentItemBuyNumber;

	public List<SpecialCrystalInfo> SpecialCrystalInfo { get; private set; }

	/// <summary>
	/// スペシャルクリスタル配列に入っているかどうか
	/// </summary>
	public bool EnableSpecialCrystal
	{
		// SpecialCrystalInfo stays null until ParseSpecialCrystal has run, and this getter and the
		// two members below depend on it.
		get { return SpecialCrystalInfo.Count > 0; }
	}

	/// <summary>
	/// スペシャルクリスタルの配列に、購入可能なやつが１アイテムでも入ってる時にtrue
	/// </summary>
	public bool NeedNewIcon
	{
		get
		{
			foreach (var item in SpecialCrystalInfo)
			{
				if (item.AvailablePurchaseCount > 0) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 持っている中で、一番残り時間が小さいSpecialInfoを返す
	/// </summary>
	public Wizard.RemainTime GetCloseTimeLimit()
	{
		// Strict less-than keeps the first offer among ties. With offers at 300 and 120 seconds,
		// the 120-second one is returned. An empty list returns null.
		int min = int.MaxValue;
		Wizard.RemainTime minimumTime = null;
		foreach (var item in this.SpecialCrystalInfo)
		{
			if (item.RemainTime.Second < min) {
				min = item.RemainTime.Second;
				minimumTime = item.RemainTime;
			}
		}
		return minimumTime;
	}

	/// <summary>
	/// MyPageからデータを取ってくる
	/// クリスタルだけ独立しているので個別処理
	/// </summary>
	/// <param name="data"></param>
	public void SetUserCrystalCount( JsonData data )
	{
		this.total_crystal = data[ "total_crystal" ].ToInt();
		this.free_crystal = data[ "free_crystal" ].ToInt();
		// The JSON key "crystal" fills charge_crystal, so the field name does not match the key.
		this.charge_crystal = data[ "crystal" ].ToInt();
		this.red_ether = data[ "red_ether" ].ToInt();
		this.rupy = data[ "rupy" ].ToInt();
	}

	/// <summary>
	/// MyPageに存在しないので個別処理（スペシャルクリスタルの情報をparseする）
	/// </summary>
	/// <param name="responseData"></param>
	public void ParseSpecialCrystal( JsonData responseData )
	{
		// The list is replaced before the key check. A response without special_crystal_info
		// therefore leaves an empty list, which makes EnableSpecialCrystal false and
		// GetCloseTimeLimit return null.
		this.SpecialCrystalInfo = new List<SpecialCrystalInfo>();

		var data = responseData[ "data" ];
		if ( !data.Keys.Contains( "special_crystal_info" ) )
		{
			return;
		}

		var specialCrystalInfo = data[ "special_crystal_info" ];
		for ( int i = 0; i < specialCrystalInfo.Count; i ++ )
		{
			var _data = specialCrystalInfo[ i ];
			var crystalInfo = new SpecialCrystalInfo( _data, responseData );
			SpecialCrystalInfo.Add( crystalInfo );
		}
	}
}

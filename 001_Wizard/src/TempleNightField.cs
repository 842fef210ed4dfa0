using UnityEngine;
using static Cute.Toolbox;


/// <summary>
/// Light天霜月聖域(夜)クラス
/// </summary>
public class TempleNightField 
	: TempleField
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="bgmId">背景音楽ID</param>
	public TempleNightField( int bgmId ) 
		: base( bgmId )
	{
	}// public TempleNightField( int bgmId ) : base( bgmId )


	#region override properies

	/// <summary>
	/// フィールドIDの取得
	/// </summary>
	public override int FieldId
	{
		// 夜用のフィールドID
		get{ return 15; }
	}// public override int FieldId { get; }


	/// <summary>
	/// フィールドエフェクトIDの取得
	/// </summary>
	public override int FieldEffectId
	{
		// フィールドエフェクトは昼間と同じものを使用する
		get{ return 5; }
	}// public override int FieldEffectId { get; }

	#endregion override properies
}// public class TempleNightField : TempleField

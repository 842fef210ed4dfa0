/*
 * Builds and animates the temple battle field on the BackGroundBase flow: BattleFieldBuild finds
 * the spawned field, records its particle root and, for field ID 5, four named particle systems,
 * then marks loading done once the shader callback returns. RunFieldOpening flies the camera in
 * and back to the battle pose. RunFieldGimic keeps a per-tag hit counter that lights one monument
 * effect per hit and plays a summon sequence on the tenth. The gimmick reads the particle systems
 * the build registered, so it depends on the build having completed with FieldId 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;
using Cute;


/// <summary>
/// Light天霜月聖域クラス
/// </summary>
public class TempleField 
	: BackGroundBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="bgmId">背景音楽ID</param>
	public TempleField( int bgmId ) 
		: base( bgmId )
	{
	}// public TempleField( int bgmId ) : base( bgmId )


	#region override properies

	/// <summary>
	/// フィールドIDの取得
	/// </summary>
	public override int FieldId
	{
		get{ return 5; }
	}// public override int FieldId { get; }

	#endregion override properies


	#region override method

	/// <summary>
	/// バトルフィールド構築
	/// </summary>
	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine( ObjectChecker( 0.5f, _str3DFieldPath, () =>
			{
				// 生成したフィールドを参照
				Field = GameObject.Find( _str3DFieldPath );
				Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

				// ギミックオーディオリストを取得
				GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

				// フィールドオブジェクト情報セットアップ
				_fieldModel = Field.transform.Find( "md_bf_ctdl_root" ).gameObject;

				_fieldParticles = _fieldModel.transform.Find( "Particles05" ).gameObject;// パーティクル
				_fieldObjDictionary.Add( _fieldParticles.name, _fieldParticles );

				// TempleNightField overrides FieldId to 15, so for it this block is skipped and
				// none of these four systems are registered; RunFieldGimic makes the same check.
				if( FieldId == 5 )
				{
					// パーティクル
					_fieldParticleSystemDictionary.Add( "monu", _fieldParticles.transform.Find( "monu" ).GetComponent<ParticleSystem>() );
					_fieldParticleSystemDictionary.Add( "monu_2", _fieldParticles.transform.Find( "monu_2" ).GetComponent<ParticleSystem>() );
					_fieldParticleSystemDictionary.Add( "monu_summon", _fieldParticles.transform.Find( "monu_summon" ).GetComponent<ParticleSystem>() );
					_fieldParticleSystemDictionary.Add( "monu_gimic_1", _fieldParticles.transform.Find( "monu_gimic_1" ).GetComponent<ParticleSystem>() );
				}

				// 配置したオブジェクトのシェーダーを更新
				List<string> list_key = new List<string>( _fieldObjDictionary.Keys );
				List<GameObject> list_obj = new List<GameObject>();
				for( int i = 0; i < _fieldObjDictionary.Count; i++ )
				{
					list_obj.Add( _fieldObjDictionary[ list_key[ i ]] );
				}
				// IsLoadDone is set only after SetUIParticleShader calls back and
				// SetShaderGlobalColorBG has been fetched.
				GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( list_obj, () =>
					{
						// 色の字変更を実行するシェーダーグローバル変数を持つオブジェクトの参照
						SetShaderGlobalColorBG = Field.transform.Find( "SetMaterialColorBGManager" ).GetComponent<SetShaderGlobalColorBG>();
						IsLoadDone = true;
					}, true, true );
			}));
	}// protected override void BattleFieldBuild()


	/// <summary>
	/// フィールド展開演出をスタート
	/// </summary>
	/// <param name="pos">フィールド展開演出をスタートする場所</param>
	public override void StartFieldSetEffect( Vector3 pos )
	{
		GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_SET_5, pos );
	}// public override void StartFieldSetEffect( Vector3 pos )


	/// <summary>
	/// フィールドタップ演出スタート
	/// </summary>
	/// <param name="areaId">タップしたフィールドの領域ＩＤ</param>
	/// <param name="pos">場所</param>
	public override void StartFieldTapEffect( int areaId, Vector3 pos )
	{
		base.StartFieldTapEffect( areaId, pos );

		GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_5_1, pos );
	}// public override void StartFieldTapEffect( int areaId, Vector3 pos )


	/// <summary>
	/// フィールドオープニングを実行
	/// </summary>
	protected override IEnumerator RunFieldOpening()
	{
		// 開始SE
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_appear_1", _str3DFieldNo ), "se_field_" + _str3DFieldNo );

		// カメラに回転移動を適用
		_battleCamera.Camera.transform.localPosition = new Vector3( -750f, 250f, -220f );
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler( new Vector3( -20f, -90f, 90f ) );

		// The start pose is set directly; both tweens then reach the close pose in 2 seconds,
		// matching the wait below.
		iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash(
			"position", new Vector3( -220f, -20f, -60f ),
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuad
		) );

		iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash(
			"rotation", new Vector3( -25f, -97f, 93f ),
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuad
		) );

		yield return new WaitForSeconds( 2.0f );

		// ズームアウト時のSEを鳴らす
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_CAMERA_ZOOM_OUT );

		// 元の位置に戻る
		iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash(
			"position", _battleCamera.BattleCameraPos,
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutExpo
		) );

		iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash(
			"rotation", _battleCamera.BattleCameraRot,
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutExpo
		) );

		// Ends without waiting for the 2-second return tweens.
		yield return new WaitForSeconds( 0.0f );
	}// protected override IEnumerator RunFieldOpening()


	/// <summary>
	/// フィールドギミック実行
	/// <para>※ギミック用スクリプトから呼び出して利用してください</para>
	/// </summary>
	/// <param name="obj">オブジェクト情報</param>
	protected override IEnumerator RunFieldGimic( GameObject obj )
	{
		// Only field ID 5 with tag FieldGimic1 does anything; other tags, and any subclass with
		// another FieldId, just yield once.
		if( FieldId == 5 )
		{
			switch( obj.tag )
			{
			case "FieldGimic1":
				// The indexer throws KeyNotFoundException if no counter exists for this tag. The
				// count runs 0 to 10: 0 to 9 are handled below, and 10 holds only while the finale
				// runs, so hits during those six seconds match no case and are ignored.
				switch( _gimicCntDictionary[ obj.tag ] )
				{
				case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8:
					// Increment first, then light child count-1: the first hit (0 to 1) plays
					// child 0 of monu and monu_2, and the ninth (8 to 9) plays child 8.
					_gimicCntDictionary[ obj.tag ]++;
					// SEを鳴らす
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_gim_1", _str3DFieldNo ), "se_field_" + _str3DFieldNo );
					// 物体が光り始める
					_fieldParticleSystemDictionary[ "monu" ].transform.GetChild( _gimicCntDictionary[ obj.tag ] - 1 ).GetComponent<ParticleSystem>().Play();
					_fieldParticleSystemDictionary[ "monu_2" ].transform.GetChild( _gimicCntDictionary[ obj.tag ] - 1 ).GetComponent<ParticleSystem>().Play();
					break;

				// 10回目で全物体が点灯した後の演出を実行
				case 9:
					// The tenth hit (9 to 10) lights child 9, so monu and monu_2 each need at
					// least ten children; GetChild throws on an index past childCount.
					_gimicCntDictionary[ obj.tag ]++;
					// SEを鳴らす
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_gim_1", _str3DFieldNo ), "se_field_" + _str3DFieldNo );
					// 物体が光り始める
					_fieldParticleSystemDictionary[ "monu" ].transform.GetChild( _gimicCntDictionary[ obj.tag ] - 1 ).GetComponent<ParticleSystem>().Play();
					_fieldParticleSystemDictionary[ "monu_2" ].transform.GetChild( _gimicCntDictionary[ obj.tag ] - 1 ).GetComponent<ParticleSystem>().Play();
					yield return new WaitForSeconds( 1.0f );
					// 全物体を光らせた時のSEを鳴らす
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_gim_2", _str3DFieldNo ), "se_field_" + _str3DFieldNo );
					// 物体が赤色に変化
					for( int i = 0; i < _fieldParticleSystemDictionary[ "monu" ].transform.childCount; i++ )
					{
						// MainModule is a struct, but its setters write straight to the particle
						// system, so setting startColor on this local copy takes effect; Stop then
						// Play restarts emission in red. Only monu is recoloured.
						var main = _fieldParticleSystemDictionary[ "monu" ].transform.GetChild( i ).GetComponent<ParticleSystem>().main;
						main.startColor = new Color( 1.0f, 0.25f, 0.25f );
						_fieldParticleSystemDictionary[ "monu" ].transform.GetChild( i ).GetComponent<ParticleSystem>().Stop();
						_fieldParticleSystemDictionary[ "monu" ].transform.GetChild( i ).GetComponent<ParticleSystem>().Play();
					}
					// 竜巻が出現
					_fieldParticleSystemDictionary[ "monu_summon" ].Play();
					yield return new WaitForSeconds( 1.0f );
					// 物体が通常色に戻る
					for( int i = 0; i < _fieldParticleSystemDictionary[ "monu" ].transform.childCount; i++ )
					{
						// Back to the blue start colour, but the systems are stopped, not
						// replayed, so they stop emitting until later hits play them again.
						var main = _fieldParticleSystemDictionary[ "monu" ].transform.GetChild( i ).GetComponent<ParticleSystem>().main;
						main.startColor = new Color( 0.25f, 0.5f, 1.0f );
						_fieldParticleSystemDictionary[ "monu" ].transform.GetChild( i ).GetComponent<ParticleSystem>().Stop();
					}
					yield return new WaitForSeconds( 4.0f );
					// ギミックを発動するカウントをリセット
					_gimicCntDictionary[ obj.tag ] = 0;
					break;
				}
				break;
			}
		}
		yield return new WaitForSeconds( 0.0f );
	}// protected override IEnumerator RunFieldGimic( GameObject obj )


	/// <summary>
	/// フィールド揺らす
	/// </summary>
	protected override IEnumerator RunFieldShake()
	{
		// This field has no shake; the coroutine yields once and ends.
		yield return new WaitForSeconds( 0.0f );
	}// protected override IEnumerator RunFieldShake()

	#endregion override method
}// public class TempleField : BackGroundBase

/*
 * Sets up one battle background, field ID 1001, on the shared BackGroundBase flow:
 * CollectAdditionalAssets names an extra tapestry texture to load, BattleFieldBuild wires up the
 * spawned field inside the ObjectChecker callback, and RunFieldOpening plays the camera intro.
 * BattleFieldBuild must have run before RunFieldOpening, because the opening reads the candle-road
 * particle system that the build stores in _fieldParticleSystemDictionary. IsLoadDone turns true
 * only at the end of the nested shader callback, after every other step of the build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;
using Cute;


public class SpecialArenaField 
	: BackGroundBase
{
	#region const field name
	/// <summary>
	/// タペストリーオブジェクト参照パス
	/// </summary>
	private const string TAPESTRY_OBJECT_PATH = "md_bf_arn2_01_tapestry/tapestry_big";
	/// <summary>
	/// タペストリーテクスチャ名
	/// </summary>
	private const string TAPESTRY_TEXTURE_NAME = "tx_bf_arn2_01_tapestry_d";
	/// <summary>
	/// キャンドルエフェクト名
	/// </summary>
	private const string CANDLE_ROAD_EFFECT_NAME = "candle_road";
	#endregion const field name


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="bgmId">背景音楽ID</param>
	public SpecialArenaField( int bgmId ) 
		: base( bgmId )
	{
	}// public SpecialArenaField( int bgmId ) : base( bgmId )


	#region override properies

	/// <summary>
	/// フィールドIDの取得
	/// </summary>
	public override int FieldId
	{
		get{ return 1001; }
	}// public override int FieldId { get; }

	#endregion override properies


	#region override method

	/// <summary>
	/// Returns a one-entry list holding the tapestry texture path resolved with the last flag
	/// false; BattleFieldBuild resolves the same name again with the flag true when it loads and
	/// applies the texture.
	/// </summary>
	protected override List<string> CollectAdditionalAssets()
	{
		List<string> listReserveLoadPathTemp = new List<string>();

		// テクスチャ
		listReserveLoadPathTemp.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( TAPESTRY_TEXTURE_NAME, Cute.ResourcesManager.AssetLoadPathType.Uilang3DField, false ) );

		return listReserveLoadPathTemp;
	}// protected List<string> CollectAdditionalAssets()


	/// <summary>
	/// バトルフィールド構築
	/// </summary>
	protected override void BattleFieldBuild()
	{
		// All setup runs in the ObjectChecker callback; each Transform.Find below that is followed
		// by .gameObject or GetComponent with no null check throws if the named child is absent,
		// and the callback then stops before IsLoadDone is set.
		BattleCoroutine.GetInstance().StartCoroutine( ObjectChecker( 0.5f, _str3DFieldPath, () =>
			{
				// 生成したフィールドを参照
				Field = GameObject.Find( _str3DFieldPath );
				Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

				// ギミックオーディオリストを取得
				GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

				// フィールドオブジェクト情報セットアップ
				_fieldModel = Field.transform.Find( "md_bf_arn2_root" ).gameObject;

				_fieldParticles = _fieldModel.transform.Find( "Particles09" ).gameObject;// パーティクル
				// Dictionary.Add throws if a key with this object's name is already present, so
				// the build expects to run once per instance.
				_fieldObjDictionary.Add( _fieldParticles.name, _fieldParticles );

				ParticleSystem particleSystemTemp = null;
				particleSystemTemp = _fieldParticles.transform.Find( CANDLE_ROAD_EFFECT_NAME ).GetComponent<ParticleSystem>();// キャンドル道
				// The candle road starts hidden; RunFieldOpening switches it on for the two-second
				// fly-in and off again.
				particleSystemTemp.gameObject.SetActive( false );
				_fieldParticleSystemDictionary.Add( CANDLE_ROAD_EFFECT_NAME, particleSystemTemp );


				// ギミック情報セットアップ
				SkinnedMeshRenderer skinnedMeshRendererTemp = null;
				string str_asset_bundle_name = null;
				Texture tex = null;

				// タペストリー
				skinnedMeshRendererTemp = _fieldModel.transform.Find( TAPESTRY_OBJECT_PATH )?.GetComponent<SkinnedMeshRenderer>();
				// Unlike the lookups above, the tapestry is optional: a missing object or renderer
				// skips the texture swap, and a failed load leaves the current texture in place.
				if( skinnedMeshRendererTemp != null )
				{
					str_asset_bundle_name = Cute.Toolbox.ResourcesManager.GetAssetTypePath( TAPESTRY_TEXTURE_NAME, Cute.ResourcesManager.AssetLoadPathType.Uilang3DField, true );
					tex = Cute.Toolbox.ResourcesManager.LoadObject( str_asset_bundle_name, true, false ) as Texture;
					// In Unity, reading .material gives this renderer its own material instance,
					// so the swap does not change other renderers sharing the original material.
					if( tex != null ) skinnedMeshRendererTemp.material.SetTexture( "_MainTex", tex );
				}

				// 配置したオブジェクトのシェーダーを更新
				List<string> list_key = new List<string>( _fieldObjDictionary.Keys );
				List<GameObject> list_obj = new List<GameObject>();
				for( int i = 0; i < _fieldObjDictionary.Count; i++ )
				{
					list_obj.Add( _fieldObjDictionary[ list_key[ i ]] );
				}
				// The completion callback is the only place here where the colour manager is
				// fetched and IsLoadDone set, so anything waiting on IsLoadDone also sees
				// SetShaderGlobalColorBG assigned.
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
		GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_SET_1001, pos );
	}// public override void StartFieldSetEffect( Vector3 pos )


	/// <summary>
	/// フィールドタップ演出スタート
	/// </summary>
	/// <param name="areaId">タップしたフィールドの領域ＩＤ</param>
	/// <param name="pos">場所</param>
	public override void StartFieldTapEffect( int areaId, Vector3 pos )
	{
		base.StartFieldTapEffect( areaId, pos );

		GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_1001_1, pos );
	}// public override void StartFieldTapEffect( int areaId, Vector3 pos )


	/// <summary>
	/// フィールドオープニングを実行
	/// </summary>
	protected override IEnumerator RunFieldOpening()
	{
		// 開始SE
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_appear_1", _str3DFieldNo ), "se_field_" + _str3DFieldNo );

		// Throws KeyNotFoundException if BattleFieldBuild has not yet registered the candle road.
		GameObject candleRoadEffectObj = _fieldParticleSystemDictionary[ CANDLE_ROAD_EFFECT_NAME ].gameObject;

		// キャンドルロードをオンに
		candleRoadEffectObj.SetActive( true );

		// カメラを道の遠くに設置
		_battleCamera.Camera.transform.localPosition = new Vector3( 3300f, -1070f, 50f );
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler( new Vector3( -15f, -56f, 80f ) );

		// Both tweens move the camera in local space from the far pose set above to a close pose
		// over 2 seconds; the 2-second wait below lets them finish before the return starts.
		iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash(
			"position", new Vector3( 20f, -10f, -70f ),
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuad
		) );

		iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash(
			"rotation", new Vector3( -18f, -105f, 95f ),
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuad
		) );

		yield return new WaitForSeconds( 2.0f );

		// 2秒たったらキャンドルロードをオフに
		candleRoadEffectObj.SetActive( false );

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

		// The return tweens are not awaited, so the coroutine ends while the camera is still
		// moving back for up to two seconds.
		yield return new WaitForSeconds( 0.0f );
	}// protected override IEnumerator RunFieldOpening()


	/// <summary>
	/// フィールドギミック実行
	/// <para>※ギミック用スクリプトから呼び出して利用してください</para>
	/// </summary>
	/// <param name="obj">オブジェクト情報</param>
	protected override IEnumerator RunFieldGimic( GameObject obj )
	{
		// This field has no gimmick or shake; both coroutines yield once and end.
		yield return new WaitForSeconds( 0.0f );
	}// protected override IEnumerator RunFieldGimic( GameObject obj )


	/// <summary>
	/// フィールド揺らす
	/// </summary>
	protected override IEnumerator RunFieldShake()
	{
		yield return new WaitForSeconds( 0.0f );
	}// protected override IEnumerator RunFieldShake()

	#endregion override method
}// public class SpecialArenaField : BackGroundBase

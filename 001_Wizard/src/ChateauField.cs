/*
 * Builds the chateau battle background and plays its scripted effects through BackGroundBase
 * hooks. BattleFieldBuild starts a coroutine that hands a setup callback to ObjectChecker. That
 * callback finds the loaded field by path and fills the shared object, animator and particle
 * dictionaries. It then asks the effect manager to swap shaders, and only the manager's completion
 * callback sets IsLoadDone. RunFieldOpening and RunFieldGimic index those dictionaries by key, so
 * they need the build to have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChateauField : BackGroundBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ChateauField( int bgmId ) : base( bgmId ) { }


    public override int FieldId { get { return 6; } }


    /// <summary>
    /// 背景の作成
    /// </summary>
    protected override void BattleFieldBuild()
    {


        // All setup happens inside the process lambda. ObjectChecker gets the same _str3DFieldPath
        // that GameObject.Find later uses, with a 0.5 second check interval.
        BattleCoroutine.GetInstance().StartCoroutine(
            ObjectChecker(
                checkInterval: 0.5f,
                objName: _str3DFieldPath,
                process: () => {

                    //情報の取得
                    Field = GameObject.Find(_str3DFieldPath);
                    Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                    GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                    _fieldModel = Field.transform.Find("md_bf_hous_root").gameObject;
                    _fieldParticles = _fieldModel.transform.Find("Particles06").gameObject;
                    // The particle root is keyed by its own object name and the doors by short
                    // keys. Dictionary.Add throws on a key that is already present, so this setup
                    // expects dictionaries without these keys.
                    _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);
                    _fieldObjDictionary.Add("door", _fieldModel.transform.Find("md_bf_hous_01_door").gameObject);
                    _fieldObjDictionary.Add("shelf_door", _fieldModel.transform.Find("md_bf_hous_01_shelf_door").gameObject);
                    m_FieldAnimatorDictionary.Add("door", _fieldObjDictionary["door"].GetComponent<Animator>());
                    m_FieldAnimatorDictionary.Add("shelf_door", _fieldObjDictionary["shelf_door"].GetComponent<Animator>());
                    _fieldParticleSystemDictionary.Add("clock_gimic_1", _fieldParticles.transform.Find("clock_gimic_1").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("clock_gimic_2", _fieldParticles.transform.Find("clock_gimic_2").GetComponent<ParticleSystem>());


                    //シェーダー差し替え
                    List<string> KeyList = new List<string>(_fieldObjDictionary.Keys);
                    // Copies the dictionary values into a list in key order. Only these three
                    // objects, the particle root and both doors, get the shader swap.
                    List<GameObject> objList = new List<GameObject>();
                    for (int i = 0; i < _fieldObjDictionary.Count; i++)
                    {
                        objList.Add(_fieldObjDictionary[KeyList[i]]);
                    }

                    // IsLoadDone is set only in this completion callback, after the
                    // SetShaderGlobalColorBG component is looked up, so the load is not reported
                    // done until the shader swap calls back.
                    GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objList, () => {
                        SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();

                        // ロード完了つーちー
                        IsLoadDone = true;

                    }, true, true);

                })
            );


    }


    /// <summary>
    /// 探索設置時のエフェクト開始
    /// </summary>
    public override void StartFieldSetEffect( Vector3 pos )
    {
        GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_SET_6, pos );
    }


    /// <summary>
    /// 探索地タップ時のエフェクト開始
    /// </summary>
    public override void StartFieldTapEffect( int areaId, Vector3 pos )
    {
        // The base tap effect runs for every area. Only area ids 1 and 2 add a chateau effect; any
        // other id gets the base effect alone.
        base.StartFieldTapEffect( areaId, pos );
        switch( areaId ) {
            case 1:
                GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_6_1, pos );
                break;
            case 2:
                GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_6_2, pos );
                break;
        }
    }


    /// <summary>
    /// エリア解放演出
    /// </summary>
    protected override IEnumerator RunFieldOpening()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_appear_1", _str3DFieldNo ), "se_field_" + _str3DFieldNo );
        m_FieldAnimatorDictionary["door"].SetTrigger( "Open" );
        // The camera jumps to its start pose. Both tweens then wait 0.3 s and run 1.7 s, ending at
        // 2.0 s, which matches the 2 second wait below.
        _battleCamera.Camera.transform.localPosition = new Vector3( -870f, -690f, -40f );
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler( new Vector3( -37f, 90f, -90f ) );
        iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash( "position", new Vector3( 10f, -10f, -100f ), "time", 1.7f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad ) );
        iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash( "rotation", new Vector3( -35f, 105f, -100f ), "time", 1.7f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad ) );
        yield return new WaitForSeconds( 2f );
        GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_CAMERA_ZOOM_OUT );
        // The tweens are chained by delay. The first pair runs from 0 to 1 s toward an
        // intermediate pose, and the pair with delay 1 runs from 1 to 2 s back to the battle
        // camera pose.
        iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash( "position", new Vector3( 0f, -20f, -200f ), "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInExpo ) );
        iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash( "rotation", new Vector3( -35f, 10f, -15f ), "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInExpo ) );
        iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash( "position", _battleCamera.BattleCameraPos, "time", 1f, "delay", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo ) );
        iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash( "rotation", _battleCamera.BattleCameraRot, "time", 1f, "delay", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo ) );
        // The coroutine ends here while the final tweens still run for about two more seconds.
        yield return new WaitForSeconds( 0f );
    }

    /// <summary>
    /// 背景ギミック演出
    /// </summary>
    protected override IEnumerator RunFieldGimic( GameObject obj )
    {
        switch( obj.tag ) {
            case "FieldGimic1":
                // The tag's counter acts as a busy flag, so a trigger that arrives while a gimmick
                // is playing is ignored. The tag must already have an entry, or the indexer
                // throws.
                if( _gimicCntDictionary[obj.tag] != 0 ) {
                    break;
                }
                _gimicCntDictionary[obj.tag]++;
                // Range(1, 3) on ints excludes 3, so rnd is 1 or 2. The same value picks the sound
                // se_field_N_gim_rnd and the matching branch below.
                int rnd = Random.Range( 1, 3 );
                GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_gim_{1}", _str3DFieldNo, rnd ), "se_field_" + _str3DFieldNo );
                // Case 1 holds the flag for 5 s, and case 2 holds it for 0.5 + 5 = 5.5 s.
                switch( rnd ) {
                    case 1:
                        _fieldParticleSystemDictionary["clock_gimic_1"].Play();
                        yield return new WaitForSeconds( 5f );
                        break;
                    case 2:
                        m_FieldAnimatorDictionary["shelf_door"].SetTrigger( "Open" );
                        yield return new WaitForSeconds( 0.5f );
                        _fieldParticleSystemDictionary["clock_gimic_2"].Play();
                        yield return new WaitForSeconds( 5f );
                        break;
                }
                // Clearing the flag lets the next FieldGimic1 trigger play again.
                _gimicCntDictionary[obj.tag] = 0;
                break;
        }
        yield return new WaitForSeconds( 0f );
    }

    /// <summary>
    /// 背景シェイク演出
    /// </summary>
    protected override IEnumerator RunFieldShake()
    {
        // The chateau has no shake effect, so this override only yields once.
        yield return new WaitForSeconds( 0f );
    }
}

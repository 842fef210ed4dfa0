/*
 * Builds the forest battle background and plays its door, branch and particle effects through
 * BackGroundBase hooks. The build callback fills the shared object, animator and particle
 * dictionaries, then sets IsLoadDone once the shader swap calls back. The opening, gimmick and
 * shake coroutines look up those dictionaries by fixed keys, so each key they use must have been
 * added during the build. ForestNightField inherits all of this unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForestField : BackGroundBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ForestField( int bgmId ) : base( bgmId ) { }


    public override int FieldId { get { return 1; } }


    /// <summary>
    /// 背景の作成
    /// </summary>
    protected override void BattleFieldBuild()
    {


        BattleCoroutine.GetInstance().StartCoroutine(
            ObjectChecker(
                checkInterval: 0.5f,
                objName: _str3DFieldPath,
                process: () => {

                    //情報の取得
                    Field = GameObject.Find(_str3DFieldPath);
                    Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                    GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                    // Each child is found by a fixed name. A missing child makes .gameObject or
                    // GetComponent fail with a null reference, so the model hierarchy must contain
                    // every one of these names.
                    _fieldModel = Field.transform.Find("md_bf_frst_root").gameObject;
                    _fieldParticles = _fieldModel.transform.Find("Particles01").gameObject;
                    _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);
                    _fieldObjDictionary.Add("mainTree_door", _fieldModel.transform.Find("md_bf_frst_01_mainTree_door").gameObject);
                    _fieldObjDictionary.Add("moveBranch_a", _fieldModel.transform.Find("md_bf_frst_01_moveBranch_a").gameObject);
                    _fieldObjDictionary.Add("moveBranch_b", _fieldModel.transform.Find("md_bf_frst_01_moveBranch_b").gameObject);
                    m_FieldAnimatorDictionary.Add("mainTree_door", _fieldObjDictionary["mainTree_door"].GetComponent<Animator>());
                    m_FieldAnimatorDictionary.Add("moveBranch_a", _fieldObjDictionary["moveBranch_a"].GetComponent<Animator>());
                    m_FieldAnimatorDictionary.Add("moveBranch_b", _fieldObjDictionary["moveBranch_b"].GetComponent<Animator>());
                    // Each particle system serves one hook: leaf the shake, tree_gimic_1 and
                    // tree_gimic_2 the gimmick, and fairy_opening the opening.
                    _fieldParticleSystemDictionary.Add("leaf", _fieldParticles.transform.Find("leaf").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("tree_gimic_1", _fieldParticles.transform.Find("tree_gimic_1").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("tree_gimic_2", _fieldParticles.transform.Find("tree_gimic_2").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("fairy_opening", _fieldParticles.transform.Find("fairy_opening").GetComponent<ParticleSystem>());

                    //シェーダー差し替え
                    List<string> KeyList = new List<string>(_fieldObjDictionary.Keys);
                    // Gathers the four stored objects (the particle root, the door and both
                    // branches) for the shader swap, in key order.
                    List<GameObject> objList = new List<GameObject>();
                    for (int i = 0; i < _fieldObjDictionary.Count; i++)
                    {
                        objList.Add(_fieldObjDictionary[KeyList[i]]);
                    }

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
        GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_SET_1, pos );
    }


    /// <summary>
    /// 探索地タップ時のエフェクト開始
    /// </summary>
    public override void StartFieldTapEffect( int areaId, Vector3 pos )
    {
        // Area ids other than 1 and 2 fall through with only the base tap effect.
        base.StartFieldTapEffect( areaId, pos );
        switch( areaId ) {
            case 1:
                GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_1_1, pos );
                break;
            case 2:
                GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_1_2, pos );
                break;
        }
    }


    /// <summary>
    /// エリア解放演出
    /// </summary>
    protected override IEnumerator RunFieldOpening()
    {
        // When _str3DFieldNo is N, this plays se_field_N_appear_1 and passes se_field_N as the
        // second argument.
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_appear_1", _str3DFieldNo ), "se_field_" + _str3DFieldNo );
        // The fairy particles and the fast door opening start together with the camera move. The
        // door closes fast once the 2 second wait ends.
        _fieldParticleSystemDictionary["fairy_opening"].Play();
        m_FieldAnimatorDictionary["mainTree_door"].SetTrigger( "OpenFast" );
        _battleCamera.Camera.transform.localPosition = new Vector3( -660f, 200f, -150f );
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler( new Vector3( -15f, -90f, 90f ) );
        // These tweens have no delay and run 2 s, matching the wait that follows.
        iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash( "position", new Vector3( -500f, 10f, -20f ), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad ) );
        iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash( "rotation", new Vector3( -40f, -90f, 90f ), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad ) );
        yield return new WaitForSeconds( 2f );
        m_FieldAnimatorDictionary["mainTree_door"].SetTrigger( "CloseFast" );
        GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_CAMERA_ZOOM_OUT );
        // The first 1 s pair zooms out; the pair delayed by 1 s then settles on the battle camera
        // pose. The coroutine does not wait for either pair.
        iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash( "position", new Vector3( -150f, -50f, -100f ), "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInExpo ) );
        iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash( "rotation", new Vector3( -30f, -20f, 25f ), "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInExpo ) );
        iTween.MoveTo( _battleCamera.Camera.gameObject, iTween.Hash( "position", _battleCamera.BattleCameraPos, "time", 1f, "delay", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo ) );
        iTween.RotateTo( _battleCamera.Camera.gameObject, iTween.Hash( "rotation", _battleCamera.BattleCameraRot, "time", 1f, "delay", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo ) );
        yield return new WaitForSeconds( 0f );
    }

    /// <summary>
    /// 背景ギミック演出
    /// </summary>
    protected override IEnumerator RunFieldGimic( GameObject obj )
    {
        switch( obj.tag ) {
            case "FieldGimic1":
                // A nonzero count for the tag means a gimmick is already running, so this trigger
                // is dropped.
                if( _gimicCntDictionary[obj.tag] != 0 ) {
                    break;
                }
                _gimicCntDictionary[obj.tag]++;
                // The door opens before the random pick. The pick chooses both the gim_1 or gim_2
                // sound and the matching tree_gimic particle, keeping sound and effect paired.
                m_FieldAnimatorDictionary["mainTree_door"].SetTrigger( "Open" );
                // It is written as UnityEngine.Random because the using for System would otherwise
                // make Random ambiguous with System.Random.
                int rnd = UnityEngine.Random.Range( 1, 3 );
                GameMgr.GetIns().GetSoundMgr().PlaySeByStr( string.Format( "se_field_{0}_gim_{1}", _str3DFieldNo, rnd ), "se_field_" + _str3DFieldNo );
                // The door opens, the particle plays after 1.5 s, the door closes 1 s later, and
                // the flag clears after 3 more seconds. The busy flag stays set for 5.5 s in
                // total.
                yield return new WaitForSeconds( 1.5f );
                switch( rnd ) {
                    case 1:
                        _fieldParticleSystemDictionary["tree_gimic_1"].Play();
                        break;
                    case 2:
                        _fieldParticleSystemDictionary["tree_gimic_2"].Play();
                        break;
                }
                yield return new WaitForSeconds( 1f );
                m_FieldAnimatorDictionary["mainTree_door"].SetTrigger( "Close" );
                yield return new WaitForSeconds( 3f );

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
        _fieldParticleSystemDictionary["leaf"].Play();
        // Random.value lies in 0 to 1, so the speed lies in 1.0 to 1.5; a draw of 0.4 gives 1.2.
        // Each branch draws on its own, so the two sway out of step.
        m_FieldAnimatorDictionary["moveBranch_a"].speed = 1 + UnityEngine.Random.value * 0.5f;
        m_FieldAnimatorDictionary["moveBranch_a"].SetTrigger( "Shake" );
        m_FieldAnimatorDictionary["moveBranch_b"].speed = 1 + UnityEngine.Random.value * 0.5f;
        m_FieldAnimatorDictionary["moveBranch_b"].SetTrigger( "Shake" );
        yield return new WaitForSeconds( 0f );
    }
}

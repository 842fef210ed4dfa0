/*
 * NateField drives battle field 31. BattleFieldBuild finds the scene object at _str3DFieldPath,
 * parents it under the game manager, caches its audio list, model and three particle systems, and
 * sets IsLoadDone once particle shader setup calls back. The cached particles feed the coroutines
 * below: RunFieldOpening flies the battle camera in, RunFieldGimic steps a per-tag counter through
 * a four-tap cycle, and RunFieldShake plays the shake particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class NateField : BackGroundBase
{

    public NateField(int bgmId):
        base(bgmId)
    {

    }


    public override int FieldId
    {
        get
        {
            // The build appends this id to the particle child name, giving "Particles31" here.
            return 31;
        }
    }

    //フィールド本体
    protected override void BattleFieldBuild()
    {
        BattleCoroutine.GetInstance().StartCoroutine(
            ObjectChecker(
                0.5f,
                _str3DFieldPath,
                () =>
                {
                    //--[srpフィールド対応用変数にフィールドを入れる var1]--↓

                    //フィールド取得
                    Field = GameObject.Find(_str3DFieldPath);
                    //フィールド親設定
                    Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                    //ギミックSE設定
                    GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                    //モデル
                    _fieldModel = Field.transform.Find("md_bf_nate_root").gameObject;
                    //パーティクル
                    _fieldParticles = _fieldModel.transform.Find("Particles" + FieldId).gameObject;
                    // RunFieldGimic and RunFieldShake index these keys directly, so they must be
                    // added before either runs; Add throws if the build runs twice.
                    _fieldParticleSystemDictionary.Add("gimic_on1", _fieldParticles.transform.Find("gimic_on1").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("gimic_on2", _fieldParticles.transform.Find("gimic_on2").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("shake_1", _fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());


                    //パーティクルSRPシェーダー対応
                    _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);
                    List<string> keyList = new List<string>(_fieldObjDictionary.Keys);
                    List<GameObject> objList = new List<GameObject>();
                    for (int i = 0; i < _fieldObjDictionary.Count; i++)
                    {
                        objList.Add(_fieldObjDictionary[keyList[i]]);
                    }
                    GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objList,() =>
                    {
                        //フィールド情報構築の正常な終了（Lighturse[LitChecker]に渡すので書いときましょう）
                        SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                        // IsLoadDone stays false until SetUIParticleShader invokes this nested
                        // callback.
                        IsLoadDone = true;

                    });
                }));
    }

    //フィールド展開演出（フィールドの演出だけなので戦闘初期に配置）
    public override void StartFieldSetEffect(Vector3 pos)
    {
        //フィールド展開エフェクト
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_31, pos);
    }

    //フィールド一括反応処理
    //spefieldから呼ばれる
    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        //親のタップ処理をしない場合(工事中や攻撃不可回避時とか)は呼ばれないことに注意
        base.StartFieldTapEffect(areaId, pos);

        //フィールドID毎のタップに対応する反応
        switch (areaId)
        {
            // Only areaIds 1 and 2 add an effect; any other id gets just the base tap handling.
            case 1:
                //波紋
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_31_1, pos);
                break;
            case 2:
                //スピーカーの光り顔横向く
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_31_2, pos);
                break;
        }

    }

    //フィールドのオープニング(戦闘前)
    protected override IEnumerator RunFieldOpening()
    {
        //参考実装
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);
        _battleCamera.Camera.transform.localPosition = new Vector3(1680f, -475f, -226f);
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-16f, -63f, 82f));
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(57f, -54f, 30f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-20f, -110f, 98f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        // This wait equals the first tweens' 2 s time, so the return tweens start as they finish.
        yield return new WaitForSeconds(2.0f);
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        // A zero wait ends the coroutine almost at once, while the 2 s tween back to
        // BattleCameraPos and BattleCameraRot is still running.
        yield return new WaitForSeconds(0);
    }

    //フィールドの即時反応リアクション(戦闘中)
    protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        // Only "FieldGimic1" reacts; the counter indexer throws KeyNotFoundException if obj.tag is
        // not a key.
        switch (obj.tag)
        {
            case "FieldGimic1":
                //ギミックサウンドはタグで指定出来るように、ギミック1と2を用意したが使うのは1だけ
                switch (_gimicCntDictionary[obj.tag])
                {
                    case 0:
                    case 1:
                    case 2:
                        // Incrementing first makes the counter the tap number: 0 becomes 1 and
                        // plays child 0 of gimic_on1 and gimic_on2, up to child 2 on the third
                        // tap, so each needs at least three children.
                        _gimicCntDictionary[obj.tag] += 1;
                        _fieldParticleSystemDictionary["gimic_on1"].transform.GetChild(_gimicCntDictionary[obj.tag] - 1).GetComponent<ParticleSystem>().Play();
                        _fieldParticleSystemDictionary["gimic_on2"].transform.GetChild(_gimicCntDictionary[obj.tag] - 1).GetComponent<ParticleSystem>().Play();
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);
                        break;
                    case 3:
                        // The counter becomes 4, which no case matches, so taps during the 2 s
                        // wait below do nothing until it resets to 0.
                        _gimicCntDictionary[obj.tag] += 1;

                        // Only gimic_on1's children are stopped; gimic_on2's are left playing.
                        for (int cnt = 0; cnt < _fieldParticleSystemDictionary["gimic_on1"].transform.childCount; cnt++)
                        {
                            _fieldParticleSystemDictionary["gimic_on1"].transform.GetChild(cnt).GetComponent<ParticleSystem>().Stop();

                        }
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_2", _str3DFieldNo), "se_field_" + _str3DFieldNo);
                        yield return new WaitForSeconds(2.0f);
                        _gimicCntDictionary[obj.tag] = 0;
                        break;
                }
                break;
        }
        yield return new WaitForSeconds(0);
    }

    //フィールドの揺れ リアクション
    protected override IEnumerator RunFieldShake()
    {
        // ParticleSystem.Play includes child systems by default, so this starts the whole shake_1
        // hierarchy.
        _fieldParticleSystemDictionary["shake_1"].Play();
        yield return new WaitForSeconds(0);
    }
}

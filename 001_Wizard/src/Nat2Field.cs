/*
 * Nat2Field is field 32, a variant of NateField: it overrides the id, the model looked up under
 * the field object ("md_bf_nat2_root"), the set effect and the tap effect. It inherits NateField's
 * opening camera flight, gimmick cycle and shake unchanged. Unlike its parent, its tap effect
 * plays the same ripple for every areaId.
 */
using System.Collections.Generic;
using UnityEngine;


public class Nat2Field : NateField
{

    public Nat2Field(int bgmId):
        base(bgmId)
    {

    }


    public override int FieldId
    {
        get
        {
            // FieldId also names the particle container, so this field needs a child "Particles32"
            // under its model.
            return 32;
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
                    _fieldModel = Field.transform.Find("md_bf_nat2_root").gameObject;
                    //パーティクル
                    _fieldParticles = _fieldModel.transform.Find("Particles" + FieldId).gameObject;
                    // Dictionary.Add throws on an existing key, so this build may run only once
                    // per instance; the inherited RunFieldGimic and RunFieldShake index these
                    // three keys.
                    _fieldParticleSystemDictionary.Add("gimic_on1", _fieldParticles.transform.Find("gimic_on1").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("gimic_on2", _fieldParticles.transform.Find("gimic_on2").GetComponent<ParticleSystem>());
                    _fieldParticleSystemDictionary.Add("shake_1", _fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());


                    //パーティクルSRPシェーダー対応
                    _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);
                    // The key list is a snapshot of the keys, used to copy the stored objects into
                    // the list handed to shader setup.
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
                        // IsLoadDone is set only here, after SetShaderGlobalColorBG is assigned,
                        // so a true value means every lookup above has run.
                        IsLoadDone = true;

                    });
                }));
    }


    //フィールド展開演出（フィールドの演出だけなので戦闘初期に配置）
    public override void StartFieldSetEffect(Vector3 pos)
    {
        //フィールド展開エフェクト
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_32, pos);
    }

    //フィールド一括反応処理
    //spefieldから呼ばれる
    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        //親のタップ処理をしない場合(工事中や攻撃不可回避時とか)は呼ばれないことに注意
        base.StartFieldTapEffect(areaId, pos);

        //波紋
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_32_1, pos);
    }

}

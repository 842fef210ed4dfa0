/*
 * Battle field with field id 18. Once its scene object is found, the object is reparented under
 * the game manager, its gimmick sounds and three particle systems are collected, and IsLoadDone is
 * set only when the UI particle shader pass calls back. The opening holds the camera at a distant
 * pose for 2 s and then sweeps it to the battle pose. A FieldGimic1 tap plays a plasma effect and
 * holds the counter at 1 for 1.5 s, so taps in that window are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 悠久の堅門エリア
/// </summary>
public class YuwanField : BackGroundBase
{

    // フィールド開始演出
    public YuwanField(int bgmId) : base(bgmId)
    {
    }

    /// <summary>
    /// フィールドID
    /// </summary>
    public override int FieldId
    {
        get
        {
            return 18;
        }
    }

    protected override void BattleFieldBuild()
    {
        BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
        {
            Field = GameObject.Find(_str3DFieldPath);
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            // アタッチした SoundList をセット
            GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            // オブジェクトと FX の取得、登録
            _fieldModel = Field.transform.Find("md_bf_gate_01").gameObject;
            _fieldParticles = _fieldModel.transform.Find("Particles08").gameObject;
            // Dictionary.Add throws on a key that is already present, so this registration must
            // run only once per instance.
            _fieldParticleSystemDictionary.Add("plasma_gimic_1", _fieldParticles.transform.Find("plasma_gimic_1").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").
                                                                    GetComponent<ParticleSystem>());
            // This method adds nothing to _fieldObjDictionary, so the list holds only the entries
            // it already had.
            var objKeys = new List<string>(_fieldObjDictionary.Keys);
            var objList = new List<GameObject>();
            for (int i = 0; i < _fieldObjDictionary.Count; i++)
            {
                objList.Add(_fieldObjDictionary[objKeys[i]]);
            }

            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objList, () =>
            {
                SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").
                                                                    GetComponent<SetShaderGlobalColorBG>();
                // The field counts as loaded only here, after the shader pass and the
                // SetShaderGlobalColorBG lookup.
                IsLoadDone = true;
            }, true, true);
        }));
    }

    public override void StartFieldSetEffect(Vector3 pos)
    {
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_8, pos);
    }

    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        base.StartFieldTapEffect(areaId, pos);
        // areaId is not inspected, so every area gets the same tap effect.
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_8_1, pos);
    }

    protected override IEnumerator RunFieldOpening()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + this._str3DFieldNo + "_appear_1", "se_field_" + this._str3DFieldNo);
        _fieldParticleSystemDictionary["opening"].Play();

        // The camera starts at a fixed distant pose, and the opening particles play during the 2 s
        // hold before the zoom-out.
        _battleCamera.Camera.transform.localPosition = new Vector3(-20f, 80f, 700f);
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-10f, 0, 0f));
        yield return new WaitForSeconds(2f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        // The coroutine ends about a frame after the 2 s zoom starts, without waiting for it to
        // finish.
        yield return new WaitForSeconds(0f);
    }

    protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        switch (obj.tag)
        {
            // ギミック 1
            case "FieldGimic1":
                // Only count 0 is handled; while the count is 1 a tap does nothing and stays
                // silent, because the sound plays inside the case.
                switch (_gimicCntDictionary[obj.tag])
                {
                    // 1らんだけ
                    case 0:
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + this._str3DFieldNo + "_gim_1", "se_field_" + this._str3DFieldNo);
                        _gimicCntDictionary[obj.tag] = 1;
                        _fieldParticleSystemDictionary["plasma_gimic_1"].Play();
                        yield return new WaitForSeconds(1.5f);
                        // Resetting after 1.5 s reopens the gimmick for the next tap.
                        _gimicCntDictionary[obj.tag] = 0;
                        break;
                }
                break;
        }
        yield return new WaitForSeconds(0f);
    }

    protected override IEnumerator RunFieldShake()
    {
        // Plays on every call and does not check the gimmick counter.
        _fieldParticleSystemDictionary["shake"].Play();
        yield return new WaitForSeconds(0f);
    }
}

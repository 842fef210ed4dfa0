/*
 * Sets up and animates one 3D battle field. A coroutine waits through ObjectChecker for the scene
 * object, then parents it under the game manager and collects its audio list, model and two
 * particle systems. Next it switches the life-area objects to the UI particle shader, and only
 * after that sets IsLoadDone. The overrides then supply the opening camera flight, the field set
 * and tap effects, one gimic guarded by a counter, and a shake that replays a particle.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlazField : BackGroundBase
{
    public PlazField(int bgmId) : base(bgmId)
    {

    }

    public override int FieldId
    {
        get
        {
            // Fixed at 10, so only the case 10 branches of the set and tap switches run for this
            // class.
            return 10;
        }
    }

    protected override void BattleFieldBuild()
    {
        // Every step in the callback depends on the object at _str3DFieldPath, so the steps run
        // from the ObjectChecker coroutine (given 0.5) rather than at once.
        BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () => {
            Field = GameObject.Find(_str3DFieldPath);
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            _fieldModel = Field.transform.Find("md_bf_plaz_root").gameObject;
            _fieldParticles = _fieldModel.transform.Find("Particles10").gameObject;
            // Dictionary.Add throws if a key is already present, so the build expects these two
            // keys to be absent.
            _fieldParticleSystemDictionary.Add("gimic_1", _fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("shake_1", _fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());

            //　ライフエフェクトのマテリアル変更処理
            List<string> areaLifeKeys = new List<string>(_fieldObjDictionary.Keys);
            // Gathers the life-area objects in key order for SetUIParticleShader.
            List<GameObject> srcDestList = new List<GameObject>();

            for (int i = 0; i < areaLifeKeys.Count; ++i)
            {
                srcDestList.Add(_fieldObjDictionary[areaLifeKeys[i]]);
            }

            // IsLoadDone is set last, inside the shader callback, so code waiting on it finds
            // SetShaderGlobalColorBG already assigned.
            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(srcDestList, () =>
            {
                SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();

                IsLoadDone = true;
            });


        }));
    }

    public override void StartFieldSetEffect(Vector3 pos)
    {
        switch (FieldId)
        {
            case 10:
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_10, pos);
                break;

            case 20:
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_20, pos);
                break;
        }
    }

    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        // Area ids other than 1 and 2 get only the base tap effect.
        base.StartFieldTapEffect(areaId, pos);

        switch (FieldId)
        {
            case 10:
                switch (areaId)
                {
                    case 1:
                        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_10_1, pos);
                        break;
                    case 2:
                        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_10_2, pos);
                        break;
                }
                break;
            case 20:
                switch (areaId)
                {
                    case 1:
                        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_20_1, pos);
                        break;
                    case 2:
                        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_20_2, pos);
                        break;
                }
                break;
        }
    }

    protected override IEnumerator RunFieldOpening()
    {
        // Both sound names are built from _str3DFieldNo.
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);

        // The camera starts from a fixed pose, flies for 2 seconds to a middle pose and waits for
        // that flight, then tweens for 2 seconds to the battle camera pose; the final zero wait
        // does not wait for that second tween.
        _battleCamera.Camera.transform.localPosition = new Vector3(-510.0f, 140.0f, -55.0f);
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-11.0f, -113.0f, 95.0f));

        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(15.0f, -95.0f, -150.0f), "time", 2.0f,
                                                "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-21.0f, -87.0f, 90.0f), "time", 2.0f,
                                                "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(2f);

        //最終位置に移動 ここから
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2.0f,
                                                  "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2.0f,
                                                  "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

        yield return new WaitForSeconds(0);
    }

    protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        switch (obj.tag)
        {
            case "FieldGimic1":
                {
                    // The counter works as a busy flag: 0 allows a play, it is 1 during the
                    // 6-second wait, and it goes back to 0 afterwards, so triggers in that window
                    // are ignored. Tags other than FieldGimic1 do nothing.
                    int gimicCnt = _gimicCntDictionary[obj.tag];

                    if (0 == gimicCnt)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);
                        _gimicCntDictionary[obj.tag]++;
                        _fieldParticleSystemDictionary["gimic_1"].Play();
                        yield return new WaitForSeconds(6.0f);

                        _gimicCntDictionary[obj.tag] = 0;
                    }
                }
                break;
        }

        yield return new WaitForSeconds(0);
    }

    protected override IEnumerator RunFieldShake()
    {
        // Replays the shake particle registered in BattleFieldBuild.
        _fieldParticleSystemDictionary["shake_1"].Play();

        yield return new WaitForSeconds(0);
    }
}

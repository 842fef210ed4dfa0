/*
 * Builds and animates the alley battle background as a BackGroundBase subclass. BattleFieldBuild
 * starts a coroutine on the shared BattleCoroutine host. When its callback runs, it attaches the
 * found field object to the game manager, looks up the model and particle objects, switches
 * shaders, and finally sets IsLoadDone. RunFieldOpening sweeps the camera in, then sends it back
 * to the battle pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦場背景クラス：路地裏
/// </summary>
public class AlleyField : BackGroundBase
{
    public AlleyField(int bgmId) : base(bgmId)
    {
    }

    /// <summary>
    /// フィールドID
    /// </summary>
    public override int FieldId { get { return 22; } }

    public override int FieldEffectId { get { return 22; } }

    protected override void BattleFieldBuild()
    {
        // All setup happens inside the callback passed to ObjectChecker, so none of these fields
        // are assigned yet when BattleFieldBuild returns; callers must wait for IsLoadDone.
        BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () => {
            //バトルフィールドを生成
            Field = GameObject.Find(_str3DFieldPath);
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            _fieldModel = Field.transform.Find("md_bf_aley_root").gameObject;

            _fieldParticles = _fieldModel.transform.Find("Particles22").gameObject;

            // The keys are copied to a list so each stored object can be fetched by index;
            // objectList ends up holding every value of _fieldObjDictionary, in key order.
            List<string> keyList = new List<string>(_fieldObjDictionary.Keys);
            List<GameObject> objectList = new List<GameObject>();


            for (int i = 0; i < _fieldObjDictionary.Count; i++)
            {
                objectList.Add(_fieldObjDictionary[keyList[i]]);
            }

            // シェーダ変更
            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objectList, () => {
                SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();

                // Set only inside the shader callback, so loading counts as done only after the
                // shader change reports back.
                IsLoadDone = true;
            }, true);

        }));
    }

    /// <summary>
    /// フィールドエフェクトの発動(オープニング)
    /// </summary>
    public override void StartFieldSetEffect(Vector3 pos)
    {
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_22, pos);
    }

    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        // The base tap handling runs first, then the alley tap effect plays at the same position.
        base.StartFieldTapEffect(areaId, pos);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_22_1, pos);
    }

    protected override IEnumerator RunFieldOpening()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + _str3DFieldNo + "_appear_1", "se_field_" + _str3DFieldNo);

        _battleCamera.Camera.transform.localPosition = new Vector3(2750f, -510f, -10f);
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-10f, -53f, 84f));

        // The camera starts from the far, rolled pose set just above and eases to an intermediate
        // pose over 2 seconds, matching the wait below.
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(300f, -30f, -150f), "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-11f, -100f, 92f), "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(2.0f);


        // The return to BattleCameraPos/BattleCameraRot is started but not awaited: the coroutine
        // ends after a zero wait while this 2-second tween keeps running.
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

        yield return new WaitForSeconds(0.0f);
    }

    protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        switch (obj.tag)
        {
            case "FieldGimic1":
                {
                    int cnt = _gimicCntDictionary[obj.tag];
                    if (0 == cnt)
                    {
                    }
                    break;
                }
        }

        yield return new WaitForSeconds(0.0f);
    }

    /// <summary>
    /// フィールド振動
    /// </summary>
    protected override IEnumerator RunFieldShake()
    {
        yield return new WaitForSeconds(0.0f);
    }
}

/*
 * Builds and animates the arena battle background as a BackGroundBase subclass. Its build callback
 * runs from a coroutine on the shared BattleCoroutine host. It attaches the found field object to
 * the game manager, registers the Particles09 object and its "opening" particle system in the base
 * dictionaries, switches shaders, then sets IsLoadDone. RunFieldOpening reads that "opening"
 * entry, so it can only run after loading has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦場背景クラス：アリーナ
/// </summary>
public class ArenaField : BackGroundBase
{
    public ArenaField(int bgmId) : base(bgmId)
    {
    }

    /// <summary>
    /// フィールドID
    /// </summary>
    public override int FieldId { get { return  9; } }

    protected override void BattleFieldBuild()
    {
        BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () => {
            //バトルフィールドを生成
            Field = GameObject.Find(_str3DFieldPath);
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            _fieldModel = Field.transform.Find("md_bf_arna_root").gameObject;

            _fieldParticles = _fieldModel.transform.Find("Particles09").gameObject;
            // Registering the particle root here puts it into objectList below, so its shaders get
            // switched too; Dictionary.Add throws if the same name is already present, so this
            // build step runs once per dictionary.
            _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);
            // RunFieldOpening looks this system up by the key "opening"; if the child is absent,
            // Find returns null and GetComponent throws here.
            _fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());

            List<string> keyList = new List<string>(_fieldObjDictionary.Keys);
            List<GameObject> objectList = new List<GameObject>();
            

            for (int i = 0; i < _fieldObjDictionary.Count; i++)
            {
                objectList.Add(_fieldObjDictionary[keyList[i]]);
            }

            // シェーダ変更
            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objectList, () => {
                // Looked up only after the shader switch reports back, just before the load is
                // marked done.
                SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();

                IsLoadDone = true;
            }, true);

        }));
    }

    /// <summary>
    /// フィールドエフェクトの発動(オープニング)
    /// </summary>
    public override void StartFieldSetEffect(Vector3 pos)
    {
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_9, pos);
    }

    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        base.StartFieldTapEffect(areaId, pos);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_9_1, pos);
    }

    protected override IEnumerator RunFieldOpening()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + _str3DFieldNo + "_appear_1", "se_field_" + _str3DFieldNo);

        _fieldParticleSystemDictionary["opening"].Play();

        // The start pose equals the first Bezier control point, so with movetopath false the path
        // tween begins where the camera already is, without a jump.
        _battleCamera.Camera.transform.localPosition = new Vector3(2700f, -880f, 300f);
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-19f, -90f, 90f));

        // Cubic Bezier through four control points, from (2700, -880, 300) to (-240, -190, -70);
        // the resulting point array is handed to iTween as a path.
        Vector3[] path = MotionUtils.GetBezierCubic(new Vector3(2700f, -880f, 300f), new Vector3(1700f, -550f, -220f), new Vector3( 700f, -200f, 20f), new Vector3( -240f, -190f, -70f), 10);

        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", path, "movetopath", false, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        // The rotation waits 1 second and then takes 1 second, so it finishes at the 2-second mark
        // together with the path move.
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-37f, -117f, 107f), "time", 1.0f, "delay", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(2.0f);

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
        // This 2-second return tween is not awaited: the coroutine ends after a zero wait, before
        // the camera reaches the battle pose.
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

/*
 * Volcano battle field with field id 3. Once its scene object is found, the object is reparented
 * under the game manager and its model, particle systems and gimmick sounds are registered into
 * the base class dictionaries. IsLoadDone is raised only after the UI particle shader pass calls
 * back. The opening, gimmick and shake coroutines read those dictionaries by key, so they depend
 * on the build having finished. RunFieldGimic and RunFieldShake share the FieldGimic1 counter:
 * four taps shake obj1, and the fifth sets off an eruption that ends by resetting the count to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 火山エリア
/// </summary>
public class VolcanoField : BackGroundBase
{

    // フィールド開始演出
    public VolcanoField(int bgmId) : base(bgmId)
    {
    }

    /// <summary>
    /// フィールドID
    /// </summary>
    public override int FieldId
    {
        get
        {
            // Returned as a constant; the effect types used below carry the matching 3
            // (CMN_FIELD_SET_3, CMN_FIELD_TAP_3_x).
            return 3;
        }
    }

    protected override void BattleFieldBuild()
    {
        // Everything after this call, including setting IsLoadDone, runs inside the callback given
        // to ObjectChecker, so the field is not ready just because this method has returned.
        BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
        {
            Field = GameObject.Find(_str3DFieldPath);
            // Setting transform.parent keeps the field's world position while moving it under the
            // game manager object.
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            // アタッチした SoundList をセット
            GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            // オブジェクトと FX の取得、登録
            _fieldModel = Field.transform.Find("md_bf_vlca_root").gameObject;
            // Every particle key below is resolved under Particles03; Find returns null for a
            // missing child, and the following .gameObject or GetComponent would then throw.
            _fieldParticles = _fieldModel.transform.Find("Particles03").gameObject;
            // Dictionary.Add throws if the key is already present, so this registration must run
            // only once per instance.
            _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);
            _fieldObjDictionary.Add("obj1", _fieldModel.transform.Find("md_bf_vlca_01_obj1").gameObject);

            _fieldParticleSystemDictionary.Add("pillar1", _fieldParticles.transform.Find("pillar1").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("pillar2", _fieldParticles.transform.Find("pillar2").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("pillar3", _fieldParticles.transform.Find("pillar3").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("obj1_fog", _fieldParticles.transform.Find("obj1_fog").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("obj1_stay", _fieldParticles.transform.Find("obj1_stay").
                                                                    GetComponent<ParticleSystem>());
            _fieldParticleSystemDictionary.Add("obj1_shake", _fieldParticles.transform.Find("obj1_shake").
                                                                    GetComponent<ParticleSystem>());

            // Copies the dictionary values in key order (here the particle root and obj1) into a
            // list for the shader pass.
            var objKeys = new List<string>(_fieldObjDictionary.Keys);
            var objList = new List<GameObject>();
            for (int i = 0; i < _fieldObjDictionary.Count; i++)
            {
                objList.Add(_fieldObjDictionary[objKeys[i]]);
            }

            // IsLoadDone becomes true only in this completion callback, after the
            // SetShaderGlobalColorBG lookup.
            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objList, () =>
            {
                SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").
                                                                    GetComponent<SetShaderGlobalColorBG>();
                IsLoadDone = true;
            }, true, true);
        }));
    }

    public override void StartFieldSetEffect(Vector3 pos) {
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_3, pos);
    }

    public override void StartFieldTapEffect(int areaId, Vector3 pos) {
        base.StartFieldTapEffect(areaId, pos);
        // Only area ids 1 and 2 add a field-specific effect; any other id gets just the base tap
        // behaviour.
        switch (areaId) {
            case 1:
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_3_1, pos);
                break;
            case 2:
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_3_2, pos);
                break;
        }   
    }

    protected override IEnumerator RunFieldOpening()
    {
        // The key is built from the field number: a field number N gives se_field_N_appear_1 in
        // group se_field_N.
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + this._str3DFieldNo + "_appear_1", "se_field_" + this._str3DFieldNo);
        // obj1 is lifted to y 1.5 so it can descend to its rest height 0.5299267 at the end of the
        // opening; x and z are the same in every position used for it.
        _fieldObjDictionary["obj1"].transform.localPosition = new Vector3(1.308078f, 1.5f, -0.4518712f);

        // カメラ初期化
        _battleCamera.Camera.transform.localPosition = new Vector3(840f, -30f, -100f);
        // This start pose is held until the path and rotation tweens below take over.
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-50f, -30f, 37f));
        Vector3[] path;
        {
            var start = new Vector3(840f, -30f, -100f);
            var cp1 = new Vector3(720f, 450f, -100f);
            var end = new Vector3(20f, 240f, -80f);
            // Quadratic Bezier from start, bent toward cp1, ending at end; start repeats the
            // camera's current position because movetopath false skips iTween's lead-in curve to
            // the first node.
            path = MotionUtils.GetBezierQuad(start, cp1, end, 10);
        }
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", path, "movetopath", false, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad)); // 下から
        // Runs alongside the 2 s path move with the same duration and ease, so position and
        // rotation arrive together.
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-20f, -75f, 85f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[1], "se_field_" + this._str3DFieldNo);
        // 柱出現
        _fieldParticleSystemDictionary["pillar2"].Play();
        // Pillars start at t = 0, 0.5 and 1.0 s; after the 1 s wait the zoom-out begins at t =
        // 2.0, as the 2 s path move ends.
        yield return new WaitForSeconds(0.5f);
        _fieldParticleSystemDictionary["pillar3"].Play();
        yield return new WaitForSeconds(0.5f);
        _fieldParticleSystemDictionary["pillar1"].Play();
        yield return new WaitForSeconds(1.0f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
        iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, 
            "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, 
            "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

        // The zoom takes 2 s, so this wait lets it finish and leaves 2 s of rest before obj1
        // settles.
        yield return new WaitForSeconds(4f);

        _fieldParticleSystemDictionary["obj1_stay"].Play();
        _fieldParticleSystemDictionary["obj1_fog"].Play();
        // obj1 descends from y 1.5 to rest over 2 s; the coroutine does not wait for this tween.
        iTween.MoveTo(_fieldObjDictionary["obj1"], iTween.Hash("position", new Vector3(1.308078f, 0.5299267f, -0.4518712f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0f);
    }

    protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        // Played before the tag check, so every call makes this sound, including taps that are
        // ignored during an eruption.
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + this._str3DFieldNo + "_gim_1", "se_field_" + this._str3DFieldNo);
        switch (obj.tag)
        {
            case "FieldGimic1":
                // The count is the number of taps since the last eruption; 5, set while an
                // eruption runs, matches no case and does nothing here.
                switch (_gimicCntDictionary[obj.tag])
                {
                    // 1らん～4らんまで（噴火なし）
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        _gimicCntDictionary[obj.tag]++;
                        _fieldParticleSystemDictionary["obj1_shake"].Play();
                        // Stopping obj1's tweens first cancels an unfinished descent or earlier
                        // shake that would otherwise fight the new shake and return move.
                        iTween.Stop(_fieldObjDictionary["obj1"]);
                        // The amount grows with the new count: the third tap raises it to 3,
                        // giving 0.015 on x and z.
                        iTween.ShakePosition(_fieldObjDictionary["obj1"], iTween.Hash("amount", new Vector3(0.005f, 0f, 0.005f) * _gimicCntDictionary[obj.tag], "time", 0.5f));
                        // After the 0.5 s shake, obj1 is moved back to rest in 0.1 s, which clears
                        // any offset the shake left.
                        iTween.MoveTo(_fieldObjDictionary["obj1"], iTween.Hash("position", new Vector3(1.308078f, 0.5299267f, -0.4518712f), "time", 0.1f, "delay", 0.5f, "islocal", true));
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[0], "se_field_" + this._str3DFieldNo);
                        break;
                    // 5らん目で噴火
                    case 4:
                        // The count stays at 5 for the whole eruption, which blocks further
                        // gimmick taps and RunFieldShake until the reset below; the shake amount
                        // here is 0.025.
                        _gimicCntDictionary[obj.tag]++;
                        _fieldParticleSystemDictionary["obj1_shake"].Play();
                        _fieldParticleSystemDictionary["obj1_stay"].Stop();
                        iTween.ShakePosition(_fieldObjDictionary["obj1"], iTween.Hash("amount", new Vector3(0.005f, 0f, 0.005f) * _gimicCntDictionary[obj.tag], "time", 0.5f));
                        // obj1 sinks to y -1 with an accelerating ease once the shake ends.
                        iTween.MoveTo(_fieldObjDictionary["obj1"], iTween.Hash("position", new Vector3(1.308078f, -1f, -0.4518712f), "time", 0.5f, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[0], "se_field_" + this._str3DFieldNo);
                        yield return new WaitForSeconds(1f);
                        // At t = 1 s the pillar erupts and a camera shake starts; the sequential
                        // player waits 0.5 s and then runs ShakeComplete.
                        _fieldParticleSystemDictionary["pillar1"].Play();
                        m_BtlMgrIns.VfxMgr.RegisterImmediateVfx<Wizard.Battle.View.Vfx.VfxBase>(_battleCamera.ShakeCamera(Vector3.one * 0.1f, 0.5f, 0.0f));
                        m_BtlMgrIns.VfxMgr.RegisterImmediateVfx<Wizard.Battle.View.Vfx.SequentialVfxPlayer>
                            (Wizard.Battle.View.Vfx.SequentialVfxPlayer.Create(Wizard.Battle.View.Vfx.WaitVfx.Create(0.5f),
                                _battleCamera.ShakeComplete()));

                        // After 5 s obj1 is put back at y 1.5 and descends to rest over 2 s, as in
                        // the opening.
                        yield return new WaitForSeconds(5f);
                        _fieldParticleSystemDictionary["obj1_fog"].Play();
                        _fieldObjDictionary["obj1"].transform.localPosition = new Vector3(1.308078f, 1.5f, -0.4518712f);
                        iTween.MoveTo(_fieldObjDictionary["obj1"], iTween.Hash("position", new Vector3(1.308078f, 0.5299267f, -0.4518712f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
                        yield return new WaitForSeconds(2f);
                        // The reset comes only after the descent, so taps are ignored for the full
                        // 8 s eruption (1 + 5 + 2); the stay particles then resume.
                        _gimicCntDictionary[obj.tag] = 0;
                        _fieldParticleSystemDictionary["obj1_stay"].Play();
                        break;
                }
                break;
        }
        yield return new WaitForSeconds(0f);
    }

    protected override IEnumerator RunFieldShake()
    {
        // A count of 4 means the next tap erupts and 5 means an eruption is running, so the
        // ambient shake is skipped in both cases.
        if (_gimicCntDictionary["FieldGimic1"] < 4)
        {
            _fieldParticleSystemDictionary["obj1_shake"].Play();
            iTween.ShakePosition(_fieldObjDictionary["obj1"], iTween.Hash("amount", new Vector3(0.01f, 0f, 0.01f), "time", 0.8f));
            // Returns obj1 to rest 0.8 s later, when the fixed 0.01 shake ends.
            iTween.MoveTo(_fieldObjDictionary["obj1"], iTween.Hash("position", new Vector3(1.308078f, 0.5299267f, -0.4518712f), "time", 0.1f, "delay", 0.8f, "islocal", true));
        }
        yield return new WaitForSeconds(0f);
    }
}

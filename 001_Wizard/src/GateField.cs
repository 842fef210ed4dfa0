/*
 * Builds and animates a battle field with id 8. Once the field object is ready, it caches the gate
 * model, its particle root and three named particle systems. It then hands the objects already in
 * _fieldObjDictionary to the effect manager's UI particle shader setup and flags the load as done.
 * The opening, gimmick and shake coroutines read those particle systems by key, so they rely on
 * BattleFieldBuild having finished. A per-tag counter in _gimicCntDictionary works as a busy flag,
 * so a gimmick cannot restart while its effect is still playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GateField : BackGroundBase
{
	public GateField(int bgmId)
		: base(bgmId)
	{
	}

	public override int FieldId => 8;

	protected override void BattleFieldBuild()
	{
		// All the build work runs inside the callback given to ObjectChecker along with the field
		// path and 0.5f, so nothing is cached until that callback fires.
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			base.Field = GameObject.Find(_str3DFieldPath);
			base.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			base.GimicAudioList = base.Field.GetComponent<AudioList>().GimicAudioList;
			base._fieldModel = base.Field.transform.Find("md_bf_gate_01").gameObject;
			base._fieldParticles = base._fieldModel.transform.Find("Particles08").gameObject;
			// These keys are the ones the coroutines below index; renaming one here without
			// renaming it there makes those lookups throw at play time.
			base._fieldParticleSystemDictionary.Add("plasma_gimic_1", base._fieldParticles.transform.Find("plasma_gimic_1").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("opening", base._fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("shake", base._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
			// The values are copied in key order. This class adds nothing to _fieldObjDictionary,
			// so the list holds only what was already in it and may be empty.
			List<string> list = new List<string>(base._fieldObjDictionary.Keys);
			List<GameObject> list2 = new List<GameObject>();
			for (int i = 0; i < base._fieldObjDictionary.Count; i++)
			{
				list2.Add(base._fieldObjDictionary[list[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(list2, delegate
			{
				base.SetShaderGlobalColorBG = base.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				// This is set last, inside the shader setup callback, so the load is reported done
				// only after SetShaderGlobalColorBG has been assigned.
				IsLoadDone = true;
			});
		}));
	}

	public override void StartFieldSetEffect(Vector3 pos)
	{
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_8, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_8_1, pos);
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
		_fieldParticleSystemDictionary["opening"].Play();
		// The camera snaps to this fixed local pose and holds it for 2 seconds while the opening
		// particles play, then eases back to the battle pose.
		_battleCamera.Camera.transform.localPosition = new Vector3(-20f, 80f, 700f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-10f, 0f, 0f));
		yield return new WaitForSeconds(2f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		// The coroutine ends here while the 2-second return tweens are still running.
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		// The gimmick starts only while the tag's counter is 0; it is raised to 1 below and reset
		// after 1.5 seconds, so triggers in between are ignored. The tag must already be a key in
		// _gimicCntDictionary, or the lookup throws.
		if (obj.tag == "FieldGimic1" && _gimicCntDictionary[obj.tag] == 0)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_gim_1", "se_field_" + _str3DFieldNo);
			IDictionary<string, int> gimicCntDictionary;
			IDictionary<string, int> dictionary = (gimicCntDictionary = _gimicCntDictionary);
			string tag;
			string key = (tag = obj.tag);
			int num = gimicCntDictionary[tag];
			dictionary[key] = num + 1;
			_fieldParticleSystemDictionary["plasma_gimic_1"].Play();
			yield return new WaitForSeconds(1.5f);
			_gimicCntDictionary[obj.tag] = 0;
		}
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		_fieldParticleSystemDictionary["shake"].Play();
		yield return new WaitForSeconds(0f);
	}
}

/*
 * Builds and animates a battle field with id 1002; its constructor passes -1 as the bgm id to the
 * base class. Building caches the model root and registers a horn object and its Animator under
 * the key horn. It then finds the particle root by the name Particles plus FieldId, caches three
 * particle systems, and passes _fieldObjDictionary's objects to the UI particle shader setup
 * before IsLoadDone is set. The opening flies the camera along a quadratic Bezier path, and the
 * gimmick rotates the horn while a per-tag busy counter blocks retriggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class llField : BackGroundBase
{
	public llField()
		: base(-1)
	{
	}

	public override int FieldId => 1002;

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			base.Field = GameObject.Find(_str3DFieldPath);
			base.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			base.GimicAudioList = base.Field.GetComponent<AudioList>().GimicAudioList;
			base._fieldModel = base.Field.transform.Find("md_bf_1002_root").gameObject;
			base._fieldObjDictionary.Add("horn", base._fieldModel.transform.Find("md_bf_1002_01_horn").gameObject);
			m_FieldAnimatorDictionary.Add("horn", base._fieldObjDictionary["horn"].GetComponent<Animator>());
			// With FieldId 1002, this looks up a child named Particles1002, so changing FieldId
			// changes which child must exist.
			base._fieldParticles = base._fieldModel.transform.Find("Particles" + FieldId).gameObject;
			base._fieldParticleSystemDictionary.Add("opening", base._fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("shake", base._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("gimic_1", base._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
			List<string> list = new List<string>(base._fieldObjDictionary.Keys);
			List<GameObject> list2 = new List<GameObject>();
			for (int i = 0; i < base._fieldObjDictionary.Count; i++)
			{
				list2.Add(base._fieldObjDictionary[list[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(list2, delegate
			{
				base.SetShaderGlobalColorBG = base.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				IsLoadDone = true;
			});
		}));
	}

	public override void StartFieldSetEffect(Vector3 pos)
	{
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1002, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1002_1, pos);
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
		_fieldParticleSystemDictionary["opening"].Play();
		// The snapped start pose equals the Bezier path's first point, so the path tween begins
		// without a jump. movetopath false stops iTween from first moving the camera to the path
		// start.
		_battleCamera.Camera.transform.localPosition = new Vector3(2100f, -1500f, -1800f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-20f, -30f, 54f));
		Vector3[] path = MotionUtils.GetBezierQuad(new Vector3(2100f, -1500f, -1800f), new Vector3(1300f, -1000f, 90f), new Vector3(90f, 120f, -160f), 10);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", path, "movetopath", false, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-46f, -109f, 105f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		// The 2-second wait matches the path and rotate tweens, so the expo-eased return to the
		// battle pose starts only after they finish.
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		string tag = obj.tag;
		// Exits at once when the tag is not FieldGimic1 or its counter is not 0, so a gimmick
		// already in progress cannot be restarted.
		if (!(tag == "FieldGimic1") || _gimicCntDictionary[obj.tag] != 0)
		{
			yield break;
		}
		IDictionary<string, int> gimicCntDictionary;
		IDictionary<string, int> dictionary = (gimicCntDictionary = _gimicCntDictionary);
		string tag2;
		string key = (tag2 = obj.tag);
		int num = gimicCntDictionary[tag2];
		dictionary[key] = num + 1;
		// The horn rotation, the gimic_1 particles and the sound all start together, and the
		// counter stays at 1 for 3 seconds.
		m_FieldAnimatorDictionary["horn"].SetTrigger("Rotate");
		_fieldParticleSystemDictionary["gimic_1"].Play();
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_gim_1", "se_field_" + _str3DFieldNo);
		yield return new WaitForSeconds(3f);
		// Resetting the counter to 0 re-enables the gimmick; the coroutine ends right after,
		// without a trailing zero-second wait.
		_gimicCntDictionary[obj.tag] = 0;
	}

	protected override IEnumerator RunFieldShake()
	{
		// Plays the shake particle system and ends without waiting for it to finish.
		_fieldParticleSystemDictionary["shake"].Play();
		yield return new WaitForSeconds(0f);
	}
}

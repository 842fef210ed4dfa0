/*
 * Builds and animates a laboratory battle field with id 7, built around an animated golem and two
 * falling-book props. Building caches the model and particle roots and registers the golem and
 * book objects in _fieldObjDictionary. Their Animators go into m_FieldAnimatorDictionary under the
 * same keys, and two book particle systems are added as well. All the registered objects then go
 * to the UI particle shader setup before IsLoadDone is set. The coroutines drive those animators
 * by trigger name, so the build must finish first. RunFieldShake checks FieldId, so a subclass
 * with another id keeps the golem shake but loses the book fall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaboratoryField : BackGroundBase
{
	public LaboratoryField(int bgmId)
		: base(bgmId)
	{
	}

	public override int FieldId => 7;

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			base.Field = GameObject.Find(_str3DFieldPath);
			base.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			base.GimicAudioList = base.Field.GetComponent<AudioList>().GimicAudioList;
			base._fieldModel = base.Field.transform.Find("md_bf_labo_root").gameObject;
			base._fieldParticles = base._fieldModel.transform.Find("Particles07").gameObject;
			// With these four entries, the shader setup list below receives the particle root, the
			// golem and both book props.
			base._fieldObjDictionary.Add(base._fieldParticles.name, base._fieldParticles);
			base._fieldObjDictionary.Add("golem", base._fieldModel.transform.Find("md_bf_labo_01_golem").gameObject);
			base._fieldObjDictionary.Add("bookfall_1", base._fieldModel.transform.Find("md_bf_labo_01_bookfall_1").gameObject);
			base._fieldObjDictionary.Add("bookfall_2", base._fieldModel.transform.Find("md_bf_labo_01_bookfall_2").gameObject);
			// The animator keys mirror the object keys, and every coroutine below fetches
			// animators by these strings.
			m_FieldAnimatorDictionary.Add("golem", base._fieldObjDictionary["golem"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("bookfall_1", base._fieldObjDictionary["bookfall_1"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("bookfall_2", base._fieldObjDictionary["bookfall_2"].GetComponent<Animator>());
			base._fieldParticleSystemDictionary.Add("book_1", base._fieldParticles.transform.Find("book_1").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("book_2", base._fieldParticles.transform.Find("book_2").GetComponent<ParticleSystem>());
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
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_7, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_7_1, pos);
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
		// The golem's Threat01 trigger fires together with the opening sound, before the camera
		// moves.
		m_FieldAnimatorDictionary["golem"].SetTrigger("Threat01");
		_battleCamera.Camera.transform.localPosition = new Vector3(-525f, 125f, -230f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-25f, -105f, 98f));
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-240f, -60f, 20f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-30f, -105f, 98f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(2f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		// The counter works as a busy flag: the gimmick starts only at 0, and the key must already
		// exist in _gimicCntDictionary, or the lookup throws.
		if (obj.tag == "FieldGimic1" && _gimicCntDictionary[obj.tag] == 0)
		{
			IDictionary<string, int> gimicCntDictionary;
			IDictionary<string, int> dictionary = (gimicCntDictionary = _gimicCntDictionary);
			string tag;
			string key = (tag = obj.tag);
			int num = gimicCntDictionary[tag];
			dictionary[key] = num + 1;
			// Range with int bounds excludes the upper bound, so rnd is 1 or 2. It picks both the
			// sound suffix (gim_1 or gim_2) and the golem animation.
			int rnd = UnityEngine.Random.Range(1, 3);
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_gim_{rnd}", "se_field_" + _str3DFieldNo);
			switch (rnd)
			{
			// Threat01 keeps the counter at 1 for 7.5 seconds and Threat02 for 2 seconds, after
			// which it is reset to 0 below.
			case 1:
				m_FieldAnimatorDictionary["golem"].SetTrigger("Threat01");
				yield return new WaitForSeconds(7.5f);
				break;
			case 2:
				m_FieldAnimatorDictionary["golem"].SetTrigger("Threat02");
				yield return new WaitForSeconds(2f);
				break;
			}
			_gimicCntDictionary[obj.tag] = 0;
		}
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		m_FieldAnimatorDictionary["golem"].SetTrigger("Shake");
		// Only id 7 plays the book fall; the night variant with id 17, for example, gets the golem
		// shake alone.
		if (FieldId == 7)
		{
			m_FieldAnimatorDictionary["bookfall_1"].SetTrigger("Fall");
			m_FieldAnimatorDictionary["bookfall_2"].SetTrigger("Fall");
			// The book particles play 0.5 seconds after the Fall triggers fire.
			yield return new WaitForSeconds(0.5f);
			_fieldParticleSystemDictionary["book_1"].Play();
			_fieldParticleSystemDictionary["book_2"].Play();
		}
		yield return new WaitForSeconds(0f);
	}
}

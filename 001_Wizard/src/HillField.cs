/*
 * Drives a hill battle field whose effect choices switch on FieldId, so the same code serves id 21
 * here and id 23 in the subclass that overrides FieldId. Building caches only the field root and
 * its audio list, then passes the objects already in _fieldObjDictionary to the UI particle shader
 * setup and flags the load as done. The opening is a camera flight with no particles, and the
 * gimmick and shake coroutines play no effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HillField : BackGroundBase
{
	public HillField(int bgmId)
		: base(bgmId)
	{
	}

	public override int FieldId => 21;

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			base.Field = GameObject.Find(_str3DFieldPath);
			base.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			base.GimicAudioList = base.Field.GetComponent<AudioList>().GimicAudioList;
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
		// A FieldId other than 21 or 23 starts no set effect.
		switch (FieldId)
		{
		case 21:
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_21, pos);
			break;
		case 23:
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_23, pos);
			break;
		}
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		// The base tap effect always plays, and an extra effect follows only for area 1 or 2. For
		// example, area 3 on id 21 gets the base effect alone.
		switch (FieldId)
		{
		case 21:
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_21_1, pos);
				break;
			case 2:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_21_2, pos);
				break;
			}
			break;
		case 23:
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_23_1, pos);
				break;
			case 2:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_23_2, pos);
				break;
			}
			break;
		}
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
		// The camera starts far off at this pose, eases over 2 seconds to an intermediate shot,
		// then eases another 2 seconds to the battle pose. The coroutine returns as that second
		// tween begins.
		_battleCamera.Camera.transform.localPosition = new Vector3(-2050f, -1600f, -75f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-33f, 43f, -60f));
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(60f, -80f, -430f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-37f, 83f, -87f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		string tag = obj.tag;
		// Apart from reading the counter, which throws if the tag is missing from
		// _gimicCntDictionary, no gimmick effect runs for this field.
		if (tag == "FieldGimic1")
		{
			int num = _gimicCntDictionary[obj.tag];
		}
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		yield return new WaitForSeconds(0f);
	}
}

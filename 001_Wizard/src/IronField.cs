/*
 * Builds and animates an iron battle field with id 30. Once the field object is ready, it caches
 * the model root, its particle root and three particle systems keyed opening, gimic_1 and shake_1.
 * The particle root is also put into _fieldObjDictionary, so it is among the objects handed to the
 * UI particle shader setup before IsLoadDone is set. The opening, gimmick and shake coroutines
 * look those particle systems up by key, so they depend on the build having completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IronField : BackGroundBase
{
	public IronField(int bgmId)
		: base(bgmId)
	{
	}

	public override int FieldId => 30;

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			base.Field = GameObject.Find(_str3DFieldPath);
			base.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			base.GimicAudioList = base.Field.GetComponent<AudioList>().GimicAudioList;
			base._fieldModel = base.Field.transform.Find("md_bf_iron_root").gameObject;
			base._fieldParticles = base._fieldModel.transform.Find("Particles30").gameObject;
			base._fieldParticleSystemDictionary.Add("opening", base._fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("gimic_1", base._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
			base._fieldParticleSystemDictionary.Add("shake_1", base._fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());
			// The entry is keyed by the particle root's own name, and Add fails if that name is
			// already a key.
			base._fieldObjDictionary.Add(base._fieldParticles.name, base._fieldParticles);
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
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_30, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_30_1, pos);
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
		// The particles start with the sound, then the camera snaps to a fixed start pose so the
		// first tween always begins from the same place.
		_fieldParticleSystemDictionary["opening"].Play();
		_battleCamera.Camera.transform.localPosition = new Vector3(2128f, -71f, 238f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-4f, -85.5f, 92f));
		// The first leg runs 2 seconds with quad easing to a closer shot. The wait below lets it
		// finish before the expo-eased return to the battle pose starts.
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-210f, -63.4f, 270f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-3.6f, -117.4f, 95f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		string tag = obj.tag;
		// A counter of 0 means idle. It becomes 1 for the 4-second effect and then returns to 0,
		// so triggers during that time do nothing. The tag must already be a key in
		// _gimicCntDictionary, or the lookup throws.
		if (tag == "FieldGimic1" && _gimicCntDictionary[obj.tag] == 0)
		{
			IDictionary<string, int> gimicCntDictionary;
			IDictionary<string, int> dictionary = (gimicCntDictionary = _gimicCntDictionary);
			string tag2;
			string key = (tag2 = obj.tag);
			int num = gimicCntDictionary[tag2];
			dictionary[key] = num + 1;
			_fieldParticleSystemDictionary["gimic_1"].Play();
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_gim_1", "se_field_" + _str3DFieldNo);
			yield return new WaitForSeconds(4f);
			_gimicCntDictionary[obj.tag] = 0;
		}
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		// Plays one particle burst and ends without waiting for the particles to finish.
		_fieldParticleSystemDictionary["shake_1"].Play();
		yield return new WaitForSeconds(0f);
	}
}

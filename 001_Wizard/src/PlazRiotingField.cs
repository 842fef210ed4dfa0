/*
 * Sets up the riot-themed plaza battle field, with field id and effect id both 20. Once
 * BackGroundBase.ObjectChecker, given 0.5 seconds and the field path, runs its callback, the field
 * is found and reparented under the game manager. Its gimic audio and the "gimic_1" and "shake_1"
 * particle systems are collected. The objects already in _fieldObjDictionary go to the effect
 * manager's shader setup, and that setup's callback finishes the load.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlazRiotingField : PlazField
{
	public PlazRiotingField(int bgmId) : base(bgmId)
	{
	}

	public override int FieldId
	{
		get
		{
			return 20;
		}
	}

	public override int FieldEffectId
	{
		get
		{
			return 20;
		}
	}

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, this._str3DFieldPath, delegate ()
		{
			this.Field = GameObject.Find(this._str3DFieldPath);
			this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
			this._fieldModel = this.Field.transform.Find("md_bf_plz2_root").gameObject;
			this._fieldParticles = this._fieldModel.transform.Find("Particles20").gameObject;
			this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
			this._fieldParticleSystemDictionary.Add("shake_1", this._fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());
			// Key snapshot lets the loop read values by index in key order.
			List<string> list = new List<string>(this._fieldObjDictionary.Keys);
			List<GameObject> list2 = new List<GameObject>();
			for (int i = 0; i < this._fieldObjDictionary.Count; i++)
			{
				list2.Add(this._fieldObjDictionary[list[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(list2, delegate()
			{
				this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				// Set last, so anything waiting on IsLoadDone sees every lookup above completed.
				this.IsLoadDone = true;
			}, true, true);
		}));
	}
}

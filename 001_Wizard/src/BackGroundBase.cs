/*
 * Loads a battle field model by its number and runs its effects as coroutines on BattleCoroutine.
 * The constructor derives a two-digit field number from FieldId and starts LoadField. LoadField
 * loads the field asset plus any assets a subclass adds, places the field under its scene name and
 * then calls BattleFieldBuild, which sets IsLoadDone. Opening, shake and tap gimmicks are
 * coroutines that subclasses override; IsFieldRandom turns on only after the opening finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

/// <summary>
/// バトルの3Dフィールドの基底。フィールドのモデルを読み込んで置き、登場、揺れ、タップの
/// ギミック、ランダムアニメーションの演出を各フィールドが実装する。
/// </summary>
public class BackGroundBase
{
	/// <summary>
	/// With field number 3 the asset is "3DField/bf_03" and the placed object is named "bf_03".
	/// </summary>
	private const string FIELD_ASSET_FORMAT = "3DField/bf_{0}";
	private const string FIELD_OBJECT_FORMAT = "bf_{0}";
	private const string GIMIC_TAG = "FieldGimic";
	/// <summary>
	/// Only this tag, "FieldGimic1", has a counter in the base class, so only it can run on tap
	/// unless a subclass adds more.
	/// </summary>
	private const string DEFAULT_GIMIC = GIMIC_TAG + "1";

	/// <summary>置かれたフィールドのオブジェクト</summary>
	public GameObject Field;
	/// <summary>フィールド番号の文字列(SEのキューシート名などに使う)</summary>
	protected string _str3DFieldNo;
	/// <summary>シーン上のフィールドのオブジェクト名</summary>
	protected string _str3DFieldPath;
	protected GameObject _fieldModel;
	protected GameObject _fieldParticles;
	protected Dictionary<string, GameObject> _fieldObjDictionary = new Dictionary<string, GameObject>();
	protected Dictionary<string, Animator> m_FieldAnimatorDictionary = new Dictionary<string, Animator>();
	protected Dictionary<string, ParticleSystem> _fieldParticleSystemDictionary = new Dictionary<string, ParticleSystem>();
	/// <summary>ギミック(タグ)ごとの実行回数</summary>
	protected Dictionary<string, int> _gimicCntDictionary = new Dictionary<string, int>();
	protected string[] GimicAudioList;
	protected float m_RandomActionTime;
	protected BattleCamera _battleCamera;
	protected BattleMgrBase m_BtlMgrIns;

	private readonly int _bgmId;
	private readonly List<string> _assetPathList = new List<string>();

	/// <summary>フィールドの明るさ</summary>
	public SetShaderGlobalColorBG SetShaderGlobalColorBG { get; protected set; }

	/// <summary>フィールドの構築が終わったか</summary>
	public bool IsLoadDone { get; protected set; }

	/// <summary>ランダムアニメーションを動かすか(登場演出の後から)</summary>
	public bool IsFieldRandom { get; set; }

	public virtual int FieldId
	{
		get { return 0; }
	}

	/// <summary>エフェクトの番号。普通はフィールド番号と同じ</summary>
	public virtual int FieldEffectId
	{
		get { return FieldId; }
	}

	public BackGroundBase(int bgmId)
	{
		_bgmId = bgmId;
		m_BtlMgrIns = BattleMgrBase.GetIns();
		_battleCamera = m_BtlMgrIns.Camera;
		// FieldId is virtual and read here, so a subclass override runs before that subclass's
		// constructor body. The base value 0 gives "00".
		_str3DFieldNo = FieldId.ToString("00");
		_str3DFieldPath = string.Format(FIELD_OBJECT_FORMAT, _str3DFieldNo);
		_gimicCntDictionary.Add(DEFAULT_GIMIC, 0);
		// Unity runs a started coroutine up to its first yield at once, so CollectAdditionalAssets
		// is also called inside this constructor.
		BattleCoroutine.GetInstance().StartCoroutine(LoadField());
	}

	/// <summary>フィールドと追加のアセットを読み込んで置き、各フィールドの構築を始める</summary>
	private IEnumerator LoadField()
	{
		string fieldAsset = string.Format(FIELD_ASSET_FORMAT, _str3DFieldNo);
		_assetPathList.Add(fieldAsset);
		_assetPathList.AddRange(CollectAdditionalAssets());
		yield return BattleCoroutine.GetInstance().StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_assetPathList, null));

		GameObject prefab = Toolbox.ResourcesManager.LoadObject(fieldAsset) as GameObject;
		// Without a prefab nothing is placed, but BattleFieldBuild still runs afterwards.
		if (prefab != null)
		{
			GameObject field = UnityEngine.Object.Instantiate(prefab);
			field.name = _str3DFieldPath;
		}
		BattleFieldBuild();
	}

	/// <summary>フィールドの他に読み込むアセット</summary>
	protected virtual List<string> CollectAdditionalAssets()
	{
		return new List<string>();
	}

	/// <summary>置かれたフィールドから演出に使う部品を集める</summary>
	protected virtual void BattleFieldBuild()
	{
		// An override that does not call this base method leaves IsLoadDone false.
		IsLoadDone = true;
	}

	/// <summary>objNameの名前のオブジェクトがシーンに現れるまでcheckInterval秒ごとに探し、見つかったらprocessを呼ぶ</summary>
	public static IEnumerator ObjectChecker(float checkInterval, string objName, Action process)
	{
		// Polls by name until the object exists; if it never appears, process is never called and
		// the loop never ends.
		while (GameObject.Find(objName) == null)
		{
			yield return new WaitForSeconds(checkInterval);
		}
		process();
	}

	/// <summary>このバトルのBGMを流す</summary>
	public void PlayBgm()
	{
		SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
		// An ID of 0 or below plays the default battle BGM; for example, 3 plays "bgm_battle_03".
		if (_bgmId <= 0)
		{
			soundMgr.PlayBGM(Bgm.BGM_TYPE.BATTLE);
		}
		else
		{
			soundMgr.PlayBGM("bgm_battle_" + _bgmId.ToString("00"), 0f, 0);
		}
	}

	/// <summary>登場演出。終わったらランダムアニメーションを動かし始める</summary>
	public void StartFieldOpening()
	{
		BattleCoroutine.GetInstance().StartCoroutine(FieldOpening());
	}

	private IEnumerator FieldOpening()
	{
		yield return BattleCoroutine.GetInstance().StartCoroutine(RunFieldOpening());
		// The random animation is enabled only after the opening coroutine has fully finished.
		IsFieldRandom = true;
	}

	public void StartFieldShake()
	{
		BattleCoroutine.GetInstance().StartCoroutine(RunFieldShake());
	}

	protected virtual IEnumerator RunFieldOpening()
	{
		yield break;
	}

	protected virtual IEnumerator RunFieldShake()
	{
		yield break;
	}

	protected virtual IEnumerator RunFieldGimic(GameObject obj)
	{
		yield break;
	}

	/// <summary>カードを場に出した位置の演出</summary>
	public virtual void StartFieldSetEffect(Vector3 pos)
	{
	}

	/// <summary>フィールドのareaId番目のギミックをタップした時、そのギミックを動かす</summary>
	public virtual void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		string tag = GIMIC_TAG + areaId;
		foreach (GameObject obj in _fieldObjDictionary.Values)
		{
			// Only the first object whose tag matches and has a counter entry runs. For example,
			// areaId 2 does nothing unless "FieldGimic2" was added to the counters.
			if (obj != null && obj.tag == tag && _gimicCntDictionary.ContainsKey(tag))
			{
				BattleCoroutine.GetInstance().StartCoroutine(RunFieldGimic(obj));
				return;
			}
		}
	}

	/// <summary>毎フレーム呼ばれるランダムアニメーション</summary>
	public virtual void UpdateFieldRandom()
	{
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The background the menu screens share (the scene CommonBackGround): the picture of the kind
/// shown, its effect and the magic circle over it. Without the picture's prefab the background
/// is blank and its effect an empty one, so the screens waiting on it go on.
/// </summary>
public class CommonBackGround : UIBase
{
	public enum BG_TYPE
	{
		MY_PAGE,
	}

	private const string MY_PAGE_BG_PATH = "UI/BackGround/MyPageBG";
	private const string MAGIC_CIRCLE_NAME = "MagicCircle";

	private static CommonBackGround _instance;

	private readonly Dictionary<BG_TYPE, ParticleSystem> _bgEffects = new Dictionary<BG_TYPE, ParticleSystem>();
	private GameObject _currentBg;
	private Transform _magicCircle;

	/// <summary>
	/// The background of the scene; made when a screen asks for it before the scene has opened.
	/// </summary>
	public static CommonBackGround Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("CommonBackGround").AddComponent<CommonBackGround>();
			}
			return _instance;
		}
	}

	public BG_TYPE BGType { get; private set; }

	/// <summary>
	/// True once the background asked for is in place.
	/// </summary>
	public bool IsFinishLod { get; private set; }

	private void Awake()
	{
		_instance = this;
	}

	public void ChangeMyPageBG()
	{
		IsFinishLod = false;
		BGType = BG_TYPE.MY_PAGE;
		if (_currentBg != null)
		{
			Destroy(_currentBg);
		}
		var prefab = Resources.Load<GameObject>(MY_PAGE_BG_PATH);
		_currentBg = prefab != null ? NGUITools.AddChild(gameObject, prefab) : new GameObject(BGType.ToString());
		_currentBg.transform.SetParent(transform, false);
		var effect = _currentBg.GetComponentInChildren<ParticleSystem>(true);
		if (effect == null)
		{
			var effectObject = new GameObject("BgEffect", typeof(ParticleSystem));
			effectObject.transform.SetParent(_currentBg.transform, false);
			effect = effectObject.GetComponent<ParticleSystem>();
		}
		if (effect.GetComponent<EffectSetUp>() == null)
		{
			effect.gameObject.AddComponent<EffectSetUp>();
		}
		_bgEffects[BGType] = effect;
		_magicCircle = _currentBg.transform.Find(MAGIC_CIRCLE_NAME);
		IsFinishLod = true;
	}

	/// <summary>
	/// The effect of the background of that kind; null before it was shown.
	/// </summary>
	public ParticleSystem GetBgEffectNow(BG_TYPE type)
	{
		ParticleSystem effect;
		return _bgEffects.TryGetValue(type, out effect) ? effect : null;
	}

	public void SetMagicCircle(bool isActive)
	{
		if (_magicCircle != null)
		{
			_magicCircle.gameObject.SetActive(isActive);
		}
	}
}

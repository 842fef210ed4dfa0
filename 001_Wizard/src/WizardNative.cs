/*
 * Holds battery state set from native code on a shared instance created on first access, and keeps
 * a list of objects that display it. The class only stores both, and AddList ignores an object
 * already listed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 端末のネイティブ側が知らせる状態(電池の残量と充電中か)を持ち、それを出す表示(電池アイコン)を登録しておく
/// </summary>
public class WizardNative
{
	private static WizardNative _instance;

	public static WizardNative Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WizardNative();
			}
			return _instance;
		}
	}

	/// <summary>充電中か</summary>
	public bool m_IsCharging;
	/// <summary>電池の残量(m_BatteryScaleが満充電)</summary>
	public int m_BatteryLevel;
	/// <summary>満充電の時の残量の値</summary>
	public int m_BatteryScale = 100;

	private readonly List<GameObject> _batteryObjects = new List<GameObject>();

	/// <summary>電池の状態を出すオブジェクトを登録する</summary>
	public void AddList(GameObject obj)
	{
		if (!_batteryObjects.Contains(obj))
		{
			_batteryObjects.Add(obj);
		}
	}

	public void RemoveList(GameObject obj)
	{
		_batteryObjects.Remove(obj);
	}
}

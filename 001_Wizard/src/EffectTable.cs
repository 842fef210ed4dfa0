/*
 * Specializes the generic serializable table so string keys map to Unity Material values.
 */
using System;
using Serialize;

[System.Serializable]
public class EffectTable : TableBase<string,UnityEngine.Material, EffectPair>
{
}

[System.Serializable]
public class EffectPair : KeyAndValue<string, UnityEngine.Material>
{
	public EffectPair(string key, UnityEngine.Material mat) : base(key, mat) { }
}

/*
 * Awake calls GetTable, so the effect dictionary is built at startup, and any duplicate key throws
 * there rather than later.
 */
using UnityEngine;

public class SerializableTable : MonoBehaviour
{
	public EffectTable EffectDict;

	void Awake()
	{
		foreach(var keyValue in EffectDict.GetTable())
		{
		}
	}
}

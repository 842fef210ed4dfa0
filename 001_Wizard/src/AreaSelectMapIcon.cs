/*
 * Clones a template sprite into one map icon per open chapter and moves a single shared map effect
 * onto one of them. Until SetupMapIcon runs, position lookups return zero and the effect is not
 * moved. StartMapIconEffect picks and tints an effect by clear status. StopMapIconEffect and Term
 * stop both effect types, and Term also drops the effect reference.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AreaSelectMapIcon
{
	public const int MAPICONLIST_CAPACITY_DEFAULT = 8;

	[SerializeField]
	private GameObject MapIconRoot;

	[SerializeField]
	private UISprite MapIconOriginal;

	private List<UISprite> MapIconList;

	private GameObject MapIconEffect;

	private readonly string MAP_ICON_EFFECT_NAME_CIRCLE4 = "ef_circle4_add_nor_1";

	private readonly string MAP_ICON_EFFECT_NAME_TWINKLE1 = "ef_twinkle1_add_nor_1";

	private readonly Color32 MAP_ICON_EFFECT_COLOR_CLEARED = new Color32(255, 192, 64, 255);

	private readonly Color32 MAP_ICON_EFFECT_COLOR_ALREADY_READ_CIRCLE4 = new Color32(78, 95, 125, 255);

	private readonly Color32 MAP_ICON_EFFECT_COLOR_ALREADY_READ_TWINKLE1 = new Color32(190, 218, 242, 255);

	public void Init()
	{
	}

	public void Term()
	{
		// Clearing the reference first makes later UpdateMapIconEffectPos calls do nothing.
		MapIconEffect = null;
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
	}

	public void SetupMapIcon(List<AreaSelectUI.ChapterData> chapterDataList)
	{
		// Icons from an earlier setup are destroyed before the list is rebuilt; the capacity of 8
		// is only a starting size.
		if (MapIconList != null)
		{
			for (int i = 0, iMax = MapIconList.Count; i < iMax; i++)
			{
				Object.Destroy(MapIconList[i].gameObject);
			}
		}

		MapIconList = new List<UISprite>(MAPICONLIST_CAPACITY_DEFAULT);

		UISprite temp = null;
		for (int i = 0, iMax = chapterDataList.Count; i < iMax; i++)
		{
			// Closed chapters get no icon, so list positions shift. With chapters 0 and 2 open,
			// chapter 2's icon sits at index 1 but is still named mapicon_2.
			if (!chapterDataList[i].IsOpen)
			{
				continue;
			}

			temp = Object.Instantiate(MapIconOriginal);

			if (null == temp)
			{
				continue;
			}

			temp.transform.parent = MapIconRoot.transform;
			// MapIconPos supplies x and y; z is 0.
			temp.transform.localPosition = new Vector3(chapterDataList[i].MapIconPos.x, chapterDataList[i].MapIconPos.y);
			temp.transform.localScale = Vector3.one;
			temp.name = "mapicon_" + i;

			temp.gameObject.SetActive(chapterDataList[i].IsVisibleMapIcon);

			MapIconList.Add(temp);
		}

		// The template is hidden after cloning so only the clones show.
		MapIconOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// A missing list or an out-of-range index gives Vector3.zero instead of throwing.
	/// </summary>
	public Vector3 GetMapIconPos(int chapterIndex, bool isLocal)
	{
		if (MapIconList == null)
		{
			return Vector3.zero;
		}

		if ((chapterIndex < 0) || (chapterIndex >= MapIconList.Count))
		{
			return Vector3.zero;
		}

		return (isLocal ? MapIconList[chapterIndex].transform.localPosition : MapIconList[chapterIndex].transform.position);
	}

	public void SetActiveMapIcon(int chapterIndex, bool isActive)
	{
		if ((chapterIndex < 0) || (chapterIndex >= MapIconList.Count))
		{
			return;
		}

		MapIconList[chapterIndex].gameObject.SetActive(isActive);
	}

	public void StartMapIconEffect(AreaSelectUI.ChapterClearStatus clearState, int chapterIndex)
	{
		Effect temp = null;
		// Cleared and already-read chapters share the cleared effect type. Already-read recolours
		// two child particle objects found by name, and any other status uses the not-cleared
		// effect.
		if (clearState == AreaSelectUI.ChapterClearStatus.Cleared)
		{
			temp = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
			temp.ChangeParticleColor(MAP_ICON_EFFECT_COLOR_CLEARED);
		}
		else if (clearState == AreaSelectUI.ChapterClearStatus.AlreadyRead)
		{
			temp = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
			MotionUtils.ChangeParticleSystemColor(temp.transform.Find(MAP_ICON_EFFECT_NAME_CIRCLE4).gameObject, MAP_ICON_EFFECT_COLOR_ALREADY_READ_CIRCLE4, null);
			MotionUtils.ChangeParticleSystemColor(temp.transform.Find(MAP_ICON_EFFECT_NAME_TWINKLE1).gameObject, MAP_ICON_EFFECT_COLOR_ALREADY_READ_TWINKLE1, null);
		}
		else
		{
			temp = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
		}
		// Only the latest effect instance is kept. UpdateMapIconEffectPos moves it to the icon's
		// world position and does nothing while it is null.
		MapIconEffect = temp.GetGameObjIns();

		UpdateMapIconEffectPos(chapterIndex);
	}

	public void StopMapIconEffect()
	{
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
	}

	public void UpdateMapIconEffectPos(int chapterIndex)
	{
		if (MapIconList == null)
		{
			return;
		}

		if ((chapterIndex < 0) || (chapterIndex >= MapIconList.Count))
		{
			return;
		}

		if (null == MapIconEffect)
		{
			return;
		}

		Vector3 iconPos = MapIconList[chapterIndex].transform.position;
		MapIconEffect.transform.position = iconPos;
	}
}

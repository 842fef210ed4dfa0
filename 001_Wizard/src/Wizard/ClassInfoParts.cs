using UnityEngine;

namespace Wizard
{
/// <summary>
/// The leader shown on a screen: the character's name, the class's name and its icon. A story
/// section can stand in for the leader, with its name only.
/// </summary>
public class ClassInfoParts : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelCharaName;

	[SerializeField]
	private UILabel _labelClassName;

	[SerializeField]
	private UISprite _spriteClassIcon;

	public void InitByCharaId(int charaId)
	{
		InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId));
	}

	/// <summary>
	/// A class whose name is hidden shows the character's name only.
	/// </summary>
	public void InitByCharaPrm(ClassCharacterMasterData charaPrm)
	{
		if (charaPrm == null)
		{
			SetTexts(string.Empty, string.Empty, false);
			return;
		}
		SetTexts(charaPrm.chara_name, charaPrm.hide_class_name ? string.Empty : charaPrm._className, true);
		if (_labelClassName != null)
		{
			ClassCharaPrm.SetClassLabelSetting(_labelClassName, charaPrm.clan);
		}
		if (_spriteClassIcon != null)
		{
			_spriteClassIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrm.clan);
		}
	}

	public void InitBySectionName(string sectionName)
	{
		SetTexts(sectionName, string.Empty, false);
	}

	private void SetTexts(string charaName, string className, bool isShowIcon)
	{
		if (_labelCharaName != null)
		{
			_labelCharaName.text = charaName;
		}
		if (_labelClassName != null)
		{
			_labelClassName.text = className;
		}
		if (_spriteClassIcon != null)
		{
			_spriteClassIcon.gameObject.SetActive(isShowIcon);
		}
	}
}
}

/*
 * Shows a class's name and icon by looking up its character data by id, then setting the label
 * text, label style and icon sprite from that data's name and clan.
 */
using UnityEngine;

namespace Wizard
{
public class ClassIconName : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelClassName;

	[SerializeField]
	private UISprite _spriteClassIcon;

	public void SetClass(int classId)
	{
		ClassCharacterMasterData charaPrmByClassId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classId, true);
		this._labelClassName.text = charaPrmByClassId._className;
		ClassCharaPrm.SetClassLabelSetting(this._labelClassName, charaPrmByClassId.clan);
		this._spriteClassIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrmByClassId.clan);
	}
}
}

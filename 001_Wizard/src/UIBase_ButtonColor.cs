/*
 * Holds sprite, button, color-type and texture-name settings; its strat method destroys this
 * component.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class UIBase_ButtonColor : MonoBehaviour
{
	public UISprite SpriteObj;
	public UIButton ButtonObj;
	public BUTTON_COLER colorType;

	public string TextuerName = string.Empty;

	#region Function

	void strat ()
	{
		Destroy (this);
	}

	#endregion Function

	public enum BUTTON_COLER
	{
		OK,
		CANCEL,
		MENU,
		RETURN,
		LOSS,
		KAKUNIN
	}
}

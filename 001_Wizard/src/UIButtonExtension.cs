/*
 * An NGUI UIButton extension method that copies one button's colours, sprites, tween target and
 * timing settings, plus its click handlers, onto another button.
 */
using UnityEngine;

public static class UIButtonExtension
{
	public static void CopyButtonParameters(this UIButton dst, UIButton src)
	{
		dst.tweenTarget = src.tweenTarget;
		dst.hover = src.hover;
		dst.pressed = src.pressed;
		dst.disabledColor = src.disabledColor;
		dst.duration = src.duration;
		dst.dragHighlight = src.dragHighlight;
		dst.hoverSprite = src.hoverSprite;
		dst.pressedSprite = src.pressedSprite;
		dst.disabledSprite = src.disabledSprite;
		dst.hoverSprite2D = src.hoverSprite2D;
		dst.pressedSprite2D = src.pressedSprite2D;
		dst.disabledSprite2D = src.disabledSprite2D;
		dst.pixelSnap = src.pixelSnap;
		// This assigns src's onClick value to dst and does not append to dst's existing handlers.
		dst.onClick = src.onClick;
	}
}

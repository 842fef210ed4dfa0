/*
 * NguiObjs only holds NGUI widgets, colliders and tweens assigned in the inspector, plus a flag
 * that Unity does not serialize. OpenURLOnClick opens the link found at the last UI camera hit
 * point on a label.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NguiObjs : MonoBehaviour
{
	[SerializeField]
	public List<GameObject>	objs;
	
	[SerializeField]
	public UISprite[]		sprites;
	
	[SerializeField]
	public UITexture[]		textures;
	
	[SerializeField]
	public UILabel[]		labels;
	
	[SerializeField]
	public UIButton[]		buttons;
	
	[SerializeField]
	public BoxCollider[]	Boxs;
	
	[SerializeField]
	public UIToggle[]		toggles;
	
	[SerializeField]
	public UIPanel[]		panels;
	
	[SerializeField]
	public UIProgressBar[]	progressBars;
	
	[SerializeField]
	public TweenPosition	tweenPosition;
	
	[SerializeField]
	public TweenScale		tweenScale;
	
	[SerializeField]
	public TweenAlpha		tweenAlpha;
	
	[NonSerialized]
	public bool				flag;
}

public class OpenURLOnClick : MonoBehaviour
{
	public UILabel ClickedUrlLabel { private get; set; }

	private void OnClick()
	{
		// ClickedUrlLabel has a private getter, so other code must set it before a click arrives.
		// A click that lands on no link yields an empty URL, and nothing is opened.
		var url = this.ClickedUrlLabel.GetUrlAtPosition(UICamera.lastHit.point);
		if (!string.IsNullOrEmpty(url))
		{
			UIManager.GetInstance().OpenUrl(url);
		}
	}
}

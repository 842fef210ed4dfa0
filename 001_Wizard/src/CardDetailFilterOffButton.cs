/*
 * A button showing one keyword that passes it to OnClick when clicked; Initialize processes the
 * label text and updates the background's anchors.
 */
using System;
using Cute;
using UnityEngine;

public class CardDetailFilterOffButton : MonoBehaviour
{
	[SerializeField]
	private UILabel		_label;
	[SerializeField]
	private UIButton	_button;
	[SerializeField]
	private UISprite	_backGround;

	private string _keyword;
	public Action<string>	OnClick		{ get; set; }

	private void Start()
	{
		EventDelegate.Add( _button.onClick, () =>
		{
			OnClick.Call<string>( _keyword );
		} );
	}

	public void	Initialize( string text )
	{
		_keyword		= text;
		_label.text		= text;
		_label.InitializeFont();
		_label.ProcessText();
		_backGround.ResetAndUpdateAnchors();
	}
}

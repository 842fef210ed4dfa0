/*
 * A labelled filter toggle that plays a check or uncheck sound when its value really changes and
 * forwards every change event to OnValueChange.
 */
using System;
using Cute;
using UnityEngine;

public class CardDetailFilterKeyWord : MonoBehaviour
{
	[SerializeField]
	private UIToggle	_toggle;
	[SerializeField]
	private UILabel		_label;

	public bool		IsEnableKeyWord		{ get { return _toggle.value; } }
	public string	KeyWord				{ get; private set; }
	public Action	OnValueChange		{ get; set; }

	private void Start()
	{
	}

	public void	Reset()
	{
		_checkedCache	= false;
		_toggle.value	= false;
	}

	public void SetChecked()
	{
		_checkedCache	= true;
		_toggle.value	= true;
	}

	/// <summary>
	/// Mirrors values set through Reset or SetChecked, so the change handler plays no sound for
	/// those calls, only for values that differ.
	/// </summary>
	private bool _checkedCache;

	public void	Initialize( string keyword )
	{
		EventDelegate.Add( _toggle.onChange, () =>
		{
			if ( _toggle.value != _checkedCache )
			{
				_checkedCache	= _toggle.value;
				GameMgr.GetIns().GetSoundMgr().PlaySe( _toggle.value ? Se.TYPE.SYS_COMMON_CHECK : Se.TYPE.SYS_COMMON_UNCHECK );
			}
			OnValueChange.Call();
		} );
		_label.text		= keyword;
		KeyWord			= keyword;
	}
}

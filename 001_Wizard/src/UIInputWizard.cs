/*
 * Adds onSelect and onDeselect event lists that run after the base focus handlers when the input
 * gains or loses focus.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInputWizard : UIInput
{
	//UITextFieldラッパークラスに使う

	//フォーカスを当てた時と外れた時にイベントを実行
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();

	protected override void Update()
	{
		base.Update();
	}

	protected override void OnSelectEvent()
	{
		base.OnSelectEvent();

		//フォーカスが当たった時のイベント
		EventDelegate.Execute(onSelect);
	}

	protected override void OnDeselectEvent()
	{
		base.OnDeselectEvent();

		//フォーカスが外れた時のイベント
		if (current == null) //<- フォーカスが外れた時はOnDeselectEventとOnSelectEventが同時に呼ばれるので、一時的にエントリーする対象をthisにしてイベントストアして、この処理が終わったら無しにする
		{
			// Runs only when no input is current. This input is made current just while onDeselect
			// runs, then cleared before the label is redrawn.
			current = this;
			EventDelegate.Execute(onDeselect);
			current = null;

			UpdateLabel(resizePanel: false);
		}
	}

};

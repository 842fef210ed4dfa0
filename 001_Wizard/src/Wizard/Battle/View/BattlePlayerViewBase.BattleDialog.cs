/*
 * Pairs a popup dialog with the BattleDialogItem that identifies it, for entries held in
 * PopUpPanelList.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
	/// <summary>
	/// バトルプレイヤーのView部分
	/// サブクラスで要素に応じた処理を記述
	/// </summary>
	public abstract partial class BattlePlayerViewBase
	{
		public class BattleDialog
		{
			public DialogBase dialog;
			public BattleDialogItem item;
		}
	}
}

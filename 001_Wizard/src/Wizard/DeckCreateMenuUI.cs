/*
 * Shows a dialog offering to create a deck; confirming opens the deck edit scene, first asking for
 * a class when the deck set for editing has none. The deck is read from DeckCardEditUI.EditDeck,
 * so SetDeckEditParameter must already have been called. The class dialog writes the chosen class
 * into that deck before the scene changes.
 */
using System;
using UnityEngine;
using Wizard.DeckCardEdit;
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// カードの無いデッキを選んだ時に出す、デッキ作成の案内。作るを選ぶとデッキ編集の画面へ進む
	/// (クラスの無いデッキは先にクラスを選ばせる)。
	/// </summary>
	public class DeckCreateMenuUI : MonoBehaviour
	{
		/// <summary>
		/// デッキ作成の案内を出す。作るを選ぶとchangeViewSceneAction(無ければUIManager)でデッキ編集へ進む。
		/// 編集するデッキ(大会のデッキ一覧を含む)は呼ぶ側がデッキ編集に渡してある。
		/// </summary>
		public static void ShowDeckCreateMenu(Format format, ConventionDeckList conventionDeckList, Action<UIManager.ViewScene> changeViewSceneAction)
		{
			SystemText text = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(FormatBehaviorManager.GetFormatName(format));
			dialog.SetText(text.Get("Card_0007"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.onPushButton1 = () =>
			{
				DeckData deck = DeckCardEditUI.EditDeck;
				// A null deck skips class selection and opens editing directly.
				if (deck != null && deck.GetDeckClassID() == (int)CardBasePrm.ClanType.NONE)
				{
					ShowClassSelect(format, deck, () => OpenDeckCardEdit(changeViewSceneAction));
				}
				else
				{
					OpenDeckCardEdit(changeViewSceneAction);
				}
			};
		}

		private static void OpenDeckCardEdit(Action<UIManager.ViewScene> changeViewSceneAction)
		{
			// A caller-supplied action handles the scene change; otherwise UIManager changes it.
			if (changeViewSceneAction != null)
			{
				changeViewSceneAction(UIManager.ViewScene.DeckCardEdit);
			}
			else
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
			}
		}

		/// <summary>クラスの無いデッキのクラスを選ばせる。選んだクラスをデッキのクラスにしてonSelect</summary>
		private static void ShowClassSelect(Format format, DeckData deck, Action onSelect)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(FormatBehaviorManager.GetFormatName(format));
			UIGrid grid = new GameObject("ClassGrid").AddComponent<UIGrid>();
			// One button per class id, from MIN up to but not including MAX.
			for (int classId = (int)CardBasePrm.ClanType.MIN; classId < (int)CardBasePrm.ClanType.MAX; classId++)
			{
				// Copied on each pass so every click handler captures its own id instead of the
				// shared loop variable.
				int selectClassId = classId;
				GameObject classButton = NGUITools.AddChild(grid.gameObject);
				NGUITools.AddChild(classButton).AddComponent<UILabel>().text = DataMgr.GetClanName(classId);
				EventDelegate.Add(classButton.AddComponent<UIButton>().onClick, () =>
				{
					// The class is written into the deck before the dialog closes and onSelect
					// opens editing.
					deck.SetDeckClassID(selectClassId);
					dialog.Close();
					onSelect();
				});
			}
			dialog.SetObj(grid.gameObject);
			// Lays out the buttons after all of them have been added.
			grid.Reposition();
		}
	}
}

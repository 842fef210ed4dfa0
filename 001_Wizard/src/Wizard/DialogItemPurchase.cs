/*
 * Makes a copy of the serialized ItemPurchase prefab and passes its Init a callback that, when
 * run, places the copy in an extra-large close-style dialog with a localized title and one close
 * button.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using Object = UnityEngine.Object;

namespace Wizard
{
	public class DialogItemPurchase : MonoBehaviour
	{
		[SerializeField] private ItemPurchase itemPurchaseOriginal;
		
		public void CreateItemPurcahseDialog()
		{
			var itemPurchase = Object.Instantiate<ItemPurchase>(itemPurchaseOriginal);

			Action setDialogConfigure = () =>
			{
				var dia = UIManager.GetInstance().CreateDialogClose(false);
				dia.SetSize(DialogBase.Size.XL);
				dia.SetObj(itemPurchase.gameObject);
				dia.SetTitleLabel(Data.SystemText.Get("Shop_0128"));
				dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				
			};
			
			itemPurchase.Init(setDialogConfigure);
		}
	}
}

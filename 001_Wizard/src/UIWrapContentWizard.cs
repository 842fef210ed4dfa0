/*
 * Exposes the protected reset of child positions as the public resetItems.
 */
using UnityEngine;

public class UIWrapContentWizard : UIWrapContent
{
	//UIWrapContentラッパークラスに使う

	public void resetItems()
	{
        ResetChildPositions();
	}
};

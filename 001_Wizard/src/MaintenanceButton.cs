/*
 * Greys out its own game object when the current my-page data lists this button's maintenance type
 * in its maintenance code list, checking on start and whenever the object is enabled.
 */
using UnityEngine;
using Wizard;
using static Wizard.NetworkDefine;

public class MaintenanceButton : MonoBehaviour
{
	#region serializeFields
	[SerializeField]
	private MAINTENANCE_TYPE _type;
	#endregion

	#region methods
	private void Start()
	{
		UpdateDisplay();
	}

	private void OnEnable()
	{
		UpdateDisplay();
	}

	/// <summary>
	/// ボタンの表示を更新
	/// </summary>
	public void UpdateDisplay()
	{
		if (Data.MyPage == null)
		{
			return;
		}

		if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(_type))
		{
			// メンテナンス中であれば表示をグレーにする
			UIManager.SetObjectToGrey(gameObject, true);
		}
	}
	#endregion
}

/*
 * Base behaviour for a My Page menu card panel. It loads its texture from a configured path. When
 * maintenance checking is on, it greys itself out and shows a maintenance plate if the matching
 * maintenance codes are active. It also carries an index set by its owner and can save and restore
 * its local position.
 */
using Cute;
using UnityEngine;
using System;
using System.Linq;
using static Wizard.NetworkDefine;

/// <summary>
/// マイページ：カードパネル
/// </summary>
public class MyPageCardPanel
	: MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private UITexture		_texture;
	
	/// <summary>
	/// Asset name resolved by the resource manager as a card menu asset; subclasses can override
	/// GetResourcePath.
	/// </summary>
	[SerializeField]
	private string			_filePath;

	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField]
	private UILabel			_titleLabel;

	[SerializeField]
	private GameObject		_effect=null;

	#region Maintenance
	[SerializeField]
	private bool enableMaintenanceCheck;

	[SerializeField]
	protected MAINTENANCE_TYPE maintenanceType = MAINTENANCE_TYPE.NONE;

	/// <summary>
	/// カードパネルがメンテナンス状態か確認するための設定値（複数指定用、単体の場合は ) MAINTENANCE_TYPE maintenanceType; を使用する。）
	/// </summary>
	[SerializeField]
	private MAINTENANCE_TYPE[]		_maintenanceTypeList;
	#endregion
	#endregion

	/// <summary>メンテナンス表示プレート</summary>
	private CardPanelMaintenancePlate	_maintenancePlate;

	#region Properties
	public UITexture Texture{ get{ return _texture; } }
	public string	FilePath{ get{ return _filePath; } }
	public int		Index{ get; set; }
	protected UILabel TitleLabel { get { return _titleLabel; } }

	public bool		EffectActive{ set { if(_effect != null) _effect.SetActive( value);}}


	public MAINTENANCE_TYPE MaintenanceType
	{
		get{	return maintenanceType; }
		// Assigning a type also turns checking on, so panels configured in code need not set the
		// flag in the inspector.
		set{	enableMaintenanceCheck = true ;	maintenanceType = value;	}
	}
	#endregion

	#region Methods

	/// <summary>
	/// テクスチャのファイルパスを取得します。
	/// </summary>
	/// <param name="isfetch">If set to <c>true</c> isfetch.</param>
	public virtual string GetResourcePath(bool isfetch)
	{
		return Toolbox.ResourcesManager.GetAssetTypePath(this.FilePath, ResourcesManager.AssetLoadPathType.CardMenu, isfetch);
	}

	/// <summary>
	/// カードパネルのテクスチャを適用する
	/// </summary>
	public void AttachCardPanelTexture()
	{
		this.Texture.mainTexture = Toolbox.ResourcesManager.LoadObject( this.GetResourcePath( true ), true, false ) as Texture;
	}

	/// <summary>
	/// カードパネルがメンテナンス中の判定を行う
	/// </summary>
	public virtual void CheckMaintenanceType()
	{
		// Does nothing unless checking is enabled; with no My Page data, the panel is shown as not
		// in maintenance.
		if ( !enableMaintenanceCheck)		return;

		bool isHide = false;
		if (Wizard.Data.MyPage.data != null)
		{
			if (Wizard.Data.MyPage.data.maintenance_code_list.Contains(maintenanceType))
			{
				isHide = true;
			}

			// The list hides the panel only when every listed code is active: with list {A, B} and
			// active codes {A}, it stays visible.
			if (_maintenanceTypeList != null && _maintenanceTypeList.Length > 0)
			{
				bool isHideItems = true;
				foreach( var item in _maintenanceTypeList)
				{
					if ( !Wizard.Data.MyPage.data.maintenance_code_list.Contains( item))
					{
						isHideItems = false;
						break;
					}
				}

				if (isHideItems)
				{
					isHide = true;
				}
			}
		}

		// カードパネルは非表示にしない
		if (isHide)		ShowMaintenance();
		else			HideMaintenance();
	}

	/// <summary>メンテナンスボタンを表示</summary>
	private void ShowMaintenance()
	{
		// The plate is created from the prefab on first use and reused afterwards.
		if ( _maintenancePlate == null )
		{
			GameObject prefab = GameMgr.GetIns().GetPrefabMgr().Get( "Prefab/UI/Menu/CardPanelMaintenancePlate" );
			this._maintenancePlate = NGUITools.AddChild( this.gameObject, prefab ).GetComponent<CardPanelMaintenancePlate>();

		}
		_maintenancePlate.gameObject.SetActive( true );
		// Greys the whole panel, then ungreys the plate child in a second call so the plate keeps
		// its colours.
		UIManager.SetObjectToGrey( this.gameObject, true );
		UIManager.SetObjectToGrey( _maintenancePlate.gameObject, false );
	}

	/// <summary>メンテナンスボタンを非表示</summary>
	private void HideMaintenance()
	{
		if ( this._maintenancePlate != null)
		{
			_maintenancePlate.gameObject.SetActive( false );
		}
		UIManager.SetObjectToGrey( this.gameObject, false );
	}

	/// <summary>
	/// 肉メニューで主人公（中央）パネルが隠れるため灰色にして見えなくする
	/// </summary>
	public void SetDisableForTutorial(bool isGrey)
	{
		UIManager.SetObjectToGrey(this.gameObject, isGrey);
	}

	// メニューカード位置初期化の退避用
	private Vector3?	_savedPosition = null;
	/// <summary>メニューカード位置初期化の退避</summary>
	public Vector3 SavePosition()
	{
		// The saved value stays until the next save.
		this._savedPosition = this.transform.localPosition;
		return (Vector3)this._savedPosition;
	}
	/// <summary>メニューカード位置の復帰</summary>
	public void RestoreSavedPosition()
	{
		// SavePosition must have run first; casting the unset nullable throws
		// InvalidOperationException.
		this.transform.localPosition = (Vector3)this._savedPosition;
	}

	#endregion
}

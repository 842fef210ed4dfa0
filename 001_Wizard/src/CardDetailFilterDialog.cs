/*
 * Builds a keyword filter dialog. Create wraps the prefab in a close-only dialog and hands it the
 * saved selection and an optional set of allowed keywords. Start then adds one category per master
 * category, skipping keywords missing from that set and pre-checking saved ones. Toggle changes
 * only raise a flag; Update compares the current selection with the last one and calls OnChange
 * only when they differ, so several toggles changed in one frame give one notification.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

public class CardDetailFilterDialog : MonoBehaviour
{
	private const int DIALOG_PANEL_DEPTH = 15;

	[SerializeField]
	private CardDetailFilterCategory	_categoryOriginal;
	[SerializeField]
	private CardDetailFilterKeyWord		_keywordOriginal;
	[SerializeField]
	private FlexibleGrid				_grid;
	[SerializeField]
	private UIButton					_resetButton;

	private	List<CardDetailFilterCategory >	_allCategory	= new List<CardDetailFilterCategory>();
	/// <summary>
	/// Last reported selection; null stands for nothing selected, matching what GetFilterList
	/// returns when no toggle is checked.
	/// </summary>
	private List< string >					_saveList;
	/// <summary>
	/// Stays false while Start pre-checks saved keywords, so those SetChecked calls are not counted
	/// as user changes.
	/// </summary>
	private bool							_initializeFinish;
	private bool							_isChanged;
	private Dictionary<string, bool>		_existKeyWordDictionary;

	public Action					OnChange		{ get; set; }

	public DialogBase				Dialog			{ get; private set; }

	public static CardDetailFilterDialog	Create( GameObject prefab, List<string> saveList, Dictionary<string, bool> existKeyWordDictionary )
	{
		var dialog = UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetSize( DialogBase.Size.M );
		dialog.SetTitleLabel( Wizard.Data.SystemText.Get( "Card_0227" ) );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.CloseBtn );
		dialog.SetPanelDepth( DIALOG_PANEL_DEPTH );

		var go			= Instantiate<GameObject>( prefab );
		dialog.SetObj( go );

		// Fields are assigned right after instantiation, before Start reads them; both lists may
		// be null.
		var filterDialog					= go.GetComponent<CardDetailFilterDialog>();
		filterDialog.Dialog					= dialog;
		filterDialog._saveList				= saveList;
		filterDialog._existKeyWordDictionary	= existKeyWordDictionary;

		return filterDialog;
	}

	private bool IsCheckedInSaveList( string keyword )
	{
		return _saveList != null && _saveList.Contains( keyword );
	}

	private void Start()
	{
		_categoryOriginal.gameObject.SetActive( false );
		_keywordOriginal.gameObject.SetActive( false );
		
		foreach ( var cate in Wizard.Data.Master.CardFilterKeyWord.CategoryList )
		{
			AddCategory( Wizard.Data.SystemText.Get( cate ), Wizard.Data.Master.CardFilterKeyWord.GetCategory( cate ) );
		}
		_grid.Reposition();

		UIEventListener.Get( _resetButton.gameObject ).onClick	= ( go ) => { OnClickResetButton(); };
		_initializeFinish		= true;
	}

	private void AddCategory( string categoryName, List<string> keyList )
	{
		var allKeyWord	= new List<string>();
		foreach ( var keyword in keyList )
		{
			// The mapped value, not the master key, is what is tested, shown, saved and compared;
			// a null dictionary lets every keyword through.
			var jpKeyword	= Wizard.Data.Master.BattleKeyWordTitleDic[ keyword ];
			if ( _existKeyWordDictionary != null && ( !_existKeyWordDictionary.ContainsKey( jpKeyword ) ) ) { continue; } 
			allKeyWord.Add( keyword );
		}
		
		// A category whose keywords were all filtered out gets no object at all.
		if ( allKeyWord.Count <= 0 ) return;

		var go			= NGUITools.AddChild( _grid.gameObject, _categoryOriginal.gameObject );
		var categoryObj	= go.GetComponent<CardDetailFilterCategory>();
		_allCategory.Add( categoryObj );
		categoryObj.name			= "category_" + categoryName;
		categoryObj.gameObject.SetActive( true );
		categoryObj.Initialize( categoryName );

		foreach ( var keyword in allKeyWord )
		{
			var jpKeyword	= Wizard.Data.Master.BattleKeyWordTitleDic[ keyword ];
			var keywordObj	= Instantiate<GameObject>( _keywordOriginal.gameObject ).GetComponent<CardDetailFilterKeyWord>();
			keywordObj.gameObject.SetActive( true );
			keywordObj.Initialize( jpKeyword );
			keywordObj.OnValueChange	= () => { if ( _initializeFinish ) _isChanged = true; };
			categoryObj.AddChild( keywordObj );

			if ( IsCheckedInSaveList( jpKeyword ) )
			{
				keywordObj.SetChecked();
			}
		}
	}

	private void Update()
	{
		if ( _isChanged )
		{
			// The flag is cleared first, so a selection equal to the saved one, such as a toggle
			// checked then unchecked in one frame, is dropped without calling OnChange.
			_isChanged = false;
			var curFilter	= GetFilterList();
			if ( IsSameList( _saveList, curFilter ) ) return;
			_saveList	= curFilter;
			OnChange.Call();
		}
	}

	private int GetListCount( List<string> list )
	{
		if ( list == null ) return 0;
		return list.Count;
	}

	private bool IsSameList( List<string> list1, List<string> list2 )
	{
		// Null and empty count as equal and order is ignored, so [A,B] matches [B,A]. Both
		// directions are checked: [A,A] against [A,B] passes the first loop but fails the second
		// on B.
		if ( GetListCount( list1 ) == 0 && GetListCount( list2 ) == 0 ) return true;
		if ( GetListCount( list1 ) != GetListCount( list2 ) ) return false;

		foreach ( var filter in list1 )
		{
			if ( !list2.Contains( filter ) ) return false;
		}
		foreach ( var filter in list2 )
		{
			if ( !list1.Contains( filter ) ) return false;
		}

		return true;
	}

	private void OnClickResetButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		foreach ( var cateobj in _allCategory )
		{
			cateobj.Reset();
		}
	}

	/// <summary>
	/// Collects checked keywords in category and toggle build order, returning null rather than an
	/// empty list when none are checked.
	/// </summary>
	public List<string>	GetFilterList()
	{
		List<string>	ret	= null;
		foreach( var cateobj in _allCategory )
		{
			foreach ( var kwobj in cateobj.AllKeyWord )
			{
				if ( !kwobj.IsEnableKeyWord ) continue;
				if ( ret == null )
				{
					ret	= new List<string>();
				}
				ret.Add( kwobj.KeyWord );
			}
		}

		return ret;
	}
}

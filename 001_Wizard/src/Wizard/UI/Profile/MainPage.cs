/*
 * Drives the player profile screen: Create fills the fixed headings and click handlers once, and
 * Init loads the rank-list texture and rank icons, fills the emblem, degree and country pickers
 * from master data, and shows the player's current name, emblem, degree, country, win count and
 * ID. Create must run before Init, because Init and every handler use the stored ProfileUI and the
 * three picker instances that Create clones from the attached prefabs. Each change button opens a
 * dialog around one picker. When the choice differs from PlayerStaticData, it sends a network task
 * whose success callback updates PlayerStaticData and the shown texture or label. A per-picker
 * flag, shared by the dialog's close handler and the network callbacks, decides which of them
 * returns the picker to the stored value.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.UI.Dialog.ImageSelection;

namespace Wizard.UI.Profile
{
	/// <summary>
	/// Page subclass whose show and hide behaviour is supplied in Create through SetCallback rather
	/// than by overrides.
	/// </summary>
	public class MainPage : Page
	{
		#region アタッチ

		[SerializeField]
		private FormatMenu[] _formatMenu = new FormatMenu[2];

		[SerializeField]
		private UIPanel _panel;

		[SerializeField]
		private TweenAlpha _tweenAlpha;

		[SerializeField]
		private UITexture _tex_emblem;

		[SerializeField]
		private UITexture _tex_country;

		[SerializeField]
		private UISprite _officialUserIconSprite;

		[SerializeField]
		private UILabel _label_headline_userName;

		[SerializeField]
		private UILabel _label_userName;

		[SerializeField]
		private UILabel _label_headline_degree;

		[SerializeField]
		private UITexture _tex_degree;

		[SerializeField]
		private UILabel _label_headline_winNum;

		[SerializeField]
		private UILabel _label_winNum;

		[SerializeField]
		private GameObject _obj_rankingBtn;

		[SerializeField]
		private UILabel _label_rankingBtn;

		[SerializeField]
		private UILabel _label_headline_userId;

		[SerializeField]
		private UILabel _label_userId;

		[SerializeField]
		private GameObject _obj_userIdCopyBtn;

		[SerializeField]
		private UILabel _label_userIdCopyBtn;

		[SerializeField]
		private GameObject _obj_userNameChangeBtn;

		[SerializeField]
		private UILabel _label_userNameChangeBtn;

		[SerializeField]
		private GameObject _obj_degreeChangeBtn;

		[SerializeField]
		private UILabel _label_degreeChangeBtn;

		[SerializeField]
		private GameObject _obj_emblemChangeBtn;

		[SerializeField]
		private UILabel _label_emblemChangeBtn;

		[SerializeField]
		private GameObject _obj_countryChangeBtn;

		[SerializeField]
		private UILabel _label_countryChangeBtn;

		[SerializeField]
		private GameObject _obj_rankListBtn;

		[SerializeField]
		private UILabel _label_rankListBtn;

		[SerializeField]
		private GameObject _obj_masterMenuBtn_notOpened;

		[SerializeField]
		private UILabel _label_masterMenuBtn_notOpened;

		[SerializeField]
		private GameObject _obj_masterMenuBtn;

		[SerializeField]
		private UILabel _label_masterMenuBtn;

		[SerializeField]
		private UITexture _texRankList;

		[SerializeField]
		private FilteringImageSelection _partsEmblemSelection;

		[SerializeField]
		private FilteringImageSelection _partsDegreeSelection;

		[SerializeField]
		private ImageSelection _partsCountrySelection;

		[SerializeField]
		private MasterMenu _masterMenu;

		#endregion


		#region パブリック

		public MainPage()
		{
		}


		/// <summary>
		/// Call once before Init: each call clones the three picker prefabs again as new children
		/// of this page, and it stores the ProfileUI that every later method relies on.
		/// </summary>
		public void Create( ProfileUI mainScript )
		{
			this._mainScript = mainScript;

			// アタッチしたラベル
			SystemText st = Data.SystemText;
			this._label_headline_userName.text = st.Get( "Profile_0002" );
			this._label_headline_degree.text = st.Get( "Profile_0003" );
			this._label_headline_winNum.text = st.Get( "Profile_0027" );
			this._label_rankingBtn.text = st.Get( "OtherTop_0002" );
			this._label_headline_userId.text = st.Get( "Profile_0008" );
			this._label_userIdCopyBtn.text = st.Get( "Profile_0009" );
			this._label_userNameChangeBtn.text = st.Get( "Profile_0007" );
			this._label_degreeChangeBtn.text = st.Get( "Profile_0006" );
			this._label_emblemChangeBtn.text = st.Get( "Profile_0004" );
			this._label_countryChangeBtn.text = st.Get( "Profile_0005" );
			this._label_rankListBtn.text = st.Get( "Profile_0012" );
			this._label_masterMenuBtn_notOpened.text = st.Get( "Profile_0018" );
			this._label_masterMenuBtn.text = st.Get( "Profile_0018" );

			// イベントを登録する

			UIEventListener.Get( this._obj_rankingBtn ).onClick = this.OnClickRankingBtn;
			UIEventListener.Get( this._obj_userIdCopyBtn ).onClick = this.OnClickCopyUserIdBtn;
			UIEventListener.Get( this._obj_userNameChangeBtn ).onClick = this.OnClickChangeUserNameBtn;
			UIEventListener.Get( this._obj_degreeChangeBtn ).onClick = this.OnClickChangeDegreeBtn;
			UIEventListener.Get( this._obj_emblemChangeBtn ).onClick = this.OnClickChangeEmblemBtn;
			UIEventListener.Get( this._obj_countryChangeBtn ).onClick = this.OnClickChangeCountryBtn;
			UIEventListener.Get( this._obj_rankListBtn ).onClick = this.OnClickRankListBtn;
			UIEventListener.Get( this._obj_masterMenuBtn ).onClick = this.OnClickMasterMenuBtn;

			// 画面表示時、非表示時に呼ばれる処理を登録する
			this.gameObject.SetActive( true );
			// Shown callback: reactivates the ProfileUI's win-count list, raises this panel to the
			// active depth and fades in, animated or not as isAnimate says; the hidden callback
			// mirrors it with the inactive depth and a fade out.
			DelegatePage visibleFunc = (isAnimate, beforeClassId, afterClassId) =>
			{
				this._mainScript._classWinNumList.ActivateAll();
				this._panel.depth = this._mainScript._activePanelDepth;
				this._mainScript.StartTweenAlpha( this._tweenAlpha, true, isAnimate );
			};
			DelegatePage invisibleFunc = (isAnimate, beforeClassId, afterClassId) =>
			{
				this._panel.depth = this._mainScript._inactivePanelDepth;
				this._mainScript.StartTweenAlpha( this._tweenAlpha, false, isAnimate );
			};
			this.SetCallback( visibleFunc, invisibleFunc );

			// 作成
			this.CreateEmblemSelection();
			this.CreateDegreeSelection();
			this.CreateCountrySelection();
			this._masterMenu.Create( this._mainScript );

			// マスターメニュー
			if ( this._mainScript.IsOpenMasterMenu() )
			{
				this._obj_masterMenuBtn_notOpened.SetActive( false );
				this._obj_masterMenuBtn.SetActive( true );
			}
			else
			{
				this._obj_masterMenuBtn_notOpened.SetActive( true );
				this._obj_masterMenuBtn.SetActive( false );
			}
		}


		/// <summary>
		/// Starts the asynchronous asset loads, fills the pickers and writes the stored profile
		/// values into the page. The pickers are filled at once, while the rank-list texture and
		/// the format menus are set only when the whole asset group has finished loading.
		/// </summary>
		public void Init()
		{
			var resMgr = Toolbox.ResourcesManager;

			// ロード開始
			var loadList = new List<string>();
			// Rank icons are keyed by the rank formatted with two digits, e.g. rank 7 becomes
			// "07"; one icon is requested for each of the two formats.
			loadList.Add( resMgr.GetAssetTypePath( MainPage.RANK_LIST_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture ) );
			loadList.Add( Toolbox.ResourcesManager.GetAssetTypePath( PlayerStaticData.UserRank( Format.Rotation ).ToString( "00" ), ResourcesManager.AssetLoadPathType.RankIcon_L ) );
			loadList.Add( Toolbox.ResourcesManager.GetAssetTypePath( PlayerStaticData.UserRank( Format.Unlimited ).ToString( "00" ), ResourcesManager.AssetLoadPathType.RankIcon_L ) );
			// The ProfileUI stays locked from here until the completion callback unlocks it; if
			// the group never finishes, this page never releases the lock.
			this._mainScript.Lock();
			this._mainScript.AddToLoadList( loadList );
			resMgr.StartCoroutine_LoadAssetGroupAsync
			(
				loadList,
				() => // 全アセットロード完了時に呼ばれる
				{
					this._texRankList.mainTexture = resMgr.LoadObject( resMgr.GetAssetTypePath( MainPage.RANK_LIST_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture, true ) ) as Texture;
					this._mainScript.Unlock();

					// The format menus are initialised only after every asset in the group has
					// loaded.
					for ( int i = 0; i < this._formatMenu.Length; ++i )
					{
						this._formatMenu[i].Init( this._mainScript, (Format)i );
					}
				}
			);

			// The rank-list texture stays hidden on the page; OnClickRankListBtn shows it only
			// inside its dialog.
			this._texRankList.gameObject.SetActive( false );

			// 初期化
			this.InitEmblemSelection();
			this.InitDegreeSelection();
			this.InitCountrySelection();
			this._masterMenu.LoadAndSet();

			this.SetUserEmblem();
			this.SetUserDegree();
			this.SetUserCountry();
			this._officialUserIconSprite.gameObject.SetActive( PlayerStaticData.IsOfficialUserDisplay ); // 運営の方か

			this.SetUserName();
			this._label_winNum.text = this.UserRankWinCount().ToString();
			// The viewer ID is grouped with thousands separators and the commas are turned into
			// spaces before GetUserIDHidden receives it, e.g. 123456789 becomes "123 456 789" when
			// the culture's separator is a comma.
			this._label_userId.text = VideoHostingUtil.GetUserIDHidden( string.Format( "{0:#,0}", PlayerStaticData.UserViewerID ).Replace( ",", " " ) );
			// Keeps the name as of this Init; OnOfficialUserDisplaySuccess compares against it to
			// choose its message.
			this._oldUserName = PlayerStaticData.UserName;
		}


		/// <summary>
		/// Teardown coroutine: it starts the resets of all three pickers and yields one frame at a
		/// time until none reports IsDuringReset, so a caller must run it to the end before the
		/// pickers are used again.
		/// </summary>
		public IEnumerator Final()
		{
			this.ResetImageSelection();

			// 待機
			while ( this.IsDuringResetImageSelection() )
			{
				yield return null;
			}
		}

		#endregion


		#region プライベート

		/// <summary>
		/// The resets run on the UIManager's coroutine host, not on this page, so they do not
		/// depend on this page's GameObject staying active; Unity stops a MonoBehaviour's
		/// coroutines when its GameObject is deactivated.
		/// </summary>
		private void ResetImageSelection()
		{
			var uiMgr = UIManager.GetInstance();

			uiMgr.StartCoroutine( this._emblemSelection.Reset() );
			uiMgr.StartCoroutine( this._degreeSelection.Reset() );
			uiMgr.StartCoroutine( this._countrySelection.Reset() );
		}


		private bool IsDuringResetImageSelection()
		{
			return this._emblemSelection.IsDuringReset || this._degreeSelection.IsDuringReset || this._countrySelection.IsDuringReset;
		}

		private void CreateEmblemSelection()
		{
			// AddChild instantiates a copy of the attached prefab under this page; the copy starts
			// hidden and is handed to the selection dialog when the change button is pressed.
			this._emblemSelection = NGUITools.AddChild( gameObject, this._partsEmblemSelection.gameObject ).GetComponent<FilteringImageSelection>();
			this._emblemSelection.gameObject.SetActive( false );
		}


		private void InitEmblemSelection()
		{
			var resMgr = Toolbox.ResourcesManager;

			var list = Data.Master.EmblemMgr.GetList().Where( emblem => emblem.IsAcquired ).ToList(); // 取得済みのエンブレムのみ
			// Categories are sorted by Id so the series order does not depend on the order in
			// which the dictionary enumerates.
			var categoryList = Data.Master.EmblemCategoryIdDic.Values.OrderBy( category => category.Id ).ToList();

			// Initialize receives the item and category counts before any AddSeries or AddItem
			// call.
			this._emblemSelection.Initialize( list.Count, categoryList.Count );

			// カテゴリー
			for ( int i = 0; i < categoryList.Count; ++i )
			{
				var category = categoryList[i];
				this._emblemSelection.AddSeries( category.Id, category.Name );
			}

			// 項目
			for ( int i = 0; i < list.Count; ++i )
			{
				// emblem is declared inside the loop body, so each IsNew and UnsetNew closure
				// below captures its own emblem and not the last one.
				var emblem = list[i];

				// The emblem id as a string is both the item key and the sprite name. This lets
				// the dialog handlers turn GetSelectedItemKey back into an id with Int64.TryParse.
				var spriteName = "" + emblem._id;
				this._emblemSelection.AddItem
				(
					spriteName,
					emblem._categoryId,
					true,
					resMgr.GetAssetTypePath( spriteName, ResourcesManager.AssetLoadPathType.Emblem_M, false ),
					resMgr.GetAssetTypePath( spriteName, ResourcesManager.AssetLoadPathType.Emblem_M, true ),
					false,
					emblem._name,
					null,
					() =>
					{
						return emblem.IsNew;
					},
					() =>
					{
						Data.Master.EmblemMgr.UnsetNew( emblem._id );
					}
				);
			}

			// Preselects the player's current emblem using the same string key built above.
			this._emblemSelection.SelectItemWithKey( PlayerStaticData.UserEmblemID.ToString() );
		}


		private void CreateDegreeSelection()
		{
			this._degreeSelection = NGUITools.AddChild( gameObject, this._partsDegreeSelection.gameObject ).GetComponent<FilteringImageSelection>();
			this._degreeSelection.gameObject.SetActive( false );
		}


		private void InitDegreeSelection()
		{
			var resMgr = Toolbox.ResourcesManager;

			// Unlike emblems, every degree is taken here and filtered inside the loop.
			var list = Data.Master.DegreeMgr.GetList();
			var categoryList = Data.Master.DegreeCategoryIdDic.Values.OrderBy( category => category.Id ).ToList();

			this._degreeSelection.Initialize( list.Count, categoryList.Count );

			// カテゴリー
			for ( int i = 0; i < categoryList.Count; ++i )
			{
				var category = categoryList[i];
				this._degreeSelection.AddSeries( category.Id, category.Name );
			}

			// 項目
			for ( int i = 0; i < list.Count; ++i )
			{
				var degree = list[i];

				var isAcquired = degree.IsAcquired;

				// Special degrees are listed only once acquired, and degrees not enabled for the
				// current language are never listed; an ordinary degree that is not acquired still
				// appears.
				if ( degree._isSpecial && ( !isAcquired ) )
				{
					continue;
				}

				if ( !degree.IsEnableInCurrentLanguage )
				{
					continue;
				}

				var spriteName = "" + degree._id;

				// アイコンがnullの場合は未入手
				if ( isAcquired )
				{
					this._degreeSelection.AddItem
					(
						spriteName,
						degree._categoryId,
						isAcquired,
						resMgr.GetAssetTypePath( spriteName, ResourcesManager.AssetLoadPathType.Degree_S, false ),
						resMgr.GetAssetTypePath( spriteName, ResourcesManager.AssetLoadPathType.Degree_S, true ),
						false,
						degree._name,
						null,
						() =>
						{
							return degree.IsNew;
						},
						() =>
						{
							Data.Master.DegreeMgr.UnsetNew( degree._id );
						}
					);
				}
				else
				{
					// Degrees not yet acquired get no image paths, true for the flag after them
					// and a SystemText info message. They keep the same key, category and
					// new-badge callbacks as acquired ones.
					string[] infoMessage = { Data.SystemText.Get( "Profile_0030" ) };
					this._degreeSelection.AddItem
					(
						spriteName,
						degree._categoryId,
						isAcquired,
						null,
						null,
						true,
						degree._name,
						infoMessage,
						() =>
						{
							return degree.IsNew;
						},
						() =>
						{
							Data.Master.DegreeMgr.UnsetNew( degree._id );
						}
					);
				}
			}

			this._degreeSelection.SelectItemWithKey( PlayerStaticData.UserDegreeID.ToString() );
		}


		private void CreateCountrySelection()
		{
			// Unlike the two filtering pickers, the country picker has Create called on its clone
			// before it is hidden.
			this._countrySelection = NGUITools.AddChild( gameObject, this._partsCountrySelection.gameObject ).GetComponent<ImageSelection>();
			this._countrySelection.Create();
			this._countrySelection.gameObject.SetActive( false );
		}


		private void InitCountrySelection()
		{
			var resMgr = Toolbox.ResourcesManager;

			var countryList = Data.Master.CountryList;

			//選択解除項目
			this._countrySelection.AddItem
			(
				string.Empty,
				( countryList.Count <= 0 ) ? null : countryList[0]._categoryText,
				true,
				null,
				null,
				null,
				true,
				string.Empty,
				new string[] { Data.SystemText.Get( "Profile_0017" ) }
			);

			for ( int i = 0; i < countryList.Count; i++ )
			{
				var item = countryList[i];
				// Country items are keyed by country id, the same string stored in
				// PlayerStaticData.UserCountryCode.
				var spriteName = item._countryId;
				ResourcesManager.AssetLoadPathType pathType = ResourcesManager.AssetLoadPathType.Country_M;

				this._countrySelection.AddItem
				(
					spriteName,
					item._categoryText,
					true,
					null,
					resMgr.GetAssetTypePath( spriteName, pathType, false ),
					resMgr.GetAssetTypePath( spriteName, pathType, true ),
					false,
					string.Empty
				);
			}

			// SelectItemWithKey returns a page number, which becomes the displayed page before
			// that page is loaded; an empty stored code matches the empty-key entry added first.
			int selectPage = this._countrySelection.SelectItemWithKey( PlayerStaticData.UserCountryCode );
			this._countrySelection.SetDisplayPage( selectPage );
			this._countrySelection.LoadDisplayPage();
		}


		/// <summary>
		/// The SetUser* helpers attach the texture for the value now in PlayerStaticData, so they
		/// are called again after each successful change.
		/// </summary>
		private void SetUserEmblem()
		{
			PlayerStaticData.AttachUserEmblemTexture( this._tex_emblem, PlayerStaticData.EmblemTexSize.M );
		}


		private void SetUserDegree()
		{
			PlayerStaticData.AttachUserDegreeTexture( this._tex_degree, PlayerStaticData.DegreeTexSize.S );
		}


		private void SetUserCountry()
		{
			PlayerStaticData.AttachUserCountryTexture( this._tex_country, PlayerStaticData.CountryTexSize.M );
		}


		private void SetUserName()
		{
			this._label_userName.text = PlayerStaticData.UserName;
		}


		private void OnClickRankingBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Ranking );
		}


		/// <summary>
		/// _isChangingEmblem is cleared first so that a close with no request sent resets the
		/// picker to the stored emblem.
		/// </summary>
		private void OnClickChangeEmblemBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			this._isChangingEmblem = false;

			DialogBase dialog = DialogBase.CreateFilteringImageSelectionDialog( this._emblemSelection, "Profile_0004", DialogBase.Size.XL );
			dialog.onPushButton1 += () =>
			{
				long emblemId;
				string key = this._emblemSelection.GetSelectedItemKey();
				// A key that does not parse as a number sends nothing; the flag stays false and
				// closing resets the picker.
				if ( !Int64.TryParse( key, out emblemId ) )
				{
					return;
				}
				// The string comparison matches the key format built in InitEmblemSelection;
				// choosing the current emblem again sends no request.
				if ( PlayerStaticData.UserEmblemID.ToString() != key )
				{
					var task = new EmblemUpdateTask(); // エンブレム更新
					task.SetParameter( emblemId );
					this.StartCoroutine( Toolbox.NetworkManager.Connect( task, this.OnSuccess_ChangeEmblem, null, this.OnError_ChangeEmblem ) );
					// While the request is running the close handler leaves the picker alone;
					// OnSuccess_ChangeEmblem or OnError_ChangeEmblem clears the flag and resets
					// the picker.
					this._isChangingEmblem = true;
				}
			};
			dialog.OnClose += () =>
			{
				if ( !this._isChangingEmblem )
				{
					this.OnCloseEmblemSelection();
				}
			};
		}


		/// <summary>
		/// Reselects the stored emblem id and drops any unconfirmed choice; after a successful
		/// update the stored id is already the new one, so that choice stays selected.
		/// </summary>
		private void OnCloseEmblemSelection()
		{
			this._emblemSelection.SelectItemWithKey( PlayerStaticData.UserEmblemID.ToString() ); // 表示を元のIDに戻す
		}


		private void OnSuccess_ChangeEmblem( NetworkTask.ResultCode code )
		{
			this._isChangingEmblem = false;

			long emblemId;
			// The id is read again from the picker rather than kept from the request, so the
			// stored value is whatever the picker shows when the response arrives.
			string key = this._emblemSelection.GetSelectedItemKey();
			if ( !Int64.TryParse( key, out emblemId ) )
			{
				this.OnCloseEmblemSelection();
				return;
			}
			PlayerStaticData.UserEmblemID = emblemId;
			this.SetUserEmblem();
			this.OnCloseEmblemSelection();
		}


		/// <summary>
		/// On failure PlayerStaticData is left unchanged and the picker returns to the stored
		/// emblem.
		/// </summary>
		private void OnError_ChangeEmblem( int code )
		{
			this._isChangingEmblem = false;
			this.OnCloseEmblemSelection();
		}


		private void OnClickChangeCountryBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			this._isChangingCountry = false;

			DialogBase dialog = DialogBase.CreateImageSelectionDialog( this._countrySelection, "Profile_0005", DialogBase.Size.M );
			dialog.onPushButton1 += () =>
			{
				string key = this._countrySelection.GetSelectedItemKey();

				// Sends only when the codes differ and they are not both empty: a stored null code
				// with the empty-key entry selected differs by !=, but both pass IsNullOrEmpty, so
				// no request is made.
				if ( PlayerStaticData.UserCountryCode != key )
				{
					if ( !String.IsNullOrEmpty( PlayerStaticData.UserCountryCode ) ||
						 !String.IsNullOrEmpty( key ) )
					{
						var task = new CountryCodeSetTask(); // 国コード更新
						task.SetParameter( key );
						this.StartCoroutine( Toolbox.NetworkManager.Connect( task, this.OnSuccess_ChangeCountry, null, this.OnError_ChangeCountry ) );
						this._isChangingCountry = true;
					}
				}
			};
			dialog.OnClose += () =>
			{
				if ( !this._isChangingCountry )
				{
					this.OnCloseCountrySelection();
				}
			};
		}


		/// <summary>
		/// Besides reselecting the stored code and moving to its page, it unloads every page except
		/// the displayed one before loading that page.
		/// </summary>
		private void OnCloseCountrySelection()
		{
			int selectPage = this._countrySelection.SelectItemWithKey( PlayerStaticData.UserCountryCode ); // 表示を元のIDに戻す
			this._countrySelection.SetDisplayPage( selectPage );
			this._countrySelection.UnloadAllPageExceptDisplayPage();
			this._countrySelection.LoadDisplayPage();
		}


		private void OnSuccess_ChangeCountry( NetworkTask.ResultCode code )
		{
			this._isChangingCountry = false;

			// The selected key may be the empty string, which stores the no-country entry.
			PlayerStaticData.UserCountryCode = this._countrySelection.GetSelectedItemKey();
			this.SetUserCountry();
			this.OnCloseCountrySelection();
		}


		private void OnError_ChangeCountry( int code )
		{
			this._isChangingCountry = false;
			this.OnCloseCountrySelection();
		}


		/// <summary>
		/// Same flow as the emblem dialog, with Int32 degree ids and _isChangingDegree.
		/// </summary>
		private void OnClickChangeDegreeBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			this._isChangingDegree = false;

			DialogBase dialog = DialogBase.CreateFilteringImageSelectionDialog( this._degreeSelection, "Profile_0006", DialogBase.Size.XL );
			dialog.onPushButton1 += () =>
			{
				int degreeId;
				string key = this._degreeSelection.GetSelectedItemKey();
				if ( !Int32.TryParse( key, out degreeId ) )
				{
					return;
				}
				if ( PlayerStaticData.UserDegreeID.ToString() != key )
				{
					var task = new DegreeUpdateTask(); // 称号更新
					task.SetParameter( degreeId );
					this.StartCoroutine( Toolbox.NetworkManager.Connect( task, this.OnSuccess_ChangeDegree, null, this.OnError_ChangeDegree ) );
					this._isChangingDegree = true;
				}
			};
			dialog.OnClose += () =>
			{
				if ( !this._isChangingDegree )
				{
					this.OnCloseDegreeSelection();
				}
			};
		}


		private void OnCloseDegreeSelection()
		{
			this._degreeSelection.SelectItemWithKey( PlayerStaticData.UserDegreeID.ToString() ); // 表示を元のIDに戻す
		}


		/// <summary>
		/// Stores the newly selected degree id and reattaches its texture; a key that does not
		/// parse only resets the picker.
		/// </summary>
		private void OnSuccess_ChangeDegree( NetworkTask.ResultCode code )
		{
			this._isChangingDegree = false;

			int degreeId;
			string key = this._degreeSelection.GetSelectedItemKey();
			if ( !Int32.TryParse( key, out degreeId ) )
			{
				this.OnCloseDegreeSelection();
				return;
			}
			PlayerStaticData.UserDegreeID = degreeId;
			this.SetUserDegree();
			this.OnCloseDegreeSelection();
		}


		private void OnError_ChangeDegree( int code )
		{
			this._isChangingDegree = false;
			this.OnCloseDegreeSelection();
		}


		/// <summary>
		/// Opens the name input dialog filled with the current name. For official users it also
		/// shows the official-mark toggle and replaces the bottom label, which otherwise carries
		/// the length value.
		/// </summary>
		private void OnClickChangeUserNameBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			const int length = 12; // 最大文字数

			SystemText st = Data.SystemText;

			// 24 goes in as the maxChars argument and length as the next argument; length is also
			// passed as the argument of the bottom label text.
			DialogBase dialog = UIManager.GetInstance().CreateInputDialogClose( 24 /*maxChars*/, length, UIInput.KeyboardType.Default );
			dialog.SetTitleLabel( st.Get( "Profile_0007" ) );

			var inputDialog = dialog.InputDialog;
			inputDialog.InputAreaLabel = PlayerStaticData.UserName;
			inputDialog.TopLabelText = st.Get( "Title_0002" );
			inputDialog.BottomLabelText = st.Get( "Title_0024", new string[] { length.ToString() } );

			// 公式ユーザーのみ非表示設定を有効化
			if ( PlayerStaticData.IsOfficialUser )
			{
				inputDialog.EnableToggleDisplay = true;
				inputDialog.ToggleChecked = PlayerStaticData.IsOfficialUserDisplay;
				inputDialog.BottomLabelText = Data.SystemText.Get( "Profile_0035" );
			}

			// Assigned with = rather than +=, so it replaces any handler the dialog already had
			// for its first button.
			dialog.onPushButton1 = () =>
			{
				_tmpUserName = inputDialog.InputAreaLabel;
				if ( PlayerStaticData.IsOfficialUser )
				{
					// _tmpOfficialFlgDisplay is updated only for official users;
					// CheckOfficialDisplayUpdate ignores it for everyone else.
					_tmpOfficialFlgDisplay = dialog.InputDialog.ToggleChecked;
				}

				// A new name is sent first, and the official-mark setting is checked only after
				// that request succeeds; an unchanged name goes straight to the check. No error
				// callback is given for the name request.
				if ( PlayerStaticData.UserName != _tmpUserName )
				{
					var task = new NameUpdateTask(); // 名前更新
					task.SetParameter( _tmpUserName );
					this.StartCoroutine( Toolbox.NetworkManager.Connect( task, OnSuccess_ChangeName ) );
				}
				else
				{
					CheckOfficialDisplayUpdate();
				}
			};
		}

		/// <summary>
		/// 公式ユーザーがユーザー名を変更した場合の表示設定チェック処理（反映されていない場合は更新する）
		/// </summary>
		private bool CheckOfficialDisplayUpdate()
		{
			// Returns true when it started the mark request; OnOfficialUserDisplaySuccess then
			// shows the confirmation in place of the caller.
			if ( PlayerStaticData.IsOfficialUser && PlayerStaticData.IsOfficialUserDisplay != _tmpOfficialFlgDisplay )
			{
				var task = new OfficialMarkDisplayTask();
				task.SetParameter( _tmpOfficialFlgDisplay );
				this.StartCoroutine( Toolbox.NetworkManager.Connect( task, OnOfficialUserDisplaySuccess ) );

				return true;
			}
			return false;
		}

		private void OnSuccess_ChangeName( NetworkTask.ResultCode code )
		{
			PlayerStaticData.UserName = _tmpUserName;
			this.SetUserName();

			// The name confirmation is shown here only when no mark request was started; otherwise
			// OnOfficialUserDisplaySuccess shows it.
			if ( !CheckOfficialDisplayUpdate() )
			{
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0014", new string[] { _tmpUserName } ) );
			}
		}

		private void OnOfficialUserDisplaySuccess( NetworkTask.ResultCode code )
		{
			PlayerStaticData.IsOfficialUserDisplay = _tmpOfficialFlgDisplay;
			_officialUserIconSprite.gameObject.SetActive( PlayerStaticData.IsOfficialUserDisplay );

			// If the name differs from the one captured at Init, the name message is shown,
			// otherwise the mark-only message. Since _oldUserName is set only in Init, a name
			// changed earlier after the same Init still selects the name message.
			if ( _oldUserName != PlayerStaticData.UserName )
			{
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0014", new string[] { _tmpUserName } ) );
			}
			else
			{
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0036" ) );
			}
		}

		private void OnClickCopyUserIdBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			// Copies the plain viewer ID, without the spacing shown in the label.
			NativePluginWrapper.SetStringToClipboard( PlayerStaticData.UserViewerID.ToString() );
			UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0015" ) );
		}


		private void OnClickRankListBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			GameObject rankListTexObj = this._texRankList.gameObject;
			Transform rankListTexTrans = this._texRankList.transform;

			// The texture's transform is saved before the dialog takes the object and restored on
			// close, after which the texture is hidden again on the page.
			TransformBackup backup = new TransformBackup();
			backup.Save( rankListTexTrans );

			SystemText st = Data.SystemText;

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
			dialog.SetSize( DialogBase.Size.M );
			dialog.SetTitleLabel( st.Get( "Profile_0012" ) );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
			dialog.OnClose = () =>
			{
				backup.Restore( rankListTexTrans );
				rankListTexObj.SetActive( false );
			};
			dialog.SetObj( rankListTexObj, rankListTexTrans.localPosition );

			rankListTexObj.SetActive( true );
		}


		private void OnClickMasterMenuBtn( GameObject g )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			// Opens the master menu only once the ProfileUI reports its info as obtained;
			// otherwise it shows a SystemText message.
			if ( this._mainScript.IsGotMasterMenuInfo )
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_DIALOG_OPEN );
				this.StartCoroutine( this._masterMenu.Open() );
			}
			else
			{
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0024" ) );
			}
		}


		/// <summary>
		/// Prefers the total from the rank-match finish data when it is present, and falls back to
		/// the value in the load data.
		/// </summary>
		private int UserRankWinCount()
		{
			if ( Data.RankMatchFinish.data != null )
			{
				return Data.RankMatchFinish.data.user_rank_total_win_count;
			}
			else
			{
				return Data.Load.data.user_info.RankMatchTotalWinCount;
			}
		}

		#endregion


		/// <summary>
		/// Base name of the rank-list texture, turned into a path with UilangOtherTexture both when
		/// loading and when reading the texture back.
		/// </summary>
		private const string RANK_LIST_TEX_NAME = "list_rank";


		/// <summary>
		/// Set in Create and used by Init, Final's pickers and every handler afterwards.
		/// </summary>
		private ProfileUI _mainScript;
		private FilteringImageSelection _emblemSelection;
		private FilteringImageSelection _degreeSelection;
		private ImageSelection _countrySelection;
		private string _tmpUserName; // 仮変更ユーザー名
		private string _oldUserName; // 旧ユーザー名（公式ユーザーの表示設定のみONにしたときの文言分岐に利用）
		private bool _tmpOfficialFlgDisplay; // 仮公式フラグ表示On, Off
		/// <summary>
		/// Each flag is true while an update request for its picker is running; the dialog's close
		/// handler reads it to decide whether to reset the picker itself.
		/// </summary>
		private bool _isChangingEmblem;
		private bool _isChangingDegree;
		private bool _isChangingCountry;
	}
}

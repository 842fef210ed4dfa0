/*
 * Shows guild search results as a recycled scroll list and lets the player join a listed guild,
 * change the search filters or create a guild. Opening resets all four filters to their empty
 * values and runs a search. Every search fetches from the server, unloads the previous emblem
 * images, loads small emblems for the new results, and then rebuilds the list. The filters live in
 * this component and are copied into GuildSearchDialog, then copied back when the filter dialog is
 * confirmed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard {
	public class GuildSearch: GuildCategoryBase {
		[SerializeField]
		private UIButton _btnCreateGuild;

		[SerializeField]
		private UIButton _btnFilter;

		[SerializeField]
		private GameObject _guildSearchDialog;

		[SerializeField]
		private GuildScrollViewUI _guildListScrollView;

		[SerializeField]
		private UILabel _labelNoGuild;

		[SerializeField]
		private GameObject _joinGuildDialogPrefab;

		/// <summary>
		/// Scroll view rows index straight into this list; it is replaced on every successful
		/// search.
		/// </summary>
		private List<GuildDetailInfo> _searchGuildList;
		/// <summary>
		/// Emblem paths for the current results; emptied and rebuilt on each search, and released
		/// on close.
		/// </summary>
		private List<string> _loadedResourceList = new List<string>();

		private string _searchGuildName;
		/// <summary>
		/// The _EMPTY values are the no-filter state; the int ones are never assigned, so they stay
		/// 0, which GuildSearchDialog shows as its unfiltered text.
		/// </summary>
		private readonly string SEARCH_GUILD_NAME_EMPTY = string.Empty;
		private int _searchActivity;
		private readonly int SEARCH_ACTYVITY_EMPTY;
		private int _searchJoinCondition;
		private readonly int SEARCH_JOIN_CONDITION_EMPTY;
		private int _searchMemberNum;
		private readonly int SEARCH_MEMBER_NUM_EMPTY;

		public override void OpenCategory( Action onOpenFinCallBack ) {
			this._searchGuildName = this.SEARCH_GUILD_NAME_EMPTY;
			this._searchActivity = this.SEARCH_ACTYVITY_EMPTY;
			this._searchJoinCondition = this.SEARCH_JOIN_CONDITION_EMPTY;
			this._searchMemberNum = this.SEARCH_MEMBER_NUM_EMPTY;

			this.GetSearchGuildList( onOpenFinCallBack );
		}

		/// <summary>
		/// Listeners are cleared before each add, so each button holds exactly one handler.
		/// </summary>
		private void Start() {
			this._btnFilter.onClick.Clear();
			this._btnFilter.onClick.Add( new EventDelegate( ()=> this.OnClickFilterBtn() ) );

			this._btnCreateGuild.onClick.Clear();
			this._btnCreateGuild.onClick.Add( new EventDelegate( () => this.OnClickCreateGuild() ) );
		}

		/// <summary>
		/// Nothing is left to wait for here, because all emblem loading happens in one awaited
		/// group before the list is shown.
		/// </summary>
		public override void ReadyCloseCategory() {
		}

		// 自分の破棄を行う
		public override void CloseCategory() {
			this.UnloadImages();

			UnityEngine.Object.Destroy( this.gameObject );
		}

		/// <summary>
		///     ギルド検索結果の取得
		/// </summary>
		private void GetSearchGuildList( Action onFinish = null ) {
			GuildSearchTask task = new GuildSearchTask();
			// All four current filters are sent with every search, including any values set from
			// the filter dialog.
			task.SetParameter( this._searchGuildName, this._searchActivity, this._searchJoinCondition, this._searchMemberNum );

			StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, code => {
				this._searchGuildList = task._searchGuildList;
				this.UpdateSearchGuildList( onFinish );
			} ) );
		}

		/// <summary>
		///     ギルド検索結果の表示を更新
		/// </summary>
		/// <remarks>
		///     ギルド検索結果の取得部分とは分けてあります。
		/// </remarks>
		private void UpdateSearchGuildList( Action onFinish = null) {
			UIManager.GetInstance().createInSceneCenterLoading();

			StartCoroutine( this.LoadImages( ()=> {
				if ( this._searchGuildList.Count > 0 ) {
					this._guildListScrollView.SetVisiable( true );
					this._guildListScrollView.CreateScrollView( this._searchGuildList.Count, this.InitializePlate );
					this._labelNoGuild.gameObject.SetActive( false );
				}
				else {
					this._guildListScrollView.SetVisiable( false );
					this._labelNoGuild.gameObject.SetActive( true );
				}

				UIManager.GetInstance().closeInSceneCenterLoading( true, false );
				onFinish.Call();
			} ) );
		}

		/// <summary>
		///     ギルド検索結果で表示しているエンブレム画像読込
		/// </summary>
		private IEnumerator LoadImages( Action callBack = null ) {
			// The previous results' emblems are released first, so only the new results' emblems
			// stay loaded; unlike GuildRequested, nothing is reused across searches.
			this.UnloadImages();
			for ( int i = 0; i < this._searchGuildList.Count; ++i ) {
				GuildDetailInfo plateInfo = this._searchGuildList[ i ];
				string plateImagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( plateInfo.GuildEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false );
				// Guilds that share an emblem id add only one path; for emblem ids 5, 5 and 7 the
				// group has two paths.
				if ( !this._loadedResourceList.Contains( plateImagePath ) ) {
					this._loadedResourceList.Add( plateImagePath );
				}
			}

			if( this._loadedResourceList.Count > 0 ) {
				yield return StartCoroutine(
					Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(
						this._loadedResourceList,
						null,
						true
					)
				);
			}

			// Runs even when no guild was found, so the empty label is still shown.
			callBack.Call();
		}

		private void UnloadImages() {
			if( this._loadedResourceList.Count > 0 ) {
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup( this._loadedResourceList );
				this._loadedResourceList.Clear();
			}
		}

		private void InitializePlate( int index, GameObject plate ) {
			GuildListPlate guildListPlate = plate.GetComponent<GuildListPlate>();
			GuildDetailInfo guildInfo = this._searchGuildList[ index ];
			guildListPlate.SetLayout( GuildListPlate.PlateLayout.ONE_BUTTON );
			// The manager's GuildInfo.Common is passed to every plate and also supplies
			// MaxMemberNum below.
			guildListPlate.SetGuildInfoText( guildInfo, this._guildManager.GuildInfo.Common );

			SystemText systemText = Data.SystemText;
			// Example: a guild with 30 members and a MaxMemberNum of 30 counts as full; the flag
			// is passed as the last SetRightButton argument for both joinable types.
			bool isMemberFull = guildInfo.MemberNum >= this._guildManager.GuildInfo.Common.MaxMemberNum;
			switch( guildInfo.JoinCondition ) {
				case GuildDetailInfo.JoinConditionType.FREE:
					guildListPlate.SetRightButton( systemText.Get( "Guild_Find_List_0014" ), () => {
						GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

						// Each press adds a new dialog as a child of this object, so Unity
						// destroys it along with the category.
						GuildJoinDialog joinDialog = NGUITools.AddChild( this.gameObject, this._joinGuildDialogPrefab ).GetComponent<GuildJoinDialog>();
						joinDialog.Create(
							guildInfo: guildInfo,
							isInvite: false,
							titleText: systemText.Get( "Guild_Find_List_0017" ),
							bodyText: systemText.Get( "Guild_Find_List_0018", new string[] { guildInfo.GuildName } ),
							btnText: systemText.Get( "Guild_Find_List_0019" ),
							onCloseConfirmationDialog: () => {
								// After the join result message closes, guild info is refreshed;
								// joining may change what the guild screens should show.
								this._guildManager.RefreshGuildInfo();
							}
						);
					}, isMemberFull );
					break;
				case GuildDetailInfo.JoinConditionType.APPROVAL:
					guildListPlate.SetRightButton( systemText.Get( "Guild_Find_List_0015" ), () => {
						GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

						GuildJoinDialog joinDialog = NGUITools.AddChild( this.gameObject, this._joinGuildDialogPrefab ).GetComponent<GuildJoinDialog>();
						joinDialog.Create(
							guildInfo: guildInfo,
							isInvite: false,
							titleText: systemText.Get( "Guild_Find_List_0020" ),
							bodyText: systemText.Get( "Guild_Find_List_0021", new string[] { guildInfo.GuildName } ),
							btnText: systemText.Get( "Guild_Find_List_0022" ),
							onCloseConfirmationDialog: () => {
								this._guildManager.RefreshGuildInfo();
							}
						);
					}, isMemberFull );
					break;
				case GuildDetailInfo.JoinConditionType.ONLY_INVITE:
					// Invite-only guilds get a button with no action and the last argument fixed
					// to true.
					guildListPlate.SetRightButton( systemText.Get( "Guild_Find_List_0016" ), null, true );
					break;
			}
		}

		private void OnClickCreateGuild() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			GuildSettingDialog.Create_GuildCreate( this.OnSuccessCreateGuild );
		}

		private void OnSuccessCreateGuild() {
			DialogBase confirmDialog = UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get("Guild_Find_List_0027") );
			// The refresh waits until the player closes the confirmation.
			confirmDialog.OnClose += () => {
				this._guildManager.RefreshGuildInfo();
			};
		}

		private void OnClickFilterBtn() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetTitleLabel( Data.SystemText.Get( "Guild_Find_List_0001" ) );
			dialog.SetSize( DialogBase.Size.M );

			GameObject dialogObj = Instantiate( this._guildSearchDialog );
			dialog.SetObj( dialogObj );

			GuildSearchDialog searchDialog = dialogObj.GetComponent<GuildSearchDialog>();
			// The dialog starts from the current filters, so reopening it shows the last confirmed
			// choices.
			searchDialog.Create( dialog, this._searchGuildName, this._searchJoinCondition, this._searchActivity, this._searchMemberNum );

			dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
			dialog.SetButtonText( Data.SystemText.Get( "Guild_Find_List_0009" ) );
			// Filters are copied back only when the first button is pushed; cancelling keeps both
			// the previous filters and the previous results.
			dialog.onPushButton1 = () => {
				this._searchGuildName = searchDialog.GuildName;
				this._searchActivity = searchDialog.ActivityType;
				this._searchJoinCondition = searchDialog.JoinCondition;
				this._searchMemberNum = searchDialog.MemberNumIndex;
				// Searches again with no finish callback, replacing the list.
				this.GetSearchGuildList();
			};
		}
	}
}

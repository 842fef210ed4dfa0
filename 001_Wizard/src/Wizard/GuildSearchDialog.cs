/*
 * Provides the body of the guild search filter dialog: a name field plus three drum-roll pickers
 * for activity, join condition and member count. Create seeds the controls from the caller's
 * current filters and wires up the buttons. Each picker hides the outer dialog and opens a
 * drum-roll dialog. On confirmation it writes the chosen row back through a setter that updates
 * both the public property and its label. The caller reads GuildName, ActivityType, JoinCondition
 * and MemberNumIndex once its own confirm button is pushed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard {
	public class GuildSearchDialog : MonoBehaviour {
		[SerializeField]
		private UIInput _inputGuildName;

		[SerializeField]
		private UILabel _labelGuildName;

		[SerializeField]
		private UIButton _btnDeleteGuildName;

		[SerializeField]
		private UILabel _labelActivity;

		[SerializeField]
		private UIButton _btnSelectActivity;

		[SerializeField]
		private UILabel _labelJoinCondition;

		[SerializeField]
		private UIButton _btnSelectJoinCondition;

		[SerializeField]
		private UILabel _labelMemberNum;

		[SerializeField]
		private UIButton _btnSelectMemberNum;

		private DialogBase _dialog;

		public string GuildName { get; private set; }

		public int JoinCondition { get; private set; }

		public int ActivityType { get; private set; }

		public int MemberNumIndex { get; private set; }

		/// <summary>
		/// Four labels indexed by MemberNumIndex, so valid indices are 0 to 3; entry 0 is the same
		/// unfiltered text the other pickers use.
		/// </summary>
		private List<string> _memberNumTextList;

		public void Create( DialogBase dialog, string guildName, int joinCondition, int activityType, int memberNumIndex ) {
			// Built before SetMemberNum below, which indexes into it.
			this._memberNumTextList = new List<string>() {
				Data.SystemText.Get("Guild_Find_List_0024"),
				Data.SystemText.Get("Guild_Find_List_0005"),
				Data.SystemText.Get("Guild_Find_List_0006"),
				Data.SystemText.Get("Guild_Find_List_0007"),
			};
			// Kept so the drum-roll pickers can hide this dialog and reopen it.
			this._dialog = dialog;
			this.GuildName = guildName;
			this._inputGuildName.value = this.GuildName;
			this._labelGuildName.text = this.GuildName;
			this.SetJoinCondition( joinCondition );
			this.SetActivityType( activityType );
			this.SetMemberNum( memberNumIndex );

			this._btnDeleteGuildName.onClick.Clear();
			this._btnDeleteGuildName.onClick.Add( new EventDelegate( ()=> this.OnClickDeleteGuildName() ) );

			this._btnSelectActivity.onClick.Clear();
			this._btnSelectActivity.onClick.Add( new EventDelegate( ()=> this.OnClickSelectActivityType() ) );

			this._btnSelectJoinCondition.onClick.Clear();
			this._btnSelectJoinCondition.onClick.Add( new EventDelegate( ()=> this.OnClickSelectJoinCondition() ) );

			this._btnSelectMemberNum.onClick.Clear();
			this._btnSelectMemberNum.onClick.Add( new EventDelegate( ()=> this.OnClickSelectMemberNum() ) );

			this._inputGuildName.onChange.Clear();
			this._inputGuildName.onChange.Add( new EventDelegate( ()=> this.GuildNameInputOnChange() ) );

			// The delete button shows only when the seeded name is non-empty;
			// GuildNameInputOnChange keeps it in step after that.
			this._btnDeleteGuildName.gameObject.SetActive( this.GuildName.Length > 0 );
		}

		private void SetActivityType( int activityType ) {
			this.ActivityType = activityType;
			string text;
			// 0 means no activity filter; any positive value is cast straight to ActivityType.
			if( activityType > 0 ) {
				text = GuildDetailInfo.GetActivityText( (GuildDetailInfo.ActivityType)activityType );
			}
			else {
				text = Data.SystemText.Get( "Guild_Find_List_0024" );
			}
			this._labelActivity.text = text;
		}

		private void SetJoinCondition( int joinCondition ) {
			this.JoinCondition = joinCondition;
			string text;
			if( joinCondition > 0 ) {
				text = GuildDetailInfo.GetJoinConditionText( (GuildDetailInfo.JoinConditionType)joinCondition );
			}
			else {
				text = Data.SystemText.Get( "Guild_Find_List_0024" );
			}
			this._labelJoinCondition.text = text;
		}

		private void SetMemberNum( int memberNumIndex ) {
			this.MemberNumIndex = memberNumIndex;
			// An index outside 0 to 3 throws here, because List indexing is range-checked.
			this._labelMemberNum.text = this._memberNumTextList[ memberNumIndex ];
		}

		private void OnClickDeleteGuildName() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			this.GuildName = string.Empty;
			this._inputGuildName.value = string.Empty;
			this._inputGuildName.RemoveFocus();
		}

		private void OnClickSelectActivityType() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			List<string> textList = new List<string>();
			textList.Add( Data.SystemText.Get( "Guild_Find_List_0024" ) );
			textList.AddRange( GuildDetailInfo.GetActivityTextList() );
			// The chosen row index becomes the activity value itself: row 0 is the unfiltered
			// entry, and row n is read back as ActivityType n, so this relies on
			// GetActivityTextList being ordered to match.
			this.CreateDrumrollDialog( Data.SystemText.Get( "Guild_Find_List_0002" ), textList, this.ActivityType, ( i )=> this.SetActivityType( i ) );
		}

		private void OnClickSelectJoinCondition() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			List<string> textList = new List<string>();
			textList.Add( Data.SystemText.Get( "Guild_Find_List_0024" ) );
			textList.Add( GuildDetailInfo.GetJoinConditionText( GuildDetailInfo.JoinConditionType.FREE ) );
			textList.Add( GuildDetailInfo.GetJoinConditionText( GuildDetailInfo.JoinConditionType.APPROVAL ) );
			// Only FREE and APPROVAL rows follow the unfiltered row; the row index is stored as
			// JoinCondition and cast back to the enum, so rows 1 and 2 map to enum values 1 and 2.
			this.CreateDrumrollDialog( Data.SystemText.Get( "Guild_Find_List_0003" ), textList, this.JoinCondition, ( i )=> this.SetJoinCondition( i ) );
		}

		private void OnClickSelectMemberNum() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			this.CreateDrumrollDialog( Data.SystemText.Get( "Guild_Find_List_0004" ), this._memberNumTextList, this.MemberNumIndex, ( i )=> this.SetMemberNum( i ) );
		}

		private void CreateDrumrollDialog( string titleLabel, List<string> textList, int currentIndex, Action<int> onUpdateIndex ) {
			//2回開かせないように制御
			this._dialog.SetDisp( false );

			// Tracks the highlighted row; the drum roll's change callback updates it, and it takes
			// effect only on the decision button.
			int index = currentIndex;

			DialogBase dia = UIManager.GetInstance().CreateDrumrollDialogClose(
				textList, currentIndex,
				( i )=> index = i, null
			);
			dia.SetTitleLabel( titleLabel );
			dia.SetButtonLayout( DialogBase.ButtonLayout.DecisionBtn );
			dia.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;

			//決定と閉じる時の動作
			dia.onPushButton1 = () => {
				//前回と違う時だけ通す
				if( index != currentIndex ) {
					// Example: opening at row 2 and leaving it there skips the setter, while
					// moving to row 1 calls it with 1.
					onUpdateIndex.Call( index );
				}
				//再表示
				this._dialog.ReOpen( true );
				dia.InactiveBackView();
			};
			// Closing without a choice reopens the outer dialog and leaves the value unchanged.
			dia.onCloseWithoutSelect = () => {
				this._dialog.ReOpen( true );
				dia.InactiveBackView();
			};
		}

		private void GuildNameInputOnChange() {
			// GuildName follows every edit of the field, and that is the value the caller reads on
			// confirm.
			this.GuildName = this._inputGuildName.value;
			if( this._inputGuildName.value.Length == 0 ) {
				this._btnDeleteGuildName.gameObject.SetActive( false );
			}
			else {
				this._btnDeleteGuildName.gameObject.SetActive( true );
			}
		}
	}
}

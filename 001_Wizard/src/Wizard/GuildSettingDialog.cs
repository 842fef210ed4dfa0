/*
 * Drives the guild create and guild settings dialogs from one prefab. A static entry point
 * instantiates the prefab and wraps it in a medium dialog. An Init_ method then sets the first
 * button's action and the starting name, activity and join values. Start, which Unity runs later,
 * shows those values and wires the controls. Drumroll pickers change activity and join condition,
 * and settings mode adds a breakup action behind a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GuildSettingDialog : MonoBehaviour
	{
		#region SerializeField


		[SerializeField] private UILabel _labelGuildName = null;
		[SerializeField] private UIInputWizard _inputGuildName = null;
		[SerializeField] private UILabel _labelActivity = null;
		[SerializeField] private UIButton _btnSelectActivity = null;
		[SerializeField] private UILabel _labelJoinCondition = null;
		[SerializeField] private UIButton _btnSelectJoinCondition = null;
		[SerializeField] private UILabel _labelNoticeText = null;
		[SerializeField] private GameObject _rootBreakupObj = null;
		[SerializeField] private UIButton _btnBreakup = null;

		#endregion

		#region PrivateField

		/// <summary>
		/// Wrapper dialog built in CreateDialog before either Init_ method runs; the Init_ methods
		/// and the handlers all call into it.
		/// </summary>
		private DialogBase _dialog = null;
		private string _guildName = null;
		private GuildDetailInfo.ActivityType _activity;
		private GuildDetailInfo.JoinConditionType _join;
		/// <summary>
		/// Set only in settings mode and handed to the breakup task; it stays null in create mode,
		/// where the breakup controls are hidden.
		/// </summary>
		private Action<NetworkTask.ResultCode> _onSuccessBreakupTask = null;

		#endregion

		#region Const
		/// <summary>
		/// Names shorter than this keep the first button disabled: one character disables it, two
		/// enables it.
		/// </summary>
		private const int MIN_GUILD_NAME_LENGTH = 2;
		private const int DEPTH_BREAKUP_DIALOG = 30;

		#endregion

		#region PublicMethod

		public static void Create_GuildCreate(Action OnSuccessGuildCreate)
		{
			var dia = CreateSettingDialog();
			dia.Init_GuildCreate(OnSuccessGuildCreate);
		}

		public static void Create_GuildSetting(
			Action<GuildDetailInfo> OnSuccessUpdateSettings,
			Action<NetworkTask.ResultCode> OnSuccessBreakupTask,
			GuildDetailInfo guildDetailInfo)
		{
			var dia = CreateSettingDialog();
			dia.Init_GuildSetting(OnSuccessUpdateSettings, OnSuccessBreakupTask, guildDetailInfo);
		}

		#endregion

		#region PrivateMethod

		/// <summary>
		/// CreateDialog runs here, before returning, so _dialog exists when the caller's Init_
		/// method uses it.
		/// </summary>
		private static GuildSettingDialog CreateSettingDialog()
		{
			var obj = Instantiate(Resources.Load("UI/layoutParts/Guild/GuildSettingDialog")) as GameObject;
			var dia = obj.GetComponent<GuildSettingDialog>();
			dia.CreateDialog();
			return dia;
		}
		
		private void CreateDialog()
		{
			this._dialog = UIManager.GetInstance().CreateDialogClose(false);
			this._dialog.SetSize(DialogBase.Size.M);
			this._dialog.SetObj(this.gameObject);
		}

		private void Init_GuildCreate(Action OnSuccessGuildCreate) 
		{
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			_dialog.SetTitleLabel(Data.SystemText.Get("Guild_Find_List_0011"));
			_dialog.SetButtonText(Data.SystemText.Get("Guild_Find_List_0012"));
			_dialog.SetButtonDelegate(
				()=>{OnClickGuildCreate(OnSuccessGuildCreate);}
				,null
				,null
				,null
			);

			// Create mode starts from an empty name with ALL activity and FREE join condition;
			// Start shows these later.
			this._guildName = string.Empty;
			this._activity = GuildDetailInfo.ActivityType.ALL;
			this._join = GuildDetailInfo.JoinConditionType.FREE;
			
			this._labelNoticeText.gameObject.SetActive(true);
			// The first button starts disabled because the empty name is under
			// MIN_GUILD_NAME_LENGTH; ValidateGuildNameLength enables it once the name is long
			// enough.
			this._dialog.SetButtonDisable(true, false, false, false);
			this._rootBreakupObj.gameObject.SetActive(false);
		}
		

		/// <summary>
		/// Settings mode takes its starting values from guildDetailInfo and leaves the first button
		/// enabled, so the current settings can be saved without editing the name.
		/// </summary>
		private void Init_GuildSetting(
			Action<GuildDetailInfo> OnSuccessUpdateSettings,
			Action<NetworkTask.ResultCode> OnSuccessBreakupTask,
			GuildDetailInfo guildDetailInfo
		)
		{
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			_dialog.SetTitleLabel(Data.SystemText.Get("Guild_Profile_0004"));
			_dialog.SetButtonText(Data.SystemText.Get("Common_0003"));
			_dialog.SetButtonDelegate(
				()=>{OnClickUpdateSettings(OnSuccessUpdateSettings);}
				,null
				,null
				,null
			);
			
			this._guildName = guildDetailInfo.GuildName;
			this._activity = guildDetailInfo.Activity;
			this._join = guildDetailInfo.JoinCondition;
			
			this._labelNoticeText.gameObject.SetActive(false);
			this._rootBreakupObj.gameObject.SetActive(true);
			this._onSuccessBreakupTask = OnSuccessBreakupTask;
		}

		/// <summary>
		/// Unity calls Start after the factory has already run Init_ synchronously, so the fields
		/// hold the mode's values here. Each Clear before Add leaves exactly one handler per
		/// control.
		/// </summary>
		private void Start() 
		{
			//データ
			this._labelGuildName.text = _guildName;
			SetActivity(_activity);
			SetJoinCondition(_join);
			
			//イベント
			_btnSelectActivity.onClick.Clear();
			_btnSelectActivity.onClick.Add(new EventDelegate(()=>{OnClickSelectActivity();}));
			
			_btnSelectJoinCondition.onClick.Clear();
			_btnSelectJoinCondition.onClick.Add(new EventDelegate(()=>{OnClickSelectJoinCondition();}));
			
			_inputGuildName.onChange.Clear();
			_inputGuildName.onChange.Add(new EventDelegate(()=>{ValidateGuildNameLength();}));
			
			_inputGuildName.onDeselect.Clear();
			_inputGuildName.onDeselect.Add(new EventDelegate(()=>{ValidateGuildNameLength();}));
			
			_btnBreakup.onClick.Clear();
			_btnBreakup.onClick.Add(new EventDelegate(()=>{OnClickBreakup();}));
		}

		private void OnClickGuildCreate(Action onSuccessGuildCreate)
		{
			var task = new GuildCreateTask();
			// The name comes from the label text, and both enums are sent as their int values.
			task.SetParameter(_labelGuildName.text, (int)_activity, (int)_join);

			StartCoroutine(NetworkManager.Connect(task, code =>
			{
				onSuccessGuildCreate.Call();
			}));
		}
		
		private void OnClickUpdateSettings(Action<GuildDetailInfo> OnSuccessUpdateSettings)
		{
			var task = new GuildUpdateTask();
			task.SetParameter(_labelGuildName.text, (int)_activity, (int)_join);

			StartCoroutine(NetworkManager.Connect(task, code =>
			{
				OnSuccessUpdateSettings.Call(task.DetailInfo);
			}));
		}
		
		public void ValidateGuildNameLength()
		{
			if (_labelGuildName.text.Length < MIN_GUILD_NAME_LENGTH)
				this._dialog.SetButtonDisable(true, false, false, false);
			else
				this._dialog.SetButtonDisable(false, false, false, false);
		}

		private void OnClickSelectActivity()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var textList = GuildDetailInfo.GetActivityTextList();
			// Drumroll indices are 0-based while the enum values start at 1: a stored value of 1
			// opens at index 0, and picking index 2 stores (ActivityType)3.
			var currentIndex = (int)_activity - 1; //SelectorのindexはTaskEnumが1オリジン
			
			CreateDrumrollDialog(Data.SystemText.Get("Guild_Find_List_0002"), textList, currentIndex, 
				(i) => {SetActivity((GuildDetailInfo.ActivityType)(i + 1));} //SelectorのindexはTaskEnumが1オリジン
			);
		}
		
		private void OnClickSelectJoinCondition()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var textList = GuildDetailInfo.GetJoinConditionTextList();
			var currentIndex = (int)_join - 1; //SelectorのindexはTaskEnumが1オリジン
			
			CreateDrumrollDialog(Data.SystemText.Get("Guild_Find_List_0003"), textList, currentIndex, 
				(i) => {SetJoinCondition((GuildDetailInfo.JoinConditionType)(i + 1));} //SelectorのindexはTaskEnumが1オリジン
			);
		}

		/// <summary>
		/// Hides the main dialog while the drumroll is open. The local index follows the wheel
		/// through the selection callback. Deciding applies it through onUpdateIndex only when it
		/// differs from the starting index. Both decide and close-without-select reopen the main
		/// dialog and call InactiveBackView on the drumroll.
		/// </summary>
		private void CreateDrumrollDialog(string titleLabel, List<string> textList, int currentIndex, Action<int> onUpdateIndex)
		{
			this._dialog.SetDisp(false);
			
			var index = currentIndex;
			var dia = UIManager.GetInstance().CreateDrumrollDialogClose(
				textList, currentIndex, (i) => {index = i;}, null
			);

			dia.SetTitleLabel(titleLabel);
			dia.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);

			dia.onPushButton1 = () =>
			{
				//選択が変わった場合、SelectorのIndexを反映する
				if (index != currentIndex) 
					onUpdateIndex.Call(index);

				this._dialog.ReOpen(true);
				dia.InactiveBackView();
			};
			dia.onCloseWithoutSelect = () =>
			{
				this._dialog.ReOpen(true);
				dia.InactiveBackView();
			};
		}
		
		/// <summary>
		/// The field and the label are updated together, so the shown text matches the value that
		/// the create or update task sends.
		/// </summary>
		private void SetActivity(GuildDetailInfo.ActivityType type) 
		{
			_activity = type;
			_labelActivity.text = GuildDetailInfo.GetActivityText(type);
		}
		
		private void SetJoinCondition(GuildDetailInfo.JoinConditionType type) 
		{
			_join = type;
			_labelJoinCondition.text = GuildDetailInfo.GetJoinConditionText(type);
		}
		
		private void OnClickBreakup()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			this.CreateBreakupDialog();
		}

		/// <summary>
		/// Confirmation for guild breakup with a red confirm button and a cancel button; only the
		/// confirm button gets a handler.
		/// </summary>
		private void CreateBreakupDialog()
		{
			var dia = UIManager.GetInstance().CreateDialogClose(false);
			dia.SetTitleLabel(Data.SystemText.Get("Common_0021"));
			dia.SetText(Data.SystemText.Get("Guild_Member_0019"), false);
			dia.SetSize(DialogBase.Size.S);
			dia.SetPanelDepth(DEPTH_BREAKUP_DIALOG);
			dia.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
			dia.SetButtonText(Data.SystemText.Get("Guild_Member_0020"));

			dia.onPushButton1 = () =>
			{
				var task = new GuildBreakupTask();
				// The task result goes to the callback stored in settings mode, and the settings
				// dialog closes right away without waiting for that result.
				StartCoroutine(NetworkManager.Connect(task, this._onSuccessBreakupTask));
				this._dialog.Close();
			};
		}
		#endregion
		
	}
}

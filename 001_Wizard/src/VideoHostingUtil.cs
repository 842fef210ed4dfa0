/*
 * Static helpers on a singleton drive the recording and live-publishing UI: they read
 * VideoHostingManager state, build dialogs from system-text keys and set the HUD buttons for each
 * scene. Option flags persist as bits of one integer in PlayerPrefsWrapper, each bit numbered by
 * an Option value. The record and publish mode flags, the current HUD scene and the auto-stop
 * timer live on the singleton instance, so the static methods reach them through instance. Update
 * counts the timer down; on expiry it closes the HUD settings menu, shows a stop dialog, stops
 * recording and clears the timer. Most dialogs go through _CreateVideoHostingDialogCommon, which
 * fixes the size and the overlay depth.
 */
using System;
using UnityEngine;

public class VideoHostingUtil : SingletonMonoBehaviour<VideoHostingUtil> {
	/// <summary>
	/// Default face camera window size; the float MIN/MAX pairs below bound each axis to 72 through
	/// 400.
	/// </summary>
	public const int FACECAMERAWINDOW_WIDTH_DEFAULT	= 72;
	public const int FACECAMERAWINDOW_HEIGHT_DEFAULT= 72;
	public const float FACECAMERAWINDOW_WIDTH_MIN	= 72.0f;
	public const float FACECAMERAWINDOW_WIDTH_MAX	= 400.0f;
	public const float FACECAMERAWINDOW_HEIGHT_MIN	= 72.0f;
	public const float FACECAMERAWINDOW_HEIGHT_MAX	= 400.0f;

	private const int TAGRECORDING_EDITABLE_CAPACITY = 2;
	private const int TAGRECORDING_UNEDITABLE_CAPACITY = 2;
	private const int TAGPUBLISHING_UNEDITABLE_CAPACITY = 3;

	/// <summary>
	/// Panel depth for the video hosting dialogs; the stop-recording dialogs raise themselves to
	/// the AUTOSTOP value, 10 higher.
	/// </summary>
	public const int VIDEOHOSTING_DIALOG_OVERLAY_DEPTH = 5000;
	public const int VIDEOHOSTING_DIALOG_OVERLAY_DEPTH_AUTOSTOP = 5010;


	private const int NICONICODIALOG_BUTTON_NICONICO = 0;
	private const int NICONICODIALOG_BUTTON_NICONAMA = 1;
	private const int NICONICODIALOG_BUTTON_AGREE = 2;

	private const int NICONICODIALOG_LABEL_NICONICO = 0;
	private const int NICONICODIALOG_LABEL_NICONAMA = 1;
	private const int NICONICODIALOG_LABEL_AGREE = 2;
	private const int NICONICODIALOG_LABEL_DIALOGBODY = 3;

	private const int NICONICODIALOG_TOGGLE_AGREE = 0;


	/// <summary>
	/// Default is an alias with the same value as Home (1), so the two compare equal.
	/// </summary>
	public enum HUDScene
	{
		Title = 0,
		Home,
		Battle,
		BattleResult,
		RoomMatchRobby,

		Default = Home,
	}

	/// <summary>
	/// Each value is a bit position in the VIDEOHOSTING_FLAGS integer; for example,
	/// AutoStopRecording is 9, so its bit is 1 &lt;&lt; 9 = 512. Max (12) bounds the range checks.
	/// </summary>
	public enum Option
	{
		EnemyNameDisplay,
		RecordPauseInMenu,
		UseRecordingFaceCamera,
		UseRecordingMicrophone,
		UsePublishingFaceCamera,
		UsePublishingMicrophone,
		NicoNicoNotificationAgreement,
		AutoPauseRecording,
		AutoPausePublishing,
		AutoStopRecording,
		IsPublishing,
		IsRecording,

		Max,
	}

	/// <summary>
	/// 0x1 sets only bit 0, the EnemyNameDisplay position in Option.
	/// </summary>
	public const int VIDEOHOSTING_OPTION_DEFAULT	= 0x1;

	/// <summary>
	/// Null means no timer. Active counts down in Update. Pause keeps the remaining time frozen
	/// until resumed.
	/// </summary>
	private enum RecordingAutoStopStatus
	{
		Null,
		Active,
		Pause
	}

	/// <summary>
	/// Last scene stored by SetHUDScene; it is only updated when a HUD exists.
	/// </summary>
	private HUDScene	_HUDScene	= HUDScene.Home;

	private const int	ERROR_DIALOG_DEPTH_OFFSET	= 5;
	private const int	ERROR_DIALOG_MAX			= 100;

	/// <summary>
	/// Wait before _DelayUpload runs after the upload button in the stop-recording dialog is
	/// pressed.
	/// </summary>
	private const float	DELAY_UPLOAD_SEC = 0.3f;
	private const float	DELAY_UPLOAD_RETURN_MUTE_SEC = 1.0f;

	/// <summary>
	/// Auto-stop fires at 1510 s: the 1500 s limit in the comment plus this 10 s buffer.
	/// </summary>
	private const float RECORD_AUTOSTOP_SEC_BUFFER = 10.0f;
	private const float RECORD_AUTOSTOP_SEC = 1500.0f + RECORD_AUTOSTOP_SEC_BUFFER;	// 1500s =  25min = ニコ生録画限界時間

	/// <summary>
	/// Mode flags are held only in memory on the instance, unlike the Option bits, which persist
	/// through PlayerPrefsWrapper.
	/// </summary>
	private bool _isRecordModeEnable	= false;
	private bool _isPublishModeEnable	= false;

	/// <summary>
	/// Prefab cloned for each notification dialog body.
	/// </summary>
	[SerializeField]
	private GameObject	_niconicoNotifcation	= null;


	/// <summary>
	/// Seconds left before auto-stop, reduced by each frame's delta time while Active.
	/// </summary>
	private double _autoStopTimer					= 0.0;
	private RecordingAutoStopStatus _autoStopStatus	= RecordingAutoStopStatus.Null;

	// HUD用
	public static int GetFaceCameraWindowXDefault()
	{
		// Projects the HUD's face-camera locator through the UI camera into screen space and
		// truncates x. It falls back to 0, the left edge, when the UIManager, its camera or the
		// HUD is missing.
		UIManager uiMgr = UIManager.GetInstance();
		if (null == uiMgr) {
			return 0;
		}
		if (null == uiMgr.getCamera() || null == uiMgr.GetVideoHostingHUD()) {
			return 0;
		}

		int defaultWindowPositionX	= (int)uiMgr.getCamera().WorldToScreenPoint(uiMgr.GetVideoHostingHUD().GetFaceCameraWindowLocator().position).x;
		return defaultWindowPositionX;
	}

	public static int GetFaceCameraWindowYDefault()
	{
		// Same projection for y; the fallback is Screen.height, which is the top edge because
		// Unity screen y counts up from the bottom.
		UIManager uiMgr = UIManager.GetInstance();
		if (null == uiMgr) {
			return Screen.height;
		}
		if (null == uiMgr.getCamera() || null == uiMgr.GetVideoHostingHUD()) {
			return Screen.height;
		}

		int defaultWindowPositionY	= (int)uiMgr.getCamera().WorldToScreenPoint(uiMgr.GetVideoHostingHUD().GetFaceCameraWindowLocator().position).y;
		return defaultWindowPositionY;
	}

	/// <summary>
	/// Runs every frame only to advance the recording auto-stop timer.
	/// </summary>
	private void Update() {
		_UpdateRecordingAutoStopTimer();
	}



/*---------------------------------------------------------------------------*/

	public static bool GetRecordModeEnable() {
		// Reads and writes go through instance, so the flags are per-singleton state and are not
		// saved.
		return instance._isRecordModeEnable;
	}
	public static void SetRecordModeEnable(bool isEnable) {
		instance._isRecordModeEnable	= isEnable;
	}

	public static bool GetPublishModeEnable() {
		return instance._isPublishModeEnable;
	}
	public static void SetPublishModeEnable(bool isEnable) {
		instance._isPublishModeEnable	= isEnable;
	}

/*---------------------------------------------------------------------------*/


	// VIDEOHOSTING_OPTION
	public static bool GetOptionFlagFromPlayerPrefs(Option option)
	{
		// Rejects values outside 0..11, such as Option.Max or a cast integer; the getter then
		// returns false and the setter does nothing.
		if (option < 0 || Option.Max <= option) {
			return false;
		}
		int p = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.VIDEOHOSTING_FLAGS);
		// Tests a single bit: with p = 0x280 (bits 7 and 9), AutoStopRecording (9) gives 0x280 &
		// 0x200 ≠ 0, so true.
		return (0 == (p & (1 << (int)option))) ? false : true;
	}

	public static void SetOptionFlagFromPlayerPrefs(Option option, bool enable)
	{
		if (option < 0 || Option.Max <= option) {
			return;
		}
		// Read-modify-write keeps the other bits; clearing EnemyNameDisplay on 0x281 stores 0x280.
		int p = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.VIDEOHOSTING_FLAGS);
		if (enable) {
			p = p | (1 << (int)option);
		}
		else {
			p = p & ~(1 << (int)option);
		}
		Wizard.PlayerPrefsWrapper.SetValue(Wizard.PlayerPrefsWrapper.VIDEOHOSTING_FLAGS, p);
	}

	public static string GetVideoHostingVersion()
	{
		return Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.VIDEOHOSTING_VERSION);
	}

	public static void SetVideoHostingVersion(string version)
	{
		Wizard.PlayerPrefsWrapper.SetValue(Wizard.PlayerPrefsWrapper.VIDEOHOSTING_VERSION, version);
	}


	/// <summary>
	/// Checks only IsRecording and IsPublising, not the pause state. While either is true, it shows
	/// the invalid-operation dialog instead of opening settings.
	/// </summary>
	public static void CreateVideoHostingSetting() {

		if (VideoHostingManager.instance.IsRecording() ||
			VideoHostingManager.instance.IsPublising() ) {

			CreateDialogInvalidOperation();

		}
		else {
			DialogBase db	= UIManager.GetInstance().CreateVideoHostingSettingRoot();
			db.SetTitleLabel(GetVideoHostingSettingTitle());
		}
	}

	/// <summary>
	/// Builds a medium dialog with two buttons and uses a clone of the serialized prefab as its
	/// body. The prefab must carry a VideoHostingNicoNicoNotification component, since the result
	/// is used without a null check.
	/// </summary>
	public static void CreateNicoNicoNotification()
	{
		Wizard.SystemText lang = Wizard.Data.SystemText;
		DialogBase db = UIManager.GetInstance().CreateDialogClose();
		db.SetSize(DialogBase.Size.M);
		db.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		db.SetTitleLabel(lang.Get("VideoHosting_0037"));
		db.SetButtonText(lang.Get("Common_0004"), lang.Get("Common_0005"));

		{
			// SetParent gives the notification component a reference back to the dialog that hosts
			// it.
			GameObject obj	= Instantiate(instance._niconicoNotifcation) as GameObject;
			db.SetObj(obj);
			VideoHostingNicoNicoNotification vhNico	= obj.GetComponent<VideoHostingNicoNicoNotification>();
			vhNico.SetParent(db);
		}
	}

	public static string GetVideoHostingSettingTitle() {
		Wizard.SystemText system = Wizard.Data.SystemText;
		return system.Get("VideoHosting_0001");
	}

	/// <summary>
	/// Invokes the callback at once, whatever the recording or publishing state.
	/// </summary>
	public static void CheckVideoHostingAndShowAchievement( System.Action cbAchievement ) {

		cbAchievement();
	}

	public static void CheckVideoHostingAndExecAction( System.Action cbClose ) {

		// Active means running and not paused; a paused session lets cbClose run immediately.
		bool isPublish = (VideoHostingManager.instance.IsPublising() &&
						  !VideoHostingManager.instance.IsPublishingPause());
		bool isRecord = (VideoHostingManager.instance.IsRecording() &&
						 !VideoHostingManager.instance.IsRecordingPause());

		if ( isPublish || isRecord ) {

			Wizard.SystemText system	= Wizard.Data.SystemText;
			DialogBase db = UIManager.GetInstance().CreateDialogClose();
			db.SetSize(DialogBase.Size.S);
			db.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			db.SetTitleLabel(system.Get("Common_0021"));
			db.SetButtonText(system.Get("Common_0004"));
			db.SetPanelDepth(VIDEOHOSTING_DIALOG_OVERLAY_DEPTH);
			// cbClose is deferred until the dialog closes. The publishing text wins when both
			// sessions are active.
			db.OnClose += cbClose;

			if ( isPublish ) {
				db.SetText(system.Get("VideoHosting_0069"));
			}
			else {
				db.SetText(system.Get("VideoHosting_0077"));
			}
		}
		else {

			cbClose();
		}
	}

	/// <summary>
	/// Forces every sound off, for example while an upload runs.
	/// </summary>
	private static void _OverrideSoundMute() {
		GameMgr.GetIns().GetSoundMgr().AllMute(true);
	}
	private static void _ReturnSoundMute() {
		// Restores the user's saved mute setting rather than simply unmuting.
		GameMgr.GetIns().GetSoundMgr().AllMute( Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE) );
	}

	public static void UploadRecordingAndSoundMute() {

		// Uploads only when recorded data exists and no upload is running, muting sound first.
		// Otherwise, including while an upload is already running, it shows the no-data dialog.
		if (VideoHostingManager.instance.HasRecordedData() && !VideoHostingManager.instance.IsUploading()) {

			_OverrideSoundMute();
			VideoHostingManager.instance.UploadRecording();
		}
		else {
			CreateDialogNotHasRecordedData();
		}
	}

	private static void _DelayUpload() {
		// Closes the centre loading indicator before starting the upload.
		UIManager.GetInstance().closeInSceneCenterLoading(true);

		UploadRecordingAndSoundMute();
	}


	public static void CheckAndCreateHUD(HUDScene scene) {

		// Record mode takes precedence when both modes are on; with neither on, the HUD is
		// destroyed.
		if (GetRecordModeEnable()) {
			UIManager.GetInstance().CreateVideoHostingHUD(VideoHostingHUD.HUDMode.Recording);
			SetHUDScene(scene);
		}
		else
		if (GetPublishModeEnable()) {
			UIManager.GetInstance().CreateVideoHostingHUD(VideoHostingHUD.HUDMode.Publishing);
			SetHUDScene(scene);
		}
		else {
			UIManager.GetInstance().DestroyVideoHostingHUD();
		}

	}

	public static void SetHUDScene(HUDScene scene) {
		VideoHostingHUD vhHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		// Without a HUD it returns early and _HUDScene keeps its old value.
		if (null == vhHUD) {
			return;
		}

		// Play and setting start disabled with the default layer, so with neither mode on every
		// scene leaves both buttons off.
		bool isPlbj	= false;
		bool isStng	= false;
		int clLayer	= VideoHostingHUD.CONTROLBUTTON_LAYER_DEFAULT;

		// Home enables both buttons in either mode. Battle, BattleResult and RoomMatchRobby enable
		// play only in record mode but settings in both modes. Title disables both.
		if (scene == HUDScene.Home) {
			if (GetRecordModeEnable()) {
				isPlbj	= true;
				isStng	= true;
			}
			else if (GetPublishModeEnable()) {
				isPlbj	= true;
				isStng	= true;
			}
		}
		else if (scene == HUDScene.Battle) {

			if (GetRecordModeEnable()) {
				isPlbj	= true;
				isStng	= true;
			}
			else if (GetPublishModeEnable()) {
				isPlbj	= false;
				isStng	= true;
			}
			// Battle is the only scene that moves the control buttons to the battle layer.
			clLayer = VideoHostingHUD.CONTROLBUTTON_LAYER_BATTLE;
		}
		else if (scene == HUDScene.BattleResult) {

			if (GetRecordModeEnable()) {
				isPlbj	= true;
				isStng	= true;
			}
			else if (GetPublishModeEnable()) {
				isPlbj	= false;
				isStng	= true;
			}
		}
		else if (scene == HUDScene.RoomMatchRobby) {

			if (GetRecordModeEnable()) {
				isPlbj	= true;
				isStng	= true;
			}
			else if (GetPublishModeEnable()) {
				isPlbj	= false;
				isStng	= true;
			}
		}
		else if (scene == HUDScene.Title) {

			if (GetRecordModeEnable()) {
				isPlbj	= false;
				isStng	= false;
			}
			else if (GetPublishModeEnable()) {
				isPlbj	= false;
				isStng	= false;
			}
		}

		// The scene is stored only after a HUD was found, so GetHUDScene reflects the last HUD
		// actually configured.
		instance._HUDScene	= scene;
		vhHUD.SetPushEnablePlay(isPlbj);
		vhHUD.SetPushEnableSetting(isStng);
		vhHUD.SetControlButtonLayer(clLayer);
	}
	
	public static HUDScene GetHUDScene() {
		return instance._HUDScene;
	}
	
	public static bool CheckHUDSceneUploadEnable(HUDScene scene) {
		
		// Upload is refused in Battle, BattleResult and RoomMatchRobby; Home and Title return
		// true. The auto-stop dialog uses this to decide whether to offer an upload button.
		if (scene == HUDScene.Battle || 
			scene == HUDScene.BattleResult || 
			scene == HUDScene.RoomMatchRobby) {
			
			return false;
		}
		
		return true;
	}


	// HUD用：顔カメラの位置調整など
	public static void FaceCameraAdjustSwitch()
	{
		VideoHostingHUD vhHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		if (null == vhHUD) {
			return;
		}

		// The adjust switch is enabled only when publishing mode is on and the publishing face
		// camera is enabled; the adjustment is initialised before the switch opens.
		if (GetPublishModeEnable() && VideoHostingManager.instance.GetPublishingFaceCameraEnable()) {
			vhHUD.InitFaceCameraAdjust();
			vhHUD.SetFaceCameraAdjustSwitchEnable(true);
		}
		else {
			vhHUD.SetFaceCameraAdjustSwitchEnable(false);
		}
	}

	private static System.Collections.IEnumerator _InitHUDForPublishing() {

		VideoHostingHUD vhHUD = UIManager.GetInstance().GetVideoHostingHUD();
		// Yields one frame at a time until the HUD reports it is initialised. The HUD must exist
		// when the coroutine starts, because vhHUD is used without a null check.
		while (!vhHUD.GetInitialized()) {
			yield return null;
		}

		{
			VideoHostingHUD uiHUD	= UIManager.GetInstance().GetVideoHostingHUD();
			// Re-fetches the HUD after waiting, then starts the publishing UI and re-evaluates the
			// face camera switch.
			uiHUD.OnStartPublishing();

			FaceCameraAdjustSwitch();
		}
	}


	public static bool IsAutoPauseRecording() {
		// These persisted bits record that a pause or stop was done automatically, so the matching
		// resume can undo only that.
		return GetOptionFlagFromPlayerPrefs(Option.AutoPauseRecording);
	}

	public static bool IsAutoStopRecording() {
		return GetOptionFlagFromPlayerPrefs(Option.AutoStopRecording);
	}

	public static bool IsAutoPausePublishing() {
		return GetOptionFlagFromPlayerPrefs(Option.AutoPausePublishing);
	}

	// 配信中断
	public static void AutoPausePublishing(bool isSave) {
		// Pauses only a running, unpaused session. A session the user already paused leaves the
		// flag unset, so AutoResumePublishing will not resume it.
		if (VideoHostingManager.instance.IsPublising()) {
			if (!VideoHostingManager.instance.IsPublishingPause()) {
				VideoHostingManager.instance.PausePublishing();
				if (isSave) {
					SetOptionFlagFromPlayerPrefs(Option.AutoPausePublishing, true);
				}
			}
		}
	}

	// 録画中断
	public static void AutoPauseRecording(bool isSave) {
		// Same rule as publishing: only an unpaused recording is paused and flagged.
		if (VideoHostingManager.instance.IsRecording()) {
			if (!VideoHostingManager.instance.IsRecordingPause()) {
				VideoHostingManager.instance.PauseRecording();
				if (isSave) {
					SetOptionFlagFromPlayerPrefs(Option.AutoPauseRecording, true);
				}
			}
		}
	}

	// 録画終了
	public static void AutoStopRecording(bool isSave) {
		// Stops whether or not the recording is paused; isSave records the stop in
		// AutoStopRecording.
		if (VideoHostingManager.instance.IsRecording()) {
			VideoHostingManager.instance.StopRecording();
			if (isSave) {
				SetOptionFlagFromPlayerPrefs(Option.AutoStopRecording, true);
			}
		}
	}


	// 配信再開
	public static void AutoResumePublishing() {

		// Resumes only when the pause was automatic and the session is still paused. The flag is
		// cleared either way, so one auto pause yields at most one resume.
		if (IsAutoPausePublishing()) {
			if (VideoHostingManager.instance.IsPublishingPause()) {
				VideoHostingManager.instance.ResumePublishing();
			}
			SetOptionFlagFromPlayerPrefs(Option.AutoPausePublishing, false);
		}
	}

	// 録画再開
	public static void AutoResumeRecording() {

		// Same one-shot resume rule for recording.
		if (IsAutoPauseRecording()) {
			if (VideoHostingManager.instance.IsRecordingPause()) {
				VideoHostingManager.instance.ResumeRecording();
			}
			SetOptionFlagFromPlayerPrefs(Option.AutoPauseRecording, false);
		}
	}


	private void _UpdateRecordingAutoStopTimer() {
		// Only the Active state counts down; Null and Pause leave the remaining time untouched.
		if (_autoStopStatus != RecordingAutoStopStatus.Active) {
			return;
		}

		_autoStopTimer -= Time.deltaTime;
		// Fires on the first frame after the time goes below zero. For example, a timer started at
		// 1510 fires once the summed frame deltas exceed 1510 s.
		if (_autoStopTimer < 0.0) {

			// The HUD settings menu is closed first so the stop dialog is not left under it. The
			// upload button is offered only where the current scene allows it.
			VideoHostingHUD hud = UIManager.GetInstance().GetVideoHostingHUD();
			if (null != hud) {
				hud.CloseSettingMenuDialog();
			}

			bool buttonUpload	= CheckHUDSceneUploadEnable( GetHUDScene() );
			CreateDialogStopRecording(buttonUpload, true);
			VideoHostingManager.instance.StopRecording();
			// Resetting to Null makes the expiry fire once.
			_StopRecordingAutoStopTimer();
		}
	}

	/// <summary>
	/// Clears any earlier timer first, so a restart discards the previous remaining time and starts
	/// from sec.
	/// </summary>
	private void _StartRecordingAutoStopTimer(float sec) {
		_StopRecordingAutoStopTimer();
		_autoStopStatus	= RecordingAutoStopStatus.Active;
		_autoStopTimer	= sec;
	}

	private void _StopRecordingAutoStopTimer() {
		_autoStopStatus	= RecordingAutoStopStatus.Null;
		_autoStopTimer	= 0.0f;
	}

	private void _PauseRecordingAutoStopTimer() {
		// Pause applies only to an Active timer, and resume only to a Paused one; a Null timer
		// ignores both.
		if (_autoStopStatus == RecordingAutoStopStatus.Active) {
			_autoStopStatus	= RecordingAutoStopStatus.Pause;
		}
	}
	
	private void _ResumeRecordingAutoStopTimer() {
		if (_autoStopStatus == RecordingAutoStopStatus.Pause) {
			_autoStopStatus	= RecordingAutoStopStatus.Active;
		}
	}


/*===========================================================================*/
// 録画・配信時、処理から来るコールバック
/*===========================================================================*/

	public static string GetUserNameHidden(string userName)
	{
		// 録画時
		if (GetRecordModeEnable() || GetPublishModeEnable())
		{
			// In either mode the name is replaced with system text unless the EnemyNameDisplay bit
			// is set; outside both modes it passes through unchanged.
			if (!GetOptionFlagFromPlayerPrefs(Option.EnemyNameDisplay)) {
				userName = Wizard.Data.SystemText.Get("VideoHosting_0046");
			}
		}
		return userName;
	}

	public static string GetUserIDHidden(string userID)
	{
		// 録画時
		if (GetRecordModeEnable() || GetPublishModeEnable())
		{
			// The ID is replaced whenever either mode is on; no option keeps it visible.
			userID = Wizard.Data.SystemText.Get("VideoHosting_0081");
		}
		return userID;
	}

	// Flags
	public static void OnStartRecording() {
		// The HUD is notified only if present, but the persisted IsRecording bit is set
		// regardless.
		VideoHostingHUD uiHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		if (null != uiHUD) {
			uiHUD.OnStartRecording();
		}

		SetOptionFlagFromPlayerPrefs(Option.IsRecording, true);
	}

	public static void OnFinishRecording() {

		VideoHostingHUD uiHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		if (null != uiHUD) {
			uiHUD.OnFinishRecording();
		}

		// Clearing AutoPauseRecording keeps a later AutoResumeRecording from acting on a finished
		// recording.
		SetOptionFlagFromPlayerPrefs(Option.AutoPauseRecording, false);
		SetOptionFlagFromPlayerPrefs(Option.IsRecording, false);
	}

	public static void OnPauseRecording() {

		VideoHostingHUD uiHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		if (null != uiHUD) {
			uiHUD.OnPauseRecording();
		}
	}

	public static void OnResumeRecording() {

		VideoHostingHUD uiHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		if (null != uiHUD) {
			uiHUD.OnResumeRecording();
		}
	}

	public static void OnStartUploadRecording() {
	}

	public static void OnFinishUploadRecording(string strVideoId, string strUrl) {
	}

	// HUD
	public static void OnCameraStartedSession()
	{
		// A camera session start re-checks whether the adjust switch may be enabled.
		FaceCameraAdjustSwitch();
	}

	public static void OnCameraStoppedSession()
	{
		VideoHostingHUD vhHUD	= UIManager.GetInstance().GetVideoHostingHUD();
		if (null != vhHUD) {
			// Ends any adjustment in progress before disabling the switch.
			vhHUD.EndFaceCameraAdjust();
			vhHUD.SetFaceCameraAdjustSwitchEnable(false);
		}
	}

	public static void OnSoftwareReset() {
		
		// Pauses publishing and stops recording with their flags saved, then turns off face camera
		// and microphone for both.
		AutoPausePublishing(true);
		AutoStopRecording(true);
		
		VideoHostingManager.instance.SetRecordingFaceCameraMicrophoneStatus(false, false);
		VideoHostingManager.instance.SetPublishingFaceCameraMicrophoneStatus(false, false);
	}


/*===========================================================================*/
// ダイアログ
/*===========================================================================*/

	private static DialogBase _CreateVideoHostingDialogCommon(string strKeyTitle, string strKeyText) {
		// OK-only overload with no button-text keys, so the buttons keep their existing labels.
		return _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, strKeyTitle, strKeyText, "", "");
	}

	private static DialogBase _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout layout, string strKeyTitle, string strKeyText, string strKeyButton1, string strKeyButton2) {
		Wizard.SystemText	system	= Wizard.Data.SystemText;
		DialogBase db				= UIManager.GetInstance().CreateDialogClose();
		db.SetSize(DialogBase.Size.S);
		db.SetButtonLayout(layout);
		db.SetTitleLabel(system.Get(strKeyTitle));
		db.SetText(system.Get(strKeyText));
		// Both keys set two labels, the first key alone sets one, and an empty first key sets none
		// even if a second is given.
		if (!String.IsNullOrEmpty(strKeyButton1) && !String.IsNullOrEmpty(strKeyButton2) ) {
			db.SetButtonText(system.Get(strKeyButton1), system.Get(strKeyButton2));
		}
		else if (!String.IsNullOrEmpty(strKeyButton1) ) {
			db.SetButtonText(system.Get(strKeyButton1));
		}
		// Depth is applied last, so callers can raise it afterwards, as CreateDialogStopRecording
		// does.
		db.SetPanelDepth(VIDEOHOSTING_DIALOG_OVERLAY_DEPTH);

		return db;
	}

	public static void CreateDialogNotHasRecordedData() {
		_CreateVideoHostingDialogCommon("Common_0021", "VideoHosting_0075");
	}

	public static void CreateDialogStopRecording(bool isUseUploadButton, bool isTimeOut) {
		// With an upload button, the dialog offers two buttons; isTimeOut picks the timeout text
		// in both branches. Either way, depth is raised to the AUTOSTOP value.
		if (isUseUploadButton) {
			string strKeyText		= !isTimeOut ? "VideoHosting_0051" : "VideoHosting_0049";
			string strKeyButton2	= "VideoHosting_0021";

			DialogBase db = _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.BlueBtn_CancelBtn, "Common_0021", strKeyText, "Common_0004", strKeyButton2 );
			db.onPushButton2 += delegate()
			{
				// The upload is delayed by DELAY_UPLOAD_SEC through a coroutine run on the
				// singleton.
				instance.StartCoroutine( Timer.DelayMethod(DELAY_UPLOAD_SEC, _DelayUpload) );
			};

			// 設定ボタンを押した矢先なので深度を高く
			db.SetPanelDepth(VIDEOHOSTING_DIALOG_OVERLAY_DEPTH_AUTOSTOP);
		}
		else {
			string strKeyText	= !isTimeOut ? "VideoHosting_0050" : "VideoHosting_0024";
			DialogBase db = _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, "Common_0021", strKeyText, "Common_0004", "");

			// 設定ボタンを押した矢先なので深度を高く
			db.SetPanelDepth(VIDEOHOSTING_DIALOG_OVERLAY_DEPTH_AUTOSTOP);
		}
	}

	private static void _CreateDialogStopPublishing(bool isTimeOut) {
		string strKeyText = string.Empty;
		// isTimeOut picks the timeout text over the normal stop text.
		if (isTimeOut) {
			strKeyText = "VideoHosting_0039";
		}
		else {
			strKeyText = "VideoHosting_0040";
		}
		_CreateVideoHostingDialogCommon("Common_0021", strKeyText);
	}

	public static void CreateDialogNotSupported() {
		_CreateVideoHostingDialogCommon("Error_0001", "VideoHosting_0080");
	}

	public static void CreateDialogInvalidOperation() {
		string strKeyText = string.Empty;
		// Publishing takes precedence over recording when choosing the text.
		if (VideoHostingManager.instance.IsPublising()) {
			strKeyText = "VideoHosting_0067";
		}
		else
		if (VideoHostingManager.instance.IsRecording()) {
			strKeyText = "VideoHosting_0068";
		}
		_CreateVideoHostingDialogCommon("Common_0021", strKeyText);
	}

	public static void CreateDialogPrivacyAccount() {
		string strKeyText = string.Empty;
		if (VideoHostingManager.instance.IsPublising() )
		{
			strKeyText = "VideoHosting_0057";
		}
		else
		if (VideoHostingManager.instance.IsRecording() )
		{
			strKeyText = "VideoHosting_0056";
		}
		_CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, "Common_0021", strKeyText, "Common_0004", "");
	}

	public static void CreateDialogAchievementEnter() {
		string strKeyText = string.Empty;
		if (VideoHostingManager.instance.IsPublising() )
		{
			strKeyText = "VideoHosting_0072";
		}
		else
		if (VideoHostingManager.instance.IsRecording() )
		{
			strKeyText = "VideoHosting_0068";
		}
		_CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, "Common_0021", strKeyText, "Common_0004", "");
	}

	// 克ショップ遷移
	public static void CreateDialogPrivacyBuyCrystalEnter( System.Action cbPushOK ) {

		// db stays null when neither session is active, so no dialog is shown and cbPushOK never
		// runs.
		DialogBase db = null;
		if (VideoHostingManager.instance.IsPublising() ) {
			string strKeyTitle	= "VideoHosting_0078";
			string strKeyText	= "VideoHosting_0054";
			string strKeyButton	= "VideoHosting_0063";
			db = _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.BlueBtn_CancelBtn, strKeyTitle, strKeyText, strKeyButton, "");

			// In publishing, button 1 pauses publishing with the flag saved, so
			// CreateDialogPrivacyBuyCrystalExit can resume it later.
			db.onPushButton1 += delegate() {
				AutoPausePublishing(true);
			};
		}
		else
		if (VideoHostingManager.instance.IsRecording() ) {
			string strKeyTitle	= "VideoHosting_0079";
			string strKeyText	= "VideoHosting_0052";
			string strKeyButton	= "VideoHosting_0048";
			db = _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.BlueBtn_CancelBtn, strKeyTitle, strKeyText, strKeyButton, "");

			// In recording, button 1 stops recording without saving the AutoStopRecording flag.
			db.onPushButton1 += delegate() {
				AutoStopRecording(false);
			};
		}

		if ( null == db ) { return; }

		if ( null != cbPushOK ) {
			// Added after the pause or stop handler, so cbPushOK runs after it, in subscription
			// order.
			db.onPushButton1 += cbPushOK;
		}
	}

	// 克ショップからの復帰
	public static void CreateDialogPrivacyBuyCrystalExit() {

		DialogBase db	= _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, "Common_0021", "VideoHosting_0055", "Common_0004", "");
		// Closing this dialog calls AutoResumePublishing, which resumes only a pause that was made
		// automatically.
		db.OnClose	    = db.OnClose + AutoResumePublishing;
	}

	public static void CreateDialogPrivacyAutoStopRecordingTitle(System.Action cbPushOK) {

		DialogBase db = _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, "Common_0021", "VideoHosting_0066", "Common_0004", "");
		// cbPushOK runs when the dialog closes, not on the button press itself.
		db.OnClose += cbPushOK;
	}
	public static void CreateDialogPrivacyAutoPausePublishingTitle(System.Action cbPushOK) {

		DialogBase db = _CreateVideoHostingDialogCommon(DialogBase.ButtonLayout.OkBtn, "Common_0021", "VideoHosting_0065", "Common_0004", "");
		db.OnClose += cbPushOK;
	}

}

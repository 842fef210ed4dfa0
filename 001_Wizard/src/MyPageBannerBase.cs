/*
 * Provides the shared machinery for my-page banner boards: the banner list, one-time creation,
 * asset loading and release, and mapping a banner's Click and Status strings to an action.
 * CreateMyPageBanner runs CreateBanner on UIManager's coroutine runner, which awaits the
 * subclass's CreateBannerImage, marks creation finished and applies any visibility requested
 * earlier through SetActive. InitializeEventHandler gives each banner item its texture and a click
 * handler. Four Click values open dialogs or deck introductions here. Every other value goes to
 * SceneChangeBySetting, which opens web views, the purchase screen, the arena, a lottery page,
 * missions or a generic scene transition. BannerInfo reads one banner from JSON, and OnDestroy
 * releases the loaded images and stops unfinished creation.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Lottery;

public abstract class MyPageBannerBase : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated inside the info dialog to show a banner's list of images.
	/// </summary>
	[SerializeField] private Wizard.BannerDialog _prefabDialogMypageBanner;
	[SerializeField] private GameObject _deckIntroductionPrefab;
	[SerializeField] protected GameObject _bannerImagePrefab = null;
	/// <summary>
	/// Filled by the subclass's CreateBannerImage; null until then, which IsEnableBanner treats as
	/// no banners.
	/// </summary>
	protected			List<BannerInfo>	_bannerList;

	/// <summary>
	/// Asset paths loaded by LoadBannerImage, released as one group in OnDestroy.
	/// </summary>
	private List<string> _loadAssetList;

	/// <summary>
	/// バナー生成が完了したかどうか
	/// </summary>
	private bool _isCreateEnd;

	public bool IsCreateEnd
	{
		get { return _isCreateEnd; }
	}

	/// <summary>
	/// Set once creation has started, so CreateMyPageBanner never starts it twice.
	/// </summary>
	private bool _isCreate;
	/// <summary>
	/// While true, Show and Hide leave the board's visibility unchanged.
	/// </summary>
	public bool _isFirstTips{ private get; set; }

	/// <summary>
	/// 表示するバナーが存在するかどうか
	/// </summary>
	public bool IsEnableBanner
	{
		get
		{
			if (_bannerList == null || _bannerList.Count == 0)
			{
				return false;
			}
			return true;
		}
	}

	// バナーアクティブ状態
	private bool _isActive = true;

	private const int BANNER_IMAGE_DEPTH = 5;

	private Coroutine _createCoroutine = null;

	#region - Method -

	/// <summary>
	/// バナーの作成を始める
	/// </summary>
	public void CreateMyPageBanner()
	{
		if (!_isCreate)
		{
			// Runs on UIManager rather than on this component, so creation keeps running while
			// this object is inactive; Unity stops coroutines on a deactivated object. OnDestroy
			// stops it explicitly for the same reason.
			_createCoroutine = UIManager.GetInstance().StartCoroutine(CreateBanner());
			_isCreate = true;
		}
	}

	/// <summary>
	/// バナーの作成を行う
	/// </summary>
	/// <returns></returns>
	private IEnumerator CreateBanner()
	{
		//バナーを生成する
		yield return CreateBannerImage();
		
		// Set even when there are no banners, so SetActive applies its rules after creation in
		// every case.
		_isCreateEnd = true;

		_createCoroutine = null;
		
		if (!IsEnableBanner)
		{
			yield break;
		}
		
		if (_bannerList.Count > 0)
		{
			// Applies the visibility last requested before creation finished.
			SetActive(_isActive);
		}
	}

	private void Start()
	{
		_loadAssetList = new List<string>();
	}

	/// <summary>
	/// 継承クラスで実装されたバナーの生成処理
	/// </summary>
	/// <returns></returns>
	protected abstract IEnumerator CreateBannerImage();

	/// <summary> バナーを表示する </summary>
	public void Show()
	{
		if (_isFirstTips)
		{
			return;
		}
		gameObject.SetActive(true);
	}

	/// <summary> バナーを非表示にする </summary>
	public void Hide()
	{
		if (_isFirstTips)
		{
			return;
		}
		gameObject.SetActive(false);
	}

	public void SetActive(bool inActive)
	{
		// Before creation ends the value is only stored. Afterwards, an empty banner list keeps
		// the board hidden whatever is requested.
		_isActive = inActive;
		
		if (_isCreateEnd)
		{
			//バナーが存在しない場合はバナーボードの表示をいつでも切る
			if (!IsEnableBanner)
			{
				gameObject.SetActive(false);
				_isActive = false;
			}
			else
			{
				gameObject.SetActive(inActive);
				_isActive = inActive;
			}
		}
		else
		{
			_isActive = inActive;
		}
	}

	/// <summary>
	/// バナー画像を読み込む
	/// </summary>
	/// <returns></returns>
	protected IEnumerator LoadBannerImage()
	{
		//バナーが存在しない場合は何もしない
		if (!IsEnableBanner) yield break;
		
		_loadAssetList = new List<string>();
		var loadImagePath = new List<string>();
		for (var i = 0; i < _bannerList.Count; i++)
		{
			// One path per banner, built from its image name with the last argument false;
			// InitializeEventHandler later loads the same name with that argument true.
			loadImagePath.Add(Toolbox.ResourcesManager.GetAssetTypePath(_bannerList[i].ImageName, ResourcesManager.AssetLoadPathType.UiDownLoad, false));
		}
		yield return UIManager.GetInstance().StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadImagePath, null, true));
		
		// Recorded only after the group load completes, so OnDestroy releases exactly the paths
		// that were requested.
		_loadAssetList.AddRange(loadImagePath);
	}

    public static void SceneChangeBySetting (string click, string status)
	{
		// Compares Click against fixed strings in order; Status is passed along as a web view id,
		// a URL, a purchase argument or a page name. For "lottery" it must be an integer string.
		if (click == "announce")
		{
			var se = GameMgr.GetIns().GetSoundMgr();
			se.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().OpenAnnounceWebView(status);
		}
		else if (click == "crystal")
		{
			var se = GameMgr.GetIns().GetSoundMgr();
			se.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().createBuyCrystal(false, status);
		}
		else if (click == "colosseum")
		{
			var se = GameMgr.GetIns().GetSoundMgr();
			se.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			OpenColosseumRound();
		}
		else if (click == "dialog_text")
		{
			OnClickDialogText(status);
		}
		else if (click == "lottery")
		{
			OnClickIncentiveCampaign(int.Parse(status));
		}
		else if (click == "beginner_mission")
		{
			OnClickBeginnerMission();
		}
		else if (click == "webview")
		{
			var se = GameMgr.GetIns().GetSoundMgr();
			se.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var url = status;
			UIManager.GetInstance().OpenWebviewWithPageId(url);
		}
		else if (click == "webview_limited")
		{
			var se = GameMgr.GetIns().GetSoundMgr();
			se.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var url = status;
			UIManager.GetInstance().OpenWebViewDirectly(url, true);
		}
		else if (click == "special_crystal")
		{
			OnClickLegendCrystal(status);
		}
		else
		{
            // Any other Click value acts only if it names a known transition. Status is applied as
            // the transition's Status only when it parses as an integer; otherwise it is left
            // unset.
            if (SceneTransition.TransitionData.HasTransitionData(click))
			{
				var nextScene = new SceneTransition.TransitionData(click);
				int intResult;
				if (int.TryParse(status, out intResult))
				{
					nextScene.Status = intResult;
				}

				var se = GameMgr.GetIns().GetSoundMgr();
				se.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				SceneTransition.ChangeScene(nextScene);
			}
		}
	}

	protected void InitializeEventHandler(GameObject go, BannerInfo bannerInfo)
	{
		// 画像を設定
		UITexture mainTexture = go.GetComponent<UITexture>();
		// Sets the texture and draw depth before assigning the click handler; onClick is assigned
		// with '=', replacing any earlier handler, and each lambda keeps its own bannerInfo.
		mainTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(bannerInfo.ImageName, ResourcesManager.AssetLoadPathType.UiDownLoad, true), true);
		mainTexture.depth = BANNER_IMAGE_DEPTH;

		switch (bannerInfo.Click)
		{
			case "dialog_info":
			{
				UIEventListener.Get(go).onClick = (gameobject) => { OnClickDialogInfo(bannerInfo); };
				break;
			}
			case "dialog":
			{
				UIEventListener.Get(go).onClick = (gameobject) => { OnClickDialog(bannerInfo); };
				break;
			}
			case "deck_intro_rotation":
			{
				UIEventListener.Get(go).onClick = (gameobject) => { OnClickDeckIntroduction(bannerInfo.Status, Wizard.Format.Rotation); };
				break;
			}
			case "deck_intro_unlimited":
			{
				UIEventListener.Get(go).onClick = (gameobject) => { OnClickDeckIntroduction(bannerInfo.Status, Wizard.Format.Unlimited); };
				break;
			}
			default:
			{
				UIEventListener.Get(go).onClick = (gameobject) =>
				{
					SceneChangeBySetting(bannerInfo.Click, bannerInfo.Status);
				};
				break;
			}
		}
	}

	#region バナーごとのコールバック

	private static void OpenColosseumRound()
	{
		var task = new ColosseumEntryInfoTask();
		//コロシアム情報を取得
		UIManager.GetInstance().StartCoroutine(
			Toolbox.NetworkManager.Connect(task,
				ColosseumEntryInfoConnectSuccess,
				null,
				null));
	}

	//　コロシアム情報取得後
	private static void ColosseumEntryInfoConnectSuccess(NetworkTask.ResultCode error)
	{
		var isDeckEdit = false;

		// Two-pick entries go to the deck screen once joined; other rules also need a registered
		// deck. Otherwise the player is sent to the arena top instead.
		if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
		{
			//ドラフトで参加しているか
			if (Data.ArenaData.ColosseumData.isJoin) isDeckEdit = true;
		}
		else
		{
			//ドラフト以外で、参加＋デッキ作成まで終わっていたら
			//戦闘デッキに遷移　それ以外はデッキの参加登録
			if (Data.ArenaData.ColosseumData.isJoin && Data.ArenaData.ColosseumData.IsDeckEntry)
				isDeckEdit = true;
		}

		if (isDeckEdit)
		{
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum);
		}
		//デッキ編集能でない場合はコロシアムのトップに戻る
		else
		{
			MyPageMenu.Instance.GoToColosseum();
			MyPageMenu.Instance.ChangeMenu(3, true);
		}
	}

	private void OnClickDeckIntroduction(string status, Wizard.Format format)
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		// Status holds the deck id here and must be an integer string.
		var id = int.Parse(status);
		DeckIntroduction.Create(_deckIntroductionPrefab, MyPageMenu.Instance.HomeMenu.ContentsRoot, id, format);
	}

	private static void OnClickIncentiveCampaign(int no)
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		LotteryPage.ChangeSceneLotteryPage(no);
	}

	private static void OnClickBeginnerMission()
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		//遷移
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BeginnerMission);
	}

	private void OnClickDialogInfo(BannerInfo bannerInfo)
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		// Each name in ImagePaths is resolved under the info download path, and the dialog is
		// built only after the whole group has loaded.
		var listBannerName = bannerInfo.ImagePaths;
		var listImagePaths = new List<string>();
		for (int i = 0; i < listBannerName.Count; i++)
		{
			listImagePaths.Add(Toolbox.ResourcesManager.GetAssetTypePath(listBannerName[i], ResourcesManager.AssetLoadPathType.UiDownLoadInfo, false));
		}

		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(
			listImagePaths,
			() =>
			{
				var dialog = UIManager.GetInstance().CreateDialogClose();
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(Data.SystemText.Get("Common_0036"));
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				
				//バナーのパネルより背面に持ってくる
				dialog.SetPanelDepth(0);
				
				// ダイアログが閉じたら情報画像のAssetBundleを破棄する
				dialog.OnClose += () =>
				{
					// The images are released when this dialog closes, so each opening loads and
					// frees its own group.
					Toolbox.ResourcesManager.RemoveAssetGroup(listImagePaths);
				};
				
				//ダイアログのバナー設定
				var bannerDialog = Instantiate<Wizard.BannerDialog>(_prefabDialogMypageBanner);
				dialog.SetObj(bannerDialog.gameObject);
				var listTexture = new List<Texture>();
				for (var i = 0; i < listBannerName.Count; i++)
				{
					listTexture.Add(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(listBannerName[i], ResourcesManager.AssetLoadPathType.UiDownLoadInfo, true), true) as Texture);
				}
				bannerDialog.Init(listTexture, null, null);
			},
			true);
	}

	private void OnClickDialog(BannerInfo bannerInfo)
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		//投票情報を取り出す
		var task = new VoteDataTask();
		// For vote banners, Status holds the vote id and must be an integer string.
		var voteId = int.Parse(bannerInfo.Status);
		task.SetParameter(voteId);


		StartCoroutine(Toolbox.NetworkManager.Connect(task, (_) =>
			{
				var dialog = UIManager.GetInstance().CreateDialogClose(true);
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(Data.VoteInfo.title_text);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				dialog.SetFadeButtonEnabled();

				//投票処理結果を処理
				if (Data.VoteInfo.is_vote)
				{
					dialog.SetText(string.Format(Data.VoteInfo.after_content_text, Data.VoteInfo.vote_name), false);
				}
				else
				{
					//事前に必要データをダウンロード
					GameMgr.GetIns().GetPrefabMgr().Load("UI/layoutParts/Dialog/DialogWinnerPost");
				
					//キューカーソル押下用のダイアログを設定
					var winnerPostDialog = GameMgr.GetIns().GetPrefabMgr().Get("UI/layoutParts/Dialog/DialogWinnerPost");

					// Takes the card template from the prefab before instantiation; each vote
					// target button below is cloned from it.
					var dialogCard = winnerPostDialog.GetComponent<NguiObjs>().objs[1];

					//最後の通信が行われた時にダイアログを閉じるデリゲート
					System.Action OnFinishPost = () =>
					{
						dialog.Close();

						var endDialog = UIManager.GetInstance().CreateDialogClose(false);
						endDialog.SetSize(DialogBase.Size.S);
						endDialog.SetPanelDepth(0);
						endDialog.SetTitleLabel(Data.VoteInfo.title_text);
						endDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
						endDialog.SetFadeButtonEnabled();
						endDialog.SetText(Data.SystemText.Get("Dia_Vote_002"), false);
					};

					
					//ダイアログを生成
					winnerPostDialog = NGUITools.AddChild(dialog.gameObject, winnerPostDialog);

					var parts = winnerPostDialog.GetComponent<NguiObjs>();
					var scrollViewObj = parts.objs[0];

					parts.labels[0].text = Data.VoteInfo.before_content_text;
					foreach (var keyValue in Data.VoteInfo.vote_target_list)
					{
						//カードの生成
						var postButton = Instantiate(dialogCard);
						var objs = postButton.GetComponent<NguiObjs>();
						
						postButton.transform.parent = scrollViewObj.transform;
						postButton.transform.localScale = dialogCard.transform.localScale;
						// The target's key is stored as the button name so OnSelectPost can parse
						// it back into the id.
						postButton.name = keyValue.Key.ToString();

						objs.labels[0].text = keyValue.Value;
						
						postButton.gameObject.SetActive(true);
						
						//選択可能にする
						objs.buttons[0].onClick.Add(new EventDelegate(() =>
						{
							OnSelectPost(voteId, postButton, OnFinishPost);
						}));
					}
					scrollViewObj.GetComponent<UIScrollView>().ResetPosition();
				}
			}
			, null, null));
	}

	private static void OnClickDialogText(string status)
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		var systemText = Data.SystemText;
		var dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetSize(DialogBase.Size.XL);

		// Only one status value gets a title, text and an OK action that fetches data and then
		// branches on whether the data has already been moved.
		switch (status)
		{
			case "netease":
			{
				dialog.SetTitleLabel(systemText.Get("Account_0111"));
				dialog.SetText(systemText.Get("Account_0112"), false);

				dialog.onPushButton1 = () =>
				{
					var task = new GetDataTranslateTask();

					UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, (_) =>
					{
						NtDataTranslateManager mgr = NtDataTranslateManager.GetInstance();
						//既に移行済みの場合
						if (mgr.isTranslate)
						{
							//再注意喚起
							mgr.ShowRebind();
						}
						else
						{
							//移行処理
							mgr.HongKongMacaoUserConfirm();
						}
					}, null, null));
				};

				dialog.SetOnClickUrl();
				
				break;
			}
		}
	}

	private static void OnClickLegendCrystal(string status)
	{
		var se = GameMgr.GetIns().GetSoundMgr();
		se.PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		// The page must be set before the dialog is created so the dialog opens on it.
		SpecialCrystalDialog.SetDefaultOpenPage(status);
		UIManager.GetInstance().CreateLegendCrystalDialog();
	}

	//キューカーソルの選択が行われた場合
	private void OnSelectPost(int voteId, GameObject cardObject, System.Action callback)
	{
		var voteTargetId = int.Parse(cardObject.name);
		var dialog1 = UIManager.GetInstance().CreateDialogClose(true);
		dialog1.SetSize(DialogBase.Size.S);
		dialog1.SetTitleLabel(Data.VoteInfo.title_text);
		dialog1.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog1.SetFadeButtonEnabled();
		// A high panel depth draws this confirmation above the vote dialog it was opened from.
		dialog1.SetPanelDepth(2000);
		dialog1.SetText(string.Format(Data.SystemText.Get("Dia_Vote_001"), Data.VoteInfo.vote_target_list[voteTargetId]), false);

		//選択したキューカーソルを登録する
		dialog1.onPushButton1 = () =>
		{
			var task = new VoteTask();
			task.SetParameter(voteId, voteTargetId);

			// The callback, which closes the vote dialog and shows the completion message, runs
			// only after the vote request succeeds.
			StartCoroutine(Toolbox.NetworkManager.Connect(task, _ => callback.Call(), null, null));
		};
	}

	#endregion

	#region データ構造
	public class BannerInfo
	{
		public string ImageName;                // 画像名
		public string Click;                    // クリック時処理
		public string Status;                   // 画面状態
		/// <summary>
		/// Seconds a banner stays centered before MyPageBanner advances it automatically; 5 unless
		/// the JSON gives change_time.
		/// </summary>
		public float _changeTime = 5f;          // 画像変化間隔
		
		public List<string> ImagePaths;

		public bool NeedBadge;                  // バッジ消すやつ出す必要ある奴

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}
			var other = obj as BannerInfo;
			
			// ImagePaths is not compared. GetHashCode uses three of the compared fields, so two
			// banners that are equal also give equal hash codes.
			if (ImageName == other.ImageName
				&& Click == other.Click
				&& Status == other.Status
				&& _changeTime == other._changeTime
			    && NeedBadge == other.NeedBadge)
			{
				return true;
			}

			return false;
		}
		
		public override int GetHashCode()
		{
			return ImageName.GetHashCode() ^ Click.GetHashCode() ^ Status.GetHashCode();
		}

		public void Parse(LitJson.JsonData json)
		{
			// image_name, click and status are read without checks, so they are required keys.
			ImageName = json["image_name"].ToString();
			Click = json["click"].ToString();
			Status = json["status"].ToString();

			//画像を配列で持たない場合はここまで
		    if (json.Keys.Contains("image_paths") && json["image_paths"] != null && json["image_paths"].Count != 0)
			{
				ImagePaths = new List<string>();
			    var imagePaths = json["image_paths"];
				for (var i = 0; i < imagePaths.Count; i++)
				{
					ImagePaths.Add(imagePaths[i].ToString());
				}
			}

			if (json.Keys.Contains("change_time"))
			{
				_changeTime = (float)json["change_time"].ToDouble();
			}
			
			if (json.Keys.Contains("has_reward"))
			{
				// Only the value 1 sets the badge flag; any other value leaves it false.
				NeedBadge = json["has_reward"].ToInt() == 1;
			}
		}
	}
	#endregion
	#endregion
    
    protected void OnDestroy()
    {
	    if (_loadAssetList != null && _loadAssetList.Count > 0)
	    {
		    // Releases the group loaded by LoadBannerImage; the count check skips boards whose
		    // load never finished.
		    Toolbox.ResourcesManager.RemoveAssetGroup(_loadAssetList);
	    }
	    
	    if (_createCoroutine != null)
	    {
		    UIManager.GetInstance().StopCoroutine(_createCoroutine);
	    }
    }
}

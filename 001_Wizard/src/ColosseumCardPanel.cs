/*
 * My-page card for the colosseum. While the colosseum period runs, Update counts _updateTimer
 * down. When it drops below zero, Update recomputes the time left in the current stage, fills the
 * name, title, round and time labels, and toggles the free-entry icons on the card, the footer and
 * the my page. The timer is then reset to the next whole-minute boundary; NowUpdate forces a
 * refresh on enable, on resume and on a permission change. After the stage end has passed, it
 * requests entry info from the server, and on success it refreshes again half a second later.
 * Label colours are reapplied every frame according to special mode.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// コロシアム参加情報カード
/// </summary>
class ColosseumCardPanel : MyPageCardPanel
{
	#region 定数
	/// <summary>
	/// 1分の秒数
	/// </summary>
	private const int SECONDS_PER_MINUTE = 60;

	/// <summary>
	/// タスク終了後、次のタスク開始までのインターバル(秒)
	/// </summary>
	private const float SECONDS_TASK_END_NEXT_INTERVAL = 0.5f;
	#endregion

	#region プロパティ

	/// <summary>
	/// 参加情報カードの情報表示部分
	/// </summary>
	[SerializeField]
	private GameObject _infoRoot = null;

	/// <summary>
	/// 情報タイトルラベル
	/// </summary>
	[SerializeField]
	private UILabel _infoTitleLabel = null;

	/// <summary>
	/// 次のラウンドラベル
	/// </summary>
	[SerializeField]
	private UILabel _infoNextRoundLabel = null;

	/// <summary>
	/// 時間ラベル
	/// </summary>
	[SerializeField]
	private UILabel _infoTimeLabel = null;

	/// <summary>
	/// コロシアム名ラベル
	/// </summary>
	[SerializeField]
	private UILabel _nameLabel = null;

	/// <summary>
	/// 無料参加中アイコン
	/// </summary>
	[SerializeField]
	private GameObject _freeEntryIcon = null;

	/// <summary>
	/// ラインスプライト
	/// </summary>
	[SerializeField]
	private UISprite _panelLineSprite = null;


	/// <summary>
	/// 次の更新までの残り時間(秒)
	/// </summary>
	private float _updateTimer;

	/// <summary>
	/// Gates only the card's own free-entry icon; the footer and my-page icons ignore it.
	/// </summary>
	private bool _isFreeEntryIconDisplayPermission;

	#endregion

	#region メソッド

	public override void CheckMaintenanceType()
	{
		base.CheckMaintenanceType();

		// The info area is hidden while this card's maintenance type is in the my-page maintenance
		// list.
		if (Data.MyPage.data.maintenance_code_list.Contains(maintenanceType))
		{
			_infoRoot.SetActive(false);
		}
		else
		{
			_infoRoot.SetActive(true);
		}
	}

	public void SetIconDisplayPermission(bool isPermission)
	{
		_isFreeEntryIconDisplayPermission = isPermission;
		NowUpdate();
	}
	#endregion

	#region プロパティ
	/// <summary>
	/// Assigned from outside and dereferenced in Update during the colosseum period, so it must be
	/// set before then.
	/// </summary>
	public GameObject MyPageFreeEntryIcon
	{
		private get;
		set;
	}
	#endregion

	#region リソースパス取得

	public override string GetResourcePath(bool isfetch)
	{
		// Special mode loads a different UI asset path.
		if (!Data.ArenaData.ColosseumData.IsSpecialMode)
		{
			return base.GetResourcePath(isfetch);
		}
		else
		{
			// スペシャルモードで、リソースを上書きされている
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath("menu_arena_colosseum_special", Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, isfetch);
		}
	}
	#endregion

	#region 内部
	#region 更新

	/// <summary>
	/// 強制更新
	/// </summary>
	public void NowUpdate()
	{
		// Zero makes the next Update's decrement go below zero, but only while the colosseum
		// period is active.
		_updateTimer = 0;
	}

	/// <summary>
	/// 有効化
	/// </summary>
	void OnEnable()
	{
		NowUpdate();
	}

	/// <summary>
	/// アプリケーションのポーズ
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		// Refreshes on resume, because time may have passed while the app was paused.
		if (!pause)
		{
			NowUpdate();
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		var colosseumData = Data.ArenaData.ColosseumData;

		// コロシアム開催期間中
		if (colosseumData.IsColosseumPeriod)
		{
			_updateTimer -= Time.deltaTime;

			// タイマー更新
			if (_updateTimer < 0)
			{
				SystemText systemText = Data.SystemText;

				// Estimates the current server time: the synced server time
				// RemainingServerUnixTime plus local seconds elapsed since RemainingSinceTime.
				double remaining = colosseumData.RemainingServerUnixTime + Time.realtimeSinceStartup - colosseumData.RemainingSinceTime;

				// Aligns the next refresh to a minute boundary: remaining 125.4 gives 60 - 5.4 =
				// 54.6 seconds.
				_updateTimer = (float)(SECONDS_PER_MINUTE - remaining % SECONDS_PER_MINUTE);

				_nameLabel.text = colosseumData.Name;

				string formatStr;

				string dayLeftStr;
				string hourLeftStr;
				string minuteLeftStr;

				// Round and voting periods use different text id sets for the day, hour and minute
				// formats.
				if (colosseumData.IsRoundPeriod)
				{
					dayLeftStr = "Colosseum_0044";
					hourLeftStr = "Colosseum_0057";
					minuteLeftStr = "Colosseum_0058";
				}
				else
				{
					dayLeftStr = "Colosseum_0059";
					hourLeftStr = "Colosseum_0060";
					minuteLeftStr = "Colosseum_0061";
				}

				//currentStageイベント期間終了
				if (remaining > colosseumData.RemainingUnixTime)
				{
                    formatStr = systemText.Get(minuteLeftStr, new string[] { "0" });

                	//FinalStageは「終了」まで更新しない
					if (colosseumData.StageNo != ArenaColosseum.eStageNo.FinalStage || (!colosseumData.IsRoundPeriod && colosseumData.IsColosseumPeriod))
					{
						var task = new ColosseumEntryInfoTask();
						UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, ColosseumEntryInfoTaskSuccess));
					}
				}
				else
				{
					double leftUnixTime = colosseumData.RemainingUnixTime - remaining;

					// Minutes round up and hours and days truncate: 1500 s shows 26 minutes, 7200
					// s shows 2 hours and 90000 s shows 1 day.
					if (leftUnixTime < 3600)
					{
                        formatStr = systemText.Get(minuteLeftStr, new string[] { ((int)(leftUnixTime / 60) + 1).ToString() });
					}
					else if (leftUnixTime < 86400)
					{
                        formatStr = systemText.Get(hourLeftStr, new string[] { ((int)(leftUnixTime / 3600)).ToString() });
					}
					else
					{
                        formatStr = systemText.Get(dayLeftStr, new string[] { ((int)(leftUnixTime / 86400)).ToString() });
					}
				}

				// ラウンド期間中
				if (colosseumData.IsRoundPeriod)
				{
					string colosseumTitleStr;
					if (colosseumData.StageNo == ArenaColosseum.eStageNo.FinalStage)
					{
						colosseumTitleStr = systemText.Get("Colosseum_0062", new string[] { systemText.Get("Colosseum_0008") });
					}
					else
					{
						// Non-final stages are labelled with the numeric value of the StageNo
						// enum.
						colosseumTitleStr = systemText.Get("Colosseum_0062", new string[] { systemText.Get("Colosseum_0007", new string[] { ((int)(colosseumData.StageNo)).ToString() }) }); ;
					}

					_infoTitleLabel.text = colosseumTitleStr;
					_infoNextRoundLabel.text = systemText.Get("Colosseum_0043");
					_infoTimeLabel.text = formatStr;

					if (_isFreeEntryIconDisplayPermission)
					{
						_freeEntryIcon.SetActive(colosseumData.IsFreeEntry);
					}
					else
					{
						_freeEntryIcon.SetActive(false);
					}

					// The footer and my-page icons follow IsFreeEntry regardless of
					// _isFreeEntryIconDisplayPermission.
					UIManager.GetInstance()._Footer.ArenaIconDisp(colosseumData.IsFreeEntry);
					MyPageFreeEntryIcon.SetActive(colosseumData.IsFreeEntry);
				}
				// 決戦投票所期間中
				else
				{
					string titleStr;
					if (colosseumData.StageNo == ArenaColosseum.eStageNo.Stage1)
					{
						titleStr = systemText.Get("Colosseum_0041");
					}
					else
					{
						titleStr = systemText.Get("Colosseum_0045");
					}

					string colosseumRoundStr;
					if (colosseumData.StageNo == ArenaColosseum.eStageNo.FinalStage)
					{
						colosseumRoundStr = systemText.Get("Colosseum_0042", new string[] { systemText.Get("Colosseum_0008") });
					}
					else
					{
						colosseumRoundStr = systemText.Get("Colosseum_0042", new string[] { systemText.Get("Colosseum_0007", new string[] { ((int)(colosseumData.StageNo)).ToString() }) }); ;
					}

					_infoTitleLabel.text = titleStr;
					_infoNextRoundLabel.text = colosseumRoundStr;
					_infoTimeLabel.text = formatStr;

					// Outside round periods, all three free-entry icons are hidden.
					_freeEntryIcon.SetActive(false);

					UIManager.GetInstance()._Footer.ArenaIconDisp(false);
					MyPageFreeEntryIcon.SetActive(false);
				}
			}
		}

		// Runs every frame, even outside the colosseum period.
		SetUILabelParam();
	}

	private void ColosseumEntryInfoTaskSuccess(Cute.NetworkTask.ResultCode inResult)
	{
		// Success shortens the wait to half a second instead of waiting for the minute boundary,
		// so the new data is shown soon.
		_updateTimer = SECONDS_TASK_END_NEXT_INTERVAL;
	}
	#endregion

	#region サーバー情報更新Setting
	private void SetUILabelParam()
	{
		if (!Wizard.Data.ArenaData.ColosseumData.IsSpecialMode)
		{
			_panelLineSprite.color = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_LINE_SPRITE_COLOR);

			TitleLabel.applyGradient = true;
			TitleLabel.gradientTop = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_TITLE_GRAD_TOP);
			TitleLabel.gradientBottom = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_TITLE_GRAD_BOTTOM);
			// ベース側効果が付いているものをoutline8に上書きする
			TitleLabel.effectStyle = UILabel.Effect.Outline8;
			TitleLabel.effectColor = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_TITLE_OUTLINE);

			// Normal mode clears the info title outline that special mode sets.
			_infoTitleLabel.effectStyle = UILabel.Effect.None;
		}
		else
		{
			_panelLineSprite.color = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_SP_LINE_SPRITE_COLOR);

			TitleLabel.applyGradient = true;
			TitleLabel.gradientTop = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_SP_TITLE_GRAD_TOP);
			TitleLabel.gradientBottom = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_SP_TITLE_GRAD_BOTTOM);
			// ベース側効果が付いているものをoutline8に上書きする
			TitleLabel.effectStyle = UILabel.Effect.Outline8;
			TitleLabel.effectColor = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_SP_TITLE_OUTLINE);

			_infoTitleLabel.effectStyle = UILabel.Effect.Outline8;
			_infoTitleLabel.effectColor = ColorCode.Get(eColorCodeId.CARD_PANEL_GP_SP_ROUND_INFO_OUTLINE);
		}
	}
	#endregion

	#endregion
}

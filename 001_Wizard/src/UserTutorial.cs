/*
 * Tracks tutorial progress as step codes spaced by ten, and the enum names the same codes.
 * TutorialStep returns tutorial_step, but first it may overwrite the field with TUTORIAL_END when
 * the step is at the gift or card-pack stage and MyPage lists a matching maintenance code. Update
 * changes the step only when the JSON carries tutorial_step.
 */
using LitJson;

/// <summary>
/// ユーザーチュートリアル情報データ構造
/// </summary>
public class UserTutorial : HeaderData
{
	public const int TUTORIAL_STEP0 = 1; // Step0 Op
	public const int TUTORIAL_STEP1 = 11; // Step1
	public const int TUTORIAL_STEP2 = 21; // Step2
	public const int TUTORIAL_STEP_RECEIVE_GIFT = 31; //プレゼント受け取り
	public const int TUTORIAL_STEP_BUY_CARD_PACK = 41; //カードパック購入
	public const int TUTORIAL_END = 100; // End

	// チュートリアルバトルの進行段階
	public enum TUTORIAL_STEP
	{
		BEF_BATTLE = TUTORIAL_STEP0,
		AFT_BATTLE = TUTORIAL_STEP1,
		BEF_CARDCOMP = TUTORIAL_STEP2,
		AFT_CARDCOMP = TUTORIAL_STEP_RECEIVE_GIFT,
		BEF_LAST = TUTORIAL_STEP_BUY_CARD_PACK,
	}

	public int    tutorial_step = 0; // チュートリアルのステップ
	public int    tutorial_replay_step = 0; // 再プレイ状態のチュートリアルステップ
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	public string affected_rows; // 変化した行

	// チュートリアル(アクション)のステップ番号
	public const int PRE_TUTORIAL_STEP = 0;
	public const int ENTER_USER_ID_ACTION_NUMBER = 1; //UserID入力済み
	public const int CLEARED_PROLOGUE_ACTION_NUMBER = 2; //プロローグ終了済み

	public bool NeedAllResource
	{
		get
		{
			// True from the gift step (31) onward, which includes 41 and 100.
			return tutorial_step >= TUTORIAL_STEP_RECEIVE_GIFT;
		}
	}

	/// <summary>
	/// tutorial_stepを取得するときにメンテナンス中の項目が混ざっている時には、強制的に100にする
	/// </summary>
	public int TutorialStep
	{
		get
		{
			switch (tutorial_step)
			{
				case TUTORIAL_STEP_RECEIVE_GIFT:
				case TUTORIAL_STEP_BUY_CARD_PACK:
					{
						if (Wizard.Data.MyPage.data != null && Wizard.Data.MyPage.data.maintenance_code_list != null)
						{
							bool isMaintenanceGift = Wizard.Data.MyPage.data.maintenance_code_list.Contains(Wizard.NetworkDefine.MAINTENANCE_TYPE.GIFT_MAINTENANCE);
							bool isMaintenanceShopCardPack = Wizard.Data.MyPage.data.maintenance_code_list.Contains(Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);
							if (isMaintenanceGift || isMaintenanceShopCardPack)
							{
								// The getter writes the field itself. After one read during gift
								// or card-pack maintenance, the stored step stays 100 until the
								// setter or Update changes it.
								tutorial_step = TUTORIAL_END;
							}
						}
					}
					break;
			}
			return tutorial_step;
		}
		set
		{
			tutorial_step = value;
		}
	}

	public void Update(JsonData data)
	{
		// When the key is absent, the current step is left untouched.
		if (data.Keys.Contains("tutorial_step"))
		{
			tutorial_step = data["tutorial_step"].ToInt();
		}
	}
}

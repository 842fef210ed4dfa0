/*
 * Reports the end of a battle from my page and reacts to the server's unfinished battle code.
 * Parse reads check_unfinished_battle as a type code, defaulting to 0, and passes any
 * treasure_info to the campaign battle win data. When the code is non-zero, it refreshes the class
 * and rank match parameters, both user_rank entries and the rank match win total. If stored my
 * page data shows an unfinished battle, it then opens an OK dialog chosen by the code and applies
 * any reward_list. A code of 0 changes nothing beyond treasure info.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using LitJson;
using UnityEngine;
using Utage;
using Debug = System.Diagnostics.Debug;

namespace Wizard
{
    public class MyPageFinishBattleTask : BaseTask
    {
        public MyPageFinishBattleTask()
        {
            type = ApiType.Type.MypageFinishBattle;
        }

        public void SetParameter()
        {
            var param = new BaseParam();
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;
            
            // This local has the same name as the task's type member, which holds the API type.
            // Here it holds only the response code.
            int type = 0;

            const string key = CheckUnfinishedBattleKey;
            // Both the key's presence and a non-null value are checked. A missing key or a JSON
            // null leaves type at 0 and skips the whole refresh below.
            if (ResponseData["data"].Keys.Contains(key) && ResponseData["data"][key] != null)
                type = ResponseData["data"][key].ToInt();

            if (ResponseData["data"].Keys.Contains(TreasureInfoKey))
            {
                var treasureInfoData = ResponseData["data"][TreasureInfoKey];
                // treasure_info is applied whatever the type code, including 0.
                if (treasureInfoData != null)
                    Data.MyPage.data.CampaignBattleWin.Parse(treasureInfoData);
            }

            if (type != 0)
            {
              
                // user_class_list, user_rank_match_list, user_rank and user_rank_match_total_win
                // are read without key checks. Any non-zero code therefore needs all of them in
                // the response.
                GameMgr.GetIns().GetDataMgr().SetClassPrm( ResponseData["data"]["user_class_list"],
                    ResponseData["data"]["user_rank_match_list"]);

                LoadDetail param = Data.Load.data;
            // クラス・レートデータ
            for (int i = 0; i < 2; i++)
            {
                UserRank rankData = param.user_rank[i];
                

                // データ更新
                JsonData jsonData2 = ResponseData["data"]["user_rank"][(i + 1).ToString()];
                rankData.Initialize(jsonData2);
	            
            }

            // ランクマッチ 連勝数
            param.user_info.RankMatchTotalWinCount = ResponseData["data"]["user_rank_match_total_win"].ToInt();
                
                // The flag comes from stored my page data, not from this response.
                if (Data.MyPage.data.IsExistUnfinishedBattle)
                {
                    DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
                    dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                    dialog.SetPanelDepth(15);
                    // Codes 1 to 4 choose their own texts. Any other non-zero code shows the same
                    // title and text as code 2.
                    switch (type)
                    {
                        case 1:
                            try
                            {
                                // Code 1 branches again on is_win 0, 1 or 2. Any other is_win
                                // value leaves the title and text unset here.
                                switch (ResponseData["data"]["is_win"].ToInt())
                                {
                                    case 0:
                                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                        dialog.SetText(Data.SystemText.Get("Battle_0478"), false);
                                        dialog.SetSize(DialogBase.Size.M);
                                        break;
                                    case 1:
                                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                        dialog.SetText(Data.SystemText.Get("Battle_0479"), false);
                                        dialog.SetSize(DialogBase.Size.M);
                                        break;
                                    case 2:
                                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                        dialog.SetText(Data.SystemText.Get("Battle_0480"), false);
                                        dialog.SetSize(DialogBase.Size.M);
                                        break;
                                }
                            }
                            catch
                            {
                                // Any exception thrown while reading or converting is_win falls
                                // back to this generic text.
                                dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                dialog.SetText(Data.SystemText.Get("Battle_0402"), false);
                                dialog.SetSize(DialogBase.Size.M);
                            }

                            break;
                        case 2:
                            dialog.SetTitleLabel(Data.SystemText.Get("Battle_0412"));
                            dialog.SetText(Data.SystemText.Get("Battle_0401"), false);
                            // Codes 2, 3 and 4 and the default case do not call SetSize, so the
                            // dialog keeps the size it was created with.
                            break;
                        case 3:
                            dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                            dialog.SetText(Data.SystemText.Get("Battle_0413"), false);
                            break;
                        case 4:
                            dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                            dialog.SetText(Data.SystemText.Get("Battle_0474"), false);
                            break;
					    default:
					        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0412"));
					        dialog.SetText(Data.SystemText.Get("Battle_0401"), false);
					        break;
                    }

                    // Rewards are applied only on the dialog path, that is, a non-zero code with
                    // the unfinished battle flag set. Otherwise reward_list is ignored.
                    if (ResponseData["data"].Keys.Contains("reward_list"))
                    {
                        PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Each key is used both for the presence check and for the read in Parse.
        /// </summary>
        private const string CheckUnfinishedBattleKey = "check_unfinished_battle";
        private const string TreasureInfoKey = "treasure_info";
    }
}

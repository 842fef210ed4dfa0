/*
 * Builds and reads the game-start check request. SetParameter fills a CheckParams body and stores
 * it in the inherited Params. The body holds campaign data, a signature and a random number whose
 * parity marks a rooted device. Url joins the server URL to the path for the GameStartCheck API.
 * After a successful base Parse, fields of the response's data object are copied into public
 * static flags for linked transfer accounts, tutorial completion, the transition password, the
 * viewer id and agreement state. The constructor clears BootNetwork's done flag and gives the
 * account list a fresh instance.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// ゲームが始まる用の処理を挟んでからGameStartTask
    /// </summary>
    public class GameStartCheckTask : NetworkTask
    {
        /// <summary>
        /// Set only when the response lists no transfer accounts and the tutorial step is 100;
        /// reset to false at the start of each successful parse.
        /// </summary>
        public static bool IsSocialAccountDataTransNotSetAndTutorialClear;

        public static bool IsTutorialClear;

        /// <summary>
        /// Account types read from transition_account_data; each new task replaces this shared
        /// list, and each successful parse clears and refills it.
        /// </summary>
        public static List<CuteNetworkDefine.ACCOUNT_TYPE> IsSocialAccountDataTransSet;

        public static bool IsSetTransitionPassword;
        
        public static int _tosId;

        public static int _privacyPolicyId;
        
        /// <summary>
        /// Key into CuteNetworkDefine.ApiUrlList, which Url reads.
        /// </summary>
        CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GameStartCheck;       //APIのタイプ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GameStartCheckTask()
        {
            // Marks the game-start check as not yet done; this is skipped when BootNetwork is
            // null.
            if(Toolbox.BootNetwork != null) Toolbox.BootNetwork.IsDoneGameStartCheck = false;
            
            IsSocialAccountDataTransSet = new List<CuteNetworkDefine.ACCOUNT_TYPE>();
        }

        /// <summary>
        /// Urlを返す
        /// </summary>
        /// <value>The URL.</value>
        public override string Url
        {
            get
            {
                // The two parts are joined with no separator, so one of them must supply the
                // slash.
                string url = string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]);
                return url;
            }
        }

        /// <summary>
        /// Request body; it also inherits steam_id and viewer_id from PostParams.
        /// </summary>
        private class CheckParams : PostParams
        {
            public string campaign_data = string.Empty;

            public int app_type;

            public int campaign_user;
 
            //署名検証用
            public string campaign_sign = string.Empty;
        }
        
        /// <summary>
        /// パラメータの設定
        /// </summary>
        public void SetParameter()
        {
            CheckParams check = new CheckParams();

            // When AppType is 0, the campaign fields keep their defaults of an empty string and 0.
            if (URLScheme.AppType != 0)
            {
                check.campaign_data = URLScheme.CampaignData;
                check.app_type = URLScheme.AppType;
            }

            check.campaign_sign = Toolbox.DeviceManager.getSignature();
            
            //0以上100000未満の乱数を取得
            int random = Random.Range(0, 100000);
            
            //ルートユーザーかどうか
            if (Toolbox.DeviceManager.isRootUser())
            {
                // Rooted devices get an odd value: a random value of 41 gives 83.
                check.campaign_user = 2 * random + 1;
            }

            else
            {
                // Other devices get an even value in 0 to 199998, so the parity alone carries the
                // root flag: a random value of 41 gives 82.
                check.campaign_user = 2 * random ;
            }
            
            
            // Stores the finished body in the inherited Params field.
            Params = check;
        }

        /// <summary>
        /// レスポンスをパースする
        /// </summary>
        protected override int Parse()
        {
            int returnValue = base.Parse();
            // On failure, the static flags keep the values from the previous check.
            if (returnValue != (int) Result.SUCCESS) return returnValue;

            // Reset before reading, so values from an earlier check cannot survive into this one.
            IsSocialAccountDataTransNotSetAndTutorialClear = false;
            IsSocialAccountDataTransSet.Clear();
            IsSetTransitionPassword = false;
            

            if (ResponseData["data"].Keys.Contains("transition_account_data"))
            {
                JsonData transitionAccountData = ResponseData["data"]["transition_account_data"];
                for (int i = 0; i < transitionAccountData.Count; i++)
                {
                    // Codes 1, 2 and 3 map to Google Play, Game Center and Facebook; any other
                    // code is ignored.
                    if (transitionAccountData[i]["social_account_type"].ToInt() == 1)
                    {
                        IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY);
                    }
                    else if (transitionAccountData[i]["social_account_type"].ToInt() == 2)
                    {
                        IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER);
                    }
                    else if (transitionAccountData[i]["social_account_type"].ToInt() == 3)
                    {
                        IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK);
                    }
                }

                //0: tutorial undone, 100: tutorial done
                if (ResponseData["data"]["now_tutorial_step"].ToInt() == 100)
                {
                    IsTutorialClear = true;
                }
                
                // An empty account array with step 100 means the tutorial is cleared but no
                // transfer account is linked.
                if (transitionAccountData.Count == 0 && ResponseData["data"]["now_tutorial_step"].ToInt() == 100)
                {
                    IsSocialAccountDataTransNotSetAndTutorialClear = true;
                }
            }

            // This key is optional; when present, it overwrites the stored viewer id.
            if (ResponseData["data"].Keys.Contains("rewrite_viewer_id"))
            {
                Certification.ViewerId = ResponseData["data"]["rewrite_viewer_id"].ToInt();
            }
            
            // If this key is absent, the flag stays false from the reset above.
            if (ResponseData["data"].Keys.Contains("is_set_transition_password"))
            {
                IsSetTransitionPassword = ResponseData["data"]["is_set_transition_password"].ToBoolean();
            }
            //規約同意情報セット
            ParseAgreementData(ResponseData);
            
            return returnValue;
        }


        /// <summary>
        /// 規約同意状態セット
        /// </summary>
        private void ParseAgreementData(JsonData responseData)
        {
            // Unlike the keys above, these four are read without a presence check. The integer
            // states are cast straight to AgreementState.
            Wizard.PlayerStaticData._tosAgreementState =
                (Wizard.PlayerStaticData.AgreementState) responseData["data"]["tos_state"].ToInt();
            Wizard.PlayerStaticData._privacyPolicyAgreementState =
                (Wizard.PlayerStaticData.AgreementState) responseData["data"]["policy_state"].ToInt();
            // The ids are written to AcceptAgreementTask's statics, not to the same-named fields
            // of this class.
            Wizard.AcceptAgreementTask._tosId = responseData["data"]["tos_id"].ToInt();
            Wizard.AcceptAgreementTask._privacyPolicyId = responseData["data"]["policy_id"].ToInt();
        }
    }
}

/*
 * Shows each consecutive-login reward as a dialog, one after another, and waits for each dialog to
 * close before opening the next. Build must run before Execute. The coroutine runs on the main
 * LoginBonusUI because this class is not a MonoBehaviour. The owner polls IsEnd to know when the
 * last dialog has closed and the final pause has passed.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace Wizard.UI.LoginBonus
{
    public class Continuous
    {
        // 演出開始までの待ち時間
        private const float TIME_1 = 0.6f;

        // ダイアログを閉じてから次を表示するまでの待ち時間
        private const float TIME_2 = 0.2f;

        // 連続ログインボーナスを管理しているメインスクリプト
        private LoginBonusUI _mainScript;

        // ロードしたデータから分離した、連続ログインボーナスデータ
        private ContinuousData _data;

        // 終了フラグ
        private bool _isEnd;

        //==============================================================
        //! @brief  表示に必要なデータを構築する
        //! @param[in]  mainScript: 連続ログインボーナスを管理しているメインスクリプト
        //! @param[in]  data: 連続ログインボーナスデータ
        //==============================================================
        public void Build(LoginBonusUI mainScript, ContinuousData data)
        {
            _mainScript = mainScript;
            _data = data;
        }

        //==============================================================
        //! @brief  実行部を実行する
        //==============================================================
        public void Execute()
        {
            // StartCoroutine runs ExecuteInner synchronously up to its first yield, so _isEnd is
            // already false when Execute returns.
            _mainScript.StartCoroutine(ExecuteInner());
        }

        //==============================================================
        //! @brief  実行処理
        //==============================================================
        private IEnumerator ExecuteInner()
        {
            _isEnd = false;

            yield return new WaitForSeconds(TIME_1);

            // 獲得報酬を順に表示
            List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> rewardList = _data.RewardList;
            // An empty reward list goes straight to the end after the initial 0.6-second wait.
            foreach (var reward in rewardList)
            {
                // Set by the dialog's close callback. Polling it once per frame keeps the rewards
                // strictly in order.
                bool isClosedDialog = false;

                _mainScript.CreateRewardDialog(
                    reward._name,
                    reward,
                    () => {
                        isClosedDialog = true;
                    }
                );

                while (!isClosedDialog)
                {
                    yield return null;
                }

                // After each dialog closes there is a 0.2-second gap, including after the last
                // one, before _isEnd is set.
                yield return new WaitForSeconds(TIME_2);
            }
            _isEnd = true;

        }

        //==============================================================
        //! @brief  終了判定
        //==============================================================
        public bool IsEnd()
        {
            return _isEnd;
        }
    }
}

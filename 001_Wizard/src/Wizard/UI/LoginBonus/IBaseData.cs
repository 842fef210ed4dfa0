/*
 * Read-only data for a login bonus screen: background image name and title, the reward list for
 * one lap, the current reward index, next-reward and next-lap flags, and the lap's start and end
 * dates.
 */
using System;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
    public interface IBaseData
    {
        // 背景画像の名称
        string BgImageName { get; }

        // 画面のタイトル
        string Title { get; }

        // 1周分の報酬
        List<Scripts.Network.Data.TaskData.Arena.Reward> RewardList { get; }

        // 今回の報酬となるインデックス
        int ThisTimeRewardIndex { get; }

        // 次回報酬が存在するか判定
        bool IsExistNextTimeReward { get; }

        // 次の周回が存在するか判定
        bool IsExistNextLap { get; }

        // 1周の報酬配布期間の開始日
        DateTime StartDate { get; }

        // 1周の報酬配布期間の終了日
        DateTime EndDate { get; }
    }
}

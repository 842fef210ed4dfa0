namespace Wizard.Battle.UI
{
    /// <summary>
    /// No member has an explicit value, so each equals its position: Null is 0, Turn 1, Cost 2, and
    /// RandomArray is 67. Adding a member anywhere but the end shifts every later value,
    /// which matters wherever a value is stored or compared as a number. UnityEngine also declares
    /// a LogType, so code outside this namespace that imports both must qualify the name. Several
    /// members share names with SkillGainType members but not their numbers: ShortageDeckWin is 64
    /// here and 35 there, and RobLastWords is 66 here and 34 there. Convert between the two by name
    /// rather than by cast.
    /// </summary>
    public enum LogType
    {
        #region ログタイプを追加したいなら↓にタイプを作ってください。

        /// <summary>
        /// Null is 0, so it is the value of any LogType field that was never set. AwakeBySkill and
        /// AwakeByTurnStart, and likewise BerserkBySkill and BerserkByWar, share a description but
        /// are distinct values, told apart by the trigger in their names. Keep both when logging,
        /// so each trigger can still be distinguished.
        /// </summary>
        Null,
        /// <summary>
        /// ターン開始
        /// </summary>
        Turn,
        /// <summary>
        /// コスト
        /// </summary>
        Cost,
        /// <summary>
        /// マリガンの入れ替え
        /// </summary>
        MulliganChanged,
        /// <summary>
        /// バフ効果詳細(足し算)
        /// </summary>
        BuffAdd,
        /// <summary>
        /// バフ効果詳細(掛け算)
        /// </summary>
        BuffMultiply,
        /// <summary>
        /// バフ効果詳細(攻撃力セット)
        /// </summary>
        BuffSetAttack,
        /// <summary>
        /// バフ効果詳細(体力セット)
        /// </summary>
        BuffSetLife,
        /// <summary>
        /// バフ効果詳細(手札内)
        /// </summary>
        BuffInHandAdd,

        /// <summary>
        /// スキル効果詳細(獲得)
        /// </summary>
        Gain,
        /// <summary>
        /// スキル効果詳細(付与)
        /// </summary>
        AttachSkill,

        /// <summary>
        /// 回復
        /// </summary>
        Heal,
        /// <summary>
        /// 回復(スキル)
        /// </summary>
        HealSkill,

        /// <summary>
        /// ダメージ
        /// </summary>
        Damage,
        /// <summary>
        /// ダメージ(スキル)
        /// </summary>
        DamageSkill,
        /// <summary>
        /// 攻撃抑止
        /// </summary>
        CantAttack,
        /// <summary>
        /// チャント数
        /// </summary>
        ChantCount,
        /// <summary>
        /// 攻撃回数アップ
        /// </summary>
        AttackCountRecovery,
        /// <summary>
        /// デッキ変更
        /// </summary>
        ChangeDeck,
        /// <summary>
        /// プレイ選択
        /// </summary>
        PlayChoice,

        /// <summary>
        /// 攻撃
        /// </summary>
        Attack,
        /// <summary>
        /// 反撃
        /// </summary>
        AttackCounter,


        /// <summary>
        /// メタモルフォーゼ
        /// </summary>
        Metamorphose,
        /// <summary>
        /// 合体素材
        /// </summary>
        UniteMaterial,

        /// <summary>
        /// プレイ
        /// </summary>
        Play,
        /// <summary>
        /// カードの出現
        /// </summary>
        Summon,

        /// <summary>
        /// プレイ時効果
        /// </summary>
        WhenPlay,
        /// <summary>
        /// 破壊時効果
        /// </summary>
        WhenDestroy,
        /// <summary>
        /// その他(その他の効果)
        /// </summary>
        OtherEffect,

        /// <summary>
        /// 行動力
        /// </summary>
        EP,
        /// <summary>
        /// 元素粒
        /// </summary>
        PP,
        /// <summary>
        /// 元素粒(最大値)
        /// </summary>
        PPMax,
        /// <summary>
        /// コスト増減(足し算)
        /// </summary>
        AddCost,
        /// <summary>
        /// コスト増減(代入)
        /// </summary>
        SetCost,

        /// <summary>
        /// トークンドロー
        /// </summary>
        DrawToken,
        /// <summary>
        /// カードドロー
        /// </summary>
        DrawCard,

        /// <summary>
        /// 増幅
        /// </summary>
        Enhance,
        /// <summary>
        /// 加速
        /// </summary>
        Accelerate,
        /// <summary>
        /// 結晶化
        /// </summary>
        Crystallize,
        /// <summary>
        /// オーバードロー
        /// </summary>
        OverDraw,
        /// <summary>
        /// ターン開始時だけど加速
        /// </summary>
        OverDrawOnTurnStartDraw,
        /// <summary>
        /// 元素粒使用
        /// </summary>
        UsePp,

        /// <summary>
        /// カードプレビュー用
        /// </summary>
        OpenDrawCard,
        /// <summary>
        /// カードのデッキからの帰還
        /// </summary>
        ReturnCard,
        /// <summary>
        /// カードの墓地送り
        /// </summary>
        Discard,
        /// <summary>
        /// 手札からの追放
        /// </summary>
        BanishHand,
        /// <summary>
        ///  デッキからの追放
        /// </summary>
        BanishDeck,
        /// <summary>
        /// ユニット消滅
        /// </summary>
        Destroy,
        /// <summary>
        /// オーバーキル時のバニッシュ
        /// </summary>
        Banish,

        /// <summary>
        /// 進化
        /// </summary>
        Evolution,
        /// <summary>
        /// 進化スキル
        /// </summary>
        EvolutionSkill,
        /// <summary>
        /// 墓地移動
        /// </summary>
        ChangeCemetery,
        /// <summary>
        /// 覚醒
        /// </summary>
        AwakeBySkill,
        /// <summary>
        /// 覚醒
        /// </summary>
        AwakeByTurnStart,
        /// <summary>
        /// 狂化発動
        /// </summary>
        BerserkBySkill,
        /// <summary>
        /// 狂化発動
        /// </summary>
        BerserkByWar,

        /// <summary>
        /// ネクロマンス
        /// </summary>
        Necromance,

        /// <summary>
        /// 敗北
        /// </summary>
        Lose,

        /// <summary>
        /// クラン変更
        /// </summary>
        ChangeClan,

        /// <summary>
        /// タクテ変更
        /// </summary>
        ChangeTribe,

        /// <summary>
        /// プレー回数変更
        /// </summary>
        ChangePlayCount,


        /// <summary>
        /// バトルログの出力用(カードの移動も記録する)(デッキ、手札、墓地)
        /// </summary>
        BattleLogCardList,

        /// <summary>
        ///  召喚一覧表示のために、選択時のリストを出力用　(デッキ)
        /// </summary>
        DeckSummonCardList,

        /// <summary>
        /// 葬送
        /// </summary>
        BurialRite,

        /// <summary>
        /// デッキ切れトークンの効果が始まる
        /// </summary>
        ShortageDeckWin,

        /// <summary>
        /// 遺言
        /// </summary>
        LoseLastWords,

        /// <summary>
        /// 盗む
        /// </summary>
        RobLastWords,

        /// <summary>
        /// ランダム
        /// </summary>
        RandomArray,

        /// <summary>
        /// コスト情報 / コスト合計 (68, 69)
        /// </summary>
        CostInfo,
        TotalCost,

        /// <summary>
        /// デッキ内・手札内のステータスアップ (70, 71)
        /// </summary>
        InDeckStatusUp,
        InHandStatusUp,

        #endregion
    }
}

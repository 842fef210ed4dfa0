/*
 * Maintains a battle player's hand-count widget and class-information alert, and gives subclasses
 * shared positions, colors and visibility rules. LoadResources returns an instant vfx that, when
 * run, loads the prefabs and builds the hand-count widget hidden; the widget fields stay null
 * until then. SetUpEvent hooks the player's play, hand, banish and cemetery events so each one
 * refreshes the count text and color through UpdateHandCardCount. ShowInfomation,
 * UpdateStatusPanelOnBattle and Recovery show the widget only while
 * BattlePlayerViewBase.AlwaysShowStatusPanel is false, and the same flag picks the panel position.
 * AlertReset creates the alert prefab on first use and reapplies its layout on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;

namespace Wizard.Battle.UI
{
	/// @brief クラス情報UI基底
	public class ClassInfomationUIBase : IClassInfomationUI
	{
        /// <summary>
        /// Player whose hand is counted; its IsPlayer side also picks the alert placement. Set only
        /// by the constructor.
        /// </summary>
        protected readonly BattlePlayerBase enp = null;
        
        /// <summary>
        /// Together with the separate check for 9, only counts 7 and 8 get HAND_COUNT_M.
        /// </summary>
        private const int HAND_CARD_WARNING_COLOR_BORDER = 7; //!< 残りの手札枚数がこの値になった時、警告色になる
        protected bool IsSelectNow = false;

        // UI親
        protected GameObject _infomationUI = null;                                          //!< 情報UI
        // アラートウィンドウ
        protected GameObject _alertObject = null;                                           //!< アラート大元
        /// <summary>
        /// Both alert references are filled by AlertReset when it instantiates the alert prefab.
        /// </summary>
        protected UILabel _alertlabel = null;                                               //!< アラートラベル
        protected UISprite _alertSprite = null;                                             //!< アラートスプライト
        //手札枚数UI
        protected GameObject _handCount = null;                                             //!< 手札カウント
        /// <summary>
        /// Set in LoadResources; UpdateHandCardCount writes the label text and tints both with the
        /// same color.
        /// </summary>
        protected UILabel _handCountLabel = null;                                           //!< 手札カウントラベル
        protected UISprite _handCountIcon = null;                                           //!< 手札カウントアイコンスプライト
        // 情報ボタン
        protected WizardUIButton _informationButton = null;                                 //!< 詳細を開くボタン

        // アラート位置
        protected readonly Vector3 PLAYER_ALERT_POSITION = new Vector3( 168.5f, 70.0f, 0.0f );
        protected readonly Vector3 ENEMY_ALERT_POSITION = new Vector3( -155.0f, -70.0f, 0.0f );
        /// <summary>
        /// The label offsets mirror each other on x, matching the Left or Right pivot that
        /// AlertReset picks.
        /// </summary>
        protected readonly Vector3 PLAYER_ALERT_LABEL_POSITION = new Vector3( -231.0f, 0.0f, 0.0f );
        protected readonly Vector3 ENEMY_ALERT_LABEL_POSITION = new Vector3( 231.0f, 0.0f, 0.0f );
        /// <summary>
        /// Sprite and label sizes are written back on every AlertReset, undoing any change made
        /// while the alert was shown.
        /// </summary>
        protected readonly Vector2 ALERT_SIZE = new Vector2(505, 60);
        protected readonly Vector2 ALERT_LABEL_SIZE = new Vector2(462, 28);

        // 情報UI位置
        protected readonly Vector3 PLAYER_HANDCOUNT_POSITION = new Vector3( 100.0f, 40.0f, 0.0f );
        protected readonly Vector3 PLAYER_CLASS_INFOMATION_POSITION = new Vector3( 100.0f, 100.0f, 0.0f );
        /// <summary>
        /// The EVENT_ positions are used instead when AlwaysShowStatusPanel is set.
        /// </summary>
        private readonly Vector3 EVENT_PLAYER_CLASS_INFORMATION_POSITION = new Vector3(100.0f, 160.0f, 0.0f);
        
        private readonly Vector3 EVENT_ENEMY_CLASS_INFORMATION_POSITION = new Vector3(-100.0f, -134.0f, 0.0f);
        protected readonly Vector3 ENEMY_HANDCOUNT_POSITION = new Vector3( -100.0f, -40.0f, 0.0f );
        protected readonly Vector3 ENEMY_CLASS_INFORMATION_POSITION = new Vector3( -100.0f, -100.0f, 0.0f );

        /// <summary>
        /// Text shown on the hand-count label before any event has refreshed it.
        /// </summary>
        protected readonly int FIRST_HAND_COUNT = 3;

        // 手札カウント色
        protected static readonly Color HAND_COUNT_S = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        protected static readonly Color HAND_COUNT_M = new Color(0.99609375f, 0.80078125f, 0.26953125f, 1.0f);
        protected static readonly Color HAND_COUNT_L = new Color(0.83203125f, 0.078125f, 0.078125f, 1.0f);
        /// <summary>
        /// Maps a hand size to a color: for example, 5 gives HAND_COUNT_S, 8 gives HAND_COUNT_M, 9
        /// gives HAND_COUNT_L and 10 falls back to HAND_COUNT_S.
        /// </summary>
        public static Color GetHandCardCountColor( int handCardCount ) {
            if ( HAND_CARD_WARNING_COLOR_BORDER <= handCardCount && handCardCount < 9 ) {
                return ClassInfomationUIBase.HAND_COUNT_M;
            }else if ( handCardCount == 9 ) {
                return ClassInfomationUIBase.HAND_COUNT_L;
            }

            // Reached for counts below 7 and above 9.
            return ClassInfomationUIBase.HAND_COUNT_S;
        }

        /// @brief コンストラクタ
        /// @param battlePlayerBase 該当BattlePlayer
        public ClassInfomationUIBase( BattlePlayerBase battlePlayerBase ) 
        {
            enp = battlePlayerBase;
        }

        /// @brief 情報UI取得
        /// @return UI情報
        public virtual GameObject GetInfomationUI()
        {
            return _infomationUI;
        }

        /// @brief 情報UIの表示/更新
        /// @param playEffect 開くときにエフェクトを出すか
        public virtual void ShowInfomation( bool playEffect = true )
        {
            // Refreshes the count first so the widget never appears with stale text.
            UpdateHandCardCount( enp );

            // With AlwaysShowStatusPanel set, the widget is left as it is; the null check covers
            // calls made before LoadResources has run.
            if( !BattlePlayerViewBase.AlwaysShowStatusPanel && _handCount != null )
            {
                _handCount.SetActive( true );
            }
        }

        /// @brief 情報UIを隠す
        public virtual void HideInfomation() 
        {
            if( _handCount != null )
            {
                _handCount.SetActive( false );
            }
        }

        /// @brief ステータスパネルをバトル中の表示に更新
        /// @param isPlayer プレイヤーのステータスパネルか
        public void UpdateStatusPanelOnBattle( bool isPlayer )
        {
            if( _infomationUI != null )
            {
                // Moves the panel to the normal or EVENT_ slot for the current flag.
                _infomationUI.transform.localPosition = GetClassInfomationPosition( isPlayer );
            }

            // The widget is hidden when the panel is always shown, otherwise refreshed and then
            // shown.
            if( BattlePlayerViewBase.AlwaysShowStatusPanel )
            {
                _handCount.SetActive( false );
            }
            else
            {
                UpdateHandCardCount( enp );
                _handCount.SetActive( true );
            }
        }

        /// @brief クラス情報の位置を返す
        /// @param isPlayer プレイヤーのステータスパネルか
        /// @return パネルの位置
        protected Vector3 GetClassInfomationPosition( bool isPlayer )
        {
            // Example: for the enemy with the flag set this gives (-100, -134, 0) instead of
            // (-100, -100, 0).
            if( BattlePlayerViewBase.AlwaysShowStatusPanel )
            {
                return isPlayer ? EVENT_PLAYER_CLASS_INFORMATION_POSITION : EVENT_ENEMY_CLASS_INFORMATION_POSITION;
            }

            return isPlayer ? PLAYER_CLASS_INFOMATION_POSITION : ENEMY_CLASS_INFORMATION_POSITION;
        }

        /// @brief アラートを生成する
        protected virtual void ShowAlert()
        {
        }

        /// @brief アラートを隠す
        protected virtual void HideAlert()
        {
        }

        /// @brief アラートを生成・リセットし表示する
        /// @param text アラートに表示するテキスト
        protected void AlertReset( string text )
        {
            // Created only once per load; LoadResources sets this back to null so the next call
            // builds a fresh alert.
            if (_alertObject == null)
            {
                // オブジェクトの生成
                _alertObject = NGUITools.AddChild(GetInfomationUI(), GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomationAlert"));
                // Puts the alert on the "Loading" layer.
                _alertObject.layer = LayerMask.NameToLayer("Loading");

                // テキストラベルを再取得
                _alertlabel = _alertObject.transform.Find("Label").GetComponent<UILabel>();

                // スプライト取得
                _alertSprite = _alertObject.transform.Find("Sprite").GetComponent<UISprite>();
            }

            // Reactivated on every call, since HideAlert in a subclass may deactivate it.
            _alertObject.SetActive(true);

            // 位置取得
            _alertObject.transform.localPosition = enp.IsPlayer ? PLAYER_ALERT_POSITION : ENEMY_ALERT_POSITION;

            // スプライトをリセット
            _alertSprite.width  = (int)ALERT_SIZE.x;
            _alertSprite.height = (int)ALERT_SIZE.y;

            // テキストをリセット
            _alertlabel.pivot = enp.IsPlayer ? UILabel.Pivot.Left : UILabel.Pivot.Right;
            _alertlabel.transform.localPosition = enp.IsPlayer ? PLAYER_ALERT_LABEL_POSITION : ENEMY_ALERT_LABEL_POSITION;
            _alertlabel.width  = (int)ALERT_LABEL_SIZE.x;
            _alertlabel.height = (int)ALERT_LABEL_SIZE.y;
            // The argument is a key; the label shows the string looked up from Data.SystemText.
            _alertlabel.text = Data.SystemText.Get( text );
            // Long texts shrink to fit the 462 by 28 label box.
            _alertlabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

        /// @brief リソースのロード
        /// @param parent 親オブジェクト
        /// @param isPlayer プレイヤーか
        /// @return Vfx
        public virtual VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            // All setup is deferred into the vfx, so the fields below exist only after it has run.
            return InstantVfx.Create(() =>
            {
                // Both prefabs are loaded here so that the Get calls below and in AlertReset can
                // find them.
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/HandCount");
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomationAlert");

                // Drops any alert from an earlier load so AlertReset rebuilds it.
                _alertObject = null;

                //手札カウント
                _handCount = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/HandCount"));
                _handCount.transform.localPosition = isPlayer ? PLAYER_HANDCOUNT_POSITION : ENEMY_HANDCOUNT_POSITION;
                _handCountLabel = _handCount.transform.Find("Label").gameObject.GetComponent<UILabel>();
                _handCountIcon = _handCount.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                _handCountLabel.text = FIRST_HAND_COUNT.ToString();

                // バッチ更新（手札カウント）
                List<GameObject> batchList = new List<GameObject>();
                // The hand-count object is passed to UIManager.AttachAtlas as a one-element list.
                batchList.Add(_handCount);
                UIManager.GetInstance().AttachAtlas(batchList, true);

                // Starts hidden; ShowInfomation, UpdateStatusPanelOnBattle or Recovery make it
                // visible.
                _handCount.SetActive(false);
            });
        }

        /// @brief イベント登録
        /// @param player 対象プレイヤー
        public virtual void SetUpEvent(BattlePlayerBase player)
        {
            // Each handler reads the player's current hand list, so every event shows the count
            // after the change.
            player.OnAddPlayCardAfterEvent += () =>
            {
                UpdateHandCardCount(player);
            };

            player.OnAddHandCardAfterEvent += () =>
            {
                UpdateHandCardCount(player);
            };

            player.OnAddBanishAfterEvent += ( BattleCardBase card ) =>
            {
                UpdateHandCardCount(player);
            };

            player.OnAddCemeteryAfterEvent += () => 
            {
                UpdateHandCardCount(player);
                // This event's handlers must return a vfx; an empty one is returned because only
                // the label changes.
                return NullVfx.GetInstance();
            };
        }

        /// @brief リカバリー
        public virtual void Recovery()
        {
            // Hidden first, then shown again only when the status panel is not always shown.
            _handCount.SetActive( false );

            if( !BattlePlayerViewBase.AlwaysShowStatusPanel )
            {
                _handCount.SetActive( true );
            }
        }

        /// @brief 手札カウントの更新処理
        /// @param battlePlayer カウントを更新する対象のプレイヤー
        private void UpdateHandCardCount( BattlePlayerBase battlePlayer )
        {
            if( _handCount != null)
            {
                // Label text and color both come from the same count, so they always match.
                _handCountLabel.text = battlePlayer.HandCardList.Count.ToString();

                Color color = GetHandCardCountColor( battlePlayer.HandCardList.Count );
				_handCountLabel.color = color;
                _handCountIcon.color = color;
            }
        }

        /// @brief カードを選択した際の状態変更処理
        /// @param flg 操作フラグ
        public void SetIsSelect( bool flg )
        {
            IsSelectNow = flg;
        }
		
		/// @brief ボタンに対するタッチ可否の設定
		/// @param flag タッチ可能か
        public void SetTouchble(bool flag)
        {
			// The button may never be assigned; in that case the call does nothing.
			if( _informationButton != null )
			{
            	_informationButton.isEnabled = flag;
			}
        }
	}
	
}

/*
 * Drives a ranking screen that lists players for several ranking types, each split into periods
 * and, for some types, into classes. On open it waits for a period-list request to succeed, then
 * shows the ranking type last saved in player prefs. Every switch of type, class or period goes
 * through ChangeRanking, which raises a change counter, picks the normal or class component, and
 * either fetches ranking data over the network or reuses a cached copy under five minutes old.
 * Rows are then filled and their icon textures are queued in batches on a LoadQueue. Deferred work
 * compares the counter it captured with the current one, and the load paths it used are gathered
 * for unloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData;
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using Wizard;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングUI.
	/// 使用する階層：MyPage
	/// 使用するLayer：MyPage
	/// </summary>
	public class RankingUI : UIBase
	{
		/// <summary>ランキングタイプ.</summary>
		public enum RANKING_TYPE{
			/// <summary>最低値.</summary>
			MIN,
			/// <summary>マスター(ローテーション).</summary>
			MASTER_ROTATION = MIN,
			/// <summary>マスター(アンリミテッド).</summary>
			MASTER_UNLIMITED,
			/// <summary>ランクマッチクラス(ローテーション).</summary>
			RANK_MATCH_CLASS_ROTATION,
			/// <summary>ランクマッチクラス(無制限).</summary>
			RANK_MATCH_CLASS_UNLIMITED,
			/// <summary>2PICK.</summary>
			TWOPICK,
			/// <summary>シールド.</summary>
			SEALED,
			/// <summary>最大値.</summary>
			MAX
		}

		/// <summary>初期表示時のクラスタイプ.</summary>
		private const int CLASS_TYPE_ONSTART = 0;
		/// <summary>ランキング表示の最大数.</summary>
		private const int RANKING_ITEM_MAX_NUM = 120;
		/// <summary>表示順に読み込むアイテム数.</summary>
		private const int LOAD_ITEM_MIN_NUM = 6;
		/// <summary>先読みするアイテム数.</summary>
		private const int LOAD_ITEM_NUM = 5;
		/// <summary>ランキングデータ更新間隔.</summary>
		private const float UPDATE_INTERVAL_MINUTES = 5f;
		/// <summary>再読み込み待機秒数.</summary>
		private const float CONNECT_WAIT_SECONDS = 1f;
		/// <summary>キャッシュ最大件数.</summary>
		private const int CACHE_MAX_NUM = 20;
		/// <summary>リセットの期間ID.</summary>
		private const int RESET_PERIOD_ID = -1;
		
		/// <summary>プレートのスプライト名テーブル.</summary>
		private static readonly string[] PLATE_SPRITE_NAME_TABLE =
		{
			string.Empty,
			"ranking_plate_01",
			"ranking_plate_02",
			"ranking_plate_03",
			"ranking_plate_common"
		};

		/// <summary>順位表示のラベルカラー上テーブル.</summary>
		private static readonly Color[] RANK_LABEL_GRADIENT_TOP_TABLE =
		{
			new Color(),
			new Color(1.0f, 0.95686275f, 0.59607846f),
			new Color(0.65882355f, 0.80784315f, 0.92156863f),
			new Color(0.8784314f, 0.7882353f, 0.70980394f),
			new Color(1f, 1f, 1f)
		};
		
		/// <summary>順位表示のラベルカラー下テーブル.</summary>
		private static readonly Color[] RANK_LABEL_GRADIENT_BOTTOM_TABLE =
		{
			new Color(),
			new Color(0.77254903f, 0.54509807f, 0f),
			new Color(0.19215687f, 0.49411765f, 0.6039216f),
			new Color(0.52156866f, 0.33333334f, 0.25490198f),
			new Color(0.23529412f, 0.41568628f, 0.54509807f)
		};


		/// <summary>メニュー.</summary>
		[SerializeField]
		private Menu _menu;
		/// <summary>通常用ランキング.</summary>
		[SerializeField]
		private NormalRanking _normalRankingCompo;
		/// <summary>クラス用ランキング.</summary>
		[SerializeField]
		private ClassRanking _classRankingCompo;
		/// <summary>要素読み込み.</summary>
		private readonly LoadQueue _loadQueue = new LoadQueue();
		/// <summary>読み込んだテクスチャの辞書.</summary>
		private Dictionary<string, Texture> _loadTexDic = new Dictionary<string, Texture>();
		/// <summary>アンロード対象リスト.</summary>
		private readonly List<string> _unloadList = new List<string>();
		/// <summary>ランキング情報の辞書.</summary>
		private readonly Dictionary<RANKING_TYPE, RankingInfo> _infoDic = new Dictionary<RANKING_TYPE, RankingInfo>();
		/// <summary>表示中のランキングタイプ.</summary>
		private RANKING_TYPE _dispRankingType;
		/// <summary>表示中の全体クラスタイプ.</summary>
		private int _dispClassType;
		/// <summary>表示中の期間.</summary>
		private RankingPeriod _dispPeriod;
		/// <summary>表示中のランキング情報.</summary>
		private RankingInfo _dispRankingInfo;
		/// <summary>使用中のランキングコンポ.</summary>
		private BaseRanking _useRankingCompo;
		/// <summary>ランキング取得APIの結果<br />情報をキャッシュして時間内であれば再取得しない.</summary>
		private readonly List<RankingDataCache> _rankingDataCacheList = new List<RankingDataCache>();
		/// <summary>準備完了.</summary>
		private bool _isReady;
		/// <summary>破棄済みか.</summary>
		private bool _isDestoyedSelf;
		/// <summary>開始時のランキングタイプ.</summary>
		private RANKING_TYPE _startRankingType;
		/// <summary>ランキング変更回数.</summary>
		private int _rankingChangeTimes;
		/// <summary>ランキング変更終了後の処理.</summary>
		private Action _onFinishRankingChange;
		
		/// <summary>開始時のランキングタイプを保存する.</summary>
		/// <param name="rankingType">ランキングタイプ.</param>
		public static void SaveStartRankingType(RANKING_TYPE rankingType)
		{
			// Stored as a plain int; onFirstStart reads it back and maps any value at or above MAX
			// to MASTER_ROTATION.
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.RANKING_START_TYPE, (int)rankingType);
		}
		
		/// <summary>このUIで共通背景を使うか取得.</summary>
		/// <returns>使うならtrue.</returns>
		public override bool IsUseCommonBackground()
		{
			return true;
		}
		
		/// <summary>初回起動UIの処理.</summary>
		public override void onFirstStart()
		{
			// Lets the shared footer menu stay visible while this screen is open.
			this.IsShowFooterMenu = true;
			
			//開始時のランキング取得
			int startRankingType = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.RANKING_START_TYPE);
			// MAX is 6 (MIN and MASTER_ROTATION share 0, then SEALED is 5), so a stored 6 or
			// larger falls back to 0.
			if (startRankingType >= (int)RANKING_TYPE.MAX)
			{
				startRankingType = (int)RANKING_TYPE.MASTER_ROTATION;
			}
			
			// This must be set before CreateMenu, which uses it as the initially selected menu
			// item, and before InitCoroutine picks the first ranking to show.
			this._startRankingType = (RANKING_TYPE)startRankingType;
			
			//ランキング情報の作成
			this.CreateInfo();
			
			//メニュー作成
			this.CreateMenu();
			
			//通常ランキング作成
			this.CreateNormalRanking();
			//クラスランキング作成
			this.CreateClassRanking();
			
			//トップバー作成
			UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam()
			{
				MyPageMenuIndex = MyPageMenu.OTHER_INDEX
			};
			// The top bar's back target is MyPage, with the menu index set to the "other" tab.
			TopBar topBar = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("OtherTop_0002"), UIManager.ViewScene.MyPage, true, changeViewSceneParam);
			// The layer is set to match the MyPage layer this UI is drawn on.
			topBar.gameObject.layer = LayerMask.NameToLayer("MyPage");
			
			// Called only after the info, menu, ranking components and top bar exist.
			base.onFirstStart();
		}
		
		/// <summary>開始時の処理.</summary>
		protected override void onOpen ()
		{
			// InitCoroutine runs on every open, so the period list is requested again each time.
			base.onOpen ();
			
			//初期化処理
			this.StartCoroutine(this.InitCoroutine());
		}
		
		/// <summary>初期化処理コルーチン.</summary>
		/// <returns>反復子.</returns>
		private IEnumerator InitCoroutine()
		{
			//データの取得
			
			RankingPeriodListTask task = new RankingPeriodListTask();
			{
				// Connect runs as its own coroutine; this loop polls IsResultSuccess once per
				// frame and only moves on after it turns true.
				this.StartCoroutine(Toolbox.NetworkManager.Connect(task, null, null, null, true, false, true));
				while (!task.IsResultSuccess)
				{
					yield return null;
				}
			}
			
			//表示情報初期化
			this._dispRankingType = RANKING_TYPE.MAX;
			// Together with MAX and null, this makes the first ChangeRanking see a new type, class
			// and period, so the component is reset and all textures are loaded fresh.
			this._dispClassType = -1;
			this._dispPeriod = null;
			
			//最初に見せるランキングの作成
			this.ChangeRanking(this._startRankingType, CLASS_TYPE_ONSTART, RESET_PERIOD_ID, () =>
			                   {
				//画面表示準備完了
				UIManager.GetInstance().OnReadyViewScene(true, null, null);
			});
		}
		
		/// <summary>終了時の処理.</summary>
		protected override void onClose()
		{
			//ローカルで最後に開いたランキングを保存して、次回開いた際に表示する↓
			RankingUI.SaveStartRankingType(this._dispRankingType);
			//ローカルで最後に開いたランキングを保存して、次回開いた際に表示する↑
			
			//既存の読み込み要素のキャンセル
			this._rankingChangeTimes++;
			// Raising the counter makes pending load callbacks and fetch coroutines see a
			// mismatch, so they skip applying results to the closing screen.
			this._loadQueue.Clear();
			
			//アンロード
			Toolbox.ResourcesManager.RemoveAssetGroup(this._unloadList);
			
			//ロード中Indicator表示解除
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			// ChangeRanking_SetRankingData checks this flag, since a network callback may still
			// arrive after close.
			this._isDestoyedSelf = true;
			
			// The base close runs last, after assets and the loading indicator are released.
			base.onClose();
		}
		
		/// <summary>ランキング情報の作成.</summary>
		private void CreateInfo()
		{
			//ランキング情報の種類だけ回す
			for (int rankingType = (int)RANKING_TYPE.MIN; rankingType < (int)RANKING_TYPE.MAX; rankingType++)
			{
				// One info object is built per type in enum order; CreateMenu and ChangeRanking
				// index _infoDic directly, so this must run first.
				RANKING_TYPE rankingTypeEnum = (RANKING_TYPE)rankingType;
				RankingInfo info = null;
				switch (rankingTypeEnum)
				{
				// MIN and MASTER_ROTATION share the value 0, so this case builds the rotation
				// master ranking.
				case RANKING_TYPE.MIN:
					info = new RankingMasterInfo(Format.Rotation);
					break;
				case RANKING_TYPE.MASTER_UNLIMITED:
					info = new RankingMasterInfo(Format.Unlimited);
					break;
				case RANKING_TYPE.RANK_MATCH_CLASS_ROTATION:
					info = new RankingRankMatchClassInfo(Format.Rotation);
					break;
				case RANKING_TYPE.RANK_MATCH_CLASS_UNLIMITED:
					info = new RankingRankMatchClassInfo(Format.Unlimited);
					break;
				case RANKING_TYPE.TWOPICK:
					info = new RankingTwoPickInfo();
					break;
				case RANKING_TYPE.SEALED:
					info = new RankingSealedInfo();
					break;
				}

				//辞書に登録
				this._infoDic.Add(rankingTypeEnum, info);
			}
		}
		
		/// <summary>メニューの作成.</summary>
		private void CreateMenu()
		{
			// Menu items are built from the infos, so CreateInfo must already have filled
			// _infoDic.
			List<RankingMenuItemInitParam> initParam = new List<RankingMenuItemInitParam>();
			
			//ランキング情報の種類だけ回す
			for (int rankingType = (int)RANKING_TYPE.MIN; rankingType < (int)RANKING_TYPE.MAX; rankingType++)
			{
				RANKING_TYPE rankingTypeEnum = (RANKING_TYPE)rankingType;
				RankingInfo info = this._infoDic[rankingTypeEnum];
				
				// One menu entry per ranking type, in enum order, with the format and menu text
				// taken from the info.
				initParam.Add(new RankingMenuItemInitParam()
				{
					RankingType = rankingTypeEnum,
					Format = info.Format,
					TextId = info.MenuTextId
				});
			}

			//ランキング変更用処理
			Action<RANKING_TYPE> onShowRanking = (rankingType) =>
			{
			    //切り替わるように一度MAXを指定
				this._dispRankingType = RANKING_TYPE.MAX;
				
				//ランキング変更
				this.ChangeRanking(rankingType, CLASS_TYPE_ONSTART);
			};
			
			//メニュー作る
			this._menu.Create(initParam, onShowRanking, this._startRankingType);
		}
		
		/// <summary>通常ランキングの作成.</summary>
		private void CreateNormalRanking()
		{
			//作成
			this._normalRankingCompo.Create(RANKING_ITEM_MAX_NUM);
			//非表示を解除
			this._normalRankingCompo.SetActive(true);
		}
		
		/// <summary>クラスランキングの作成.</summary>
		private void CreateClassRanking()
		{
			//作成
			this._classRankingCompo.Create(RANKING_ITEM_MAX_NUM, (GameObject g, int classType) =>
			                               {
				//各クラス表示
				this.ChangeRanking(this._dispRankingType, classType);
			});
			//非表示を解除
			this._classRankingCompo.SetActive(true);
		}
		
		/// <summary>ランキング切り替え処理.</summary>
		/// <param name="rankingType">ランキングタイプ.</param>
		/// <param name="classType">クラスタイプ.</param>
		/// <param name="periodId">期間ID.</param>
		/// <param name="onFinish">ランキング切り替え終了後の処理.</param>
		private void ChangeRanking(RANKING_TYPE rankingType, int classType, int periodId = RESET_PERIOD_ID, Action onFinish = null)
		{
			//既存の読み込み要素のキャンセル
			this._rankingChangeTimes++;
			
			//待機しているより前のランキング読み込みがある可能性を否定
			//本メソッド呼び出し時は開いているランキングに依らず変更したい
			this.StopAllCoroutines();
			
			//ロード中Indicator表示
			UIManager.GetInstance().createInSceneCenterLoading(false, true, true, null);

			//ランキング情報
			this._dispRankingInfo = this._infoDic[rankingType];
			
			//期間リスト
			List<RankingPeriod> periodList = this._dispRankingInfo.PeriodList;
			
			//期間ID指定がなければ先頭
			if (periodId == RESET_PERIOD_ID && periodList.Count > 0)
			{
				// With no periods, periodId stays -1, Find returns null for _dispPeriod, the
				// header and term are empty, and the method returns before any fetch.
				periodId = periodList[0].id;
			}
			
			//初回表示かどうか(クラス毎はランキングが変わらないとfalse)
			bool isFirstTime = this._dispRankingType != rankingType;
			//クラス毎の変更か
			bool isChangedClass = this._dispClassType != classType;
			//期間が違うか
			bool isChangedPeriod = this._dispPeriod == null || this._dispPeriod.id != periodId;
			
			//表示情報を更新
			this._dispRankingType = rankingType;
			// _dispPeriod ends up null if no period in the list has the requested id.
			this._dispClassType = classType;
			
			//指定したIDの期間
			this._dispPeriod = periodList.Find(p => p.id == periodId);

			//ランキング変更終了後の処理
			this._onFinishRankingChange = onFinish;
			
			//初回表示の処理
			if (isFirstTime)
			{
				//前回のランキング形式を記憶
				BaseRanking befRankingCompo = this._useRankingCompo;
				
				//使用するランキングを指定
				this._useRankingCompo = this._dispRankingInfo.DisplayFormat == RankingInfo.eDisplayFormat.Normal ? (BaseRanking)this._normalRankingCompo : this._classRankingCompo;
				
				//形式が違う場合
				if (this._useRankingCompo != befRankingCompo)
				{
					//使用するランキングコンポ表示ON
					this._useRankingCompo.SetActive(true);
					//2つの内、使用しない方を非表示
					if (this._useRankingCompo != this._normalRankingCompo)
					{
						// Only one of the two components is visible at a time; the one not in use
						// is hidden.
						this._normalRankingCompo.SetActive(false);
					}
					if (this._useRankingCompo != this._classRankingCompo)
					{
						this._classRankingCompo.SetActive(false);
					}
				}
				
				//リセット
				this._useRankingCompo.Reset();
			}
			
			//ランキング表示側の準備
			this._useRankingCompo.StartPreparing();
			
			//見出し
			string header = this._dispPeriod == null ? string.Empty : Data.SystemText.Get(this._dispRankingInfo.GetHeaderTextId(this._dispPeriod._detailType));
			// The header text id depends on the period's detail type, as chosen by the info
			// object.
			this._useRankingCompo.SetTitle(header);
			
			//集計期間
			string aggregateTerm = this._dispPeriod == null ? string.Empty : ConvertTime.ToLocal(this._dispPeriod.beginTime, this._dispPeriod.endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			this._useRankingCompo.SetAggregateTerm(aggregateTerm);
			
			//期間表示切替があるか
			this._useRankingCompo.SetSeasonSelectBtn(periodList.Count >= 2, this.OnClickSeasonSelectBtn);
			
			//既存の読み込み要素のキャンセル
			this._loadQueue.Clear();
			
			//ランキング、クラス、期間のいずれかが変わった場合は要素をアンロード
			if (isFirstTime || isChangedClass || isChangedPeriod)
			{
				//アンロード
				Toolbox.ResourcesManager.RemoveAssetGroup(this._unloadList);
				// The list is cleared so the same paths are not released twice, and the texture
				// dictionary is emptied so AttachTexture loads everything again. When nothing
				// changed (e.g. tapping the class already shown), only entries still null are
				// dropped instead; these were requested but never loaded, so they get requested
				// again.
				this._unloadList.Clear();
				//読み込み済みテクスチャ辞書クリア
				this._loadTexDic.Clear();
			}
			else
			{
				//表示したものの読み込み済みデータのみ保存
				this._loadTexDic = this._loadTexDic.Where(data => data.Value != null).ToDictionary(data => data.Key, data => data.Value);
			}
			
			//データ無しのとき
			if (periodList.Count <= 0)
			{
				//表示アイテムを全て非表示に
				for (int i = 0; i < this._useRankingCompo._items.Length; i++)
				{
					// Reached only when the ranking has no periods: every row is hidden, then
					// DisplayRanking removes the indicator and runs the finish callback.
					RankingItem item = this._useRankingCompo._items[i];
					GameObject itemObj = item.gameObject;
					
					//表示中は解除
					if (itemObj.activeSelf)
					{
						itemObj.SetActive(false);
					}
				}
				
				//ロード中Indicator表示解除
				this.DisplayRanking();
				
				//ランキング取得コルーチン以降は実行しない
				return;
			}
			
			//ランキング取得など
			this.StartCoroutine(this.ChangeRanking_GetRankingDataCoroutine(this._rankingChangeTimes));
		}
		
		/// <summary>ランキングデータを取得する処理コルーチン.</summary>
		/// <param name="checkTimes">チェック回数.</param>
		/// <returns>反復子.</returns>
		private IEnumerator ChangeRanking_GetRankingDataCoroutine(int checkTimes)
		{
			//一度表示済みの場合
			if (this._isReady)
			{
				//ランキング表示が切り替わってすぐの処理は通さない待機を挟む
				//(切り替え直後に切り替えると表示切り替えが重複してバグる）
				yield return new WaitForSeconds(CONNECT_WAIT_SECONDS);
			}
			
			//要素のクリアを待つ
			while (this._loadQueue.IsClearing)
			{
				//1frame後にクリアが完了するので待機
				yield return null;
			}

			//変更が上書きされていたらコレ以降はスキップ
			if (checkTimes != this._rankingChangeTimes)
			{
				// A newer ChangeRanking or onClose raised the counter while this coroutine waited,
				// so the newer request owns the display.
				yield break;
			}

			//ランキングデータキャッシュ用キー
			string cacheKey = this._dispRankingType.ToString() + this._dispClassType + this._dispPeriod.id;

			//更新可能かどうか
			if (this.IsUpdatableRankingData(cacheKey))
			{
				//ランキングデータ取得
				BaseTask task = this._dispRankingInfo.GetRankingDataTask(this._dispPeriod.id, this._dispClassType + 1);
				{
					// The cache key joins the type name, class index and period id, e.g. "TWOPICK"
					// + 0 + 12 gives "TWOPICK012"; the task takes the class index plus one. On
					// success the info's RankingData is cached and applied, and SetRankingData's
					// counter check still drops it if another change came in meanwhile.
					this.StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
					                                           {
						
						//取得データ
						Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking data = this._dispRankingInfo.RankingData;
						//データキャッシュ追加
						this.AddRankingDataCache(cacheKey, data);
						//ランキングデータ表示
						this.ChangeRanking_SetRankingData(data, checkTimes);
					}, null, null, true, false, true));
				}
			}
			else
			{
				//データキャッシュ取得
				Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking data = this.GetRankingDataCache(cacheKey);
				//ランキングデータ表示
				this.ChangeRanking_SetRankingData(data, checkTimes);
			}
		}

		/// <summary>ランキングデータを設定する処理.</summary>
		/// <param name="data">APIで取得したデータ.</param>
		/// <param name="checkTimes">チェック回数.</param>
		private void ChangeRanking_SetRankingData(Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking data, int checkTimes)
		{
			// After onClose the screen's rows and queue are no longer updated.
			if (this._isDestoyedSelf)
			{
				return;
			}

			//Coroutine間で他の処理が走ってる場合があるので最終チェック
			if (checkTimes != this._rankingChangeTimes)
			{
				//適用しない
				return;
			}
			
			//表示個数
			int itemNum = 0;
			
			//取得データがnullでなかったら
			if (data != null)
			{
				//ユーザー一覧
				List<RankingUser> list = data.rankingUserList;

				//先頭期間またはヒストリー有りの場合
				if (this._dispPeriod == this._dispRankingInfo.PeriodList[0] || this._dispPeriod.hasHistory)
				{
					//単位
					string unit = Data.SystemText.Get(this._dispRankingInfo.GetUnitTextId(this._dispPeriod._detailType));

					//表示個数
					itemNum = Mathf.Min(this._useRankingCompo._items.Length, list.Count);
					//表示順に読み込むアイテム数
					int loadItemMinNum = Mathf.Min(LOAD_ITEM_MIN_NUM, itemNum);
					//カウント
					int itemCount = 0;
					//テクスチャアンロード用のパスリスト
					List<string> loadPathList = new List<string>();
					
					// Rows are filled only when the shown period is the first in the list or has
					// history; otherwise itemNum stays 0 and the loop further down hides every
					// row. loadKey receives each Attach call's path, and callback collects the
					// attach delegates for the batch being built.
					string loadKey = null;
					LoadQueue.Callback callback = null;
					
					//必要な数だけ回す
					for (int i = 0; i < itemNum; i++)
					{
						//ランキングデータ
						RankingUser rankingUser = list[i];
						//アイテムコンポ
						RankingItem item = this._useRankingCompo._items[i];
						
						//非表示ならば解除
						if (!item.gameObject.activeSelf)
						{
							// Rows may have been hidden by an earlier ranking with fewer entries.
							item.gameObject.SetActive(true);
						}
						
						//自分が含まれているかどうかの表示は先に処理しないと自分がいない場合の処理そのままだとおかしくなる
						bool youMarkActive = PlayerStaticData.UserViewerID == rankingUser.viewerId;
						// The "you" mark is set on every row, not only when it matches, because
						// rows are reused and may still show it from a previous list.
						GameObject youMarkLabelObj = item._youMarkLabel.gameObject;
						//状態が異なれば変更
						if (youMarkLabelObj.activeSelf != youMarkActive)
						{
							// Only toggled when the state differs, so rows whose mark is already
							// correct are left as they are.
							youMarkLabelObj.SetActive(youMarkActive);
						}
						
						//順位
						int rank = rankingUser.rankingRank;
						//テーブルの要素数
						int tabel_count = PLATE_SPRITE_NAME_TABLE.Length;
						//テーブルより大きい場合は最後の要素
						int itemIdx = (rank >= tabel_count) ? tabel_count - 1 : rank;
						
						//土台
						{
							//スプライト
							UISprite sprite = item._sprite_base;
							// The index picks the plate and colors: ranks 1 to 3 get their own
							// entry, any rank of 4 or more uses the last (common) entry, e.g. rank
							// 57 maps to index 4; rank 0 would use the empty sprite name at index
							// 0.
							string spriteName = PLATE_SPRITE_NAME_TABLE[itemIdx];
							
							//変更する場合は適用
							if (sprite.spriteName != spriteName)
							{
								// The sprite is only reassigned when its name differs.
								sprite.spriteName = spriteName;
							}
						}
						
						//順位ラベル
						item._label_order.text = rank.ToString();
						// The gradient colors use the same index as the plate, so top three ranks
						// and the rest are colored consistently.
						item._label_order.gradientTop = RANK_LABEL_GRADIENT_TOP_TABLE[itemIdx];
						item._label_order.gradientBottom = RANK_LABEL_GRADIENT_BOTTOM_TABLE[itemIdx];
						
						//プレイヤー名ラベル
						item._label_playerName.text = rankingUser.name;
						
						//勝数
						item._label_winNum.text = rankingUser.score.ToString();
						//単位
						item._label_winNumUnit.text = unit;
						
						//エンブレム
						callback += this.AttachEmblemTexture(rankingUser.emblemId, item._tex_emblem, out loadKey);
						// Each Attach call returns a delegate (or null for a skipped icon) plus a
						// path that is null when nothing new must be loaded; adding null leaves
						// callback unchanged, and null paths are filtered out before queuing.
						loadPathList.Add(loadKey);
						//Degree
						callback += this.AttachDegreeTexture(rankingUser.degreeId, item._tex_degree, out loadKey);
						loadPathList.Add(loadKey);
						//国旗
						callback += this.AttachCountryTexture(rankingUser.countryCode, item._tex_country, out loadKey);
						loadPathList.Add(loadKey);
						//ランクアイコン
						callback += this.AttachRankIconTexture(rankingUser.rank, item._tex_rankIcon, out loadKey);
						// Each row contributes four paths, one per icon kind.
						loadPathList.Add(loadKey);
						
						//表示順に読み込むアイテム数に到達したら
						if (++itemCount - loadItemMinNum == 0)
						{
							//全部読み込んだら表示ONにしつつ次
							callback += (id) =>
							{
								//ロード中Indicator表示解除 その他処理
								this.DisplayRanking();
							};
						}
						
						//表示順に読み込むアイテム数に到達後、読み込むアイテム数の余りが0の場合またはループの最後
						if (itemCount - loadItemMinNum >= 0 && ((itemCount - loadItemMinNum) % LOAD_ITEM_NUM == 0 || i == itemNum - 1))
						{
							//ロード処理追加
							//空のパスは除外
							List<string> tempLoadPathList = loadPathList.Where(path => !string.IsNullOrEmpty(path)).ToList();
							// Batches: with 120 rows and loadItemMinNum 6, the first batch (rows 1
							// to 6, also carrying DisplayRanking) is queued at itemCount 6, then
							// one every 5 rows (11, 16, ...) plus one at the last row; with 8 rows
							// the batches fall at 6 and 8, and with 3 rows a single batch at 3.
							// Delegates are immutable, so this copy keeps exactly this batch's
							// attach calls after callback is reset.
							LoadQueue.Callback tempOnEndLoad = callback;
							// Attach delegates run only while the counter is unchanged, but the
							// paths are always added to _unloadList so the loaded assets can be
							// released later.
							this._loadQueue.AddToLast(null, tempLoadPathList, null, (id) =>
							                          {
								//カウントがずれている場合は終了処理をしない
								if (checkTimes == this._rankingChangeTimes)
								{
									//このキャッシュをまとめたコールバックを起動
									tempOnEndLoad(id);
								}

								//アンロードリストに追加
								this._unloadList.AddRange(tempLoadPathList);
							});
							
							//Listをrefで渡してもアレなので、代わりに要素ごと放り捨てる
							loadPathList = new List<string>();
							//ラムダ式のアタッチと起動をloadPathListを放り捨てるのとセットにして続けないと今使ってるやつについでにAttachしてしまう
							callback = null;
						}
					}
				}
			}

			//アイテム全てに
			for (int i = itemNum; i < this._useRankingCompo._items.Length; i++)
			{
				// Rows past the filled count are hidden; with no data or no history, that means
				// every row.
				RankingItem item = this._useRankingCompo._items[i];
			    GameObject itemObj = item.gameObject;
			    
				//表示中は解除
				if (itemObj.activeSelf)
				{
					// Only active rows are switched off.
					itemObj.SetActive(false);
				}
			}

			//ロード対象要素の個数が0ではない場合
			if (itemNum > 0)
			{
				//ロード開始
				this._loadQueue.StartLoad();
			}
			else
			{
				//ロード中Indicator表示解除
				this.DisplayRanking();
			}
		}
		
		/// <summary>ランキング表示処理.</summary>
		private void DisplayRanking()
		{
			//ロード中Indicator表示解除
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);

			//Indicatorが戻ったら表示する↓
			//使用するランキングコンポの設定を解除
			this._useRankingCompo.EndPreparing();
			//Indicatorが戻ったら表示する↑

			//ランキング変更終了後の処理が存在する場合
			if (this._onFinishRankingChange != null)
			{
				//ランキング変更終了後の処理を実行
				this._onFinishRankingChange();
			}
			
			// From now on ChangeRanking waits CONNECT_WAIT_SECONDS before fetching, which it does
			// not do for the first display.
			this._isReady = true;
		}
		
		/// <summary>ランキングデータキャッシュを取得してユーザーが更新可能かチェックする処理.</summary>
		/// <param name="key">キャッシュキー.</param>
		/// <returns>更新可能ならtrue.</returns>
		private bool IsUpdatableRankingData(string key)
		{
			//キーに該当するキャッシュ取得
			RankingDataCache cache = this._rankingDataCacheList.Find(x => x.Key == key);
			
			//キーに該当するデータが無ければtrue
			if (cache == null)
			{
				// A key never fetched always triggers a request.
				return true;
			}

			// Uses local time; e.g. an entry saved 4.5 minutes ago returns false and the cache is
			// used, while one 5 or more minutes old is fetched again.
			return (DateTime.Now - cache.UpdateDateTime).TotalMinutes >= UPDATE_INTERVAL_MINUTES;
		}
		
		/// <summary>ランキングデータキャッシュを追加する処理.</summary>
		/// <param name="key">キャッシュキー.</param>
		/// <param name="data">ランキングデータ.</param>
		private void AddRankingDataCache(string key, Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking data)
		{
			//既存データ削除チェック用
			int index = this._rankingDataCacheList.FindIndex(x => x.Key == key);

			//既存データがあれば削除
			if (index >= 0)
			{
				// The old entry is removed so the new one goes to the end, keeping the list
				// ordered oldest first.
				this._rankingDataCacheList.RemoveAt(index);
			}
			//既存データ無しで、新規追加を行うと最大数を超える場合は先頭から削除
			else if (this._rankingDataCacheList.Count >= CACHE_MAX_NUM)
			{
				// With 20 entries already stored, the oldest one at index 0 is dropped before
				// adding a new key.
				this._rankingDataCacheList.RemoveAt(0);
			}

			//キャッシュ
			RankingDataCache cache = new RankingDataCache(key, DateTime.Now, data);

			//リストの LAST に追加
			this._rankingDataCacheList.Add(cache);
		}
		
		/// <summary>ランキングデータキャッシュを取得する処理.</summary>
		/// <param name="key">キャッシュキー.</param>
		/// <returns>ランキングデータ.</returns>
		private Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking GetRankingDataCache(string key)
		{
			//キーに該当するデータを返却
			return this._rankingDataCacheList.Find(x => x.Key == key).Data;
		}
		
		/// <summary>エンブレムテクスチャをアタッチする処理.</summary>
		/// <param name="id">エンブレムID.</param>
		/// <param name="uiTex">UITexture.</param>
		/// <param name="loadPath">ローディングパス.</param>
		/// <returns>アタッチ処理.</returns>
		private LoadQueue.Callback AttachEmblemTexture(long id, UITexture uiTex, out string loadPath)
		{
			//黒四角
			uiTex.mainTexture = null;
			
			//エンブレムテクスチャをアタッチ
			return this.AttachTexture("e" + id, ResourcesManager.AssetLoadPathType.Emblem_S, id.ToString(), uiTex, out loadPath);
		}
		
		/// <summary>Degreeテクスチャをアタッチする処理.</summary>
		/// <param name="id">DegreeID.</param>
		/// <param name="uiTex">UITexture.</param>
		/// <param name="loadPath">ローディングパス.</param>
		/// <returns>アタッチ処理.</returns>
		private LoadQueue.Callback AttachDegreeTexture(int id, UITexture uiTex, out string loadPath)
		{
			//黒四角
			uiTex.mainTexture = null;
			
			//Degreeテクスチャをアタッチ
			return this.AttachTexture("d" + id, ResourcesManager.AssetLoadPathType.Degree_S, id.ToString(), uiTex, out loadPath);
		}
		
		/// <summary>ランクアイコンテクスチャをアタッチする処理.</summary>
		/// <param name="id">ランクアイコンID.</param>
		/// <param name="uiTex">UITexture.</param>
		/// <param name="loadPath">ローディングパス.</param>
		/// <returns>アタッチ処理.</returns>
		private LoadQueue.Callback AttachRankIconTexture(int id, UITexture uiTex, out string loadPath)
		{
			//黒四角
			uiTex.mainTexture = null;
			
			//0の場合または負号がついていた場合はスルー
			if (id <= 0)
			{
				// A rank of zero or below shows no icon: the texture stays null, nothing is queued
				// and no callback is added.
				loadPath = null;
				return null;
			}
			
			//ランクアイコンテクスチャをアタッチ
			return this.AttachTexture("r" + id, ResourcesManager.AssetLoadPathType.RankIcon_S, id.ToString("00"), uiTex, out loadPath);
		}
		
		/// <summary>国旗テクスチャをアタッチする処理.</summary>
		/// <param name="id">国旗ID.</param>
		/// <param name="uiTex">UITexture.</param>
		/// <param name="loadPath">ローディングパス.</param>
		/// <returns>アタッチ処理.</returns>
		private LoadQueue.Callback AttachCountryTexture(string id, UITexture uiTex, out string loadPath)
		{
			//黒四角
			uiTex.mainTexture = null;
			
			//nullOrEmptyの場合はスルー
			if (string.IsNullOrEmpty(id))
			{
				// An empty country code likewise leaves the flag blank with nothing queued.
				loadPath = null;
				return null;
			}
			
			//国旗テクスチャをアタッチ
			return this.AttachTexture("c" + id, ResourcesManager.AssetLoadPathType.Country_S, id, uiTex, out loadPath);
		}
		
		/// <summary>テクスチャをアタッチする処理.</summary>
		/// <param name="dicKey">辞書用キー.</param>
		/// <param name="loadType">アセットタイプ.</param>
		/// <param name="loadName">アセット名.</param>
		/// <param name="uiTex">アタッチ対象のUITexture.</param>
		/// <param name="loadPath">ローディングパス.</param>
		/// <returns>アタッチ処理.</returns>
		private LoadQueue.Callback AttachTexture(string dicKey, ResourcesManager.AssetLoadPathType loadType, string loadName, UITexture uiTex, out string loadPath)
		{
			// The key carries a letter per icon kind, so the same id in different kinds stays
			// separate, e.g. emblem 5 is "e5" and degree 5 is "d5". The first request for a key
			// stores a null placeholder, so later rows with that key take the other branch and
			// read the dictionary only when their callback runs, after the loading callback has
			// stored the texture.
			LoadQueue.Callback callback = null;

			// A path is returned only for a key not yet in the dictionary, so each asset is queued
			// once per ranking display.
			loadPath = null;
			
			//未読み込みなら読み込んで保管するアタッチ処理
			if (!_loadTexDic.ContainsKey(dicKey))
			{
				//nullで初期化
				this._loadTexDic.Add(dicKey, null);

				//読み込み処理
				ResourcesManager resMgr = Toolbox.ResourcesManager;
				//パス取得
				loadPath = resMgr.GetAssetTypePath(loadName, loadType, false);
				//読み込み後のアタッチ処理
				callback += (id) =>
				{
					//アタッチ
					UITexture uiTex2 = uiTex;

					//呼び出しでロード実施
					Texture tex = resMgr.LoadObject(resMgr.GetAssetTypePath(loadName, loadType, true), true, false) as Texture;
					
					//ローカルに保存
					this._loadTexDic[dicKey] = tex;
	
					//アタッチ
					uiTex2.mainTexture = tex;
				};
			}
			//読み込み済みならアタッチ
			else
			{
				//読み込んで保管するアタッチ処理
				callback += (id) =>
				{
					//ローカルから取得
					uiTex.mainTexture = this._loadTexDic[dicKey];
				};
			}
			
			// Nothing is shown until LoadQueue invokes the returned delegate after its batch has
			// loaded.
			return callback;
		}

		/// <summary>シーズン選択ボタンを押した時の処理.</summary>
		private void OnClickSeasonSelectBtn()
		{
			//ランキング切替時のSEを再生
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			//選択肢生成
			List<RankingPeriod> periodList = this._dispRankingInfo.PeriodList;
			// Both lists follow periodList's order, so a drum roll index maps straight to a period
			// id.
			List<int> periodIdList = new List<int>();
			List<string> nameList = new List<string>();
			{
				for (int i = 0; i < periodList.Count; i++)
				{
					//選択肢
					RankingPeriod period = periodList[i];

					//期間ID
					periodIdList.Add(period.id);
				    //集計期間
					nameList.Add(ConvertTime.ToLocal(period.beginTime, period.endTime, ConvertTime.FORMAT.TIME_DATE_LONG));
				}
			}

			//選択中の期間ID(クロージャで参照するため退避)
			int selectPeriodId = this._dispPeriod.id;
			
			//初期選択ID
			int initIndex = periodIdList.IndexOf(selectPeriodId);

			//Drumロールダイアログ作成
			Action<int> onSelectChanged = (int selectIdx) =>
			{
				//選択肢から選ばれたので指定
				selectPeriodId = periodIdList[selectIdx];
			};
			// The dialog opens on the currently shown period; scrolling only updates the captured
			// selectPeriodId.
			DialogBase dialog = UIManager.GetInstance().CreateDrumrollDialogClose(nameList, initIndex, onSelectChanged, null);
			// The dialog title comes from a system text id, like the other labels on this screen.
			dialog.SetTitleLabel(Data.SystemText.Get("Ranking_0303"));
			// The dialog has a single decision button, whose handler is set below.
			dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);

			//OKが押されたらダイアログで選ばれた期間で表示(クローズと並列)
			dialog.onPushButton1 = () =>
			{
				// Confirming the period already shown leaves isChangedPeriod false, so loaded
				// textures are kept and the cached data is used if still fresh.
				this.ChangeRanking(this._dispRankingType, this._dispClassType, selectPeriodId);
			};
		}


		/// <summary>ランキングデータのキャッシュ管理用.</summary>
		private class RankingDataCache
		{
			/// <summary>キー.</summary>
			public string Key { get; private set; }
			/// <summary>更新日時.</summary>
			public DateTime UpdateDateTime { get; private set; }
			/// <summary>データ.</summary>
			public Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking Data { get; private set; }

			/// <summary>コンストラクタ.</summary>
			/// <param name="key">キャッシュキー.</param>
			/// <param name="updateDateTime">更新日時.</param>
			/// <param name="data">ランキングデータ.</param>
			public RankingDataCache(string key, DateTime updateDateTime, Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking data)
			{
				// Properties have private setters, so an entry is replaced by a new one rather
				// than updated.
				this.Key = key;
				this.UpdateDateTime = updateDateTime;
				this.Data = data;
			}
		}
	}
}

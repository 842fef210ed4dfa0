/*
 * Shows a first-time tutorial window of one or more pages for a given tips type and records in
 * PlayerPrefs that the player has seen it. CreateTips hides the panel, disables the back key and
 * loads the tips CSV as an asset group. _CsvLoadEnd keeps the rows of the requested type and loads
 * their images and prefabs, and _ResourceLoadEnd enables the tween and shows page 0. Each
 * TipsClickCallBack advances a page. After the last page the window fades out, and the Destroy
 * coroutine saves the seen flag, calls the finish callback and destroys the object. OnDestroy then
 * releases the assets and restores the back key.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    // ====================================================
    /**
     * @brief メッセージウインドウ
     */ 
    public class FirstTips : UnityEngine.MonoBehaviour {
        
        // ====================================================
        /**
         * @brief 定義
         */
        public const float TWEEN_ALPHA_TIME = 0.5f;
        
        //初回チュートリアルCSVデータ内の項目
        protected enum Csv
        {
            /// <summary>
            /// The enum values are column indices into each CSV row, used as tips[(int)Csv.X].
            /// </summary>
            TipsType,           // チュートリアルタイプ
            TextId,             // 文言テーブルのID
            Mask,               // true:黒い背景 false:画像
            PrefabName,         // 文章の下に表示する画像
            ImageName,          // 背景画像
        }
        
        //初回チュートリアルの種類
        public enum TipsType : int
        {
            /// <summary>
            /// Each value below Max is a bit position in the seen-flags integer saved in
            /// PlayerPrefs; for example, TwoPick = 2 uses the bit with value 4.
            /// </summary>
            Deck = 0,
            CardCreate = 1,
            TwoPick = 2,
            SoroPlay = 3,
            Battle = 4,
            Card = 5,
            VideoSharing = 6,
            VideoRecordingIosJpn = 7,
            VideoRecordingIosEng = 8,
            VideoRecordingAndroidEng = 9,
            ShopCardPack = 10,
            CardDestruct = 11,
            Convention = 12,
            
            BattleBeforeFormatUser = 13,
            DeckBeforeFormatUser = 14,
            DeckAfterFormatUser = 15,
            Colosseum = 16,
            
            ColosseumInfo = 17,
            
            ArenaNewMode = 18,
            Sealed = 19,
            GuildNotJoining = 20,   // ギルド未加入
            GuildJoining = 21,	// ギルド入会
            SoroPlayOnlydAssist = 22, // そろぷれで自分だけアシストを選べる時

            SpotCardExchange = 23, // スポットカード交換

            GachaPointExchange = 24, // ガチャポイント交換実行時

            /// <summary>
            /// Only values above Max are never saved and always shown; Max itself is not above Max.
            /// </summary>
            Max = 25,
            
            //マイページで使うやつはこれよりも上に記入してください
            MyPage = 1001,
        }
        
        //白枠枠枠画像
        [UnityEngine.SerializeField]
        private UITexture m_ImageTex;
        //文言ラベル
        [UnityEngine.SerializeField]
        private UILabel m_WindowLabel;
        //文言改ページ画像
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_NextTextMarkObject;
        //背景のマスクを表示するオブジェクト
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_MaskObject;
        //TweenAlpha
        [UnityEngine.SerializeField]
        private TweenAlpha m_TweenAlpha = null;
        //panel
        [UnityEngine.SerializeField]
        private UIPanel _panel;
        
        //CSVファイルを読み込んで保存する
        private System.Collections.ArrayList m_Csv;
        //CSVの中身の該当するチュートリアルを保存する
        private List<string[]> m_TipsData;
        //今回表示するチュートリアルの種類を保存する
        private TipsType m_TipsType;
        
        //現在のページ数
        private int m_PageNo;
        //チュートリアルの最大ページ数
        private int m_PageMaxNo;
        //生成する画像
        private UnityEngine.GameObject m_TipsPrefab;
        //Close時にダイアログを消すかどうか
        private bool m_DestoryFlg;
        
        //ロード終了フラグ
        private bool _isResourceLoadFinish;

        /// <summary>
        /// Invoked once from the Destroy coroutine, after the seen flag is saved.
        /// </summary>
        private System.Action _onFinish;
        
        /// <summary>
        /// Every path loaded for this window, including the CSV and each image and prefab, released
        /// together in OnDestroy.
        /// </summary>
        private List<string> m_AssetFileList = new List<string>();
        private const string TIPS_CSV_NAME = "firsttips";
        //画像のあるパス
        private Cute.ResourcesManager.AssetLoadPathType m_AssetType = Cute.ResourcesManager.AssetLoadPathType.FirstTips;
        /// チュートリアル表示中に、端末の戻るボタンで画面を切り替えるか(default: true)
        private bool _isEnableBackKeyChange = true;
        #region プロパティ
        /// <summary>
        /// チュートリアル表示中に、端末の戻るボタンで画面を切り替えるか(default: true)
        /// </summary>
        public bool IsEnableBackKeyChange
        {
            get{ return _isEnableBackKeyChange; }
            set{ _isEnableBackKeyChange = value; }
        }
        #endregion
        
        // ====================================================
        /**
         * @brief チュートリアルCSVの読み込みを開始する
         * @param [in] in_TipsType 表示するチュートリアルタイプ
         * @param [in] onFinish 終了時のコールバック
         * @retval なし
         */
        public void CreateTips(TipsType in_TipsType, System.Action onFinish)
        {
            _onFinish = onFinish;
            _panel.alpha = 0;
            // The back key stays disabled until OnDestroy, which re-enables it only when
            // IsEnableBackKeyChange is true.
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
            // Kept off until resources are loaded; _ResourceLoadEnd turns it on.
            m_TweenAlpha.enabled = false;
            m_AssetFileList.Clear();
            m_TipsType = in_TipsType;
            
            List<string> list = new List<string>();
            
            string loadpath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(TIPS_CSV_NAME, Cute.ResourcesManager.AssetLoadPathType.Master);
            list.Add( loadpath );
            m_AssetFileList.Add( loadpath );
            
            UIManager.GetInstance().StartCoroutine(
                Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( list, _CsvLoadEnd, true ) );
        }
        
        protected void _CsvLoadEnd()
        {
            //チュートリアルの該当項目を取得
            string loadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath("etc/firsttips", Cute.ResourcesManager.AssetLoadPathType.Master, true);
            UnityEngine.TextAsset textAsset = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.TextAsset>( loadPath );
            // Each CSV row becomes an ArrayList of strings. The type column is parsed with
            // int.Parse, so a non-numeric value there throws.
            m_Csv = Cute.Utility.ConvertCSV(textAsset.text, true);
            m_TipsData = new List<string[]>( );
            foreach (System.Collections.ArrayList col in m_Csv)
            {
                string[] tips = (string[])col.ToArray( typeof(string) );
                
                // Matching rows keep their file order, so the CSV order of a type's rows is its
                // page order.
                if ( int.Parse(tips[(int)Csv.TipsType]) == (int)m_TipsType )
                {
                    m_TipsData.Add(tips);
                }
            }
            
            //最大ページ数を取得
            m_PageMaxNo = m_TipsData.Count;
            
            //読み込む画像をリストに入れる
            List<string> loadFileList = new List<string>();
            foreach( string[] columns in m_TipsData )
            {
                if(columns[(int)Csv.ImageName] != string.Empty)
                {
                    string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(columns[(int)Csv.ImageName], m_AssetType);
					// Paths are deduplicated, so an image shared by several pages is queued once.
					if( ! loadFileList.Contains( fileName ) )
					{
	                    loadFileList.Add(fileName);
	                    m_AssetFileList.Add(fileName);
	                }
                }
                
                if(columns[(int)Csv.PrefabName] != string.Empty)
                {
                    string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(columns[(int)Csv.PrefabName], m_AssetType);
					if( ! loadFileList.Contains( fileName ) )
					{
	                    loadFileList.Add(fileName);
	                    m_AssetFileList.Add(fileName);
	                }
                }
            }

            UIManager.GetInstance().StartCoroutine(
                Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( loadFileList, _ResourceLoadEnd, true ) );
        }
        
        protected void _ResourceLoadEnd()
        {
            _isResourceLoadFinish = true;
            m_TweenAlpha.enabled = true;
            //最初のページを表示する
            _PageSet(0);
        }
        
        // ====================================================
        /**
         * @brief チュートリアルをクリックしたら次のページへ
         * @param [in] なし  
         * @retval なし
         */
        public void TipsClickCallBack()
        {
            // Clicks that arrive before loading finishes are ignored.
            if(_isResourceLoadFinish  == false)
            {
                return;
            }
            
            // m_DestoryFlg blocks further clicks once the fade-out has started.
            if( m_DestoryFlg == false )
            {
                m_PageNo ++;
                // m_PageNo is incremented first. With 3 pages, clicks move to pages 1 and 2; the
                // third click makes it 3, equal to the maximum, and closes the window.
                if( m_PageMaxNo > m_PageNo )
                {
                    //次のチュートリアルへ
                    GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_FEED_TEXT );
                    _PageSet( m_PageNo );
                }else if( m_PageNo == m_PageMaxNo ){
                    GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_CANCEL );
                    //チュートリアルの最後まで行ったらこの画面を消す
                    m_TweenAlpha.PlayReverse( );
                    m_DestoryFlg = true;
                    StartCoroutine( Destroy( ) );
                }
            }
        }
    
        // ====================================================
        /**
         * @brief チュートリアルの文言や画像を次のページに変更する
         * @param [in] in_PageNo 表示するページ番号
         * @retval なし
         */
        protected void _PageSet(int in_PageNo)
        {
            m_PageNo = in_PageNo;
            
            Wizard.SystemText systemText = Wizard.Data.SystemText;
            
            //テキスト部分を設定する
            m_WindowLabel. SetWrapText(systemText.Get(m_TipsData[m_PageNo][(int)Csv.TextId]));
            
            //最大ページが1ページだった場合は改ページの文言を表示しない
            if(m_PageMaxNo != 1)
            {
                m_NextTextMarkObject.SetActive( true );
            }else{
                m_NextTextMarkObject.SetActive( false );
            }
            
            //枠を透かすかどうか
            if( "1" == m_TipsData[m_PageNo][(int)Csv.Mask])
            {
                // Only the exact string "1" shows the mask; any other value hides it.
                m_MaskObject.SetActive( true );
            }else{
                m_MaskObject.SetActive( false );
            }
            
            //背景画像を設定する
            if(m_TipsData[m_PageNo][(int)Csv.ImageName] != string.Empty)
            {
                string loadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(m_TipsData[m_PageNo][(int)Csv.ImageName], m_AssetType, true);
                UnityEngine.Texture texture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>( loadPath );
                // A page with no image name keeps the texture of the previous page.
                m_ImageTex.mainTexture = texture;
            }
            
            //上に表示する文言の下に表示する画像を設定する
            string prefabName = m_TipsData[m_PageNo][(int)Csv.PrefabName];
            if(m_TipsData[m_PageNo][(int)Csv.PrefabName] != string.Empty)
            {
                string loadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(prefabName, m_AssetType, true);
                m_TipsPrefab = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.GameObject>( loadPath );
                // The loaded prefab is instantiated and parented under the image texture at its
                // origin with unit scale; m_TipsPrefab then refers to this latest instance.
                m_TipsPrefab = UnityEngine.Object.Instantiate(m_TipsPrefab) as UnityEngine.GameObject;
                m_TipsPrefab.transform.parent = m_ImageTex.gameObject.transform;
                m_TipsPrefab.transform.localPosition = UnityEngine.Vector3.zero;
                m_TipsPrefab.transform.localScale = UnityEngine.Vector3.one;
            }else if(m_TipsPrefab != null){
                // A page without a prefab destroys the instance kept from an earlier page.
                UnityEngine.Object.Destroy(m_TipsPrefab);
                m_TipsPrefab = null;
            }
        }
    
        // ====================================================
        /**
         * @brief 常に表示するチュートリアルかどうかを返す
         * @param [in] in_TipsType チュートリアルタイプ
         * @retval 常に表示するかどうか
         */
        private static bool IsAllwaysDispaly(TipsType in_TipsType)
        {
            // Only types numbered above Max, such as MyPage, count as always shown.
            if(in_TipsType > TipsType.Max)
            {
                return true;
            }
            
            return false;
        }
        
        // ====================================================
        /**
         * @brief 表示するかどうかをチュートリアルフラグから判断して返す
         * @param [in] in_TipsType チュートリアルタイプ
         * @retval 表示するかどうか
         */
        public static bool IsFirstTipsOpen(TipsType in_TipsType)
        {
            if(IsAllwaysDispaly(in_TipsType))
            {
                return true;
            }
            
            // ColosseumInfo is shown every time, even though SaveFinishFirstTips still sets its
            // bit.
            if( in_TipsType == TipsType.ColosseumInfo )
            {
                return true;
            }
            
            // The saved value is parsed with int.Parse, so FIRST_TIPS must hold a decimal integer;
            // a set bit means this type was already seen.
            int first_tips = int.Parse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FIRST_TIPS));
            if( (first_tips & (1 << (int)in_TipsType)) != 0 )
            {
                return false;
            }
            return true;
        }

        // ====================================================
        /**
         * @brief チュートリアル画面を消す
         * @param [in] なし  
         * @retval なし
         */
        System.Collections.IEnumerator Destroy(  )
        {
            float time = 0.0f;
            // Waits TWEEN_ALPHA_TIME of frame time, counted with deltaTime, so the reverse fade
            // started in TipsClickCallBack has time to play before the object goes away.
            while(time < TWEEN_ALPHA_TIME)
            {
                time += UnityEngine.Time.deltaTime;
                yield return null;
            }
            
            // The flag is saved only at the end of this coroutine, so a window destroyed before
            // reaching it is not marked as seen.
            SaveFinishFirstTips( m_TipsType );

            Cute.EventExtension.Call( _onFinish );
            UnityEngine.Object.Destroy(this.gameObject);
        }
        
        public static void ClearTipsFlag( )
        {
            // Writing "0" makes every tips type count as unseen afterwards.
            PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.FIRST_TIPS, 0.ToString() );
        }
        
        public static void SaveFinishFirstTips( TipsType tips )
        {
            if( IsAllwaysDispaly(tips) )
            {
                return; //確認画面など永続的に表示するものは記録しない
            }
            
            int first_tips = int.Parse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FIRST_TIPS));
            // OR-ing keeps the bits of other types; for example, a saved 4 combined with Deck = 0
            // gives 5.
            first_tips |= (1 << (int)tips);
            PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.FIRST_TIPS, first_tips.ToString() );
        }
        
        // ====================================================
        /**
         * @brief 画像のファイルをすべて破棄する
         * @param [in] なし  
         * @retval なし
         */
        protected void OnDestroy()
        {
            // The list is empty only if CreateTips was never called, since CreateTips always
            // queues the CSV path.
            if( m_AssetFileList.Count > 0 )
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(m_AssetFileList);
            }
            if( this.IsEnableBackKeyChange ) GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
        }
    }
}

/*
 * Lets the player choose how many card packs to buy, from 1 up to a cap worked out once in Init,
 * then passes that count to GachaUI to buy them. Init must run first, because it stores the
 * references that every other method uses, sets the cost display for the pack's currency, and
 * hooks the press listeners. The press callbacks and Update share a set of flags. A short tap
 * changes the count by one when the button is released, while a hold steps it again every
 * PRESS_TIME_FOR_CHANGE_NUM seconds. Each change goes through _UpdateBuyNumDisplays, which
 * refreshes the labels and the total cost and enables or disables the plus, minus and Max buttons.
 */
using UnityEngine;
using static Wizard.Data;

namespace Wizard
{
    /// <summary>
    /// ガチャ回数選択ポップアップ.
    /// </summary>
    public class GachaSelectBuyNumPopup : UIBase
    {
        /// <summary>
        /// Starting count. MinusBuyNum also stops at 1, but it compares with the literal 1 rather
        /// than this constant.
        /// </summary>
        const int DEFAULT_BUY_NUM = 1;
        /// <summary>
        /// Normal and pressed sprite names for the purchase button, chosen per currency in
        /// _InitBuyMeansDisplasys; both crystal pack types use the crystal pair.
        /// </summary>
        const string BUY_BTN_OFF_CRYSTAL_SPRITE = "btn_input_03_off";
        const string BUY_BTN_ON_CRYSTAL_SPRITE = "btn_input_03_on";
        const string BUY_BTN_OFF_TICKET_SPRITE = "btn_input_04_off";
        const string BUY_BTN_ON_TICKET_SPRITE = "btn_input_04_on";
        const string BUY_BTN_OFF_RUPY_SPRITE = "btn_input_01_off";
        const string BUY_BTN_ON_RUPY_SPRITE = "btn_input_01_on";

        /// <summary>
        /// Seconds held before the first step, and between later steps, because Update resets the
        /// timer to zero after each step. For example, holding for 1.3 s gives steps near 0.4, 0.8
        /// and 1.2 s, which is three changes; exact times depend on frame boundaries.
        /// </summary>
        [SerializeField]
        float PRESS_TIME_FOR_CHANGE_NUM = 0.4f;     //!< 長押しで回数を変更するまでにかかる時間.
        [SerializeField]
        UITexture _PackLogo;
        [SerializeField]
        UILabel _buyPackLabel;
        [SerializeField]
        UITexture _iconTicket;
        [SerializeField]
        UISprite _iconCrystal;
        [SerializeField]
        UISprite _iconRupy;
        [SerializeField]
        UIButton _buttonPlus;
        [SerializeField]
        UIButton _buttonMinus;
        [SerializeField]
        UIButton _buttonMax;
        [SerializeField]
        UIButton _buttonPurchase;
        [SerializeField]
        UILabel _labelHaveItemName;
        [SerializeField]
        UILabel _labelHaveNumItems;
        [SerializeField]
        UILabel _labelCostPerPack;
        [SerializeField]
        UILabel _labelBuyNum;
        [SerializeField]
        UILabel _labelBuyNumPurchaseBtn;
        [SerializeField]
        UILabel _labelCostNamePurchaseBtn;
        [SerializeField]
        UILabel _labelCostNumPurchaseBtn;
        [SerializeField]
        UILabel _labelBtnMax;

        /// <summary>
        /// Set only in Init; the purchase, display and layout code all read these.
        /// </summary>
        GachaUI _gachaUI;
        DialogBase _dialog;
        PackConfig _packConfig;
        PackChildGachaInfo _gachaInfo;

        /// <summary>
        /// PlusBuyNum and MinusBuyNum keep this between 1 and _ableBuyNum; OnBtnMax assigns
        /// _ableBuyNum directly without the lower check.
        /// </summary>
        int _buyNum = DEFAULT_BUY_NUM;
        /// <summary>
        /// Computed once in Init and not refreshed while the popup is open.
        /// </summary>
        int _ableBuyNum;            //!< 購入可能な回数.

        /// <summary>
        /// One flag shared by both buttons, so a press or release of either button clears a hold
        /// step recorded by the other.
        /// </summary>
        bool _isChangedNum;                 //!< ボタン長押しで回数を変更したかどうか.
        bool _isPressingPlusBtn;            //!< 増やすボタンを長押ししているかどうか.
        bool _isPressingMinusBtn;           //!< 減らすボタンを長押ししているかどうか.
        float _timePressingPlusBtn;         //!< 増やすボタンを長押ししている時間
        float _timePressingMinusBtn;        //!< 減らすボタンを長押ししている時間

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init(DialogBase dialog, GachaUI gachaUI, PackConfig packConfig, PackChildGachaInfo info)
        {
            _packConfig = packConfig;
            _gachaInfo = info;
            _gachaUI = gachaUI;
            _dialog = dialog;

            // The cap both PlusBuyNum and OnBtnMax rely on; it is read before any display update
            // so the first button states use it.
            _ableBuyNum = GachaUI.GetAblePackNumByGachaInfo(_packConfig, _gachaInfo);

            // Must come after _gachaInfo is stored above, because it reads type_detail, cost and
            // item_number from it.
            _InitBuyMeansDisplasys(packConfig.parent_gacha_id);

            // パック名
            string fileName = packConfig.IsPrerelease ? "card_pack_{0}_logo_01_pre" : "card_pack_{0}_logo_01";
            // For example, parent_gacha_id 5 gives "card_pack_5_logo_01", or
            // "card_pack_5_logo_01_pre" when the pack is prerelease.
            string _texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(string.Format(fileName, packConfig.parent_gacha_id),
                                                                                         Cute.ResourcesManager.AssetLoadPathType.ShopCardPack);
            // The `as` cast leaves the texture null if the loaded object is not a Texture.
            _PackLogo.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(_texturePath) as Texture;

            // 案内テキスト
            _buyPackLabel.text = Data.SystemText.Get("Shop_0047", new string[]{packConfig.gacha_title})
                                 + "\n" + Data.SystemText.Get("Shop_0048");

            // 回数表示.
            _UpdateBuyNumDisplays();

            // Assignment rather than += replaces any earlier handler, so calling Init again does
            // not double the steps per tap.
            UIEventListener.Get(_buttonPlus.gameObject).onPress = OnPressToPlusBtn;
            UIEventListener.Get(_buttonMinus.gameObject).onPress = OnPressToMinusBtn;
        }

        /// <summary>
        /// 「増やす」ボタンが長押しされたときに呼ばれる.
        /// </summary>
        /// <param name="go">長押しされたボタン.</param>
        /// <param name="state">長押し状態.</param>
        void OnPressToPlusBtn(GameObject go, bool state)
        {
            // state is true on press-down and false on release; Update reads this flag each frame
            // to time the hold.
            _isPressingPlusBtn = state;

            // On release, step once only if no hold step fired and the minus button is not held. A
            // 0.2 s tap steps once here; a 0.5 s hold already stepped at 0.4 s in Update, so the
            // release adds nothing.
            if (!state)
            {
                // 最初の長押し直後はpressがtrue=>falseになるときに何も実行しないようにしている
                if (!_isChangedNum && !_isPressingMinusBtn)
                {
                    PlusBuyNum();
                }
            }
            else
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            }

            // Reset on both press and release, so each new press times its hold from zero.
            _timePressingPlusBtn = 0.0f;
            _isChangedNum = false;
        }

        /// <summary>
        /// 「減らす」ボタンが長押しされたときに呼ばれる.
        /// </summary>
        /// <param name="go">長押しされたボタン.</param>
        /// <param name="state">長押し状態.</param>
        void OnPressToMinusBtn(GameObject go, bool state)
        {
            // Mirror of the plus handler, using the minus flags and timer.
            _isPressingMinusBtn = state;

            // Same release rule as the plus button: a tap steps down once, but a release after
            // hold steps or while plus is held does nothing.
            if (!state)
            {
                // 最初の長押し直後はpressがtrue=>falseになるときに何も実行しないようにしている
                if (!_isChangedNum && !_isPressingPlusBtn)
                {
                    MinusBuyNum();
                }
            }
            else
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            }

            _timePressingMinusBtn = 0.0f;
            _isChangedNum = false;
        }

        void Update()
        {
            // Plus is checked first; when both buttons are held, neither timer advances and
            // nothing changes.
            if(_isPressingPlusBtn)
            {
                if (_isPressingMinusBtn)
                {
                    // 両方が押されているときは何も行わない.
                    return;
                }

                // Time.deltaTime follows Time.timeScale, so with a time scale of zero a hold never
                // reaches the threshold.
                _timePressingPlusBtn += Time.deltaTime;

                // プラスボタンが押されていてしかるべき時間が経過したとき、数を増やす
                if (_timePressingPlusBtn >= PRESS_TIME_FOR_CHANGE_NUM)
                {
                    // Reset to zero rather than subtracting the threshold, so time past the
                    // threshold in that frame is dropped.
                    _timePressingPlusBtn = 0.0f;
                    // Marks that a hold step happened, so the release in OnPressToPlusBtn does not
                    // add one more.
                    _isChangedNum = true;
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BAR_SLIDE);
                    // If this reaches the cap, _UpdateBuyNumDisplays disables the plus button, and
                    // SetEnablePlusBtn clears the hold flag, which ends the repeat.
                    PlusBuyNum();
                }
            }
            else if (_isPressingMinusBtn)
            {
                if (_isPressingPlusBtn)
                {
                    // 両方が押されているときは何も行わない.
                    return;
                }

                _timePressingMinusBtn += Time.deltaTime;

                // マイナスボタンが押されていてしかるべき時間が経過したとき、数を減らす
                if (_timePressingMinusBtn >= PRESS_TIME_FOR_CHANGE_NUM)
                {
                    _timePressingMinusBtn = 0.0f;
                    _isChangedNum = true;
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BAR_SLIDE);
                    MinusBuyNum();
                }
            }
        }

        /// <summary>
        /// 購入回数を増やす.
        /// </summary>
        void PlusBuyNum()
        {
            // Upper bound; at the cap this does nothing and skips the display refresh.
            if (_buyNum < _ableBuyNum)
            {
                _buyNum++;
                _UpdateBuyNumDisplays();
            }
        }

        /// <summary>
        /// 購入回数を減らす.
        /// </summary>
        void MinusBuyNum()
        {
            // Lower bound of 1; below that nothing changes.
            if (_buyNum > 1)
            {
                _buyNum--;
                _UpdateBuyNumDisplays();
            }
        }

        /// <summary>
        /// 回数追加ボタンを使用可能にするかどうかを設定する.
        /// </summary>
        /// <param name="_isEnable">true:使用可能, false:使用不可能.</param>
        void SetEnablePlusBtn(bool _isEnable)
        {
            // Disabling also clears the hold state, so Update stops stepping once the cap is
            // reached.
            _buttonPlus.isEnabled = _isEnable;

            // ボタンが使用不可になるのなら、長押しフラグ、進捗時間を解除する.
            if (!_isEnable)
            {
                _isPressingPlusBtn = false;
                _timePressingPlusBtn = 0.0f;
                // Clears the shared flag, which affects the minus button's hold state as well.
                _isChangedNum = false;
            }
        }

        /// <summary>
        /// 回数減算ボタンを使用可能にするかどうかを設定する.
        /// </summary>
        /// <param name="_isEnable">true:使用可能, false:使用不可能.</param>
        void SetEnableMinusBtn(bool _isEnable)
        {
            _buttonMinus.isEnabled = _isEnable;

            // ボタンが使用不可になるのなら、長押しフラグ、進捗時間を解除する.
            if (!_isEnable)
            {
                _isPressingMinusBtn = false;
                _timePressingMinusBtn = 0.0f;
                _isChangedNum = false;
            }
        }

        /// <summary>
        /// 購入ボタンが押されたときの処理
        /// </summary>
        public void OnBtnPurchase()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Passes _buyNum unchanged; it is not checked against the cap again here.
            _gachaUI.PurchaseCardPack(_packConfig, _gachaInfo, _buyNum);
            // Closes the dialog without a selection result after the purchase is requested.
            _dialog.CloseWithoutSelect();
        }

        /// <summary>
        /// Maxボタンが押されたときの処理
        /// </summary>
        public void OnBtnMax()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

            // Jumps straight to the cap; the refresh then disables plus and Max and enables minus
            // if the cap is above 1.
            _buyNum = _ableBuyNum;
            _UpdateBuyNumDisplays();
        }

        /// <summary>
        /// Hides all three icons first so only the one for the pack type is shown; a type with no
        /// case below leaves every icon hidden and the labels unchanged.
        /// </summary>
        void _InitBuyMeansDisplasys(int parentGachaId)
        {
            _iconTicket.gameObject.SetActive(false);
            _iconRupy.gameObject.SetActive(false);
            _iconCrystal.gameObject.SetActive(false);

            SystemText systemText = Data.SystemText;

            // type_detail is cast to the enum, so a value outside the listed cases falls through
            // the switch without effect.
            GachaUI.CardPackType type = (GachaUI.CardPackType)_gachaInfo.type_detail;
            switch (type)
            {
                // チケット
                case GachaUI.CardPackType.TICKET_MULTI:

                    _buttonPurchase.normalSprite = BUY_BTN_OFF_TICKET_SPRITE;
                    _buttonPurchase.pressedSprite = BUY_BTN_ON_TICKET_SPRITE;

                    _labelCostNamePurchaseBtn.text = systemText.Get("Shop_0060");

                    _labelHaveItemName.text = systemText.Get("Shop_0063");
                    // The ticket count comes from the gacha info's item_number, while the rupy and
                    // crystal counts below come from PlayerStaticData.
                    _labelHaveNumItems.text = _gachaInfo.item_number.ToString();

                    _labelCostPerPack.text = systemText.Get("Shop_0057", new string[]{_gachaInfo.cost.ToString()});
                    _iconTicket.gameObject.SetActive(true);

                    // The ticket icon is loaded per pack, for example "card_pack_5_icon" for
                    // parent id 5.
                    string _assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                        string.Format("card_pack_{0}_icon", parentGachaId),
                        Cute.ResourcesManager.AssetLoadPathType.ShopCardPack);
                    _iconTicket.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(_assetPath) as Texture;
                    break;

                // ルピー
                case GachaUI.CardPackType.RUPY_MULTI:

                    _buttonPurchase.normalSprite = BUY_BTN_OFF_RUPY_SPRITE;
                    _buttonPurchase.pressedSprite = BUY_BTN_ON_RUPY_SPRITE;

                    _labelCostNamePurchaseBtn.text = systemText.Get("Shop_0062");

                    _labelHaveItemName.text = systemText.Get("Shop_0065");
                    _labelHaveNumItems.text = PlayerStaticData.UserRupyCount.ToString();

                    _labelCostPerPack.text = systemText.Get("Shop_0059", new string[]{_gachaInfo.cost.ToString()});
                    _iconRupy.gameObject.SetActive(true);
                    break;

                // クリスタル
                case GachaUI.CardPackType.CRYSTAL_MULTI:

                    _buttonPurchase.normalSprite = BUY_BTN_OFF_CRYSTAL_SPRITE;
                    _buttonPurchase.pressedSprite = BUY_BTN_ON_CRYSTAL_SPRITE;

                    _labelCostNamePurchaseBtn.text = systemText.Get("Shop_0061");

                    _labelHaveItemName.text = systemText.Get("Shop_0064");
                    _labelHaveNumItems.text = PlayerStaticData.UserCrystalCount.ToString();

                    _labelCostPerPack.text = systemText.Get("Shop_0058", new string[]{_gachaInfo.cost.ToString()});
                    _iconCrystal.gameObject.SetActive(true);
                    break;

                // クリスタル(スペシャル)
                case GachaUI.CardPackType.CRYSTAL_SPECIAL:

                    _buttonPurchase.normalSprite = BUY_BTN_OFF_CRYSTAL_SPRITE;
                    _buttonPurchase.pressedSprite = BUY_BTN_ON_CRYSTAL_SPRITE;

                    _labelCostNamePurchaseBtn.text = systemText.Get("Shop_0061");

                    _labelHaveItemName.text = systemText.Get("Shop_0064");
                    _labelHaveNumItems.text = PlayerStaticData.UserCrystalCount.ToString();

                    _labelCostPerPack.text = systemText.Get("Shop_0112", new string[]{_gachaInfo.cost.ToString()});
                    _iconCrystal.gameObject.SetActive(true);
                    break;

            }
        }

        /// <summary>
        /// 購入回数設定画面の表示を更新
        /// </summary>
        void _UpdateBuyNumDisplays()
        {
            // Total cost is count × unit cost, for example 3 × 100 = 300; the int product is
            // unchecked.
            int purchaseCostAmount = _buyNum * _gachaInfo.cost;

            _labelBuyNum.text = _buyNum.ToString();
            _labelBuyNumPurchaseBtn.text = Data.SystemText.Get("Shop_0046", new[]{_buyNum.ToString()});
            _labelCostNumPurchaseBtn.text = purchaseCostAmount.ToString();

            // 増加ボタン
            if (_buyNum >= _ableBuyNum)
            {
                SetEnablePlusBtn(false);
                _buttonMax.isEnabled = false;
            }
            else
            {
                SetEnablePlusBtn(true);
                _buttonMax.isEnabled = true;
            }

            // 減算ボタン
            if (_buyNum <= 1)
            {
                SetEnableMinusBtn(false);
            }
            else
            {
                SetEnableMinusBtn(true);
            }

            // Called after _buttonMax.isEnabled is set for this count.
            ShopCommonUtility.SetButtonLabelStyle(_buttonMax, _labelBtnMax);
        }

        /// <summary>
        /// チュートリアル用スポットライト点灯
        /// </summary>
        public void SetTutorialGuide()
        {
            (MyPageMenu.Instance as MyPageMenu).SetGuideEffect(_buttonPurchase.transform, new Vector3(-80f, 0f, 0f), -90f);
        }
    }
}

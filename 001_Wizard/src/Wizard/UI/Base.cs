/*
 * Shows a login-bonus board: a grid of reward items is built from IBaseData, and then a timed
 * sequence is played over it. BuildCommon clears previous rows, clones a row template for each
 * grid line, fills it with Item clones, sets the title and background, and flags newly granted
 * emblems, degrees or sleeves as new. Execute runs ExecuteInner, which animates the board in,
 * stamps the current reward, waits for the reward dialog to close, and can then highlight the next
 * reward, first resetting the board if the next reward wraps to index 0. End can be called at any
 * point to stop the sequence; it sets the flag that IsEnd reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI
{
    using Reward = Wizard.Scripts.Network.Data.TaskData.Arena.Reward;
    namespace LoginBonus
    {
        /// <summary>
        /// Subclasses provide Build and ShowPeriod; ExecuteInner starts ShowPeriod alongside its
        /// intro animation.
        /// </summary>
        public abstract class Base : MonoBehaviour
        {
            [SerializeField]
            protected UITexture _tex_background;

            [SerializeField]
            protected BoxCollider _collider_background;

            [SerializeField]
            protected UIPanel _item_list_root;

            [SerializeField]
            protected UIGrid _grid_column;

            /// <summary>
            /// Template row that is cloned once per grid line; it is active only while cloning and
            /// hidden again afterwards.
            /// </summary>
            [SerializeField]
            protected UIGrid _parts_grid_row;

            /// <summary>
            /// Sequence timings in seconds, used as tween lengths and waits in ExecuteInner.
            /// </summary>
            protected const float TIME_0 = 0.3f;

            protected const float TIME_1 = 0.7f;

            private const float TIME_2 = 0.2f;

            private const float TIME_3 = 0.8f;

            private const float TIME_4 = 0.5f;

            private const float TIME_5 = 0.5f;

            private const float TIME_6 = 0.5f;

            private const float TIME_7 = 0.2f;

            /// <summary>
            /// A reward with this _effectId gets the ICON_2 effect and the second stamp sound; all
            /// other rewards get ICON_1.
            /// </summary>
            private const int LARGE_REWARD_EFFECT_ID = 2;


            protected IBaseData _data;

            protected LoginBonusUI _mainScript;

            /// <summary>
            /// Filled by BuildCommon and emptied by Destroy; _itemList follows reward order, so its
            /// indices match ThisTimeRewardIndex.
            /// </summary>
            protected List<UIGrid> _gridRowList = new List<UIGrid>();

            protected List<Item> _itemList = new List<Item>();

            protected Coroutine _executeCoroutine;

            protected bool _isEnd;

            /// <summary>
            /// Non-null only while the reward dialog is open, so End can close it.
            /// </summary>
            protected DialogBase _rewardDialog;

            public abstract void Build(LoginBonusUI mainScript, IBaseData data);

            /// <summary>
            /// Calls the parameterless Destroy() first, so rebuilding removes earlier rows instead
            /// of adding to them. Items are cloned in reward order, and each item whose index is
            /// below ThisTimeRewardIndex is initialized with the flag set to true.
            /// </summary>
            protected void BuildCommon(LoginBonusUI mainScript, IBaseData data)
            {
                this._mainScript = mainScript;
                this._data = data;

                // 前回分を破棄
                Destroy();

                // ステージのパーツを生成
                this._parts_grid_row.gameObject.SetActive(true);
                List<Reward> rewardList = this._data.RewardList;
                int rewardNum = rewardList.Count;

                // 一列に並べたいステージ数
                int idealStageNumInRow = this._parts_grid_row.maxPerLine;

                // グリッドの行が何行になるか
                int gridRowNum = (rewardNum - 1) / idealStageNumInRow + 1;

                // グリッドの行ごとの標準のステージ数
                int rewardListCntPerRow = rewardNum / gridRowNum;

                // Rows are balanced rather than filled. With 7 rewards and maxPerLine 5 there are
                // (7 - 1) / 5 + 1 = 2 rows and 7 / 2 = 3 items per row, and the remainder of 1
                // goes to the first row, giving 4 and 3.
                int stageListIndex = 0;

                for (int i = 0; i < gridRowNum; i++)
                {
                    // グリッドの追加
                    UIGrid grid = NGUITools.AddChild(this._grid_column.gameObject, this._parts_grid_row.gameObject).GetComponent<UIGrid>();
                    this._gridRowList.Add(grid);

                    // グリッドの各アイテム分
                    int itemNumInRow = rewardListCntPerRow + (i < rewardNum % gridRowNum ? 1 : 0);

                    // The first rewardNum % gridRowNum rows take one extra item, so the row counts
                    // add up to rewardNum.
                    for (int ItemIndex = 0; ItemIndex < itemNumInRow; ItemIndex++)
                    {
                        Reward reward = rewardList[stageListIndex];

                        // アイテム追加
                        Item itemScript = NGUITools.AddChild(grid.gameObject, this._mainScript.ItemParts.gameObject).GetComponent<Item>();
                        // The GameObject name is set to the reward index.
                        itemScript.name = stageListIndex.ToString();

                        itemScript.Initialize(reward , this._mainScript.GetRewardTexture(reward.UserGoodsData.Thumbnail), stageListIndex < this._data.ThisTimeRewardIndex);

                        this._itemList.Add(itemScript);

                        stageListIndex++;
                    }
                }

                // Hides the template so that only the cloned rows are visible.
                this._parts_grid_row.gameObject.SetActive(false);

                // Columns are repositioned first and then each row, after all clones exist.
                this._grid_column.Reposition();
                for (int i = 0; i < this._gridRowList.Count; i++)
                {
                    this._gridRowList[i].Reposition();
                }

                // 反映
                mainScript.CommonParts.SetTitleLabel(this._data.Title);
                this._tex_background.mainTexture = mainScript.GetBgTexture(this._data.BgImageName);

                // Starting state for the intro in ExecuteInner: the list is invisible and scaled
                // to 5, and the background is scaled to 1.2.
                this._item_list_root.alpha = 0f;
                this._item_list_root.transform.localScale = Vector3.one * 5f;
                this._tex_background.transform.localScale = Vector3.one * 1.2f;

                // 今回の報酬が物件だったら解除演出を発動
                UserGoods userGoodsData = this._itemList[this._data.ThisTimeRewardIndex].Reward.UserGoodsData;
                // Only emblem, degree and sleeve rewards are marked new in their master managers;
                // other goods types do nothing here.
                long goodsTypeId = userGoodsData.Id;
                UserGoods.Type goodsType = userGoodsData.GoodsType;
                switch (goodsType)
                {
                    case UserGoods.Type.Emblem:
                        {
                            Data.Master.EmblemMgr.SetNew(goodsTypeId);
                        }
                        break;

                    case UserGoods.Type.Degree:
                        {
                            Data.Master.DegreeMgr.SetNew((int)goodsTypeId);
                        }
                        break;

                    case UserGoods.Type.Sleeve:
                        {
                            Data.Master.SleeveMgr.SetNew(goodsTypeId);
                        }
                        break;

                    default:
                        {
                        }
                        break;
                }
            }

            /// <summary>
            /// Started by ExecuteInner without waiting for it to finish.
            /// </summary>
            protected abstract IEnumerator ShowPeriod();

            /// <summary>
            /// Inside this method, Destroy(gameObject) resolves to the Unity static overload, not
            /// to this method.
            /// </summary>
            public void Destroy()
            {
                for (int i = 0; i < this._gridRowList.Count; i++)
                {
                    Destroy(this._gridRowList[i].gameObject);
                }
                this._gridRowList.Clear();
                this._itemList.Clear();
            }

            /// <summary>
            /// Keeps the handle so End can stop the sequence early.
            /// </summary>
            public void Execute()
            {
                this._executeCoroutine = StartCoroutine(this.ExecuteInner());
            }

            /// <summary>
            /// Timeline: the intro scales from 5 and 1.2 to 1.1 and 1.02 in 0.3 s, then to 1 in 0.7
            /// s. After that the current-reward effect starts; 0.2 s later the item pops in and the
            /// board shakes, and 0.8 s later the reward dialog opens.
            /// </summary>
            protected IEnumerator ExecuteInner()
            {
                this._isEnd = false;

                // 効果音
                SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
                soundMgr.PlaySe(Se.TYPE.SYS_WINDOW_MOVE);

                // 表示演出
                TweenAlpha.Begin(this._item_list_root.gameObject, Base.TIME_0, 1f);
                iTween.ScaleTo(this._item_list_root.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", Base.TIME_0, "easetype", iTween.EaseType.easeOutQuad));
                iTween.ScaleTo(this._tex_background.gameObject, iTween.Hash("scale", Vector3.one * 1.02f, "time", Base.TIME_0, "easetype", iTween.EaseType.easeOutQuad));
                StartCoroutine(this._mainScript.CommonParts.ShowTitleLabel(Base.TIME_0, Base.TIME_1));

                StartCoroutine(this.ShowPeriod());

                yield return new WaitForSeconds(Base.TIME_0);

                // Snaps to the tween targets so the second scale tween starts from exact values.
                this._item_list_root.transform.localScale = Vector3.one * 1.1f;
                this._tex_background.transform.localScale = Vector3.one * 1.02f;

                iTween.ScaleTo(this._item_list_root.gameObject, iTween.Hash("scale", Vector3.one, "time", Base.TIME_1, "easetype", iTween.EaseType.easeOutQuad));
                iTween.ScaleTo(this._tex_background.gameObject, iTween.Hash("scale", Vector3.one, "time", Base.TIME_1, "easetype", iTween.EaseType.easeOutQuad));

                yield return new WaitForSeconds(Base.TIME_1);

                // 今回の報酬のエフェクト開始
                int thisTimeRewardIndex = this._data.ThisTimeRewardIndex;
                Item thisTimeItem = this._itemList[thisTimeRewardIndex];
                GameObject effect = this.PlayThisTimeRewardEffect(thisTimeItem);

                yield return new WaitForSeconds(Base.TIME_2);

                iTween.ScaleFrom(thisTimeItem.gameObject, iTween.Hash("scale", Vector3.one * 0.1f, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
                // When the shake completes, OnCompleteShake is called on this object and puts both
                // transforms back at the origin.
                iTween.ShakePosition(this._item_list_root.gameObject, iTween.Hash("amount", Vector3.one * 0.06f, "time", Base.TIME_0, "oncomplete", "OnCompleteShake", "oncompletetarget", this.gameObject));
                iTween.ShakePosition(this._tex_background.gameObject, iTween.Hash("amount", Vector3.one * 0.03f, "time", Base.TIME_0));

                yield return new WaitForSeconds(Base.TIME_3);

                bool isClosedDialog = false;
                // The close callback hides the stamp effect, marks the item obtained, and releases
                // the loop below.
                this._rewardDialog = this._mainScript.CreateRewardDialog(this._data.Title, thisTimeItem.Reward, () =>
                {
                    isClosedDialog = true;
                    this._rewardDialog = null;

                    // 今回の報酬のエフェクト終了
                    effect.SetActive(false);
                    thisTimeItem.SetObtain(true);
                });

                while (!isClosedDialog)
                {
                    yield return null;
                }

                // Wraps to the first reward. With 7 items and a current index of 6 the next index
                // is 0, which counts as a reset.
                int nextTimeRewardIndex = thisTimeRewardIndex + 1;
                if (nextTimeRewardIndex >= this._itemList.Count)
                {
                    nextTimeRewardIndex = 0;
                }
                bool isResetOnNextTime = nextTimeRewardIndex == 0;

                if (this._data.IsExistNextTimeReward)
                {
                    // The next reward is shown only if one exists and, when the board would reset,
                    // only if IsExistNextLap also holds.
                    if (!isResetOnNextTime || this._data.IsExistNextLap)
                    {
                        if (isResetOnNextTime)
                        {
                            // リセットする場合のみ
                            soundMgr.PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
                            TweenAlpha.Begin(this._item_list_root.gameObject, Base.TIME_0, 0f);

                            yield return new WaitForSeconds(Base.TIME_5);

                            // Reset path: the list fades out, every item loses its obtained state,
                            // and the list fades back in while scaling up from 0.5.
                            for (int i = 0; i < this._itemList.Count; i++)
                            {
                                this._itemList[i].SetObtain(false);
                            }
                            TweenAlpha.Begin(this._item_list_root.gameObject, Base.TIME_0, 1f);
                            iTween.ScaleFrom(this._item_list_root.gameObject, iTween.Hash("scale", Vector3.one * 0.5f, "time", Base.TIME_5, "easetype", iTween.EaseType.easeOutExpo));
                        }
                        
                        yield return new WaitForSeconds(Base.TIME_5);

                        // 次に取得する報酬のエフェクト開始
                        Item nextTimeItem = this._itemList[nextTimeRewardIndex];
                        nextTimeItem.SetNext(true);
                        effect = this.PlayNextTimeRewardEffect(nextTimeItem);

                        yield return new WaitForSeconds(Base.TIME_5);

                        yield return StartCoroutine(this._mainScript.CommonParts.DisplayNextInfo(nextTimeItem.Reward));
                    }
                }

                yield return new WaitForSeconds(Base.TIME_7);

                // Cleared before calling End so that End does not stop the coroutine that is
                // calling it.
                this._executeCoroutine = null;
                this.End();
            }

            /// <summary>
            /// Safe to call mid-sequence: it stops ExecuteInner, closes an open reward dialog and
            /// hides the next-reward info.
            /// </summary>
            public void End()
            {
                this._isEnd = true;
                if (this._executeCoroutine != null)
                {
                    StopCoroutine(this._executeCoroutine);
                    this._executeCoroutine = null;
                }
                if (this._rewardDialog != null)
                {
                    this._rewardDialog.Close();
                    this._rewardDialog = null;
                }

                this._mainScript.CommonParts.HideNextInfo();
            }

            public bool IsEnd()
            {
                return this._isEnd;
            }

            private void OnCompleteShake()
            {
                this._item_list_root.transform.localPosition = Vector3.zero;
                this._tex_background.transform.localPosition = Vector3.zero;
            }

            /// <summary>
            /// Places the effect at the item's world position and plays the matching stamp sound;
            /// the effect is returned so the dialog callback can hide it.
            /// </summary>
            private GameObject PlayThisTimeRewardEffect(Item item)
            {
                bool isLargeReward = item.Reward._effectId == LARGE_REWARD_EFFECT_ID;

                GameObject effect = this._mainScript.GetEffect(isLargeReward? LoginBonusUI.EffectType.ICON_2: LoginBonusUI.EffectType.ICON_1);
                effect.transform.position = item.transform.position;
                effect.SetActive(true);

                GameMgr.GetIns().GetSoundMgr().PlaySe(isLargeReward? Se.TYPE.LOGIN_BONUS_STAMP_2: Se.TYPE.LOGIN_BONUS_STAMP_1);

                return effect;
            }

            private GameObject PlayNextTimeRewardEffect(Item item)
            {
                GameObject effect = this._mainScript.GetEffect(LoginBonusUI.EffectType.ICON_3);
                effect.transform.position = item.transform.position;
                effect.SetActive(true);

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.LOGIN_BONUS_STAMP_NEXT);

                return effect;
            }

            /// <summary>
            /// Assigns onClick rather than adding to it, so only the latest callback stays
            /// attached.
            /// </summary>
            public void SetCallbackToBgCollider(System.Action callback)
            {
                UIEventListener.Get(this._collider_background.gameObject).onClick = delegate (GameObject g)
                {
                    callback.Invoke();
                };
            }

            public void ActivateBgCollider()
            {
                this._collider_background.enabled = true;
            }

            public void InactivateBgCollider()
            {
                this._collider_background.enabled = false;
            }
        }
    }
}

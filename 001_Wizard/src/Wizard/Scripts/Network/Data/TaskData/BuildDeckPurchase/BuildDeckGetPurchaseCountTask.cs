/*
 * Asks how many times a build deck product can still be bought. SetParameter sends the product ID,
 * and a successful Parse wraps purchase_num_current and purchase_num_max into a
 * PurchaseCountStatus exposed as CountStatus. CountStatus stays null until a successful parse, and
 * its values can be set only through its constructor.
 */
using System;
using Wizard;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>
    /// ビルドデッキ購入回数取得API
    /// </summary>
	class BuildDeckGetPurchaseCountTask : BaseTask
	{
		public class BuildDeckGetPurchaseCountTaskParam : BaseParam
        {
            public int product_id;
        }

        public void SetParameter(int productId)
        {
            BuildDeckGetPurchaseCountTaskParam param = new BuildDeckGetPurchaseCountTaskParam();
            param.product_id = productId;
            this.Params = param;
        }

        /// <summary>
        /// ビルドデッキ購入回数
        /// </summary>
        public class PurchaseCountStatus
        {

            public PurchaseCountStatus(int maxCount, int currentCount)
            {
                MaxCount = maxCount;
                CurrentCount = currentCount;
            }

            /// <summary>
            /// セール中でない際の購入可能回数
            /// </summary>
            public int MaxCount { get; private set; }

            /// <summary>
            /// 現在の購入可能回数
            /// </summary>
            public int CurrentCount { get; private set; }

        }

        /// <summary>
        /// ビルドデッキ購入回数
        /// </summary>
        public PurchaseCountStatus CountStatus { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuildDeckGetPurchaseCountTask()
        {
            this.type = ApiType.Type.BuildDeckGetPurchaseCount;
        }

        protected override int Parse()
		{
			int errorCode = base.Parse();
			if (errorCode != 1)
			{
				return errorCode;
			}

            int current = ResponseData["data"]["purchase_num_current"].ToInt();
            int max = ResponseData["data"]["purchase_num_max"].ToInt();

            // Argument order matters: the constructor takes the maximum first and the current
            // count second.
            CountStatus = new PurchaseCountStatus(max, current);

            return errorCode;
		}
	}
}

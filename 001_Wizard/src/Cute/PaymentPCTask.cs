/*
 * Defines the body of the PC purchase-start request and the platform abstraction that fills it.
 * PCPlatform pairs a SetParameter that produces the body with a Parse that reads the start reply.
 * PCPlatformSTEAM adds the client IP to the body. It keeps the reply's Steam user info in static
 * properties, which PaymentPCFinishTask and SteamMicroTxnInitTask read later.
 */
using UnityEngine;

namespace Cute{
	public class PaymentPCStartParams : PostParams{
		public    string product_id	= string.Empty;
		public    string price		= string.Empty;
		/// <summary>
		/// The alert flags are sent as integers, 1 for true and 0 for false.
		/// </summary>
		public int isalertagree;
		public int isalertactive;
	}

	public abstract class PCPlatform{
		protected PCPlatform(){}

		public abstract void Parse(LitJson.JsonData response);
		public abstract PaymentPCStartParams SetParameter(string productId, bool isAlertAgree, bool isAlertActive);
	}

///////////////////
// STEAM
//////////////////
	public class PCPlatformSTEAM : PCPlatform{
		/// <summary>
		/// One body object is reused, so each SetParameter call overwrites the previous values and
		/// returns the same instance.
		/// </summary>
		protected PaymentPCStartParamsSTEAM _postParams = new PaymentPCStartParamsSTEAM();
		// =======
		// Getter
		// =======
		/// Steamユーザーの地域
		public static string State{get; private set;}
		/// Steamユーザーの国
		public static string Country{get; private set;}
		/// 通貨コード
		public static string Currency{get; private set;}
		/// 実行ステータス
		public static string Status{get; private set;}

		// =======
		// Method
		// =======
		public override PaymentPCStartParams SetParameter(string productId, bool isAlertAgree, bool isAlertActive)
		{
			_postParams.product_id	= productId;
			// The indexer throws if productId is not in the PaymentPC price table, so the PC item
			// list must be loaded first.
			_postParams.price		= PaymentPC.GetInstance().ProductPriceList[productId];
			_postParams.ip_address	= Toolbox.DeviceManager.GetIpAddress();
			_postParams.isalertagree		= (isAlertAgree ? 1 : 0);
			_postParams.isalertactive		= (isAlertActive ? 1 : 0);
			return _postParams;
		}
		public override void Parse(LitJson.JsonData response)
		{
			// These properties are static, so they outlive this instance and stay null until the
			// first start reply is parsed.
			State = response["steam_user_info"]["state"].ToString();
			Country = response["steam_user_info"]["country"].ToString();
			Currency = response["steam_user_info"]["currency"].ToString();
			Status = response["steam_user_info"]["status"].ToString();
		}
	}
	public class PaymentPCStartParamsSTEAM : PaymentPCStartParams{
		public    string ip_address	= string.Empty;
	}
}

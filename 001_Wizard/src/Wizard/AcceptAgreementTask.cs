/*
 * Sends the player's agreement to the terms of service or the privacy policy. Once the response
 * parses with result 1, that agreement is marked Agreed in PlayerStaticData. SetParameter must run
 * first: it records which document was agreed to and builds the request, taking the id from the
 * static _tosId or _privacyPolicyId, which must already be set.
 */
using UnityEngine;
using Wizard.Scripts.Network.Data;

namespace Wizard
{
	/// <summary>
	/// 利用規約またはプライバシーポリシーの同意API
	/// </summary>
	public class AcceptAgreementTask : BaseTask
	{
		public AcceptAgreementTask()
		{
			this.type = ApiType.Type.AcceptAgreement;
		}
		
		/// <summary>
		/// パラメータを設定する
		/// </summary>
		/// <param name="agreedType"></param>
		public void SetParameter(Type agreedType)
		{
			// 何に対して同意したか
			this._agreedType = agreedType;
			
			Param	param = new Param();
			param.agreement_type	= (int)agreedType;
			// Any type other than TOS, PrivacyPolicy included, sends _privacyPolicyId.
			param.agreement_id		= (agreedType == Type.TOS) ? _tosId : _privacyPolicyId;
			this.Params = param;
		}
		
		protected override int Parse()
		{
			int ret = base.Parse();
			
			// Only a base result of 1 updates the agreement state; any other code is returned
			// unchanged.
			if(ret != 1)
			{
				return ret;
			}
			
			// If SetParameter was never called, _agreedType is 0, which matches neither case, so
			// nothing is updated.
			switch(this._agreedType)
			{
			// 利用規約
			case Type.TOS:
				PlayerStaticData._tosAgreementState = PlayerStaticData.AgreementState.Agreed;
				break;
				
			// プライバシーポリシー
			case Type.PrivacyPolicy:
				PlayerStaticData._privacyPolicyAgreementState = PlayerStaticData.AgreementState.Agreed;
				break;
			}
			
			return ret;
		}

		/// <summary>
		/// APIパラメータクラス
		/// </summary>
		private class Param : BaseParam
		{
			public int agreement_type;
			public int agreement_id;
		};

		/// <summary>
		/// 種別
		/// </summary>
		public enum Type
		{
			TOS = 1,
			PrivacyPolicy = 2,
		};
		
		/// <summary>
		/// 何に対して同意したか
		/// </summary>
		private Type	_agreedType;
		
		/// <summary>
		/// 利用規約の契約id
		/// </summary>
		public static int	_tosId;
		
		/// <summary>
		/// プライバシーポリシーの契約id
		/// </summary>
		public static int	_privacyPolicyId;
	}
}

/*
 * Sends a class's new leader skin and, on success, sets that class's current chara to the chara
 * tied to the skin, using the parameters kept in _param.
 */
using System;

namespace Wizard
{
	public class LeaderSkinUpdateTask : BaseTask
	{
		private LeaderSkinUpdateTaskParam _param = null;

		public LeaderSkinUpdateTask()
		{
			type = ApiType.Type.LeaderSkinUpdate;
			_param = null;
		}

		public void SetParameter(int class_id, int leader_skin_id)
		{
			_param = new LeaderSkinUpdateTaskParam();
			_param.class_id = class_id;
			_param.leader_skin_id = leader_skin_id;
			Params = _param;
		}

		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}			
			var DataMgr = GameMgr.GetIns().GetDataMgr();
			// SetParameter must have run first, and the skin id must resolve to a Chara master
			// entry so its chara_id can be read.
			var charaMasterData = DataMgr.GetCharaPrmBySkinId(_param.leader_skin_id);
			DataMgr.GetClassPrm(_param.class_id).SetCurrentCharaId(charaMasterData.chara_id);

			return (int)returnCode;
		}

		//送信パラメータ
		public class LeaderSkinUpdateTaskParam : BaseParam
		{
			public int class_id;
			public int leader_skin_id;
		}
	}
}

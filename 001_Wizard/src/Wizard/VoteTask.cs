/*
 * Casts a vote for target_id within vote_id; with no Parse override, the response gets BaseTask's
 * handling.
 */
using System;

namespace Wizard
{
	public class VoteTask : BaseTask
	{
		public VoteTask()
		{
			type = ApiType.Type.Vote;
		}

		public void SetParameter(int voteId, int targetId )
		{
			VoteTaskParam p = new VoteTaskParam();
			p.vote_id = voteId;
			p.target_id = targetId;
			Params = p;
		}

		public class VoteTaskParam : BaseParam
		{
			public int vote_id;
			public int target_id;
		}
	}
}

/*
 * Fetches one vote's details and, on a normal return code, rebuilds Data.VoteInfo from the
 * response: the voted flag, an optional name, the display and share texts, and a map from target
 * ids to names.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;


namespace Wizard
{
	public class VoteDataTask : BaseTask
	{
		public VoteDataTask()
		{
			type = ApiType.Type.VoteData;
		}

		public void SetParameter( int vote_id )
		{
			VoteDataTaskParam p = new VoteDataTaskParam();
			p.vote_id = vote_id;
			Params = p;
		}


		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if ( returnCode != ReturnCode.Code_Nomal )
			{
				return (int)returnCode;
			}

			Data.VoteInfo = new VoteData();

			Data.VoteInfo.is_vote = ResponseData["data"]["is_vote"].ToBoolean();

			// vote_name is optional; when the key is missing, the new VoteData keeps its own
			// default.
			if ( ResponseData["data"].Keys.Contains( "vote_name" ) )
			{
				Data.VoteInfo.vote_name = ResponseData["data"]["vote_name"].ToString();
			}

			JsonData info = ResponseData["data"]["vote_info"];
			Data.VoteInfo.title_text = info["title_text"].ToString();
			// Only the two content texts turn the characters "/n" into a newline, so "A/nB"
			// becomes A and B on separate lines.
			Data.VoteInfo.before_content_text = info["before_content_text"].ToString().Replace( "/n", "\n" );
			Data.VoteInfo.after_content_text = info["after_content_text"].ToString().Replace( "/n", "\n" );
			Data.VoteInfo.tweet_text = info["tweet_text"].ToString();
			Data.VoteInfo.tweet_tag = info["tweet_tag"].ToString();
			Data.VoteInfo.tweet_url = info["tweet_url"].ToString();
			Data.VoteInfo.tweet_image = info["tweet_image"].ToString();

			JsonData list = ResponseData["data"]["vote_list"];
			// Keys are target_id and values are each target's vote_name; a repeated target_id
			// makes Dictionary.Add throw, and an empty vote_list gives an empty map.
			Data.VoteInfo.vote_target_list = new Dictionary<int, string>();
			for ( int i = 0; i < list.Count; i++ )
			{
				Data.VoteInfo.vote_target_list.Add( list[i]["target_id"].ToInt(), list[i]["vote_name"].ToString() );
			}
			return (int)returnCode;
		}

		public class VoteDataTaskParam : BaseParam
		{
			public int vote_id;
		}
	}
}

/*
 * Response wrapper whose data carries a list of UserEmblem entries.
 */
using System.Collections.Generic;

public class EmblemInfo : HeaderData
{
	public EmblemInfoDetail data;
}

public class EmblemInfoDetail
{
	public List<UserEmblem> user_emblem_list;
}

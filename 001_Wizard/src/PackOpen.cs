/*
 * HeaderData subtype whose payload lists opened card packs and rewards. reward_list uses the
 * Reward type from the Arena task data namespace.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

public class PackOpen : HeaderData
{
	public PackOpenDetail data;

	public PackOpen()
	{
	}
}

public class PackOpenDetail
{
	public List<CardPack> pack_list;

    public List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> reward_list { get; set; }

	public PackOpenDetail()
	{
	}
}

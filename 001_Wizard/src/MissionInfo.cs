/*
 * HeaderData subtype that wraps a MissionInfoDetail payload in its data field.
 */
using LitJson;
using Wizard;

public class MissionInfo : HeaderData
{
	public MissionInfoDetail data;

	public MissionInfo()
	{
	}
}

/*
 * HeaderData subtype that wraps a single LoadDetail payload in its data field.
 */
using LitJson;

public class Load : HeaderData
{
	public LoadDetail data;

	public Load()
	{
	}
}

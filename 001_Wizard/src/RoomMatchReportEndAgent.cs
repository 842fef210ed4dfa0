/*
 * Holds a one-way completion flag that Finished sets to true.
 */
using UnityEngine;

public class RoomMatchReportEndAgent : MonoBehaviour
{
	public bool IsEnd { get; private set; }
	public void Finished()
	{
        IsEnd = true;
	}
}

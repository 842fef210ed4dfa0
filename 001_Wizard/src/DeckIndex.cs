/*
 * Attaches an integer deck identifier to a Unity game object.
 */
using UnityEngine;

public class DeckIndex : MonoBehaviour
{

	public int DeckId { get; set; }
}

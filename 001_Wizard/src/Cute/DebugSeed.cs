using UnityEngine;
using System.Collections;
using static Wizard.Data;
namespace Cute
{
	/// <summary>
	/// Debug seed.
	/// </summary>
	public class DebugSeed : MonoBehaviour {

		// Use this for initialization
		IEnumerator Start ()
		{
			// Removes its own object one second after the scene starts.
			yield return new WaitForSeconds(1f);
			GameObject.Destroy(this.gameObject);
		}
	}
}

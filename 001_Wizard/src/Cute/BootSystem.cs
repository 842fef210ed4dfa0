using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The boot's base system: kept across scene loads, registered in Toolbox in Start. The boot
	/// (BootApp, BootNetwork, GameSystem) waits for it.
	/// </summary>
	public class BootSystem : MonoBehaviour, IManager
	{
		void Awake()
		{
			GameObject.DontDestroyOnLoad(this.gameObject);
		}

		void Start()
		{
			Toolbox.BootSystem = this;
		}

		void OnDestroy()
		{
		}
	}
}

/*
 * Holds prefab references assigned in the scene behind a static Instance set in Awake, with player
 * and UI prefabs grouped so they can be looked up by name.
 */
using System;
using System.Linq;
using UnityEngine;

public class PrefabController : MonoBehaviour {

	/// <summary>
	/// A static reference to the PrefabController for use throughout
	/// the game.
	/// </summary>
	public static PrefabController Instance;

	#region 3D Prefabs
	#endregion
    public GameObject KeyPickupAsset;

	public PlayerPrefabs Player = new PlayerPrefabs();
	[Serializable]
	public class PlayerPrefabs : PrefabGroup {}
	public UiPrefabs Ui = new UiPrefabs();
	[Serializable]
	public class UiPrefabs : PrefabGroup {}

	public abstract class PrefabGroup {
		public Transform[] Prefabs;
		public Transform GetByName(string name) {
			// Matches names case-insensitively under the current culture and returns null when no
			// prefab has that name.
			return Prefabs.FirstOrDefault(p => p.name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
		}
	}

	private void Awake() {
		Instance = this;
	}

	void Start ()
	{
	}

	void Update () {
	}
}

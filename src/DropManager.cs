using UnityEngine;

/// <summary>
/// Plays the water-drop particles on this object.
/// </summary>
[System.Serializable]
public class DropManager : MonoBehaviour {
	
	public virtual void AddDrops() {
		particleSystem.Play();
	}
}

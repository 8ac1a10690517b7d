using UnityEngine;

/// <summary>
/// The loading spinner: turns its transform every frame.
/// </summary>
[System.Serializable]
public class Rotator : MonoBehaviour {
	
	public float speed = 180;
	
	public virtual void Update() {
		transform.Rotate(0, 0, -speed*Time.deltaTime);
	}
}

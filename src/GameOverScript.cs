/*
 * Sets the global game-over flag when this object collides with anything tagged World.
 */
using UnityEngine;

[System.Serializable]
public class GameOverScript : MonoBehaviour 
{
	public virtual void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.CompareTag ("World")) {
			Global.nxtTime = Time.time + 1;
			Global.gameOver = true;
		}
	}
}

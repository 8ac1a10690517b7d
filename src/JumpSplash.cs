/*
 * Plays a splash animation, drops and a sound when this body hits a track hard.
 */
using UnityEngine;

[System.Serializable]
public class JumpSplash : MonoBehaviour{


	public Animation jumpSplashAnimation;
	public DropManager dropManager;


	public void OnCollisionEnter(Collision other)
	{
		if (!Global.isSplash)
		if(other.gameObject.CompareTag("Track")) {
			// A relative vertical speed above 8 counts as a landing.
			if(other.relativeVelocity.y > 8) {
				
				Global.isSplash = true;
				jumpSplashAnimation.Play();
				dropManager.AddDrops();
				AudioController.Play("JumpSplash", 0.5f);
			}
		}
	}
}

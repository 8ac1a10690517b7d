/*
 * When an object tagged "Player" touches this power-up during play, it applies its effect through
 * shared Global flags and expiry times. It counts the use, plays a short pooled particle effect
 * and moves the power-up far away.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PowerUpHit: MonoBehaviour {
	
	public PowerUpType powerUpType;

	public void OnTriggerEnter(Collider other)
	{
		if (!Global.gameOver && other.CompareTag("Player")) {
						StartCoroutine (ParticleEffect ());
						if (powerUpType == PowerUpType.MAGNET) {
								Global.isMagnetOn = true;
								Global.MagnetPowerUpTime = Time.time + Global.MAGNET_POWER_UP_TIME;
						} else if (powerUpType == PowerUpType.BOOST) {
								// Boost also grants invisibility for the same time and sets
								// gravity's y to -20; Playertest restores -9.81 when the boost
								// ends.
								Global.isInvisibleOn = true;
								Global.isBoostOn = true;
								Global.BoostPowerUpTime = Time.time + Global.BOOST_POWER_UP_TIME;
								Global.InvisiblePowerUpTime = Time.time + Global.BOOST_POWER_UP_TIME;
								Vector3 gravity = Physics.gravity;
								gravity.y = -20;
								Physics.gravity = gravity;
						} else if (powerUpType == PowerUpType.INVISIBLE) {
								Global.isInvisibleOn = true;
								Global.InvisiblePowerUpTime = Time.time + Global.INVISIBLE_POWER_UP_TIME;
						}
	
						Global.powerUpsUsed++;
						// Moved away rather than despawned, which takes it out of the player's
						// reach.
						transform.position = new Vector3 (-10000, -10000, -10000);
				}
	}
	
	public IEnumerator ParticleEffect()
	{
		// The particle appears 0.8 above the power-up, plays for 0.5 s, then returns to the pool.
		GameObject particle = PoolManager.Spawn ("PowerUpParticle" , new Vector3(transform.position.x,transform.position.y+0.8f,transform.position.z), transform.rotation);
		particle.particleSystem.Play();
		yield return new WaitForSeconds(0.5f);
		particle.particleSystem.Stop();
		PoolManager.Despawn(particle);
	}
}

/*
 * Lets the player collect a letter, which advances or restarts the spelled word, and rewards a
 * full word with coins and an effect.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class LetterHit : MonoBehaviour{

	public void OnTriggerEnter(Collider other){

		if (!Global.gameOver && other.CompareTag ("Player")) {
			StartCoroutine_Auto(ParticleEffect());
			
			if (letterType == Global.LETTERS[Global.NEXT_LETTER]){
				StartCoroutine_Auto(Global.GAME_MANAGER.LetterHighlight(0.8f, Global.LATTERS_PROGRESS_POS[Global.NEXT_LETTER]));
				Global.NEXT_LETTER++;
			}else{
				Global.NEXT_LETTER = 0;
				StartCoroutine_Auto(Global.GAME_MANAGER.LetterHighlight(0.8f, 0));
				Global.NEXT_LETTER_TO_GEN = 0;
			}
			
			// After H at index 8 the index reaches 9, so it is reset here before LETTERS is
			// indexed again.
			if(Global.NEXT_LETTER == Global.LETTERS.Length){
				StartCoroutine_Auto(RiverRushParticleEffect());
				Global.NEXT_LETTER = 0;
				Global.NEXT_LETTER_TO_GEN = 0;
				Global.coinsCollected += 1000;
				Global.riverRushWordCompleted ++;
			}
			// Moving the letter away instead of deactivating it keeps the object active, so its
			// coroutines can finish.
			transform.position = new Vector3(-10000,-10000,-10000);
		}

	}

	public IEnumerator ParticleEffect(){
		
		var particle = PoolManager.Spawn("PowerUpParticle", new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z), transform.rotation);
		particle.particleSystem.Play();
		yield return new WaitForSeconds(0.5f);
		particle.particleSystem.Stop();
		PoolManager.Despawn(particle);
		
	}

	public string letterType;

	public IEnumerator RiverRushParticleEffect(){
		var rrParticle = PoolManager.Spawn("RiverRushParticle", new Vector3(-0.004021972f,0.9220123f,-0.009724306f), Quaternion.Euler(Vector3.right * -90));
		rrParticle.particleSystem.Play();
		yield return new WaitForSeconds(2);
		rrParticle.particleSystem.Stop();
		PoolManager.Despawn(rrParticle);
	}
}

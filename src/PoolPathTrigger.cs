/*
 * When an object tagged "Player" enters, asks the pool map generator for two more path segments.
 */
using UnityEngine;


[System.Serializable]
public class PoolPathTrigger: MonoBehaviour  {
	
	public void OnTriggerEnter ( Collider other  ) 
	{
		if(other.CompareTag("Player"))
		Global.POOL_PROCEDURAL_MAP_GENERATOR.SendMessage("AllocatePrePath",2);
		
	}
	
	}

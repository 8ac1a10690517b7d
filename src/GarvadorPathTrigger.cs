/*
 * When an object tagged "Player" enters this trigger during play, it asks the procedural map
 * generator to lay preAllocation more path segments.
 */
using UnityEngine;

[System.Serializable]
public class GarvadorPathTrigger: MonoBehaviour  {
	
	public int preAllocation;
	
	public void OnTriggerEnter ( Collider other  ) 
	{
		if(!Global.gameOver && other.CompareTag("Player"))
			Global.garvadorProceduralMapGenerator.SendMessage("AllocatePrePath",preAllocation);
	}	
}

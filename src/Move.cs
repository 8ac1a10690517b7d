/*
 * Moves this object forward along its local axis, one unit per second.
 */
using UnityEngine;
[System.Serializable]
public class Move : MonoBehaviour
{
	public virtual void  Start()
	{
	}
	
	public virtual void  FixedUpdate()
	{
		transform.Translate(Vector3.forward * Time.deltaTime);
	}
}

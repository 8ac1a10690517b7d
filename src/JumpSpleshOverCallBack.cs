/*
 * Clears the global splash flag whenever JumpSpleshOver is called.
 */
using UnityEngine;

[System.Serializable]
public class JumpSpleshOverCallBack : MonoBehaviour 
{
	public virtual void JumpSpleshOver () {
		Global.isSplash = false;
	}
}

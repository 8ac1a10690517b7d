/*
 * When the Player-tagged object enters this trigger before game over, one try is spent; at zero or
 * below the game ends and Global.nxtTime is set one second ahead.
 */
using System;
using UnityEngine;

[Serializable]
public class ObstacleHitNew : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (!Global.gameOver && other.CompareTag("Player"))
        {
			Global.noOfTriesLeft--;
			if(Global.noOfTriesLeft <= 0)
			{
				Global.nxtTime = Time.time + 1;
				Global.gameOver = true;
			}
        }
    }
}

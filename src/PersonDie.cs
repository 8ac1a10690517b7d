/*
 * Start loads the tries counter from noOfTurns, and the RaftTurnOver message ends the game.
 */
using System;
using UnityEngine;

[Serializable]
public class PersonDie : MonoBehaviour
{
    public int noOfTurns;
    public GameObject player;

    void Start()
    {
        Global.noOfTriesLeft = noOfTurns;
    }
    void RaftTurnOver() 
    {
        if (!Global.gameOver)
            Global.gameOver = true;        
    }
}

/*
 * When the Player-tagged object enters, asks the global map generator object to run
 * AllocatePrePath with the argument 2.
 */
using System;
using UnityEngine;

[Serializable]
public class PathTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
			Global.PROCEDURAL_MAP_GENERATOR.SendMessage("AllocatePrePath", 2);
        }
    }
}

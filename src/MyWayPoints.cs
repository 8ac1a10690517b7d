/*
 * Holds an inspector-assigned list of waypoint transforms and has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class MyWayPoints : MonoBehaviour
{
    public Transform[] wayPoints;
}

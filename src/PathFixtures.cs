/*
 * Groups inspector references to a path piece's obstacle, coin, letter, waypoint, wall and
 * power-up transforms plus two end markers; Awake gives it a fresh, empty content array.
 */
using System;
using UnityEngine;

[Serializable]
public class PathFixtures : MonoBehaviour
{
	public Transform myParent;
    public Transform pathTrigger;
	public Transform[] Obstacle;
    public Transform[] Coin;
	public Transform[] mCoin;
	public Transform[] letters;
	public Transform[] myWaypoints;
	public Transform[] wall;
    public Transform[] powerUp;
	public Transform end;
	public Transform end2;
		
		public UnityScript.Lang.Array content;
		
		void Awake() {
		content = new UnityScript.Lang.Array();
		}
}

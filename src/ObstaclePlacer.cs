/*
 * Spawns pooled obstacles at random child positions of this object and later returns them all to
 * the pool. Awake records the direct children as candidate spots. PlaceObstacles spawns one random
 * obstacle prefab per loop iteration and tracks it in obstacles, and RemoveObstacles empties that
 * list in spawn order.
 */
using System;
using UnityEngine;

[Serializable]
public class ObstaclePlacer : MonoBehaviour
{
    public int maxObstacles;
    private UnityScript.Lang.Array obstacles;
    private UnityScript.Lang.Array positions;
    private GameObject obstacle;
    private int randomNumber;
    private int prevRandomNumber;

    void Awake()
    {
        obstacles = new UnityScript.Lang.Array();
        positions = new UnityScript.Lang.Array();
        foreach (Transform tr in transform)
        {
            positions.Add(tr);
        }
    }
    void PlaceObstacles(int loop)
    {
        Transform position = null;
        for (int i = 0; i < loop; i++)
        {
            randomNumber = UnityEngine.Random.Range(0 , positions.length);
            // prevRandomNumber persists across calls and starts at 0, so two consecutive picks
            // never share a spot when more than one spot exists, and on the very first pick index
            // 0 is also rerolled.
            if (positions.length > 1 && prevRandomNumber == randomNumber)
                while (prevRandomNumber == randomNumber)
                    randomNumber = UnityEngine.Random.Range(0 , positions.length);
            prevRandomNumber = randomNumber;
            position = (Transform) positions[randomNumber];
            obstacle = PoolManager.Spawn(Global.obstacles[UnityEngine.Random.Range(0, Global.obstacles.Length)]);
            
            obstacle.transform.position = position.position;
            // The obstacle is parented to the spot's parent rather than to the spot itself, so it
            // moves with that parent.
            obstacle.transform.parent = position.parent;
            obstacles.Add(obstacle);
        }
    }
    void RemoveObstacles()
    {
        while (obstacles.length > 0)
        {
            ((GameObject) obstacles[0]).transform.parent = null;
            // Unparenting first, then shifting from the front, despawns obstacles oldest first
            // until the list is empty.
            PoolManager.Despawn((GameObject) obstacles.Shift());
        }
    }
}

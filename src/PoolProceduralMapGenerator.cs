/*
 * Builds a track by reusing the child transforms of two pool objects instead of spawning new ones.
 * Each step picks a pool different from the last, takes a random segment from it, detaches it and
 * places it at the current segment's "End" child. RemovePath keeps four recent segments in place,
 * then moves older ones far away and back under their parent. SetPool rebuilds the lists from the
 * pools' current children after every placement, so a detached segment stops being a candidate and
 * a returned one becomes one again.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[Serializable]

public class PoolProceduralMapGenerator: MonoBehaviour  {
	public GameObject pool1;
	public GameObject pool2;
	public Transform pathTrigger;
	internal Array path1 ;
	internal Array path2 ;
	internal Transform[] path ; 
	internal Array paths ;
	int randomNumber;
	int prevRandomNumber;
	int randomNumber1;
	Transform currentPath;
	Transform endTransform;
	Array remPath;
	public void Awake()
	{
		Global.POOL_PROCEDURAL_MAP_GENERATOR = this;
		path1 = new Array();
		path2 = new Array();
		SetPool(); // Setting the pool of objects
		paths = new Array();
		paths.Push(path1);
		paths.Push(path2);
	}
	
	public void Start () 
	{
		remPath = new Array();
		// The twelfth child of pool1 starts the track at the origin, so pool1 needs at least
		// twelve children.
		currentPath = path1[11] as Transform;
		currentPath.parent = null;
		currentPath.position = Vector3.zero;
		currentPath.rotation = Quaternion.identity;
		remPath.Push(currentPath);
		SetPool();
		AllocatePrePath(2); // Allocating initial segments for track
		
	}
	
	public void FixedUpdate () 
	{

	}

	public void SetPool() // Setting the pool as array.
	{
		path1.Clear();
		path2.Clear();
		
		foreach(Transform t in pool1.transform)
		{
			path1.Add(t);
		}
		
		foreach(Transform t in pool2.transform)
		{
			path2.Add(t);
		}
	}

	public void RemovePath(Transform current )  // Recovering the object from array
	{
		remPath.Push(current);
		if(remPath.length > 4)
		{
			Transform removed = remPath.Shift() as Transform;
			removed.position = new Vector3(-10000,-10000,-10000);
			// Re-parenting to myParent is what makes SetPool list this segment again.
			removed.parent =  ((PathFixtures)removed.GetComponent(typeof(PathFixtures))).myParent;
			
		}
	}
	
	public void AllocatePrePath(  int count  )   // Alocating the object. (this is the core)
	{
		for(int i = 1 ; i<=count ; i++)
		{
			// With two pools, the reroll makes the pools alternate.
			randomNumber = UnityEngine.Random.Range(0,paths.length);
			
			if(prevRandomNumber == randomNumber)
			{
				while(prevRandomNumber == randomNumber)
					randomNumber = UnityEngine.Random.Range(0,paths.length);
			}
			
			prevRandomNumber = randomNumber; 
			
			path = (Transform[]) Boo.Lang.Runtime.RuntimeServices.Coerce(paths[randomNumber], typeof(Transform[]));
			
			randomNumber1 = UnityEngine.Random.Range(0,path.Length);
			
			
			endTransform = GetChildPosition(currentPath);
			currentPath = path[randomNumber1];
			currentPath.parent = null;
			currentPath.position = endTransform.position;
			currentPath.rotation = endTransform.rotation;
			
			RemovePath(currentPath);
			
			SetPool();
			if(i == count)
			{
				// After the last placement, the trigger moves to where the newest segment begins.
				pathTrigger.position = endTransform.position;
				pathTrigger.rotation = endTransform.rotation;
			}
		}
	}
	
	public Transform GetChildPosition(Transform parent)
	{
		// Each segment needs a child named its own name plus "End"; that child's pose is where the
		// next segment goes.
		return parent.FindChild(parent.name+"End");
	}
}

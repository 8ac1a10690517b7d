/*
 * Builds an endless track from pooled segments, spawning each new segment at the end transform of
 * the one before it. It then fills the segment with obstacles, coins, walls, power-ups and
 * letters, based on distance covered and chance. AllocatePrePath alternates "Straight" pieces with
 * randomly chosen tunnels or tracks. After the last piece it moves the shared pathTrigger to the
 * newest segment's trigger point, so the player reaching it asks for more. RemovePath keeps at
 * most four segments alive and despawns older ones together with everything placed on them.
 * currentPath, cPathInfo and endTransform carry over between calls, so segments must be spawned
 * one after another.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GarvadorProceduralMapGenerator: MonoBehaviour  {
	public Transform player;
	public int preAllocation;
	public int coinProbability;
	/// <summary>
	/// Each flag is set when distance passes its checkpoint. It stays set until a segment with a
	/// matching slot gets the item, so the request carries over segments that lack slots.
	/// </summary>
	bool isWallPlacement,isPowerUpPlacement,isLetterPlacement;
	public PoolManager poolManager;
	public Transform pathTrigger;
	public float minObsPlacement,maxObsPlacement; 
	public float wallPlacement,powerUpPlacement,letterPlacement;
	/// <summary>
	/// Live segments, oldest first, for RemovePath.
	/// </summary>
	Array remPath;

	int randomNumber;
	/// <summary>
	/// Index of the last regular track picked, so the same one is not picked twice in a row.
	/// </summary>
	int prevRandomNumber;
	
	GameObject currentPath;
	GameObject prevPath;
	PathFixtures cPathInfo;
	
	Transform endTransform;
	
	/// <summary>
	/// When false the next piece is "Straight"; when true it is a tunnel or track; it flips after
	/// each piece.
	/// </summary>
	bool toggle;
	/// <summary>
	/// Set after a "Y" segment so the next spawn can choose which branch end to attach to.
	/// </summary>
	bool yCheck;
	
	public void Awake()
	{
		// Registered in Awake so the trigger objects can reach this generator before Start runs.
		Global.garvadorProceduralMapGenerator = this;
		Global.PROCEDURAL_MAP_GENERATOR = this;
		remPath = new Array();
	
	}
	
	// Use this for initialization
	public void Start () 
	{
		// The first segment sits at the origin and is queued for removal like any other.
		currentPath = PoolManager.Spawn("UpDown",Vector3.zero,Quaternion.identity);
		cPathInfo = (PathFixtures) currentPath.GetComponent(typeof(PathFixtures));
		endTransform = cPathInfo.end;
		RemovePath(currentPath);
		AllocatePrePath(preAllocation);
		Application.targetFrameRate = 50;
	}
	
	public void RemovePath(GameObject current )
	{
		remPath.Push(current);
		// Example: the fifth push shifts out the oldest segment, despawns its content items one by
		// one, then returns the segment itself to the pool.
		if(remPath.length > 4)
		{
			GameObject c = remPath.Shift() as GameObject; 
			Array arr = ((PathFixtures)c.GetComponent(typeof(PathFixtures))).content;
			if(arr != null)
			{
				
				while(arr.length > 0)
				{
					PoolManager.Despawn(arr.Shift() as GameObject);
				}
			}

			PoolManager.Despawn (c);
		}
	}
	
	public void AllocatePrePath( int count )
	{
		for(int i = 1 ; i <= count ; i++)
		{
			if(toggle)
			{
				// The rolls are chained: 5% of picks are 360 tunnels, 25% of the other 95% (about
				// 23.75%) are tunnels, and the rest (about 71.25%) are regular tracks.
				if(Probability(5))
				{
					SpawnPath(Global.tunnels360[UnityEngine.Random.Range(0,Global.tunnels360.Length)]);
				}
				else if(Probability(25))
				{
					SpawnPath (Global.tunnels[UnityEngine.Random.Range(0,Global.tunnels.Length)]);
				}
				else
				{
					randomNumber = UnityEngine.Random.Range (0,Global.tracks.Length);
					// Rerolls until the index differs from the previous pick.
					if (prevRandomNumber == randomNumber) { 
						while (prevRandomNumber == randomNumber) {
							randomNumber = UnityEngine.Random.Range (0, Global.tracks.Length);
						}
					}
					prevRandomNumber = randomNumber;
					SpawnPath (Global.tracks [randomNumber]);
				}
				toggle = false;
			}
			else
			{
				SpawnPath ("Straight");
				toggle = true;
			}
			
			// Only after the last piece is the shared trigger moved to the newest segment's
			// trigger point.
			if(i ==count)
			{
				pathTrigger.position = cPathInfo.pathTrigger.position;
				pathTrigger.rotation = cPathInfo.pathTrigger.rotation;
				
			}
		}
	}
	
	
	public void SpawnPath(string track)
	{
		// After a "Y" segment, if the player is on the negative side of the trigger's right axis
		// (dot product below zero), the next piece attaches at end2 instead of end.
		if ( yCheck ) { 
			if ( Vector3.Dot(pathTrigger.right,pathTrigger.position -player.position) < 0 )
				endTransform = cPathInfo.end2;
			yCheck = false;
		}
		
		currentPath = PoolManager.Spawn(track,endTransform.position,endTransform.rotation); 

		cPathInfo = (PathFixtures) currentPath.GetComponent(typeof(PathFixtures)); // getting instances of the object
		
		//Obstacle placement depends on distance covered. Number of obstacle increase as the distance covered increases.
		if (Global.distance > maxObsPlacement) {
			// Int Random.Range excludes its upper bound, so past maxObsPlacement half the segments
			// get 1 or 2 obstacles; between min and max, half get one.
			if (Probability (50))
					PlaceObstacle (UnityEngine.Random.Range (1, 3));
		}
		else if (Global.distance > minObsPlacement) {
			if (Probability (50))
				PlaceObstacle (1);
		}

		// Each checkpoint moves forward by its spacing when crossed. Example: letterPlacement 500
		// and chkLetterDistance 1000 mean passing 1000 requests a letter and sets the next
		// checkpoint to 1500.
		if(Global.distance > Global.chkLetterDistance)
		{
			Global.chkLetterDistance += letterPlacement;
			isLetterPlacement = true;
		}

		if(Global.distance > Global.chkWallDistance)
		{
			Global.chkWallDistance += wallPlacement;
			isWallPlacement = true;
		}
		
		if(Global.distance > Global.chkPowerUpDistance)
		{
			Global.chkPowerUpDistance += powerUpPlacement;
			isPowerUpPlacement = true;
		}

		// "Bonus" tracks always get one coin group; other tracks get one with a chance of
		// coinProbability percent.
		if(track == "Bonus")
		{
			PlaceCoins(1);
		}
		else if (Probability(coinProbability)) {
			PlaceCoins (1);
		}
		
		//Placing wall boulder randomly
	
		if(isWallPlacement)
		{
			PlaceWall();
		}
		
		//Placing power up randomly
		if(isPowerUpPlacement)
		PlacePowerUp();
		
		if(isLetterPlacement)
		PlaceLetter();
		
		// The next segment attaches at this segment's end unless yCheck redirects it.
		endTransform = cPathInfo.end;
		if ( track == "Y")
			yCheck = true;
		// Queued last, so its content list is complete before it can be despawned.
		RemovePath(currentPath);
	}
	
	public void PlaceObstacle(int no)
	{
		int i,j = -1 ;
		if(cPathInfo.Obstacle.Length > 0)
		{
			for(i=0;i<no && i<cPathInfo.Obstacle.Length;i++)
			{
				
				int random = UnityEngine.Random.Range(0,cPathInfo.Obstacle.Length);
				
				// j starts at -1, so any slot may be chosen first; later picks avoid the previous
				// slot, and no more obstacles are placed than there are slots.
				if(j == random)
				{
					while(j == random)
						random = UnityEngine.Random.Range(0,cPathInfo.Obstacle.Length);
				}
				
				j = random;
				// The obstacle prefab is chosen independently of the slot. Each spawn goes into
				// the segment's content so it is despawned with the segment.
				GameObject tmp = PoolManager.Spawn(Global.obstacles[UnityEngine.Random.Range(0,Global.obstacles.Length)],cPathInfo.Obstacle[random].position, cPathInfo.Obstacle[random].rotation);
				
				cPathInfo.content.Add(tmp);
			}
		}
	}
	
	public void PlaceCoins(int no)
	{
		int i,j = -1 ;
		if(cPathInfo.Coin.Length > 0)
		{
			// Unlike PlaceObstacle, the count is not capped by the number of slots. Each pick
			// spawns a coin at every child transform of the chosen coin slot.
			for(i=0;i<no;i++)
			{
				
				int random = UnityEngine.Random.Range(0,cPathInfo.Coin.Length);
				
				if(j == random)
				{
					while(j == random)
						random = UnityEngine.Random.Range(0,cPathInfo.Coin.Length);
				}
				
				j = random;
				foreach(Transform t in cPathInfo.Coin[random])
				{
					GameObject tmp = PoolManager.Spawn("ButterFlyCoin", t.position, t.rotation);
					cPathInfo.content.Add(tmp);
				}
				
			}
		}
	}
	
	public void PlaceWall()
	{
		if(cPathInfo.wall.Length > 0)
		{
			Transform trans = cPathInfo.wall[UnityEngine.Random.Range(0,cPathInfo.wall.Length)];
			GameObject tmp = PoolManager.Spawn("BoulderWall",trans.position, trans.rotation);
			cPathInfo.content.Add(tmp);
			// The flag is cleared only when a slot existed, so a segment without wall slots passes
			// the request on.
			isWallPlacement =false;
			
		}
	}
	
	public void PlacePowerUp()
	{
		if(cPathInfo.powerUp.Length > 0)
		{
			Transform trans = cPathInfo.powerUp[UnityEngine.Random.Range(0,cPathInfo.powerUp.Length)];
			
			GameObject tmp = PoolManager.Spawn (Global.powerUps[UnityEngine.Random.Range(0,Global.powerUps.Length)],trans.position,trans.rotation);
			
			cPathInfo.content.Add(tmp);
			isPowerUpPlacement =false;
		}
	}
	
	public void PlaceLetter()
	{
		if(cPathInfo.letters.Length > 0)
		{
			Transform trans = cPathInfo.letters[UnityEngine.Random.Range(0,cPathInfo.letters.Length)];  
			
			// Letters are spawned in order through Global.LETTERS, wrapping to index 0 after the
			// last one.
			GameObject tmp = PoolManager.Spawn (Global.LETTERS[Global.NEXT_LETTER_TO_GEN],trans.position,trans.rotation);  
			Global.NEXT_LETTER_TO_GEN++;
			if(Global.NEXT_LETTER_TO_GEN > Global.LETTERS.Length-1)
				Global.NEXT_LETTER_TO_GEN = 0;
			
			cPathInfo.content.Add(tmp);
			isLetterPlacement =false;
		}
	}
	
	public bool Probability(int per) //Probabiltiy 
	{ 
		// Range(0,100) on ints yields 0..99, so per is a percentage: 0 is never true and 100 is
		// always true.
		return UnityEngine.Random.Range(0,100)<per;
	}
	

}

/*
 * Checks the menu-to-run path and steady running: the cutscene, HUD text and letter bar, raft
 * launch, steering, jumping and speed limits, going over the world, and the two track generators.
 * Tests that need the start go through StartMenu and Play, then wait for the raft with
 * UntilTheRaftComesOn. The last test builds a level of its own for PoolProceduralMapGenerator,
 * with Pool making the segment pools and Placed reading back which segments are laid out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start of a run, the HUD, the raft and the track.</summary>
public class RunTests : GameTest
{
	[Fact]
	public void CutscenePlaysInFullFirstThenFrom22Seconds()
	{
		// Play copies the template durations into the Global power-up time values.
		StartMenu(new RiverRushDataTemplate { MagnetPowerUpTime = 20, BoostPowerUpTime = 15, InvisiblePowerUpTime = 12 });
		Play();
		Assert.Equal(new[] { 20, 15, 12 }, new[] { Global.MAGNET_POWER_UP_TIME, Global.BOOST_POWER_UP_TIME, Global.INVISIBLE_POWER_UP_TIME });
		// At 20 s the scream has played, the fade panel is at alpha 0 and the raft, UI and camera
		// are still off; by 27.6 s they are on and the sequence camera is off.
		Wait(20);
		Assert.Contains("Scream", AudioController.instance.sounds);
		Assert.Equal(0, Game.screenFade.GetComponent<UIPanel>().alpha);
		Assert.False(Raft.activeSelf || Game.UI.activeSelf || Game.cam.activeSelf);
		Wait(7.6f);
		Assert.True(Raft.activeSelf && Game.UI.activeSelf && Game.cam.activeSelf && !Game.sequenceCam.activeSelf);
		Assert.Contains("BgMusic", AudioController.instance.sounds);
		Assert.True(Game.cutScene != null);
		// Five seconds later the cutscene and starting tunnel are destroyed, which Unity's == null
		// comparison reports as null.
		Wait(5);
		Assert.True(Game.cutScene == null && Game.startingTunnel == null);

		// A second OnPlay hides the UI by 0.6 s and shows it again by 6.6 s.
		Send("GameManager", "OnPlay");
		Wait(0.6f);
		Assert.False(Game.UI.activeSelf);
		Wait(6);
		Assert.True(Game.UI.activeSelf);
	}

	[Fact]
	public void HudShowsCoinsScoreAndEasesTheLetterBar()
	{
		StartMenu();
		Play();
		Global.coinsCollected = 7;
		Global.score = 123;
		Host.Frame();
		// Coins are padded to four digits and the score to six.
		Assert.Equal("0007", Game.coinCollectText.text);
		Assert.Equal("000123", Game.timeElapsedText.text);
		// The coroutine is expected to ease the bar toward 0.5: partway at 0.2 s, there by 0.9 s.
		Game.StartCoroutine(Game.LetterHighlight(0.8f, 0.5f));
		Wait(0.2f);
		Assert.InRange(Game.riverRushProgress.sliderValue, 0.05f, 0.45f);
		Wait(0.7f);
		Assert.Equal(0.5f, Game.riverRushProgress.sliderValue, 3);
	}

	[Fact]
	public void RaftLaunchesSteersJumpsAndCounts()
	{
		StartMenu();
		Play();
		UntilTheRaftComesOn();
		Rigidbody body = Raft.rigidbody;
		// Tilt is set before launch; launch comes near 2 s at 15 along z, steering leaves x at 0
		// until about 3.9 s and then pushes it positive.
		Input.acceleration = new Vector3(0.3f, 0, 0);
		Wait(1.9f);
		Assert.Equal(0, body.velocity.magnitude, 2);
		Wait(0.2f);
		Assert.Equal(new Vector3(0, 0, 15), body.velocity);
		int score = Global.score;
		Wait(1.8f);
		Assert.Equal(0, body.velocity.x, 3);
		Wait(0.4f);
		Assert.True(body.velocity.x > 0);
		// By now score has grown and equals Global.time.
		Assert.True(Global.score > score && Global.time == Global.score);
		Input.acceleration = Vector3.zero;
		Input.PressKey(KeyCode.Space);
		Wait(0.4f);
		// Space makes the raft jump, with upward speed over 5 and the Jump animation playing.
		Assert.True(body.velocity.y > 5);
		Assert.True(Rider.manAnimationTarget.IsPlaying("Jump"));
	}

	[Fact]
	public void JumpNeedsContactAndSpeed()
	{
		StartMenu();
		Play();
		UntilTheRaftComesOn();
		// A jump 0.1 s after the raft appears leaves y at 0.5; after 4 s more it lifts above 0.6,
		// and a further jump in the air keeps upward speed under 9.
		Wait(0.1f);
		Send("Raft", "Jump");
		Wait(0.1f);
		Assert.Equal(0.5f, Raft.transform.position.y, 2);
		Wait(4);
		Send("Raft", "Jump");
		Wait(0.1f);
		float y = Raft.transform.position.y;
		Assert.True(y > 0.6f);
		Send("Raft", "Jump");
		Wait(0.1f);
		Assert.True(Raft.rigidbody.velocity.y < 9);
	}

	[Fact]
	public void SpeedIsHeldBetweenLimitsThatRiseWithDistance()
	{
		StartRun();
		Rigidbody body = Raft.rigidbody;
		// Each frame the speed is held between 15 and 25: 40 drops to 25, while 8 and 0 both rise
		// to 15.
		body.velocity = new Vector3(0, 0, 40);
		Host.Frame();
		Assert.Equal(25, body.velocity.magnitude, 2);
		body.velocity = new Vector3(0, 0, 8);
		Host.Frame();
		Assert.Equal(15, body.velocity.magnitude, 2);
		body.velocity = Vector3.zero;
		Host.Frame();
		Assert.Equal(15, body.velocity.magnitude, 2);
		// At time 180*101 the limits become 26 and 16; at 180*251 they become 28 and 18.
		Global.time = 180 * 101;
		Host.Frame();
		Assert.Equal(new[] { 26f, 16f }, new[] { Rider.maxVelocity, Rider.minVelocity });
		Global.time = 180 * 251;
		Wait(0.1f);
		Assert.Equal(new[] { 28f, 18f }, new[] { Rider.maxVelocity, Rider.minVelocity });
	}

	[Fact]
	public void TouchButtonsSteerTurnAndLean()
	{
		StartRun();
		Wait(2);
		// RotateLeft alone slides left without turning; with turn control on, RotateRight turns
		// the heading to between 0.1 and 90 degrees; once released with turn control off, sideways
		// speed holds.
		Send("Raft", "RotateLeft");
		Wait(0.2f);
		Assert.True(Raft.rigidbody.velocity.x < 0);
		Assert.True(Rider.manAnimationTarget.IsPlaying("LeanLeft"));
		Assert.Equal(0, Raft.transform.eulerAngles.y, 3);
		Send("Raft", "NoRotateLeft");
		Send("Raft", "OnTurnControll");
		Send("Raft", "RotateRight");
		Wait(0.2f);
		Assert.InRange(Raft.transform.eulerAngles.y, 0.1f, 90);
		Send("Raft", "NoRotateRight");
		Send("Raft", "OffTurnControll");
		float x = Raft.rigidbody.velocity.x;
		Wait(0.2f);
		Assert.Equal(x, Raft.rigidbody.velocity.x, 1);
	}

	[Fact]
	public void OverTheWorldForASecondEndsTheRun()
	{
		StartRun();
		// At x 30 the run ends only after about a second there, between 0.9 and 1.1 s, and gravity
		// is then -25.
		Raft.transform.position = new Vector3(30, 0.5f, Raft.transform.position.z);
		Wait(0.9f);
		Assert.False(Global.gameOver);
		Wait(0.2f);
		Assert.True(Global.gameOver);
		Assert.Equal(-25, Physics.gravity.y);
	}

	[Fact]
	public void TrackAllocatesAheadAndKeepsTheLastFour()
	{
		StartMenu();
		Play();
		// Play lays four sections 50 apart from z 0, UpDown then Straight, a non-Straight third
		// and a Straight fourth, with the trigger at 175, 25 past the last start.
		GameObject[] track = GameObject.FindGameObjectsWithTag("Track");
		Assert.Equal(new[] { 0f, 50, 100, 150 }, track.Select(s => s.transform.position.z));
		Assert.Equal(new[] { "UpDown", "Straight" }, track.Take(2).Select(s => s.name));
		Assert.True(track[2].name != "Straight" && track[3].name == "Straight");
		Assert.Equal(175, GameObject.Find("PathTrigger").transform.position.z);

		UntilTheRaftComesOn();
		// After 14 s only four sections remain, the furthest at 300 and the trigger at 325.
		Wait(14);
		track = GameObject.FindGameObjectsWithTag("Track");
		Assert.Equal(4, track.Length);
		Assert.Equal(300, track.Max(s => s.transform.position.z));
		Assert.Equal(325, GameObject.Find("PathTrigger").transform.position.z);
	}

	[Fact]
	public void ItemsComeByDistanceAndGoWithTheirSection()
	{
		StartMenu();
		Play();
		GarvadorProceduralMapGenerator generator = Global.garvadorProceduralMapGenerator;
		// Twelve sections at distance 0 carry no obstacles, letters or power-ups.
		for (int i = 0; i < 12; i++)
			generator.SpawnPath("Straight");
		Assert.False(Shown("RockN") || Shown("LogN") || Shown("BoulderWall") || Shown("R") || Shown("Magnet") || Shown("Boost"));

		Global.distance = 360;
		generator.SpawnPath("Straight");
		Assert.True(Shown("BoulderWall") && Shown("R"));
		Assert.False(Shown("Magnet") || Shown("Boost") || Shown("RockN") || Shown("LogN"));
		Global.distance = 380;
		generator.SpawnPath("Straight");
		Assert.True(Shown("I"));
		Assert.Equal(2, Global.NEXT_LETTER_TO_GEN);
		Global.distance = 460;
		generator.SpawnPath("Straight");
		Assert.True(Shown("Magnet") || Shown("Boost"));

		// At 1500 rocks or logs appear in at least one of ten sections; back at 0, four sections
		// have none.
		Global.distance = 1500;
		bool obstacles = false;
		for (int i = 0; i < 10; i++)
		{
			generator.SpawnPath("Straight");
			obstacles |= Shown("RockN") || Shown("LogN");
		}
		Assert.True(obstacles);
		Global.distance = 0;
		for (int i = 0; i < 4; i++)
			generator.SpawnPath("Straight");
		Assert.False(Shown("RockN") || Shown("LogN") || Shown("BoulderWall") || Shown("I"));

		// In the furthest section, a coin's position is among the content items after PlaceCoins,
		// and with a single obstacle point PlaceObstacle(2) appends exactly one item at that
		// point.
		PathFixtures last = GameObject.FindGameObjectsWithTag("Track").OrderBy(s => s.transform.position.z).Last().GetComponent<PathFixtures>();
		for (int i = 0; i < 10; i++)
			generator.PlaceCoins(1);
		Assert.Contains(last.Coin[0].Cast<Transform>().First().position, last.content.Cast<GameObject>().Select(item => item.transform.position));
		last.Obstacle = new[] { last.Obstacle[0] };
		int placed = last.content.length;
		generator.PlaceObstacle(2);
		Assert.Equal(placed + 1, last.content.length);
		Assert.Equal(last.Obstacle[0].position, ((GameObject)last.content[placed]).transform.position);
	}

	[Fact]
	public void YBranchFollowsTheRaftsSide()
	{
		StartMenu();
		Play();
		GarvadorProceduralMapGenerator generator = Global.garvadorProceduralMapGenerator;
		Transform trigger = GameObject.Find("PathTrigger").transform;
		// The first Y branch leaves the trigger at x 0; with the raft 3 to the right of it, the
		// next branch moves the trigger to x 2.
		generator.SpawnPath("Y");
		generator.AllocatePrePath(1);
		Assert.Equal(0, trigger.position.x);
		generator.SpawnPath("Y");
		Raft.transform.position = trigger.position + Vector3.right * 3;
		generator.AllocatePrePath(2);
		Assert.Equal(2, trigger.position.x);
	}

	[Fact]
	public void PooledTrackTakesSegmentsFromBothPoolsEndToEnd()
	{
		Host.RegisterLevel(5, "PoolTest", () =>
		{
			PoolProceduralMapGenerator generator = new GameObject("generator").AddComponent<PoolProceduralMapGenerator>();
			// Pool A has 12 segments and B has 3, each ending 50 along z at its End child.
			generator.pool1 = Pool("A", 12);
			generator.pool2 = Pool("B", 3);
			GameObject trigger = new GameObject("trigger");
			trigger.AddComponent<Collider>().isTrigger = true;
			trigger.AddComponent<PoolPathTrigger>();
			generator.pathTrigger = trigger.transform;
			GameObject raft = new GameObject("raft") { tag = "Player" };
			raft.AddComponent<Rigidbody>().useGravity = false;
			raft.AddComponent<Collider>();
			raft.transform.position = new Vector3(0, 0, -10);
		});
		Host.LoadLevel(5);
		Host.Frame();
		// The first frame lays A11, then a B and an A, at z 0, 50 and 100.
		Transform[] placed = Placed();
		Assert.Equal("A11", placed[0].name);
		Assert.Equal("BA", string.Concat(placed.Skip(1).Select(s => s.name[0])));
		Assert.Equal(new[] { 0f, 50, 100 }, placed.Select(s => s.position.z));

		// Reaching the trigger lays a fifth segment at 200 and returns the oldest, A11, to pool A,
		// parked at x -10000.
		GameObject.Find("raft").transform.position = GameObject.Find("trigger").transform.position;
		Host.Frame();
		placed = Placed();
		Assert.Equal("BABA", string.Concat(placed.Select(s => s.name[0])));
		Assert.Equal(new[] { 50f, 100, 150, 200 }, placed.Select(s => s.position.z));
		Transform first = GameObject.Find("A11").transform;
		Assert.Equal(GameObject.Find("A").transform, first.parent);
		Assert.Equal(-10000, first.position.x);
	}

	/// <summary>
	/// Each segment is named pool name plus index, and its PathFixtures points back to the pool.
	/// </summary>
	static GameObject Pool(string name, int count)
	{
		GameObject pool = new GameObject(name);
		for (int i = 0; i < count; i++)
		{
			GameObject segment = new GameObject(name + i);
			segment.transform.parent = pool.transform;
			segment.AddComponent<PathFixtures>().myParent = pool.transform;
			new GameObject(segment.name + "End").transform.parent = segment.transform;
			segment.transform.FindChild(segment.name + "End").localPosition = new Vector3(0, 0, 50);
		}
		return pool;
	}

	/// <summary>
	/// Laid-out segments are those of A0 to A11 and B0 to B11 that exist and have no parent, sorted
	/// by z; names past B2 don't exist and the null filter drops them.
	/// </summary>
	static Transform[] Placed()
	{
		return new[] { "A", "B" }.SelectMany(pool => Enumerable.Range(0, 12).Select(i => GameObject.Find(pool + i)))
			.Where(s => s != null && s.transform.parent == null).Select(s => s.transform).OrderBy(s => s.position.z).ToArray();
	}
}

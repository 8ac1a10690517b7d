// The engine's part: builds the game's two levels in code, the way their scene files would hold them.
// Level 0 "Menu" and level 1 "GarvadorPoolTest"; the art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each build action runs inside Host.LoadLevel while Host.building is set, so SetActive calls made
/// while building wake nothing; Awake and OnEnable run only after the whole level exists, for its
/// active behaviours.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// This is the length along z of every track section; Segment places the ends, the trigger mark
	/// and the item points within it.
	/// </summary>
	const float SegmentLength = 50;

	/// <summary>Registers both levels; a hostName points the managers at the web service.</summary>
	public static void Register(string hostName)
	{
		// The lambdas capture hostName, so every later load of a level builds it afresh with the
		// same address.
		Host.RegisterLevel(0, "Menu", () => BuildMenu(hostName));
		Host.RegisterLevel(1, "GarvadorPoolTest", () => BuildGame(hostName));
	}

	static void BuildMenu(string hostName)
	{
		// list1, list2 and the manager prefabs are assigned before Fill, which skips fields that
		// are already set, so these keep their prefabs instead of getting blank children.
		MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
		menu.list1 = Row("list1");
		menu.list2 = Row("list2");
		// The tag is set before Prefab takes the object and its children out of the world, so no
		// prefab is ever awoken.
		menu.audioController = Prefab(new GameObject("Audio") { tag = "Audio" }, typeof(AudioController));
		menu.flurryManager = Prefab(new GameObject("FlurryManager"), typeof(FlurryManager));
		menu.wwwRequest = Prefab(new GameObject("WWWRequest"), typeof(WWWRequest));
		GameObject facebook = new GameObject("RiverRushFacebookManager");
		FacebookInit account = facebook.AddComponent<FacebookInit>();
		account.userId = "100001";
		account.userName = "Alex Rivers";
		account.friendNames = new[] { "Sam Waters", "Jordan Riverbank-Smith", "Kim Brook" };
		account.friendScores = new[] { 1200, 800, 300 };
		menu.facebookManager = Prefab(facebook);

		// Each "group: children" entry parents the named objects under the group's object, and
		// groups nest, for example popupSpinner under popupPanel. Fields named in no group go
		// directly under UIRoot, and the last list names the objects that start inactive.
		Fill(menu, new GameObject("UIRoot").transform,
			"loadingPanel: loadingLabel; facebookPanel: facebookAnchor facebookSuccessAnchor facebookLikePanel friendsPanel; " +
			"friendsPanel: myScoreLabel friendsScrollPanel; friendsScrollPanel: friendsGrid; popupPanel: popupMessage popupSpinner popupCloseButton; " +
			"settingsPanel: audioSlider sensitivitySlider activeControl audioDisabledBackGround sensitivity; " +
			"shopPanel: playerName butterflyCoins speedBoosterLabel speedBoosterLabelButton magnetLabel magnetLabelButton errorLabel boostProgressBar magnetProgressBar",
			"facebookPanel facebookSuccessAnchor facebookLikePanel friendsPanel friendsScrollPanel popupPanel popupSpinner friendsBackGround settingsPanel audioDisabledBackGround shopPanel errorLabel");
		// The panels used here exist only because Fill created them, so these lines must come
		// after it.
		menu.mainMenuPanel.gameObject.AddComponent<TweenAlpha>().duration = 2;
		TweenAlpha loading = menu.loadingPanel.gameObject.AddComponent<TweenAlpha>();
		// The loading panel starts fully transparent, and its tween runs from 0 to 1.
		loading.from = menu.loadingPanel.alpha = 0;
		loading.to = 1;
		menu.popupPanel.gameObject.AddComponent<Animation>().clips = new[] { Clip("PopupPanel", 0.3f) };
		menu.activeControl.selection = "  Accelerometer";
		// A null hostName leaves the manager's own default in place.
		if (hostName != null)
			menu.hostName = hostName;
	}

	static void BuildGame(string hostName)
	{
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		// The raft is built before Fill, so Fill finds boat already set and leaves it alone.
		game.boat = Raft();
		game.cam = new GameObject("cam");
		game.sequenceCam = new GameObject("sequenceCam");
		game.startingTunnel = new GameObject("startingTunnel");
		game.cutScene = new GameObject("cutScene");
		game.cutSceneSequence = game.cutScene.AddComponent<USSequencer>();
		game.cutSceneSequence.Duration = 24;
		// The sequence is 24 long, with an event at 12 and one at 24, both aimed at the
		// GameManager's object under those method names.
		game.cutSceneSequence.AddEvent(12, game.gameObject, "OnScream");
		game.cutSceneSequence.AddEvent(24, game.gameObject, "OnCutSceneEnd");
		game.list1 = Row("list1");
		game.list2 = Row("list2");

		Fill(game, new GameObject("UIRoot").transform,
			"UI: coinCollectText timeElapsedText riverRushProgress sideLeftButton sideRightButton; gameOverUI: gameOverName gameOverCoinText gameOverTimeText; " +
			"highScoreUI: screen1 screen2 screen3 myScore popUpPanel; screen2: emailTextField fnameTextField lnameTextField; myScore: myScoreLabel; " +
			"screen3: myScoreLabelScreen3 friendsScrollPanel; friendsScrollPanel: friendsGrid; popUpPanel: popupMessage popupSpinner popupCloseButton popUpGoButton; " +
			"settingsPanel: audioSlider sensitivitySlider activeControl audioDisabledBackGround sensitivity",
			"highScoreUI popupSpinner popUpGoButton audioDisabledBackGround");
		game.screenFade.gameObject.AddComponent<UIPanel>();
		game.popUpPanel.clips = new[] { Clip("PopupPanel", 0.3f) };
		game.activeControl.selection = "  Accelerometer";
		if (hostName != null)
			game.hostName = hostName;

		// A very large box sits below the track, tagged "World".
		GameObject world = new GameObject("World") { tag = "World" };
		world.transform.position = new Vector3(0, -20, 0);
		world.AddComponent<Collider>().size = new Vector3(100000, 10, 100000);

		GameObject generator = new GameObject("GarvadorProceduralMapGenerator");
		PoolManager pool = generator.AddComponent<PoolManager>();
		pool.prefabs = Placeholders();
		GarvadorProceduralMapGenerator track = generator.AddComponent<GarvadorProceduralMapGenerator>();
		track.player = game.boat.transform;
		track.poolManager = pool;
		track.preAllocation = 3;
		track.coinProbability = 50;
		track.minObsPlacement = 450;
		track.maxObsPlacement = 1000;
		track.wallPlacement = 100;
		track.powerUpPlacement = 100;
		track.letterPlacement = 20;
		// The shared trigger extends the track by 1 + 2 sections, so the section under the raft stays
		// among the last four.
		GameObject trigger = new GameObject("PathTrigger");
		Collider area = trigger.AddComponent<Collider>();
		area.isTrigger = true;
		// The trigger is 12 wide, the same as a section's ground in Segment.
		area.size = new Vector3(12, 4, 1);
		trigger.AddComponent<GarvadorPathTrigger>().preAllocation = 1;
		trigger.AddComponent<PathTrigger>();
		track.pathTrigger = trigger.transform;
	}

	/// <summary>The raft "Raft", tagged "Player", resting on the first section.</summary>
	static GameObject Raft()
	{
		GameObject raft = new GameObject("Raft") { tag = "Player" };
		// A section's ground spans y -1 to 0 (centre -0.5, height 1). The raft's collider, 1 high,
		// centred at y 0.5, spans y 0 to 1, so it rests on top at z 5.
		raft.transform.position = new Vector3(0, 0.5f, 5);
		raft.AddComponent<Rigidbody>().mass = 25;
		raft.AddComponent<Collider>().size = new Vector3(2, 1, 3);
		Player player = raft.AddComponent<Player>();
		player.minVelocity = 15;
		player.maxVelocity = 25;
		// Every unset component field of Player becomes a child of the raft, and only "trail"
		// starts inactive. The rider Animations used below exist only through this call.
		Fill(player, raft.transform, "", "trail");
		// Each of the four riders gets the same five clip names, each 0.5 long.
		foreach (Animation rider in new[] { player.girlAnimationTarget, player.boyAnimationTarget, player.womanAnimationTarget, player.manAnimationTarget })
			rider.clips = new[] { "LeanBack", "LeanForward", "LeanLeft", "LeanRight", "Jump" }.Select(name => Clip(name, 0.5f)).ToArray();
		raft.AddComponent<GameOverScript>();
		PersonDie die = raft.AddComponent<PersonDie>();
		die.noOfTurns = 3;
		die.player = raft;
		JumpSplash splash = raft.AddComponent<JumpSplash>();
		Fill(splash, raft.transform, "", "");
		// The splash clip carries the end message name "JumpSpleshOver", and the object that plays
		// it gets JumpSpleshOverCallBack.
		splash.jumpSplashAnimation.clips = new[] { Clip("Splash", 1, "JumpSpleshOver") };
		splash.jumpSplashAnimation.gameObject.AddComponent<JumpSpleshOverCallBack>();
		splash.dropManager.gameObject.AddComponent<ParticleSystem>();
		return raft;
	}

	/// <summary>A blank placeholder for every name the generator spawns.</summary>
	static GameObject[] Placeholders()
	{
		// One Segment is made for each name in Global.tracks, tunnels and tunnels360, plus one
		// named "Straight".
		List<GameObject> prefabs = Global.tracks.Concat(Global.tunnels).Concat(Global.tunnels360).Append("Straight").Select(Segment).ToList();
		// All obstacles share this one Material, while each obstacle gets textures of its own.
		Material material = new Material();
		foreach (string name in Global.obstacles)
		{
			GameObject obstacle = Item(name);
			obstacle.AddComponent<ObstacleHitNew>();
			ObstacleIntegrated look = obstacle.AddComponent<ObstacleIntegrated>();
			look.material = material;
			look.texture = new Texture();
			look.texureOriginal = new Texture();
			prefabs.Add(obstacle);
		}
		foreach (string name in Global.powerUps)
		{
			GameObject powerUp = Item(name);
			// A power-up named "Magnet" gets MAGNET, and any other name gets BOOST.
			powerUp.AddComponent<PowerUpHit>().powerUpType = name == "Magnet" ? PowerUpType.MAGNET : PowerUpType.BOOST;
			prefabs.Add(powerUp);
		}
		// Distinct keeps one pickup for a letter that appears more than once in LETTERS.
		foreach (string letter in Global.LETTERS.Distinct())
		{
			GameObject pickup = Item(letter);
			pickup.AddComponent<LetterHit>().letterType = letter;
			prefabs.Add(pickup);
		}
		prefabs.Add(new GameObject("ButterFlyCoin"));
		prefabs.Add(new GameObject("BoulderWall"));
		foreach (string name in new[] { "PowerUpParticle", "RiverRushParticle" })
		{
			prefabs.Add(new GameObject(name));
			// The component goes on the object just added, which is the last entry in the list.
			prefabs[prefabs.Count - 1].AddComponent<ParticleSystem>();
		}
		// Host.Prefab runs on every entry only after all of them are built, taking each one and
		// its children out of the world.
		return prefabs.Select(Host.Prefab).ToArray();
	}

	/// <summary>A section of track: a "Track" box with its ends, trigger mark and item points on the raft's line.</summary>
	static GameObject Segment(string name)
	{
		GameObject s = new GameObject(name) { tag = "Track" };
		Collider ground = s.AddComponent<Collider>();
		// The ground is 12 wide, 1 high and 50 long. Its centre at z 25 makes it run from the
		// section's origin at z 0 to its end at z 50, with its top at y 0.
		ground.size = new Vector3(12, 1, SegmentLength);
		ground.center = new Vector3(0, -0.5f, SegmentLength / 2);
		PathFixtures f = s.AddComponent<PathFixtures>();
		f.end = Point(s.transform, "end", 0, SegmentLength);
		// end2 lies at the same z as end but 2 units to the side.
		f.end2 = Point(s.transform, "end2", 0, SegmentLength, 2);
		f.pathTrigger = Point(s.transform, "pathTrigger", 0, SegmentLength / 2);
		// All items sit at x 0, the raft's line. Obstacles are at z 10 and 40, and coin rows at z
		// 5 and 25.
		f.Obstacle = new[] { Point(s.transform, "Obstacle0", 0.5f, 10), Point(s.transform, "Obstacle1", 0.5f, 40) };
		f.Coin = new[] { Point(s.transform, "Coin0", 0.5f, 5), Point(s.transform, "Coin1", 0.5f, 25) };
		// Each coin row gets three points at local z 0, 1 and 2, so the row at 25 holds coins at z
		// 25, 26 and 27.
		foreach (Transform row in f.Coin)
			for (int i = 0; i < 3; i++)
				Point(row, "coin" + i, 0, i);
		f.powerUp = new[] { Point(s.transform, "powerUp", 0.5f, 20) };
		f.letters = new[] { Point(s.transform, "letter", 0.5f, 30) };
		f.wall = new[] { Point(s.transform, "wall", 0, 45) };
		// mCoin and myWaypoints share one empty array.
		f.mCoin = f.myWaypoints = new Transform[0];
		return s;
	}

	/// <summary>
	/// x comes last and defaults to 0, so most calls give only y and z.
	/// </summary>
	static Transform Point(Transform parent, string name, float y, float z, float x = 0)
	{
		Transform point = new GameObject(name).transform;
		point.parent = parent;
		point.localPosition = new Vector3(x, y, z);
		return point;
	}

	/// <summary>A pickup or obstacle on the raft's line: a 2-unit trigger.</summary>
	static GameObject Item(string name)
	{
		GameObject item = new GameObject(name);
		Collider c = item.AddComponent<Collider>();
		c.isTrigger = true;
		// Pickups and obstacles are triggers, 2 units on each side.
		c.size = new Vector3(2, 2, 2);
		return item;
	}

	/// <summary>A friends-list row: ListFixtures with its three labels, on a background of its own style.</summary>
	static GameObject Row(string name)
	{
		GameObject row = new GameObject(name);
		// The row's sprite name is the row's own name, so list1 and list2 differ only by it.
		row.AddComponent<UISprite>().spriteName = name;
		// ListFixtures' unset fields become children of the row, and they turn into prefabs with
		// it on the next line.
		Fill(row.AddComponent<ListFixtures>(), row.transform, "", "");
		return Prefab(row);
	}

	static GameObject Prefab(GameObject go, params Type[] components)
	{
		foreach (Type type in components)
			go.AddComponent(type);
		return Host.Prefab(go);
	}

	static AnimationClip Clip(string name, float length, string endMessage = null)
	{
		return new AnimationClip { name = name, length = length, endMessage = endMessage };
	}

	/// <summary>
	/// Gives every unset public GameObject or component field of the behaviour an object named after the
	/// field, under its group ("group: child child; ...") or the root; the hidden ones start inactive.
	/// </summary>
	static void Fill(MonoBehaviour owner, Transform root, string groups, string hidden)
	{
		// For "a: b c; d: e" the map gets b→a, c→a and e→d. Every group needs a colon, and a child
		// named in two groups keeps the later parent.
		Dictionary<string, string> parents = new Dictionary<string, string>();
		foreach (string group in groups.Split(';', StringSplitOptions.RemoveEmptyEntries))
			foreach (string child in group.Split(':')[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
				parents[child] = group.Split(':')[0].Trim();
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			bool isObject = field.FieldType == typeof(GameObject);
			// Only public instance fields are considered, and a field is skipped when it is
			// already set or its type is neither GameObject nor a Component.
			if (field.GetValue(owner) != null || !isObject && !typeof(Component).IsAssignableFrom(field.FieldType))
				continue;
			// A GameObject field gets the bare object; a component field gets a new object named
			// after the field, with that component added.
			GameObject go = made[field.Name] = new GameObject(field.Name);
			field.SetValue(owner, isObject ? go : go.AddComponent(field.FieldType));
		}
		foreach (KeyValuePair<string, GameObject> pair in made)
		{
			// Parenting waits until every object exists, so a child may be declared before its
			// group. Every group name must itself be a filled field, or made[...] throws.
			pair.Value.transform.parent = parents.ContainsKey(pair.Key) ? made[parents[pair.Key]].transform : root;
			// Names in the hidden list that match no filled field are ignored.
			pair.Value.SetActive(!hidden.Split(' ').Contains(pair.Key));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared world and the globals' first values, with its own save folder and
/// web service, and the example's scenes registered.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly Dictionary<FieldInfo, object> globals = typeof(Global).GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f, f => f.GetValue(null));
	protected readonly HttpListener api;
	readonly string hostName;

	protected GameTest()
	{
		Host.Clear();
		foreach (KeyValuePair<FieldInfo, object> global in globals)
			global.Key.SetValue(null, global.Value);
		Application.persistentDataPath = Directory.CreateTempSubdirectory("riverrush").FullName;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		api = RiverRushApi.Server.Start(port);
		hostName = "http://127.0.0.1:" + port + "/RiverRush/";
		Scenes.Register(hostName);
	}

	public void Dispose()
	{
		Host.Clear();
		api.Stop();
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>Loads the menu on this save, as the game starts.</summary>
	protected static void StartMenu(RiverRushDataTemplate save = null)
	{
		if (save != null)
			Saved = save;
		Host.LoadLevel(0);
		Host.Frame();
	}

	/// <summary>From the menu into the game scene.</summary>
	protected static void Play()
	{
		Send("MenuManager", "OnPlay");
		Wait(2.1f);
	}

	/// <summary>From a new save into the game and through the cutscene, until the raft is launched.</summary>
	protected static void StartRun(RiverRushDataTemplate save = null)
	{
		StartMenu(save);
		Play();
		UntilTheRaftComesOn();
		Wait(2.1f);
	}

	/// <summary>Runs the cutscene until the raft comes on.</summary>
	protected static void UntilTheRaftComesOn()
	{
		while (!Raft.activeSelf)
			Host.Frame();
	}

	protected static void Send(string name, string message, object value = null)
	{
		GameObject.Find(name).SendMessage(message, value);
		Host.Frame();
	}

	protected static void Wait(float seconds) { Host.Run(seconds); }
	protected static bool Shown(string name) { return GameObject.Find(name) != null; }
	protected static MenuManager Menu { get { return GameObject.Find("MenuManager").GetComponent<MenuManager>(); } }
	protected static GameManager Game { get { return Global.GAME_MANAGER; } }
	protected static GameObject Raft { get { return Global.GAME_MANAGER.boat; } }
	protected static Player Rider { get { return Raft.GetComponent<Player>(); } }

	protected static RiverRushDataTemplate Saved
	{
		get { return new JsonFxRiverRush().ReadJsonData(); }
		set { new JsonFxRiverRush().WriteJsonData(value); }
	}

	/// <summary>Puts a pooled item on the raft's line, the given distance ahead.</summary>
	protected static GameObject Ahead(string name, float distance = 0)
	{
		return PoolManager.Spawn(name, Raft.transform.position + Vector3.forward * distance, Quaternion.identity);
	}

	protected string Api(string query)
	{
		using (HttpClient client = new HttpClient())
			return client.GetStringAsync(hostName + "user/" + query).Result;
	}
}

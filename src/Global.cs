/*
 * Holds the game's shared state in static fields, so scripts read and change it without holding
 * references to each other. Name lists, check distances and progress positions act as fixed
 * tables, while the flags, timers and counters change during play; LetterHit and JumpSplash, for
 * example, read and write the letter and splash fields directly.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Global : MonoBehaviour{

	[System.NonSerialized]
	public static string[] tracks = new string[] {"UpDown","Left","Right","DownUp","ULeft","URight","Zigzag","Y"};
	[System.NonSerialized]
	public static string[] tunnels = new string[] {"TunnelLeft","TunnelRight","TunnelDownUp","TunnelUpDown"};
	[System.NonSerialized]
	public static string[] tunnels360 = new string[] {"Tunnel360Left","Tunnel360Right","Bonus"};
	[System.NonSerialized]
	public static string[] obstacles = new string[] {"RockN","LogN"};
	[System.NonSerialized]
	public static string[] powerUps = new string[] {"Magnet","Boost"};
	
	[System.NonSerialized]
	public static float chkWallDistance = 250;
	[System.NonSerialized]
	public static float chkPowerUpDistance = 450;
	[System.NonSerialized]
	public static float chkLetterDistance = 350;
	
	[System.NonSerialized]
	public static string[] LETTERS = new string[]{"R","I","V","E","R","R","U","S","H"};
	[System.NonSerialized]
	public static float[] LATTERS_PROGRESS_POS = new float[]{0.125f,0.188f,0.296f,0.405f,0.525f,0.642f,0.762f,0.865f,1};
	[System.NonSerialized]
	public static float[] POWERUP_PROGRESS_POS = new float[]{0,0.22f,0.41f,0.58f,0.76f,1};


	[System.NonSerialized]
	public static GarvadorProceduralMapGenerator PROCEDURAL_MAP_GENERATOR;
	[System.NonSerialized]
	public static PoolProceduralMapGenerator POOL_PROCEDURAL_MAP_GENERATOR;
	[System.NonSerialized]
	public static GarvadorProceduralMapGenerator garvadorProceduralMapGenerator;
	/// <summary>
	/// LetterHit calls LetterHighlight through this, so it has to be assigned before any letter can
	/// be hit.
	/// </summary>
	[System.NonSerialized]
	public static GameManager GAME_MANAGER;
	
	[System.NonSerialized]
	public static float nxtTime = 0;
	[System.NonSerialized]
	public static bool gameOver = false;
	[System.NonSerialized]
	public static float boostMaxVelocity;

	[System.NonSerialized]
	public static bool isMagnetOn = false;
	[System.NonSerialized]
	public static bool isBoostOn = false;
	[System.NonSerialized]
	public static bool isInvisibleOn = false;

	[System.NonSerialized]
	public static float MagnetPowerUpTime = 0;
	[System.NonSerialized]
	public static float BoostPowerUpTime = 0;
	[System.NonSerialized]
	public static float InvisiblePowerUpTime = 0;
	
	//screen variables
	[System.NonSerialized]
	public static int score;
	[System.NonSerialized]
	public static float currentSpeed;
	[System.NonSerialized]
	public static float avgSpeed;//m/s
	[System.NonSerialized]
	public static float distance;
	[System.NonSerialized]
	public static int riverRushWordCompleted;
	[System.NonSerialized]
	public static int powerUpsUsed;
	[System.NonSerialized]
	public static int noOfTriesLeft;
	[System.NonSerialized]
	public static int time;
	[System.NonSerialized]
	public static int coinsCollected;

	[System.NonSerialized]
	public static float SENSITIVITY = 20;
	[System.NonSerialized]
	public static string PLAYER_FB_ID = "";
	
	[System.NonSerialized]
	public static bool isSplash = false;
	[System.NonSerialized]
	public static float SequenceTime = 0;
	[System.NonSerialized]
	public static bool playSequence = false;

	[System.NonSerialized]
	public static int NEXT_LETTER = 0;
	[System.NonSerialized]
	public static int NEXT_LETTER_TO_GEN = 0;

	[System.NonSerialized]
	public static bool IS_FACEBOOK_CONNECTED = false;

	[System.NonSerialized]
	public static bool IS_SCORES_GET = false;

	[System.NonSerialized]
	public static Dictionary<string,int> FACEBOOK_FRIENDS;


	[System.NonSerialized]
	public static int MAGNET_POWER_UP_TIME;
	[System.NonSerialized]
	public static int BOOST_POWER_UP_TIME;
	[System.NonSerialized]
	public static int INVISIBLE_POWER_UP_TIME;

	[System.NonSerialized]
	public static bool ACCELEROMETER_OFF = false;

	//variables for coin collect delay and pitch effect
	[System.NonSerialized]
	public static float COIN_COLLECT_TIME = 0;
	[System.NonSerialized]
	public static float COIN_COLLECT_PITCH = 0;

	[System.NonSerialized]
	public static bool LIKE_FROM_GARVADOR = false;
}

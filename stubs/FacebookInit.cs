// Stand-in for the Facebook sign-in service's manager (FacebookInit) on the RiverRushFacebookManager
// prefab. The account is inspector data the scene fills; answers go to the event listener as messages,
// the graph's on the next update and a dialog's a second later, as the player answers it.
using System.Collections.Generic;
using UnityEngine;

public class FacebookInit : MonoBehaviour
{
	public static FacebookInit facebookInstance;
	public GameObject eventListener;
	public string userId = "", userName = "", userScore = "0";
	public string[] friendNames = new string[0];
	public int[] friendScores = new int[0];
	public bool likesPage;

	const float dialogTime = 1;
	bool session;
	int postedScore;
	readonly List<Answer> answers = new List<Answer>();

	class Answer
	{
		public float time;
		public string message;
		public object value;
	}

	void Awake()
	{
		facebookInstance = this;
		DontDestroyOnLoad(gameObject);
		postedScore = int.Parse(userScore);
	}

	void Update()
	{
		foreach (Answer a in answers.ToArray())
			if (Time.time >= a.time)
			{
				answers.Remove(a);
				session |= a.message == "FacebookConnected";
				eventListener.SendMessage(a.message, a.value);
			}
	}

	void Reply(float delay, string message, object value = null)
	{
		answers.Add(new Answer { time = Time.time + delay, message = message, value = value });
	}

	/// <summary>The session is valid once the player has logged in.</summary>
	public void Login()
	{
		Reply(dialogTime, userId != "" ? "FacebookConnected" : "FacebookConnectionFailed");
	}

	/// <summary>Restores the saved session.</summary>
	public void Initalize()
	{
		if (userId != "")
			Reply(0, "FacebookConnected");
	}

	public void GetGrantedPermissions() { }
	public bool IsSessionValid() { return session; }

	public void GraphRequestMe()
	{
		if (session)
			Reply(0, "GraphMeSuccess");
	}

	public void ReauthorizeWithPublishPermissions()
	{
		if (session)
			Reply(dialogTime, "ReAuthorizedWithPublishPermission");
	}

	public void ShowPostDialog()
	{
		Debug.Log("Facebook post dialog");
		Reply(dialogTime, "FacebookDialogComplete");
	}

	public void ShowFriendRequestDialog()
	{
		Debug.Log("Facebook friend request dialog");
		Reply(dialogTime, "FacebookDialogComplete");
	}

	/// <summary>The friends and the player, highest score first.</summary>
	public void GetFriendsScores()
	{
		if (!session)
			return;
		List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
		for (int i = 0; i < friendNames.Length; i++)
			scores.Add(new KeyValuePair<string, int>(friendNames[i], friendScores[i]));
		scores.Add(new KeyValuePair<string, int>(userName, postedScore));
		scores.Sort((a, b) => b.Value.CompareTo(a.Value));
		Dictionary<string, int> friends = new Dictionary<string, int>();
		foreach (KeyValuePair<string, int> score in scores)
			friends[score.Key] = score.Value;
		Reply(0, "GetFriendsScoreSuccess", friends);
	}

	public void GetScores() { userScore = postedScore.ToString(); }

	public void GetAppAccessToken()
	{
		if (session)
			Reply(0, "AppTokenReceived");
	}

	public void PostScore(int score) { postedScore = score; }

	public void GraphRequestLike() { Reply(0, likesPage ? "GraphLikeSuccess" : "GraphLikeFailed"); }

	/// <summary>Host side: the player likes the game's page in the browser.</summary>
	public void LikePage() { likesPage = true; }
}

/*
 * Drives whole runs of the game scene through the shared test base: each test starts a run with
 * chosen saved data, sends the messages that the buttons and the raft send, and advances game time
 * with Wait or single frames with Host.Frame. Results are read back from the save, the
 * GameManager's widgets, the host log and the local web API that the game calls. Between them the
 * tests cover the end of a run and what it saves, the high score screen, pausing and restarting,
 * the mailing-list sign-up with its coin reward, and the Facebook steps offered after a run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Game over, pause and restart, the mailing list and Facebook after a run.</summary>
public class EndTests : GameTest
{
	[Fact]
	public void GameOverSavesTheRunPostsTheBestAndShowsTheHighScoreScreen()
	{
		// The 100 lifetime coins plus this run's 700 must give 800, and 700 coins beat the stored
		// best of 500, so the best score changes here.
		StartRun(new RiverRushDataTemplate { FBConnect = true, LifetimeCoins = 100, LifetimeDistance = 50, BestScore = 500 });
		Global.coinsCollected = 700;
		Global.powerUpsUsed = 2;
		Send("Raft", "RaftTurnOver");
		RiverRushDataTemplate saved = Saved;
		// Lifetime distance is the earlier 50 plus this run's distance, so the run's own figure is
		// read back from the save rather than fixed.
		Assert.Equal(new[] { 700, 800, Global.score, Global.time, 50 + saved.DistanceTravelled }, new[] { saved.CoinsCollected, saved.LifetimeCoins, saved.GameScore, saved.TimeElapsed, saved.LifetimeDistance });
		Assert.Equal(new[] { 700, 700, 2 }, new[] { saved.BestScore, saved.HighestCoins, saved.MostPowerUpsUsed });
		// The player's name is cut to eight characters plus two dots, the coins are padded to four
		// digits and the score to six.
		Assert.Equal(new[] { "Alex Riv..", "0700", Global.score.ToString("D6") }, new[] { Game.gameOverName.text, Game.gameOverCoinText.text, Game.gameOverTimeText.text });
		Assert.True(Game.gameOverUI.activeSelf && !Game.UI.activeSelf);
		Wait(0.1f);
		// Scores are fetched after a short wait so that the post made at game over has landed, and
		// the posted score is the coins, not Global.score.
		FacebookInit.facebookInstance.GetScores();
		Assert.Equal("700", FacebookInit.facebookInstance.userScore);
		// About two seconds after game over the raft and the game-over panel go and the high score
		// screen opens. With Facebook connected but no mailing-list sign-up, that screen is
		// screen2.
		Wait(2);
		Assert.False(Raft.activeSelf || Game.gameOverUI.activeSelf);
		Assert.True(Game.highScoreUI.activeSelf && Game.screen2.activeSelf && !Game.screen1.activeSelf && Game.myScore.activeSelf);
		Assert.Equal("000700", Game.myScoreLabel.text);
	}

	[Fact]
	public void HighScoreScreenFollowsTheConnectionsAndTheBestIsByCoins()
	{
		StartRun(new RiverRushDataTemplate { FBConnect = true, EListConnect = true, BestScore = 900 });
		Global.coinsCollected = 400;
		Send("Raft", "RaftTurnOver");
		// 400 coins do not beat the stored 900, so the best score stays.
		Assert.Equal(900, Saved.BestScore);
		Wait(2.1f);
		// With both connections made, the third screen is shown and the own-score panel is hidden,
		// and the friends grid holds one row per friend, four in all.
		Assert.True(Game.screen3.activeSelf && !Game.screen1.activeSelf && !Game.screen2.activeSelf && !Game.myScore.activeSelf);
		Assert.Equal("000400", Game.myScoreLabelScreen3.text);
		Assert.Equal(4, Game.friendsGrid.transform.childCount);

		// Swapping the save and calling SetData reloads it, so SetHighScoreScreen can be checked
		// for each connection state without another run. A mailing-list sign-up alone leads to
		// screen1.
		Saved = new RiverRushDataTemplate { EListConnect = true };
		Game.SetData();
		Game.SetHighScoreScreen();
		Assert.True(Game.screen1.activeSelf && !Game.screen2.activeSelf && !Game.screen3.activeSelf && Game.myScore.activeSelf);
		Saved = new RiverRushDataTemplate();
		Game.SetData();
		Game.SetHighScoreScreen();
		// With neither connection exactly one of screen1 and screen2 shows, and never screen3.
		Assert.True(Game.screen1.activeSelf ^ Game.screen2.activeSelf);
		Assert.False(Game.screen3.activeSelf);
	}

	[Fact]
	public void PauseSettingsResumeRestartAndMenu()
	{
		StartRun();
		Send("GameManager", "OnPause");
		Wait(0.3f);
		// Pausing sets the time scale to zero, so a full second of Wait moves neither the raft nor
		// Time.time.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Game.pauseUI.activeSelf && !Game.UI.activeSelf);
		Vector3 at = Raft.transform.position;
		float time = Time.time;
		Wait(1);
		Assert.Equal(at, Raft.transform.position);
		Assert.Equal(time, Time.time);

		Send("GameManager", "OnSettings");
		Assert.True(Game.settingsPanel.gameObject.activeSelf && !Game.pauseUI.activeSelf);
		// Slider values are set directly and the message then sent, as the widgets would do. A
		// volume of 0.02 shows the muted background.
		Game.audioSlider.sliderValue = 0.02f;
		Send("GameManager", "OnAudio");
		Assert.True(Game.audioDisabledBackGround.activeSelf && AudioListener.volume == 0.02f);
		Game.sensitivitySlider.sliderValue = 0.75f;
		Send("GameManager", "OnSensitivity");
		// Sensitivity comes out at 40 times the slider value: 0.75 gives 30 here, and 0.25 gives
		// 10 in the menu tests.
		Assert.Equal(30, Global.SENSITIVITY);
		// The selection keeps its two leading spaces so that it matches the popup list's item.
		Game.activeControl.selection = "  Touch Button";
		Send("GameManager", "OnControls");
		Assert.True(Game.sideLeftButton.activeSelf && Game.sideRightButton.activeSelf && !Game.sensitivity.activeSelf);
		Send("GameManager", "OnBack");
		Assert.True(Game.pauseUI.activeSelf && Game.UI.activeSelf && !Game.settingsPanel.gameObject.activeSelf);

		Send("GameManager", "OnResume");
		Assert.Equal(1, Time.timeScale);
		Wait(0.3f);
		// Once resumed, time runs again and the raft moves forward along z.
		Assert.True(Game.UI.activeSelf && Raft.transform.position.z > at.z);

		Global.coinsCollected = 55;
		GameManager first = Game;
		// OnNext restarts the run: a new GameManager replaces the old one, collected coins reset,
		// and the score starts again near zero. The touch-button choice made above survives the
		// restart.
		Send("GameManager", "OnNext");
		Wait(0.3f);
		Assert.NotSame(first, Game);
		Assert.Equal(0, Global.coinsCollected);
		Assert.True(Global.score < 10);
		Assert.True(Game.sideLeftButton.activeSelf);
		// Going to the menu takes about half a second before the Menu level is loaded.
		Send("GameManager", "OnMenu");
		Wait(0.6f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void NewAddressIsLookedUpRegisteredAndPaidOnce()
	{
		StartRun(new RiverRushDataTemplate { LifetimeCoins = 100 });
		Send("Raft", "RaftTurnOver");
		Wait(2.1f);
		Game.emailTextField.text = "sam@example.com";
		Game.fnameTextField.text = "Sam";
		Game.lnameTextField.text = "Waters";
		Send("GameManager", "OnSend");
		// Sending closes screen2 and shows the spinner until the answer comes.
		Assert.False(Game.screen2.activeSelf);
		Assert.True(Game.popupSpinner.gameObject.activeSelf);
		Wait(0.1f);
		Assert.Equal("You have been awarded 2000 coins.", Game.popupMessage.text);
		// A new address earns 2000 coins, so 100 becomes 2100, and the registration can be read
		// back from the local API.
		Assert.Equal(2100, Saved.LifetimeCoins);
		Assert.True(Saved.EListConnect);
		Assert.Contains("\"FirstName\":\"Sam\"", Api("get_elist_data?Email=sam%40example.com"));

		// Recommending afterwards pays nothing more, so the total stays at 2100.
		Send("GameManager", "OnRecomand");
		Wait(0.1f);
		Assert.Equal(2100, Saved.LifetimeCoins);
	}

	[Fact]
	public void SignUpChecksNetworkEmailAndNamesInOrder()
	{
		StartRun();
		// With no network the send stops at once with a message, before any field is checked.
		Application.internetReachability = NetworkReachability.NotReachable;
		Send("GameManager", "OnSend");
		Assert.Equal("Please check network connection.", Game.popupMessage.text);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		UIInput[] fields = { Game.emailTextField, Game.fnameTextField, Game.lnameTextField };
		string[] entries = { "sam@example.com", "Sam", "Waters" };
		// The first address is incomplete, and both name fields start empty.
		fields[0].text = "sam@example";
		// Each send must flag exactly one field, selected and red, namely the first one still
		// wrong in the order email, first name, last name. That field is then fixed and unselected
		// before the next send.
		for (int i = 0; i < fields.Length; i++)
		{
			Send("GameManager", "OnSend");
			Assert.Equal(fields.Select((f, j) => j == i), fields.Select(f => f.selected && f.activeColor.Equals(Color.red)));
			fields[i].text = entries[i];
			fields[i].selected = false;
		}
		Assert.True(Game.screen2.activeSelf || !Game.highScoreUI.activeSelf);
		// The last send flagged the last name, and no send follows its fix, so nothing is
		// registered.
		Assert.False(Saved.EListConnect);
	}

	[Fact]
	public void KnownAddressIsPaidAtOnceAndAFailedRequestSaysSo()
	{
		StartRun();
		// Registering the address first makes it known, so the send pays 2000 coins within a
		// single frame.
		Api("register_elist?FirstName=Kim&LastName=Brook&Email=kim%40example.com");
		Game.emailTextField.text = "kim@example.com";
		Game.fnameTextField.text = "Kim";
		Game.lnameTextField.text = "Brook";
		Send("GameManager", "OnSend");
		Host.Frame();
		Assert.Equal(2000, Saved.LifetimeCoins);
		Assert.Equal("You have been awarded 2000 coins.", Game.popupMessage.text);

		string hostName = Game.hostName;
		// Pointing the host where nothing answers makes the request fail. The failure must show
		// the error message and a close button, with no spinner.
		Game.hostName = "http://127.0.0.1:1/RiverRush/";
		Send("GameManager", "OnSend");
		Host.Frame();
		Assert.Equal("Error connecting to E-list please try after some time.", Game.popupMessage.text);
		Assert.True(Game.popupCloseButton.activeSelf && !Game.popupSpinner.gameObject.activeSelf);
		Game.hostName = hostName;
		// With the host restored, a recommend still leaves the coins at 2000.
		Send("GameManager", "OnRecomand");
		Wait(0.1f);
		Assert.Equal(2000, Saved.LifetimeCoins);
	}

	[Fact]
	public void FacebookFromTheHighScoreScreenLeadsToTheLikePanel()
	{
		StartRun();
		Send("Raft", "RaftTurnOver");
		Wait(2.1f);
		// Logging in from the high score screen shows the spinner. About a second later the
		// like-page offer appears, and the save holds the connection, the player's full name and
		// four friends.
		Send("GameManager", "OnFacebook");
		Assert.True(Game.popupSpinner.gameObject.activeSelf && !Game.screen1.activeSelf);
		Wait(1.1f);
		Assert.Equal("Like Maplegrove Park’s Facebook page to claim your 5000 coins.", Game.popupMessage.text);
		Assert.True(Game.popUpGoButton.activeSelf && Saved.FBConnect);
		Assert.Equal("Alex Rivers", Saved.PlayerFBName);
		Assert.Equal(4, Global.FACEBOOK_FRIENDS.Count);
		// The post dialog follows about a second later and shows up in the host log.
		Wait(1.1f);
		Assert.Contains("Facebook post dialog", Host.log);
		// Two friend requests pay the 500 reward only once, so from zero the total is 500.
		Send("GameManager", "OnFBFriendRequest");
		Wait(1.1f);
		Send("GameManager", "OnFBFriendRequest");
		Wait(1.1f);
		Assert.Equal(500, Saved.LifetimeCoins);

		// Closing the popup clears its message and brings back screen2.
		Send("GameManager", "OnPopupClose");
		Assert.Equal("", Game.popupMessage.text);
		Assert.True(Game.screen2.activeSelf);
		// The like offer's go button loads the Menu level with its like panel open.
		Send("GameManager", "OnPopUpGoLike");
		Host.Frame();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown("facebookLikePanel"));
	}

	[Fact]
	public void RecommendAsksPermissionFirstAndAReturnWithoutSessionSaysSo()
	{
		StartRun();
		Send("GameManager", "OnFacebook");
		// A return to the app before any session exists gives the retry message.
		Host.SendToAll("OnApplicationPause", false);
		Assert.Equal("Please try again.", Game.popupMessage.text);
		Wait(2.5f);
		// The player is logged in through the local API so that recommend can go ahead.
		Api("fb_login?UserCode=100001&FirstName=Alex&LastName=Rivers");
		int dialogs = Host.log.Count(line => line == "Facebook post dialog");
		// The first recommend asks for publish permission, which the API then records as granted,
		// and posts once. The second recommend posts straight away, within one frame.
		Send("GameManager", "OnRecomand");
		Wait(1.2f);
		Assert.Contains("\"1\"", Api("published_authorise?UserCode=100001"));
		Assert.Equal(dialogs + 1, Host.log.Count(line => line == "Facebook post dialog"));
		Send("GameManager", "OnRecomand");
		Host.Frame();
		Assert.Equal(dialogs + 2, Host.log.Count(line => line == "Facebook post dialog"));
	}
}

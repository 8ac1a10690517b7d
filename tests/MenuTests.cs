/*
 * Drives the menu scene through the shared test base: each test starts the menu with chosen saved
 * data, sends the MenuManager's button messages and advances game time. The tests check the helper
 * objects that are kept across scenes, navigation, outside links, quitting and starting the game,
 * the settings panel, and the upgrade shop with its prices. They also cover the Facebook steps:
 * connecting, the friends leaderboard, the page-like and friend-request rewards, and recommending.
 * Results are read from the MenuManager's widgets, the save, the host log and the local web API.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu scene.</summary>
public class MenuTests : GameTest
{
	[Fact]
	public void MenuMakesItsHelpersOnceAndKeepsThem()
	{
		// A fresh start opens on the apps panel and makes the helper objects, which are found by
		// name or by the Audio tag.
		StartMenu();
		Assert.True(Shown("appsPanel"));
		Assert.False(Shown("mainMenuPanel"));
		string[] helpers = { "RiverRushFacebookManager", "FlurryManager", "WWWRequest" };
		GameObject[] made = helpers.Select(GameObject.Find).Append(GameObject.FindWithTag("Audio")).ToArray();
		Assert.DoesNotContain(null, made);

		// After a trip into a run and back, the very same objects are found again rather than new
		// copies. Coming back from a game opens the main menu with the menu music.
		Play();
		Send("GameManager", "OnMenu");
		Wait(0.6f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(made, helpers.Select(GameObject.Find).Append(GameObject.FindWithTag("Audio")));
		Assert.Equal("Menu", AudioController.instance.music);
		Assert.False(Shown("appsPanel"));
		Assert.True(Shown("mainMenuPanel"));
	}

	[Fact]
	public void NavigateLinksExitAndPlay()
	{
		StartMenu();
		Send("MenuManager", "OnMenuFromAdv");
		Wait(0.3f);
		// Leaving the apps panel starts the menu music, and going back to it stops the music.
		Assert.True(Shown("mainMenuPanel") && Shown("initBackground") && !Shown("appsPanel"));
		Assert.Equal("Menu", AudioController.instance.music);
		Send("MenuManager", "OnBack");
		Wait(0.3f);
		Assert.True(Shown("appsPanel") && !Shown("mainMenuPanel"));
		Assert.Null(AudioController.instance.music);
		// Each of the six link buttons must open one http or https address, counted in the host
		// log.
		foreach (string link in new[] { "OnTickets", "OnValriria", "OnFacebookButton", "OnTwitter", "OnIos", "OnAndroid" })
			Send("MenuManager", link);
		Assert.Equal(6, Host.log.Count(line => line.StartsWith("OpenURL https://") || line.StartsWith("OpenURL http://")));

		Send("MenuManager", "OnMenu");
		// Play fades the main menu out. At one second the panel's alpha is near 0.5, and the game
		// level loads between 1.9 and 2.1 seconds.
		Send("MenuManager", "OnPlay");
		Wait(1);
		Assert.InRange(Menu.mainMenuPanel.alpha, 0.4f, 0.6f);
		Wait(0.9f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Wait(0.2f);
		Assert.Equal("GarvadorPoolTest", Application.loadedLevelName);
		Send("GameManager", "OnMenu");
		Wait(0.6f);
		// Exit quits the host, which Host.quit records.
		Send("MenuManager", "OnExit");
		Assert.True(Host.quit);
	}

	[Fact]
	public void SettingsShowAndChangeVolumeSensitivityAndControl()
	{
		StartMenu();
		// When settings open, the audio slider shows the listener volume, and sensitivity and
		// control show their defaults.
		AudioListener.volume = 0.8f;
		Send("MenuManager", "OnSettings");
		MenuManager menu = Menu;
		Assert.True(menu.settingsPanel.gameObject.activeSelf);
		Assert.Equal(0.8f, menu.audioSlider.sliderValue);
		Assert.Equal(0.5f, menu.sensitivitySlider.sliderValue);
		Assert.Equal("  Accelerometer", menu.activeControl.selection);

		// The muted background shows at 0.04 and hides at 0.05, so its threshold lies between the
		// two.
		menu.audioSlider.sliderValue = 0.04f;
		Send("MenuManager", "OnAudio");
		Assert.Equal(0.04f, AudioListener.volume);
		Assert.True(menu.audioDisabledBackGround.activeSelf);
		menu.audioSlider.sliderValue = 0.05f;
		Send("MenuManager", "OnAudio");
		Assert.False(menu.audioDisabledBackGround.activeSelf);

		// 0.25 times 40 gives a sensitivity of 10.
		menu.sensitivitySlider.sliderValue = 0.25f;
		Send("MenuManager", "OnSensitivity");
		Assert.Equal(10, Global.SENSITIVITY);
		// Choosing touch buttons turns the accelerometer off and hides the sensitivity control,
		// and the choice is still selected when settings reopen.
		menu.activeControl.selection = "  Touch Button";
		Send("MenuManager", "OnControls");
		Assert.True(Global.ACCELEROMETER_OFF);
		Assert.False(menu.sensitivity.activeSelf);
		Send("MenuManager", "OnSettings");
		Assert.Equal("  Touch Button", menu.activeControl.selection);
	}

	[Fact]
	public void ShopShowsAndSellsAnUpgrade()
	{
		// A long name is cut to eight characters plus two dots. With 600 coins, the speed booster
		// and the magnet each cost 500.
		StartMenu(new RiverRushDataTemplate { PlayerFBName = "Alexandria Rivers", LifetimeCoins = 600 });
		Send("MenuManager", "OnShop");
		MenuManager menu = Menu;
		Assert.Equal("Alexandr..", menu.playerName.text);
		Assert.Equal("600", menu.butterflyCoins.text);
		Assert.Equal("500 coins", menu.speedBoosterLabel.text);
		Assert.Equal("-500 coins", menu.magnetLabelButton.text);

		// Buying the boost takes 500 of the 600 coins and raises its next price to 750. It also
		// fills the bar to 0.22 for one level and saves a boost time of 15.
		Send("MenuManager", "OnBoostUpgrade");
		Assert.Equal("100", menu.butterflyCoins.text);
		Assert.Equal("750 coins", menu.speedBoosterLabel.text);
		Assert.Equal(0.22f, menu.boostProgressBar.sliderValue);
		RiverRushDataTemplate saved = Saved;
		Assert.Equal(new[] { 100, 1, 750, 15 }, new[] { saved.LifetimeCoins, saved.BoostSliderValue, saved.BoostUpgradeValue, saved.BoostPowerUpTime });

		// The magnet still costs 500 but only 100 coins remain, so the error label shows and no
		// level is bought.
		Send("MenuManager", "OnMagnetUpgrade");
		Assert.True(menu.errorLabel.activeSelf);
		Assert.Equal(0, Saved.MagnetSliderValue);
	}

	[Fact]
	public void UpgradePricesStepUntilFull()
	{
		// With 10000 coins the magnet is bought five times, at 500, 750, 1250, 2000 and 3000. Each
		// label shows the next price, and the fifth purchase leaves the upgrade full.
		StartMenu(new RiverRushDataTemplate { LifetimeCoins = 10000 });
		Send("MenuManager", "OnShop");
		MenuManager menu = Menu;
		foreach (string price in new[] { "750 coins", "1250 coins", "2000 coins", "3000 coins" })
		{
			Send("MenuManager", "OnMagnetUpgrade");
			Assert.Equal(price, menu.magnetLabel.text);
		}
		Send("MenuManager", "OnMagnetUpgrade");
		Assert.Equal("Upgrade Full", menu.magnetLabel.text);
		Assert.Equal(" ", menu.magnetLabelButton.text);
		Assert.Equal(1f, menu.magnetProgressBar.sliderValue);
		// An upgrade once full charges nothing: 10000 less the 7500 spent leaves 2500, with five
		// levels and a magnet time of 35.
		Send("MenuManager", "OnMagnetUpgrade");
		Assert.Equal(new[] { 2500, 5, 35 }, new[] { Saved.LifetimeCoins, Saved.MagnetSliderValue, Saved.MagnetPowerUpTime });
	}

	[Fact]
	public void FacebookConnectSavesNameAndRegistersThePlayer()
	{
		StartMenu();
		// Without a Facebook connection the friends view shows the connect anchor instead of the
		// list.
		Send("MenuManager", "OnFriends");
		Assert.True(Shown("facebookAnchor"));
		Assert.False(Shown("friendsPanel"));
		Send("MenuManager", "OnFacebook");
		Assert.True(Shown("popupSpinner"));
		// After about three seconds the login is done: the like offer shows, the player's name and
		// four friends are saved, and the player is registered on the local API.
		Wait(3);
		Assert.Equal("Like page to claim your 5000 coins.", Menu.popupMessage.text);
		Assert.False(Shown("facebookAnchor") || Shown("popupSpinner"));
		Assert.True(Saved.FBConnect);
		Assert.Equal("Alex Rivers", Saved.PlayerFBName);
		Assert.Contains("\"FirstName\":\"Alex Rivers\"", Api("check_user_register?UserCode=100001"));
		Assert.Equal(4, Global.FACEBOOK_FRIENDS.Count);
	}

	[Fact]
	public void FacebookConnectOfflineFailedOrAbandoned()
	{
		StartMenu();
		Send("MenuManager", "OnFriends");
		// Offline, connecting stops at once with a message and no spinner.
		Application.internetReachability = NetworkReachability.NotReachable;
		Send("MenuManager", "OnFacebook");
		Assert.Equal("Please check network connection.", Menu.popupMessage.text);
		Assert.False(Shown("popupSpinner"));

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// With the user id emptied, a return to the app gives the retry message, and about a
		// second later the failure message. Nothing is saved as connected.
		FacebookInit.facebookInstance.userId = "";
		Send("MenuManager", "OnFacebook");
		Host.SendToAll("OnApplicationPause", false);
		Assert.Equal("Please try again.", Menu.popupMessage.text);
		Wait(1.1f);
		Assert.Equal("Failed to connect facebook please try again.", Menu.popupMessage.text);
		Assert.False(Saved.FBConnect);
	}

	[Fact]
	public void LeaderboardRowsAlternateMarkThePlayerAndAreReplaced()
	{
		// The menu shows the last run's coins padded to six digits, not the best score.
		StartMenu(new RiverRushDataTemplate { FBConnect = true, FbPageLiked = true, BestScore = 950, CoinsCollected = 42 });
		Wait(0.1f);
		Send("MenuManager", "OnFriends");
		Assert.Equal("000042", Menu.myScoreLabel.text);
		// Rows alternate between two sprites, and long names are cut to fifteen characters plus
		// three dots. The player's row, fourth with 950, carries a [FF0000] colour tag on its
		// rank, name and score.
		ListFixtures[] rows = Menu.friendsGrid.transform.Cast<Transform>().Select(row => row.GetComponent<ListFixtures>()).ToArray();
		Assert.Equal(new[] { "list1", "list2", "list1", "list2" }, rows.Select(row => row.GetComponent<UISprite>().spriteName));
		Assert.Equal(new[] { "Sam Waters", "Jordan Riverban...", "Kim Brook", "[FF0000]Alex Rivers" }, rows.Select(row => row.nameLabel.text));
		Assert.Equal(new[] { "[FF0000]4", "[FF0000]950" }, new[] { rows[3].noLabel.text, rows[3].scoreLabel.text });

		// After 2000 is posted and the scores fetched again, the player moves to first place. The
		// list still has four rows, so the old rows are replaced rather than added to.
		FacebookInit.facebookInstance.PostScore(2000);
		Send("MenuManager", "GetFriendsScore");
		rows = Menu.friendsGrid.transform.Cast<Transform>().Select(row => row.GetComponent<ListFixtures>()).ToArray();
		Assert.Equal(4, rows.Length);
		Assert.Equal(new[] { "[FF0000]1", "[FF0000]Alex Rivers", "[FF0000]2000" }, new[] { rows[0].noLabel.text, rows[0].nameLabel.text, rows[0].scoreLabel.text });
	}

	[Fact]
	public void PageLikeIsCheckedOnReturnAndRewarded()
	{
		StartMenu(new RiverRushDataTemplate { FBConnect = true });
		Wait(0.1f);
		Send("MenuManager", "OnFriends");
		Assert.True(Shown("facebookLikePanel"));
		// Like opens the page and hides the panel, and a return without a like pays no coins.
		Send("MenuManager", "OnFBLike");
		Assert.False(Shown("facebookLikePanel"));
		Assert.Contains("OpenURL https://www.facebook.com/ExampleRiverRushGame", Host.log);
		Host.SendToAll("OnApplicationPause", false);
		Wait(0.1f);
		Assert.Equal("You did not like page.", Menu.popupMessage.text);
		Assert.Equal(0, Saved.LifetimeCoins);

		Send("MenuManager", "OnFBLike");
		// After a like, the check on return pays 5000 coins and marks the page as liked.
		FacebookInit.facebookInstance.LikePage();
		Host.SendToAll("OnApplicationPause", false);
		Wait(0.1f);
		Assert.Equal("You have been awarded 5000 coins.", Menu.popupMessage.text);
		Assert.Equal(5000, Saved.LifetimeCoins);
		Assert.True(Saved.FbPageLiked);
	}

	[Fact]
	public void FriendRequestRewardIsPaidOnce()
	{
		StartMenu(new RiverRushDataTemplate { FBConnect = true, LifetimeCoins = 10 });
		Wait(0.1f);
		// The friend-request reward of 500 is paid once: 10 becomes 510, and a second request adds
		// nothing.
		Send("MenuManager", "OnFBFriendRequest");
		Wait(1.1f);
		Assert.Contains("Facebook friend request dialog", Host.log);
		Assert.Equal(510, Saved.LifetimeCoins);
		Assert.True(Saved.FbFriendsPosted);
		Send("MenuManager", "OnFBFriendRequest");
		Wait(1.1f);
		Assert.Equal(510, Saved.LifetimeCoins);
	}

	[Fact]
	public void RecommendPostsOnlyWhenAuthorised()
	{
		StartMenu(new RiverRushDataTemplate { FBConnect = true });
		Wait(0.1f);
		Api("fb_login?UserCode=100001&FirstName=Alex&LastName=Rivers");
		// Until publishing is authorised on the API, recommend posts nothing, and once it is
		// authorised recommend posts.
		Send("MenuManager", "OnRecomand");
		Wait(0.1f);
		Assert.DoesNotContain("Facebook post dialog", Host.log);
		Api("published_authorise?UserCode=100001&Status=1");
		Send("MenuManager", "OnRecomand");
		Wait(0.1f);
		Assert.Contains("Facebook post dialog", Host.log);

		// ShowMeScore reads back the score just posted.
		FacebookInit.facebookInstance.PostScore(4200);
		Send("MenuManager", "ShowMeScore");
		Assert.Equal("4200", FacebookInit.facebookInstance.userScore);
	}
}

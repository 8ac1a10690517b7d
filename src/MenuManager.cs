/*
 * Runs the main menu scene. Start loads the saved game data once, makes sure the three shared
 * manager objects exist, and points Facebook callbacks at this object. NGUI button handlers then
 * switch panels, change settings held in Global, and spend coins in the shop. Facebook work is
 * asynchronous: FacebookInit calls back into methods such as FacebookConnected, GraphMeSuccess and
 * GetFriendsScoreSuccess, and web-service replies arrive through the WWWRequest events subscribed
 * in OnEnable. Boolean flags record which request is outstanding, so the shared success and fail
 * handlers know how to read each reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

[Serializable]
public class MenuManager : MonoBehaviour
{
	public UIPanel mainMenuPanel;	
	public UIPanel loadingPanel;
	public UILabel loadingLabel;	
	public UIPanel facebookPanel;
	public UIPanel popupPanel;
	public UILabel popupMessage;	
	public UIPanel friendsPanel;
	public UILabel myScoreLabel;
	public UIPanel friendsScrollPanel;
	public GameObject facebookLikePanel;
	public Rotator popupSpinner;	
	public GameObject facebookAnchor;
	public GameObject facebookSuccessAnchor;
	public GameObject popupCloseButton;	
	public GameObject initBackground;
	public GameObject friendsBackGround;	
	public UIGrid friendsGrid;
	public GameObject list1;
	public GameObject list2;	
	public GameObject audioController;	
	public UIPanel appsPanel;	
	public UIPanel settingsPanel;	
	public UISlider audioSlider;
	public UISlider sensitivitySlider;
	public UIPopupList activeControl;
	public GameObject audioDisabledBackGround;	
	public GameObject sensitivity;	
	public UIPanel shopPanel;
	public UILabel playerName;
	public UILabel butterflyCoins;
	public UILabel speedBoosterLabel;
	public UILabel speedBoosterLabelButton;
	public UILabel magnetLabel;	
	public UILabel magnetLabelButton;
	public GameObject errorLabel;	
	public UISlider boostProgressBar;
	public UISlider magnetProgressBar;	
	public GameObject facebookManager;
	public GameObject flurryManager;
	public GameObject wwwRequest;
	
	private int dotCnt;
	/// <summary>
	/// Saved game state, read from json in Start and reloaded by FacebookConnected, GraphMeSuccess
	/// and GraphLikeSuccess; changes made here are written back with json.WriteJsonData.
	/// </summary>
	private RiverRushDataTemplate gameTemplate;
	private JsonFxRiverRush json;
	private bool isFirstTimeFBConnect;
	/// <summary>
	/// Set in Start when the player has never connected Facebook; GraphMeSuccess consumes it once
	/// to start the server-side registration check.
	/// </summary>
	private bool registerUserToDB;	
	/// <summary>
	/// Marks that the open Facebook dialog is the friend request one, so FacebookDialogComplete
	/// grants its 500 coin reward only for that dialog.
	/// </summary>
	private bool isRequestFriend;
	private float facebookWaitTime = 20.0f;
	/// <summary>
	/// Set by OnFacebook; on resume, OnApplicationPause uses it to show a retry message when login
	/// left no valid session.
	/// </summary>
	private bool isFacebookButtonClicked;
	/// <summary>
	/// Set while the like page is open outside the app; on resume OnApplicationPause asks Facebook
	/// whether the like happened, and GraphLikeSuccess or GraphLikeFailed clear it.
	/// </summary>
	private bool isOnFacebookLike;
	/// <summary>
	/// Set when OnFriends shows the waiting popup while the profile request is pending;
	/// GraphMeSuccess closes that popup and clears the flag.
	/// </summary>
	private bool isFriendRequestPopup;
	private float lastTime;
	private bool isAppAccessToken;
	private string responseText;
	private bool isWWWError;
	/// <summary>
	/// Base address that every web-service path below is appended to.
	/// </summary>
	public string hostName = "http://riverrush-api.example/RiverRush/";
	/// <summary>
	/// Rows created by the last PopulateFriendsList call, kept so the next call can destroy them
	/// before building new ones.
	/// </summary>
	private List<GameObject> lastFriends = new List<GameObject>();
	/// <summary>
	/// Set by OnLevelWasLoaded for scene index 0; OnFriends uses it once to show a waiting popup if
	/// the profile has not arrived yet.
	/// </summary>
	private bool isThisLevelLoded;
	private bool isGraphMeSuccess;
	/// <summary>
	/// isRegisterWS, isUserRigisteredWS, isAuthenticateUpdateWS and isAuthenticateWS each mark one
	/// outstanding web-service call; wsRequestSuccess and wsRequestFail test them in the same fixed
	/// order, so each reply is handled by one branch only.
	/// </summary>
	private bool isRegisterWS;
	private bool isUserRigisteredWS;
	private bool isAuthenticateUpdateWS;
	
	private bool isAuthenticateWS;
	
	
	public virtual void  Start()
	{
		// The saved data must be loaded first because the branches below read FBConnect from it.
		json = new JsonFxRiverRush();
		gameTemplate = json.ReadJsonData();
		
		// Each manager is created only when none exists yet; the fixed names are what these Find
		// calls look for on the next Start.
		if (GameObject.Find("RiverRushFacebookManager") == null) 
		{
			GameObject go = (GameObject)Instantiate(facebookManager);
			go.name = "RiverRushFacebookManager";
		}
				
		if (GameObject.Find("FlurryManager") == null) 
		{
			GameObject go = (GameObject)Instantiate(flurryManager);
			go.name = "FlurryManager";
		}
		
		if (GameObject.Find("WWWRequest") == null) 
		{
			GameObject go = (GameObject)Instantiate(wwwRequest);
			go.name="WWWRequest";
		}
		
		// Routes FacebookInit's callbacks to this GameObject.
		FacebookInit.facebookInstance.eventListener = gameObject;
		FacebookInit.facebookInstance.GetGrantedPermissions();
		
		// A player who has never connected will need server registration once the profile arrives
		// in GraphMeSuccess.
		if(!gameTemplate.FBConnect)
		{
			registerUserToDB = true;
		}
		// Saved as connected but not yet connected in this run: the session is initialized.
		// Otherwise the profile is requested directly.
		if(gameTemplate.FBConnect&&!Global.IS_FACEBOOK_CONNECTED)
		{
			FacebookInit.facebookInstance.Initalize();
		}
		else
		{
			FacebookInit.facebookInstance.GraphRequestMe();
		}
		
		// No object tagged Audio means the audio controller has not been created yet. The apps
		// panel is shown first, and the controller is created to survive scene loads, so later
		// visits take the else branch.
		if (GameObject.FindWithTag("Audio") == null)
		{
			NGUITools.SetActive(appsPanel.gameObject,true);
			NGUITools.SetActive(mainMenuPanel.gameObject,false);
			NGUITools.SetActive(initBackground,false);
			DontDestroyOnLoad(Instantiate(audioController));	
		}
		else
		{
			NGUITools.SetActive(appsPanel.gameObject,false);
			AudioController.PlayMusic("Menu");
			// Returning with this flag set opens the friends view directly; clearing it first
			// makes this happen once.
			if(Global.LIKE_FROM_GARVADOR)
			{
				Global.LIKE_FROM_GARVADOR = false;
				OnFriends();				
			}
		}
		
	}	
	
	public virtual void  OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable stops the static events from calling
		// this menu while it is disabled.
		WWWRequest.onRequestSuccess += wsRequestSuccess;
		WWWRequest.onRequestFail += wsRequestFail;
	}
	
	public virtual void  OnDisable()
	{
		WWWRequest.onRequestSuccess -= wsRequestSuccess;
		WWWRequest.onRequestFail -= wsRequestFail;
	}
	
	/// <summary>
	/// Fades the menu out and the loading panel in, and fades all audio over 2 seconds. The game
	/// scene loads after the same 2 second wait, so the fades finish first.
	/// </summary>
	public virtual IEnumerator  OnPlay()
	{	
		(mainMenuPanel.GetComponent(typeof(TweenAlpha)) as TweenAlpha).Play(true);
		(loadingPanel.GetComponent(typeof(TweenAlpha)) as TweenAlpha).Play(true);
		AudioController.StopAll(2.0f);
		yield return new WaitForSeconds(2.0f);
		Application.LoadLevelAsync("GarvadorPoolTest");
	}
		
	public virtual void  OnExit()
	{
		Application.Quit();
	}
	
	public virtual void  OnTickets()
	{
		Application.OpenURL("https://tickets.themepark.example/mobile/index.php?m=PARK");
	}
	
	public virtual void  OnFriends()
	{
		// D6 pads the coin count to six digits, e.g. 1234 shows as 001234.
		myScoreLabel.text = gameTemplate.CoinsCollected.ToString("D6");
		NGUITools.SetActive(mainMenuPanel.gameObject,false);
		NGUITools.SetActive(initBackground,false);
		NGUITools.SetActive(friendsBackGround,true);
		NGUITools.SetActive(facebookPanel.gameObject,true);
		
		// Three states: not connected shows the connect anchor, connected but page not liked shows
		// the like offer, and otherwise the leaderboard is shown.
		if(!gameTemplate.FBConnect) {
			NGUITools.SetActive(facebookAnchor,true);
			NGUITools.SetActive(facebookSuccessAnchor,false);
			NGUITools.SetActive(friendsPanel.gameObject,false);
		}
		else if(!gameTemplate.FbPageLiked) {
			NGUITools.SetActive(facebookAnchor,false);
			NGUITools.SetActive(facebookLikePanel,true);
		}
		else {
			NGUITools.SetActive(facebookAnchor,false);
			NGUITools.SetActive(facebookSuccessAnchor,false);
			NGUITools.SetActive(friendsPanel.gameObject,true);
			// On the first friends visit after scene 0 loaded, if the profile has not arrived, a
			// popup without a close button waits; GraphMeSuccess plays it in reverse.
			if(isThisLevelLoded&&!isGraphMeSuccess) {
				isThisLevelLoded = false;
				isFriendRequestPopup = true;
				popupCloseButton.SetActive(false);
				ActiveAnimation.Play(popupPanel.gameObject.animation,"PopupPanel", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing ,AnimationOrTween.DisableCondition.DoNotDisable);
			}
		}
		
    }
	
	public virtual void  OnSettings()
	{		
		// The leading spaces match the popup list's item text; OnControls trims before comparing.
		if(!Global.ACCELEROMETER_OFF) {
			activeControl.selection = "  Accelerometer";	
		}
		else {
			activeControl.selection= "  Touch Button";	
		}			
		NGUITools.SetActive(mainMenuPanel.gameObject,false);
		NGUITools.SetActive(initBackground,false);
		NGUITools.SetActive(friendsBackGround,true);
		NGUITools.SetActive(settingsPanel.gameObject,true);
		audioSlider.sliderValue = AudioListener.volume;
		// SENSITIVITY uses a 0 to 40 scale and the slider runs from 0 to 1, so 20 shows as 0.5;
		// OnSensitivity applies the inverse.
		sensitivitySlider.sliderValue = Global.SENSITIVITY/40;
	}
	
	public virtual void  OnShop()
	{		
		SetInfo();		
		NGUITools.SetActive(mainMenuPanel.gameObject,false);
		NGUITools.SetActive(initBackground,false);
		NGUITools.SetActive(shopPanel.gameObject,true);
	}
	
	public virtual void  SetInfo()
	{
		NGUITools.SetActive(errorLabel,false);
		// Names over ten characters are cut to eight plus two dots, so a 12-character name shows
		// its first 8 then "..".
		if(gameTemplate.PlayerFBName.Length > 10) {
			playerName.text = gameTemplate.PlayerFBName.Substring(0,8) + "..";
		}
		else {
			playerName.text = gameTemplate.PlayerFBName;
		}
		butterflyCoins.text = gameTemplate.LifetimeCoins.ToString();
		// The stored slider value is an upgrade level used as an index into POWERUP_PROGRESS_POS;
		// level 5 is the maximum, and no price is shown there.
		boostProgressBar.sliderValue = Global.POWERUP_PROGRESS_POS[gameTemplate.BoostSliderValue];
		if(gameTemplate.BoostSliderValue==5)
		{
			speedBoosterLabel.text = "Upgrade Full";
			speedBoosterLabelButton.text = " ";
		}
		else
		{
			speedBoosterLabel.text = gameTemplate.BoostUpgradeValue.ToString() + " coins";		
			speedBoosterLabelButton.text = "-" + gameTemplate.BoostUpgradeValue.ToString() + " coins";
		}
		magnetProgressBar.sliderValue = Global.POWERUP_PROGRESS_POS[gameTemplate.MagnetSliderValue];
		if(gameTemplate.MagnetSliderValue==5)
		{
			magnetLabel.text = "Upgrade Full";
			magnetLabelButton.text = " ";
		}
		else
		{
			magnetLabel.text = gameTemplate.MagnetUpgradeValue.ToString() + " coins";
			magnetLabelButton.text = "-" + gameTemplate.MagnetUpgradeValue.ToString() + " coins";
		}
	}
	
	public virtual void  OnBoostUpgrade()
	{
		// Nothing happens at level 5; with too few coins only the error label appears.
		if(gameTemplate.BoostSliderValue!=5)
		{
			if(gameTemplate.LifetimeCoins < gameTemplate.BoostUpgradeValue)
			{
				NGUITools.SetActive(errorLabel,true);
			}
			else
			{	
				// Pays the current price and raises the level, then grows the price in steps: +250
				// below 750, +500 below 1250, +750 below 2000, else +1000; e.g. 500 becomes 750,
				// then 1250, 2000, 3000.
				gameTemplate.LifetimeCoins = gameTemplate.LifetimeCoins-gameTemplate.BoostUpgradeValue;				
				gameTemplate.BoostSliderValue = gameTemplate.BoostSliderValue + 1;
				if(gameTemplate.BoostUpgradeValue<750)
					gameTemplate.BoostUpgradeValue = gameTemplate.BoostUpgradeValue + 250;				
				else if(gameTemplate.BoostUpgradeValue < 1250)
					gameTemplate.BoostUpgradeValue = gameTemplate.BoostUpgradeValue + 500;				
				else if(gameTemplate.BoostUpgradeValue < 2000)
					gameTemplate.BoostUpgradeValue = gameTemplate.BoostUpgradeValue + 750;				
				else
					gameTemplate.BoostUpgradeValue = gameTemplate.BoostUpgradeValue + 1000;							
				// Each level adds 5 to the boost duration.
				gameTemplate.BoostPowerUpTime = gameTemplate.BoostPowerUpTime+5;
				// Saved before SetInfo refreshes the labels from the same object.
				json.WriteJsonData(gameTemplate);
				SetInfo();
			} 
		}
	}
	
	public virtual void  OnMagnetUpgrade()
	{
		// Same rules and price steps as OnBoostUpgrade, applied to the magnet fields.
		if(gameTemplate.MagnetSliderValue!=5)
		{
			if(gameTemplate.LifetimeCoins < gameTemplate.MagnetUpgradeValue)
			{
				NGUITools.SetActive(errorLabel,true);
			}
			else
			{	
				gameTemplate.LifetimeCoins = gameTemplate.LifetimeCoins-gameTemplate.MagnetUpgradeValue;				
				gameTemplate.MagnetSliderValue = gameTemplate.MagnetSliderValue + 1;
				if(gameTemplate.MagnetUpgradeValue < 750)					
					gameTemplate.MagnetUpgradeValue = gameTemplate.MagnetUpgradeValue + 250;				
				else if(gameTemplate.MagnetUpgradeValue < 1250)					
					 gameTemplate.MagnetUpgradeValue = gameTemplate.MagnetUpgradeValue + 500;				
				else if(gameTemplate.MagnetUpgradeValue < 2000)					
					gameTemplate.MagnetUpgradeValue = gameTemplate.MagnetUpgradeValue + 750;				
				else					
					gameTemplate.MagnetUpgradeValue = gameTemplate.MagnetUpgradeValue + 1000;				
				gameTemplate.MagnetPowerUpTime = gameTemplate.MagnetPowerUpTime+5;
				json.WriteJsonData(gameTemplate);
				SetInfo();
			} 
		}
	}
	
	public virtual void  OnAudio()
	{
		AudioListener.volume = audioSlider.sliderValue;
		// Below 0.05 the overlay marks audio as off, while the volume itself still takes the
		// slider value.
		if(audioSlider.sliderValue < 0.05f)
		{
			NGUITools.SetActive(audioDisabledBackGround,true);
		}
		else
		{
			NGUITools.SetActive(audioDisabledBackGround,false);
		}
	}
	
	public virtual void  OnSensitivity()
	{		
		Global.SENSITIVITY = sensitivitySlider.sliderValue*40;
	}
	
	public virtual void  OnControls()
	{
		// Trim removes the padding added in OnSettings; any other selection turns the
		// accelerometer off and hides the sensitivity control.
		if(activeControl.selection.Trim()=="Accelerometer") {
			Global.ACCELEROMETER_OFF = false;
			NGUITools.SetActive(sensitivity,true);
		}
		else {
			Global.ACCELEROMETER_OFF = true;
			NGUITools.SetActive(sensitivity,false);
		}
	}
	
	public virtual void  OnValriria()
	{
		Application.OpenURL("http://www.themepark.example");
	}
	
	public virtual void  OnFacebookButton()
	{
		Application.OpenURL("https://www.facebook.com/examplethemepark");
	}
	
	public virtual void  OnTwitter()
	{
		Application.OpenURL("https://twitter.com/examplethemepark");
	}	
	
	public virtual void  OnIos()
	{
		Application.OpenURL("https://itunes.apple.com/us/app/example-park-app/id000000000?mt=8");
	}
	
	public virtual void  OnAndroid()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.parkapp");
	}
		
	/// <summary>
	/// Waits 0.2 seconds, then hides every sub-panel and shows the main menu again.
	/// </summary>
	public virtual IEnumerator  OnMenu()
	{		
		yield return new WaitForSeconds(0.2f);
		
		NGUITools.SetActive(friendsBackGround,false);
		NGUITools.SetActive(facebookPanel.gameObject,false);
		NGUITools.SetActive(mainMenuPanel.gameObject,true);
		NGUITools.SetActive(appsPanel.gameObject,false);
		NGUITools.SetActive(initBackground,true);
		NGUITools.SetActive(settingsPanel.gameObject,false);
		NGUITools.SetActive(shopPanel.gameObject,false);
	}
	
	
	/// <summary>
	/// Same as OnMenu but also restarts the menu music.
	/// </summary>
	public virtual IEnumerator  OnMenuFromAdv()
	{
		yield return new WaitForSeconds(0.2f);
		
		NGUITools.SetActive(friendsBackGround,false);
		NGUITools.SetActive(facebookPanel.gameObject,false);
		NGUITools.SetActive(mainMenuPanel.gameObject,true);
		NGUITools.SetActive(appsPanel.gameObject,false);
		NGUITools.SetActive(initBackground,true);
		NGUITools.SetActive(settingsPanel.gameObject,false);
		NGUITools.SetActive(shopPanel.gameObject,false);
		AudioController.PlayMusic("Menu");
	}
	
	
	/// <summary>
	/// Returns from the main menu to the apps panel and fades audio out over half a second.
	/// </summary>
	public virtual IEnumerator  OnBack(){
		yield return new WaitForSeconds(0.2f);		
		NGUITools.SetActive(mainMenuPanel.gameObject,false);
		NGUITools.SetActive(appsPanel.gameObject,true);
		NGUITools.SetActive(initBackground,false);
		AudioController.StopAll(0.5f);
	}
	
	
	// facebook
	public virtual void  OnFacebook()
	{
		isFacebookButtonClicked = true;
		// Fades the Facebook panel out and opens the popup with its close button hidden and the
		// spinner on, so the player waits for a result.
		StartCoroutine(PanelFade(FadeState.OUT,facebookPanel,0.3f));
		ActiveAnimation.Play(popupPanel.gameObject.animation,"PopupPanel", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing ,AnimationOrTween.DisableCondition.DoNotDisable);
		popupCloseButton.SetActive(false);
		popupMessage.text = string.Empty;
		SwitchLoading(true);
		// Without a network the wait ends at once with a message. Otherwise login starts only if
		// not yet connected, and FacebookConnected or FacebookConnectionFailed updates the popup.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			SwitchLoading(false);
			popupCloseButton.SetActive(true);
			popupMessage.text = "Please check network connection.";
		}
		else {
			if(!gameTemplate.FBConnect)
				FacebookInit.facebookInstance.Login();
		}
	}
	
	public virtual void  OnRecomand()
	{
		// The reply is read in wsRequestSuccess under this flag: a Success status whose
		// PublishedAuthorise is not "0" opens the post dialog.
		isAuthenticateWS = true;
		string rqstUrl = hostName+"user/published_authorise?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId);
		StartCoroutine(WWWRequest.instance.Request(rqstUrl));
	}
	
	public virtual void  OnPopupClose()
	{
		StartCoroutine(PanelFade(FadeState.IN,facebookPanel,0.3f));
		// Restores the anchors to match the saved flags: the leaderboard when the page is liked,
		// the like offer when only connected, otherwise unchanged.
		if(gameTemplate.FbPageLiked)
		{			
			isFirstTimeFBConnect = false;
			NGUITools.SetActive(facebookAnchor, false);
			NGUITools.SetActive(facebookSuccessAnchor, false);
			NGUITools.SetActive(friendsPanel.gameObject,true);
		}
		else if(gameTemplate.FBConnect)
		{
			NGUITools.SetActive(facebookAnchor, false);
			NGUITools.SetActive(facebookLikePanel,true);
		}
	}
	
	public virtual void  SwitchLoading(bool val)
	{
		popupSpinner.gameObject.SetActive(val);
	}
    
	public virtual IEnumerator  PanelFade(FadeState fade, UIPanel panel, float time)
	{
		float i = 0;
		// i grows from 0 to 1 at 1/time per second, so time 0.3 finishes after about 0.3 seconds;
		// a last step past 1 is clamped by Lerp.
		float rate = 1.0f/time;
		while (i < 1.0f)
		{
			i += rate*Time.deltaTime;
			if(fade == FadeState.IN)
				panel.alpha = Mathf.Lerp(0,1,i);
			else
				panel.alpha = Mathf.Lerp(1,0,i);
			
			yield return null;
		}
	}
	
	public virtual void  FacebookConnected()
	{
		Global.IS_FACEBOOK_CONNECTED = true;
		// On the first connection this saves FBConnect, asks for publish permission and the
		// profile, and prompts a page like. On later connections only the profile is requested.
		if(!gameTemplate.FBConnect)
		{
			NGUITools.SetActive(facebookAnchor, false);
			
			gameTemplate.FBConnect = true;
			json.WriteJsonData(gameTemplate);
			gameTemplate = json.ReadJsonData();
			isFirstTimeFBConnect = true;
			
			FacebookInit.facebookInstance.ReauthorizeWithPublishPermissions();
			FacebookInit.facebookInstance.GraphRequestMe();		
			
			StartCoroutine(PanelFade(FadeState.IN, facebookPanel, 0.3f));
			popupCloseButton.SetActive(true);
			popupMessage.text = "Like page to claim your 5000 coins.";
			SwitchLoading(false);
		}
		else
		{
			FacebookInit.facebookInstance.GraphRequestMe();
		}
	}
	
	public virtual void  FacebookConnectionFailed()
	{
		SwitchLoading( false );
		popupCloseButton.SetActive(true);
		popupMessage.text = "Failed to connect facebook please try again.";
	}
	
	public virtual void  ReAuthorizedWithPublishPermission()
	{
		// Sends Status=1 for this user; the reply only clears isAuthenticateUpdateWS.
		isAuthenticateUpdateWS = true;
		string rqstUrl = hostName+"user/published_authorise?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId)+"&Status=1";
		StartCoroutine(WWWRequest.instance.Request(rqstUrl));
	}
	
	public virtual void  GraphMeSuccess()
	{
		isGraphMeSuccess = true;		
		// Reloads saved data, then stores the Facebook name if it differs from the saved one or is
		// still the default Player.
		gameTemplate = json.ReadJsonData();
		if(gameTemplate.PlayerFBName == "Player" || gameTemplate.PlayerFBName != FacebookInit.facebookInstance.userName)
		{
			gameTemplate.PlayerFBName = FacebookInit.facebookInstance.userName;
			json.WriteJsonData(gameTemplate);
		}
		if(registerUserToDB)
		{
			registerUserToDB = false;
			isUserRigisteredWS = true;
			// The reply is handled in wsRequestSuccess: an "Error" status there triggers
			// registration through fb_login, and publish permission is asked after it.
			string rqstUrl = hostName+"user/check_user_register?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId);
			StartCoroutine(WWWRequest.instance.Request(rqstUrl));
		}
		// Reverses the waiting popup that OnFriends opened.
		if(isFriendRequestPopup)
		{
			isFriendRequestPopup = false;
			ActiveAnimation.Play(popupPanel.gameObject.animation,"PopupPanel", AnimationOrTween.Direction.Reverse, AnimationOrTween.EnableCondition.DoNothing ,AnimationOrTween.DisableCondition.DoNotDisable);
		}
		
		// Friends' scores are fetched after each profile success and arrive in
		// GetFriendsScoreSuccess.
		GetFriendsScore();
	}
	
	public virtual void  GetFriendsScore()
	{
		FacebookInit.facebookInstance.GetFriendsScores();
	}
	
	public virtual void  GetFriendsScoreSuccess(Dictionary< string,int >  facebookFriends)
	{		
		// Keeps the name-to-score map in Global and rebuilds the leaderboard from it.
		Global.FACEBOOK_FRIENDS = facebookFriends;
		PopulateFriendsList(facebookFriends);
	}
	
	public virtual void AppTokenReceived()
	{
	}
	
	
	public virtual void  PopulateFriendsList(Dictionary< string,int >  facebookFriends)
	{			
		// The grid stays disabled while rows change and is re-enabled at the end.
		friendsGrid.enabled = false;
		int i = 0;
		// Rows from the previous call are destroyed first, so repeated callbacks do not stack
		// duplicates.
		if (lastFriends.Count > 0) 
		{
			for (i=0; i<lastFriends.Count; i++)
				Destroy(lastFriends[i]);
			lastFriends.Clear();
		}
		friendsGrid.enabled = false;
		i = 0;
		foreach (KeyValuePair<string, int> entry in facebookFriends)
		{
				GameObject list;
				// Positions i = 0, 2, … use list1 and the others list2, alternating row styles;
				// the rank shown is i + 1.
				if((i+1)%2!=0)
					list = NGUITools.AddChild(friendsGrid.gameObject,list1);
				else
					list = NGUITools.AddChild(friendsGrid.gameObject,list2);
				lastFriends.Add(list);
				ListFixtures listFixtures = list.GetComponent(typeof(ListFixtures)) as ListFixtures;
				listFixtures.noLabel.text = (i+1).ToString();
				// Names over 15 characters are cut to 15 plus "...".
				if (entry.Key.Length > 15) {
					listFixtures.nameLabel.text = entry.Key.Substring(0,15) + "...";
				}
				else {
					listFixtures.nameLabel.text = entry.Key;
				}				
				listFixtures.scoreLabel.text = entry.Value.ToString();								
				// The player's own row gets the [FF0000] colour prefix and shows the higher of the
				// saved best score and the Facebook score, e.g. best 900 against 750 shows 900.
				if (entry.Key == FacebookInit.facebookInstance.userName) 
				{
					listFixtures.noLabel.text = "[FF0000]" + listFixtures.noLabel.text;
					if (entry.Key.Length > 15) {
						listFixtures.nameLabel.text = "[FF0000]" + listFixtures.nameLabel.text.Substring(0,15) + "...";
					}
					else {
						listFixtures.nameLabel.text = "[FF0000]" + listFixtures.nameLabel.text;
					}
					if (gameTemplate.BestScore > entry.Value) {
						listFixtures.scoreLabel.text = "[FF0000]" + gameTemplate.BestScore.ToString();
					}
					else {
						listFixtures.scoreLabel.text = "[FF0000]" + entry.Value.ToString();
					}
				}
				list.name = "List" + i.ToString();
				i++;				
		}				
		NGUITools.SetActive(friendsScrollPanel.gameObject,true);
		friendsGrid.enabled = true;				
	}
	
	
	
	public virtual void  wsRequestSuccess(string response)
	{
		IDictionary dataElement = null;
		IDictionary search = null;		
		// A register reply needs nothing, a check-user reply may start registration, and an
		// authorise reply may open the post dialog.
		if(isRegisterWS)
		{
			isRegisterWS = false;
		}
		else if(isUserRigisteredWS)
		{	
			dataElement = Json.Deserialize(response) as IDictionary;
			// An Error status starts fb_login, with isRegisterWS set for its reply; publish
			// permission is requested either way.
			if(dataElement.Contains("Status") && object.Equals(dataElement["Status"], "Error"))
			{
				
				isRegisterWS = true;
				string rqstUrl = hostName+"user/fb_login?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId)+"&FirstName="+WWW.EscapeURL(FacebookInit.facebookInstance.userName)+"&LastName="+WWW.EscapeURL(FacebookInit.facebookInstance.userName);
				StartCoroutine(WWWRequest.instance.Request(rqstUrl));	
			}
			isUserRigisteredWS = false;
			FacebookInit.facebookInstance.ReauthorizeWithPublishPermissions();
		}
		else if(isAuthenticateUpdateWS)
		{	
			isAuthenticateUpdateWS = false;
		}
		else if(isAuthenticateWS)
		{
			dataElement = Json.Deserialize(response) as IDictionary;
			if(dataElement.Contains("Status") && object.Equals(dataElement["Status"], "Success"))
			{
				search = dataElement["Data"] as IDictionary;
				// Any PublishedAuthorise value other than the string "0" opens the post dialog.
				if(!object.Equals(search["PublishedAuthorise"], "0"))
				{
					FacebookInit.facebookInstance.ShowPostDialog();
				}
			}			
			isAuthenticateWS = false;
		}
	}
	
	public virtual void  wsRequestFail()
	{
		// A failed request clears its flag, found in the same order as in wsRequestSuccess.
		if(isRegisterWS)
			isRegisterWS = false;
		else if(isUserRigisteredWS)
			isUserRigisteredWS = false;
		else if(isAuthenticateUpdateWS)
			isAuthenticateUpdateWS = false;
		else
			isAuthenticateWS = false;
	}
	
	public virtual void  ShowMeScore()
	{
		FacebookInit.facebookInstance.GetScores();
	}
		
	
	/// <summary>
	/// Yields until the request completes, sets isWWWError from w.error, then parses the body as
	/// JSON.
	/// </summary>
	public virtual IEnumerator  WWWRequestInternal(string requestUrl)
	{
		var w = new WWW(requestUrl);
		yield return w;
		
		if(w.error == null) {
			isWWWError  = false;	
		}
		else {
			isWWWError = true;
			
		}
		IDictionary dataElement = Json.Deserialize(w.text) as IDictionary;
		IDictionary search  = dataElement["Data"] as IDictionary;
	}
	
	public virtual void  OnFBFriendRequest()
	{
		// Marks the dialog so FacebookDialogComplete can grant its reward.
		isRequestFriend = true;
		FacebookInit.facebookInstance.ShowFriendRequestDialog();
	}
	
	public virtual void  OnApplicationPause(bool pause)
	{
		// On resume after the login button, a missing session means login did not finish, so the
		// popup offers a retry.
		if(isFacebookButtonClicked && !pause && !FacebookInit.facebookInstance.IsSessionValid()) 
		{
			popupCloseButton.SetActive(true);
			popupMessage.text = "Please try again.";
			SwitchLoading(false);
		}
		// On resume after opening the like page, checks whether the like was made;
		// GraphLikeSuccess or GraphLikeFailed follows.
		if(isOnFacebookLike && !pause) {
			FacebookInit.facebookInstance.GraphRequestLike();
		}		
	}
	
	public virtual void  FacebookDialogComplete()
	{
		if(isRequestFriend)
		{	
			isRequestFriend = false;
			// The 500 coins are granted once, guarded by the saved FbFriendsPosted flag.
			if(!gameTemplate.FbFriendsPosted)
			{
				gameTemplate.FbFriendsPosted = true;
				gameTemplate.LifetimeCoins = gameTemplate.LifetimeCoins + 500;
				json.WriteJsonData(gameTemplate);
			}
		}
	}
	
	// FB Page LIKE
	public virtual void  OnFBLike()
	{
		// Hides the offer and opens the page outside the app; the like is checked on resume.
		isOnFacebookLike = true;
		NGUITools.SetActive(facebookLikePanel,false);
		Application.OpenURL("https://www.facebook.com/ExampleRiverRushGame");
	}	
	
	public virtual void  GraphLikeSuccess()
	{
		isOnFacebookLike = false;		
		// Reloads first so the 5000 coins are added to the saved totals.
		gameTemplate = json.ReadJsonData();
		gameTemplate.LifetimeCoins = gameTemplate.LifetimeCoins + 5000;
		gameTemplate.FbPageLiked = true;
		json.WriteJsonData(gameTemplate);		
		StartCoroutine(PanelFade(FadeState.IN, facebookPanel, 0.3f));
		popupCloseButton.SetActive(true);
		popupMessage.text = "You have been awarded 5000 coins.";
		SwitchLoading(false);
	}
	
	public virtual void  GraphLikeFailed()
	{
		isOnFacebookLike = false;
		StartCoroutine(PanelFade(FadeState.IN, facebookPanel, 0.3f));
		popupCloseButton.SetActive(true);
		popupMessage.text = "You did not like page.";
		SwitchLoading(false);
	}
	
	public virtual void  OnLevelWasLoaded(int level)
	{
		if(level==0)
		{
			isThisLevelLoded = true;
		}
	}
}

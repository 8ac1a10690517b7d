using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

[System.Serializable]
public class GameManager : MonoBehaviour {
	
	public UILabel coinCollectText;							//reference to text UI for coins collected
	public UILabel timeElapsedText;							//reference to text UI for timeElapsed
	public UISlider riverRushProgress;
	public UILabel gameOverName;							//reference to text that displays the username
	public UILabel gameOverCoinText;						//reference to text for coin collected on gameover
	public UILabel gameOverTimeText;						//reference to text for timeElapsed on gameover	
	public ScreenFade screenFade;							//reference to ScreenFade script
	public GameObject cutScene;		
	public GameObject startingTunnel;			
	public USSequencer cutSceneSequence;
	public GameObject sequenceCam;
	public GameObject boat;									//reference to the boat game object
	public GameObject cam;									//reference to the main game camera
	public GameObject UI;									//reference to the UI that displays score
	public GameObject gameOverUI;							//reference to all the UI that appears after game is over
	public GameObject pauseUI;							//reference to all the UI that appears after game is paused
	public GameObject scoreInfoUI;							//reference to all the UI that appears after game is scorein
	public GameObject highScoreUI;							//reference to UI that displays highest score
	public GameObject screen1,screen2,screen3;
	public GameObject myScore;
	public UILabel myScoreLabel;
	public UILabel myScoreLabelScreen3;
	
	public GameObject sideLeftButton;
	public GameObject sideRightButton;
	
	public UIInput emailTextField;
	public UIInput fnameTextField;
	public UIInput lnameTextField;
	public Rotator popupSpinner;
	public UILabel popupMessage;
	public GameObject popupCloseButton;
	public GameObject popUpGoButton;
	
	public UIPanel settingsPanel;
	
	public UISlider audioSlider;
	public UISlider sensitivitySlider;
	
	public UIPopupList activeControl;
	public GameObject audioDisabledBackGround;
	public GameObject sensitivity;
	public UIPanel friendsScrollPanel;
	public UIGrid friendsGrid;
	public GameObject list1;
	public GameObject list2;
	public Animation popUpPanel;
	
	private RiverRushDataTemplate gameTemplate;				//RiverRushDataTemplate
	private JsonFxRiverRush json;		//To Store Data
	private bool isRequestFriend = false;
	private bool toggle;									
	private bool isWWWError = false;
	public string hostName = "http://riverrush-api.example/RiverRush/";
	
	private bool isElistRegisterWS = false;
	private bool isElistAuthWS = false;
	private bool isRegisterWS = false;
	private bool isUserRigisteredWS = false;
	private bool isAuthenticateUpdateWS = false;
	private bool isAuthenticateWS = false;
	private bool isFirstTimeFBConnect = false;
	private bool registerUserToDB = false;
	private bool isFacebookButtonClicked = false;

	/// <summary>
	/// Awake runs before Start, so on the first load the boat, camera and all UI are hidden before
	/// Start sets playSequence; on later loads they stay as placed.
	/// </summary>
	public virtual void Awake(){
		Global.GAME_MANAGER = this;
		if(!Global.playSequence){
			boat.SetActive(false);
			cam.SetActive(false);
			NGUITools.SetActive(UI,false);
			NGUITools.SetActive(gameOverUI,false);
			NGUITools.SetActive(pauseUI,false);
			NGUITools.SetActive(settingsPanel.gameObject,false);
			NGUITools.SetActive(scoreInfoUI,false);
			NGUITools.SetActive(highScoreUI,false);
		}
	}
	
	public virtual void Update(){
		// D4 pads to at least four digits, so 7 coins shows as "0007"; values above 9999 just show
		// more digits.
		coinCollectText.text = Global.coinsCollected.ToString("D4");	//convert int to string and assign it to the coin collect text UI
		timeElapsedText.text = Global.score.ToString("D6");				//convert int to string and assign it to the timeElapsed text UI
		
		// toggle makes this block run once per game over: Start sets it true and it is cleared
		// below, so SetData and the coroutine are not repeated every frame while gameOver stays
		// true.
		if(Global.gameOver && toggle){									//if gameOver
			SetData();													//save data on JSON
			NGUITools.SetActive(gameOverUI,true);						//enable all gameover UI
			NGUITools.SetActive(UI,false);								//disable in-game UI
			NGUITools.SetActive(pauseUI,false);								//disable pause UI
			NGUITools.SetActive(settingsPanel.gameObject,false);
			NGUITools.SetActive(scoreInfoUI,false);
			AudioController.StopAll(2);
			StartCoroutine (WaitForGameOver());							//Coroutine to disable boat after some time
			toggle = false;												//set to false so that it doesn't execute
		}
	}
	
	/// <summary>
	/// The 2-second wait lets the game-over UI stay visible before the boat is hidden and the
	/// high-score screen replaces it.
	/// </summary>
	public virtual System.Collections.IEnumerator WaitForGameOver(){	//Coroutine to disable boat after some time
		yield return new WaitForSeconds(2);								//wait for 2 seconds
		boat.SetActive(false);											//disable boat
		NGUITools.SetActive(gameOverUI,false);							//disable game over UI
		SetHighScoreScreen();
		NGUITools.SetActive(highScoreUI,true);
	}
	
	/// <summary>
	/// Picks the high-score screen from the two saved connection flags. Screen1 carries the
	/// Facebook offer and screen2 the mailing-list form, since OnFacebook and OnSend hide those.
	/// Both connected shows screen3 with the friends list.
	/// </summary>
	public void SetHighScoreScreen(){
		if(gameTemplate.FBConnect && gameTemplate.EListConnect){
			myScoreLabelScreen3.text = gameTemplate.CoinsCollected.ToString("D6");
			NGUITools.SetActive(myScore,false);
			NGUITools.SetActive(screen1,false);
			NGUITools.SetActive(screen2,false);
			NGUITools.SetActive(screen3,true);
			PopulateFriendsList();
		}
		else if(!gameTemplate.FBConnect && !gameTemplate.EListConnect){
			NGUITools.SetActive(myScore,true);
			myScoreLabel.text = gameTemplate.CoinsCollected.ToString("D6");
			// Random.Range with int arguments excludes the upper bound, so this yields 0 or 1, an
			// even split between the two offers.
			if(Random.Range(0,2) == 0){
				NGUITools.SetActive(screen1,false);
				NGUITools.SetActive(screen2,true);
				NGUITools.SetActive(screen3,false);
			}else{
				NGUITools.SetActive(screen1,true);
				NGUITools.SetActive(screen2,false);
				NGUITools.SetActive(screen3,false);
			}
		}else{
			NGUITools.SetActive(myScore,true);
			myScoreLabel.text = gameTemplate.CoinsCollected.ToString("D6");
			// With one connection made, only the offer for the other one is shown.
			if(!gameTemplate.FBConnect){
				NGUITools.SetActive(screen1,true);
				NGUITools.SetActive(screen2,false);
				NGUITools.SetActive(screen3,false);
			}else if(!gameTemplate.EListConnect){
				NGUITools.SetActive(screen1,false);
				NGUITools.SetActive(screen2,true);
				NGUITools.SetActive(screen3,false);
			}
		}
	}
	
	public virtual void OnLevelWasLoaded(int level){
		NGUITools.SetActive(gameOverUI,false);
		NGUITools.SetActive(UI,false);
		NGUITools.SetActive(pauseUI,false);
		NGUITools.SetActive(settingsPanel.gameObject,false);
		NGUITools.SetActive(scoreInfoUI,false);
	}
	
	public virtual void Start () {
		FacebookInit.facebookInstance.eventListener = this.gameObject;
		SetControls();
		json = new JsonFxRiverRush();
		gameTemplate = json.ReadJsonData();
		Global.MAGNET_POWER_UP_TIME = gameTemplate.MagnetPowerUpTime;
		Global.BOOST_POWER_UP_TIME = gameTemplate.BoostPowerUpTime;
		Global.INVISIBLE_POWER_UP_TIME = gameTemplate.InvisiblePowerUpTime;
		
		// The full cutscene plays only when neither the session flag nor the saved PlayCutscene
		// flag is set.
		if(!Global.playSequence && !gameTemplate.PlayCutscene){			//if 1st time game load play cutscene
			Global.playSequence = true;									//set this so that cutscene doesn't play everytime game scene is loaded
			gameTemplate.PlayCutscene = true;							//set this so that cutscene doesn't play everytime game scene is loaded
			StartCoroutine(screenFade.Fade(FadeState.OUT, 2f,false,this.gameObject));	//fade out to show whats on seon
			cutSceneSequence.Play();									//play the sequence
		}else{															//cutscene already play once now
			// Later loads start the sequence at 22 seconds of running time instead of from the
			// beginning.
			cutSceneSequence.RunningTime = 22;							//set initail time to stop sequence to 22 
			StartCoroutine(screenFade.Fade(FadeState.OUT, 2f,false,this.gameObject));
			cutSceneSequence.Play();									//play the sequence
		}
		toggle = true;													//now we have restarted the game
	}
	
	public virtual void SetControls(){
		if(Global.ACCELEROMETER_OFF){
			NGUITools.SetActive(sideLeftButton,true);
			NGUITools.SetActive(sideRightButton,true);
		}else{
			NGUITools.SetActive(sideLeftButton,false);
			NGUITools.SetActive(sideRightButton,false);
		}
	}
	
	public virtual System.Collections.IEnumerator OnCutSceneEnd(){	//coroutine called when cutscene sequence ended
		StartCoroutine(screenFade.Fade(FadeState.IN, 1,true,this.gameObject));
		yield return new WaitForSeconds(1);
		sequenceCam.SetActive(false);
		boat.SetActive(true);
		cam.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(screenFade.Fade(FadeState.OUT, 1.5f,true,this.gameObject));
		yield return new WaitForSeconds(1);
		// Control and the score UI come on only after the fade out starts, so input is not live
		// during the transition.
		boat.SendMessage("EnableControl");
		EnableUI();
		StartCoroutine(RealTimeSequenceOver());							//coroutine to destory cutscene sequence
		AudioController.Play("BgMusic");
		AudioController.Play("Slide",0.5f);
	}
	
	public virtual void OnScream(){									//called during cutscene coroutine to play sound effect
		AudioController.Play("Scream",0.5f);
	}
	
	public virtual void OnFadeIn(){									//called during cutscene coroutine
	}
	
	/// <summary>
	/// Destroys the cutscene objects 5 seconds after control is handed over.
	/// </summary>
	public virtual System.Collections.IEnumerator RealTimeSequenceOver(){	//coroutine to destroy cuts scene after some time
		yield return new WaitForSeconds(5);
		Destroy(cutScene);
		Destroy(startingTunnel);
	}
	
	/// <summary>
	/// Puts every per-run global back to its starting value; it is called before each scene load,
	/// since these globals are not reset by the scene change.
	/// </summary>
	public void ResetData(){										//function to call everytime game is restarted
		// Only the y component of gravity is reset; x and z are kept.
		Vector3 g = Physics.gravity;
		g.y = -9.81f;											//default gravity
		Physics.gravity = g; 
		// A run left from the pause screen would otherwise carry a timeScale of 0 into the next
		// scene.
		Time.timeScale = 1;											//default time scale
		Global.NEXT_LETTER = 0;										//default next letter
		Global.NEXT_LETTER_TO_GEN = 0;								//default next letter to generate
		Global.gameOver = false;									//default  gameOver is false
		Global.time = 0;											//default time = 0
		Global.SequenceTime = 0;									//default sequencetime = 0
		Global.distance = 0;										//default distance = 0
		Global.chkWallDistance = 250;								//wall distance when to generate next
		Global.chkPowerUpDistance = 450;							//power up distance when to generate next
		Global.chkLetterDistance = 350;								//purple jar distance when to generate next
		Global.coinsCollected = 0;									//default coin collected
		Global.score = 0;											//default score
		Global.powerUpsUsed = 0;
		Global.riverRushWordCompleted = 0;
		Global.isMagnetOn = false;									//magnet is off
		Global.isBoostOn = false;									//boost is off
		Global.isInvisibleOn = false;								//invisible off
		Global.COIN_COLLECT_PITCH = 1;
		Global.COIN_COLLECT_TIME = 0;
	}
	
	public virtual void Reset(){										//called when restarting game
		StartCoroutine(screenFade.Fade(FadeState.IN,1,false,null));
		ResetData();													//reset default
		Application.LoadLevel(1);										//load map
	}
	
	
	public virtual void EnableUI(){										//called by cutscene sequence
		NGUITools.SetActive(UI,true);
		NGUITools.SetActive(scoreInfoUI,true);
	}
	
	/// <summary>
	/// Saved data is read again first so that coins or flags written by the reward handlers since
	/// Start are kept, not overwritten with a stale copy.
	/// </summary>
	public void SetData(){											//function to save data to JSON on gameOver
		/*
		 * get latest from JSON
		 * update new values
		 * convert to JSON
		 * save JSON
		 * */
		gameTemplate = json.ReadJsonData();
		gameTemplate.CoinsCollected = Global.coinsCollected;		//coins collected in this game
		gameTemplate.DistanceTravelled = (int)Mathf.Round(Global.distance); //distance travelled in this game
		gameTemplate.TimeElapsed = Global.time;						//time elapsed in this game
		gameTemplate.GameScore = Global.score;						//total score of this game
		gameTemplate.PowerUpsUsed = Global.powerUpsUsed;
		gameTemplate.RiverRushWordCompleted = Global.riverRushWordCompleted;
		gameTemplate.LifetimeCoins += gameTemplate.CoinsCollected;	//lifetime
		gameTemplate.LifetimeDistance += gameTemplate.DistanceTravelled; //lifetime
		gameTemplate.PlayCutscene = true;							//play cutscene next time game loads
		
		
		// Names longer than 10 characters become 8 characters plus "..", so a 12-character name
		// shows as 10 characters.
		if(gameTemplate.PlayerFBName.Length > 10){					//if length is more then 10 characters
			gameOverName.text = gameTemplate.PlayerFBName.Substring(0,8) + "..";	//display 8 chatacters and append ..
		}else{														//if length is 10 characters or less
			gameOverName.text = gameTemplate.PlayerFBName;			//display as is
		}
		gameOverCoinText.text = gameTemplate.CoinsCollected.ToString("D4");	//display coins collected this game
		gameOverTimeText.text = gameTemplate.GameScore.ToString("D6");		//display the score of this game
		
		// The best run is judged by coins only. The BestScore == 0 check makes the first game
		// always set the records, even one with zero coins.
		if(gameTemplate.CoinsCollected > gameTemplate.BestScore || gameTemplate.BestScore == 0){	//if score is higher then current
			gameTemplate.HighestCoins = gameTemplate.CoinsCollected;			//highest coins collected
			gameTemplate.LongestDistance = gameTemplate.DistanceTravelled;		//longest distance
			gameTemplate.BestScore = gameTemplate.CoinsCollected;				//highest score
			gameTemplate.MostPowerUpsUsed = gameTemplate.PowerUpsUsed;
			gameTemplate.MostRiverRushWordCompleted = gameTemplate.RiverRushWordCompleted;
		}
		
		json.WriteJsonData(gameTemplate);											//store all to JSON
		
		// Posting happens only online, with a valid session, and when the local best beats the
		// stored Facebook score; the post itself waits for the AppTokenReceived callback.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			
			if (FacebookInit.facebookInstance.IsSessionValid() && Global.IS_FACEBOOK_CONNECTED 
				&& gameTemplate.BestScore > int.Parse(FacebookInit.facebookInstance.userScore)) {
				FacebookInit.facebookInstance.GetAppAccessToken();
			}
		}
	}
	/// <summary>
	/// Reads the saved data again so the best score posted is the one written to disk.
	/// </summary>
	public virtual void AppTokenReceived() {
		gameTemplate = json.ReadJsonData();
		FacebookInit.facebookInstance.PostScore(gameTemplate.BestScore);
	}
	
	public virtual void GameOver(){									//called by boat when game over
	}
	
	public virtual System.Collections.IEnumerator OnNext(){			//called when "NEXT" button is clicked on gameOver UI
		yield return new WaitForSeconds(0.25f);
		NGUITools.SetActive(gameOverUI,false);						//disable gameOver UI
		Reset();													//reset the game
	}
	
	/// <summary>
	/// The pause UI is shown and the 0.25-second wait finishes before timeScale goes to 0, because
	/// WaitForSeconds runs on scaled time and would not elapse once time is stopped.
	/// </summary>
	public virtual System.Collections.IEnumerator OnPause(){		//called when "PAUSE" is clicked on in-game UI
		NGUITools.SetActive(pauseUI,true);
		yield return new WaitForSeconds(0.25f);
		NGUITools.SetActive(UI,false);						//disable in-game UI
		Time.timeScale = 0;											//set timescale to 0
	}
	
	public virtual System.Collections.IEnumerator OnResume(){		//called when "PLAY" is clicked on Pause UI
		// timeScale must be restored before the wait, or WaitForSeconds would never finish while
		// time is stopped.
		Time.timeScale = 1;											//set timescale to 1
		yield return new WaitForSeconds(0.25f);
		NGUITools.SetActive(UI,true);							//enable in-game UI	
	}
	 
	public virtual void OnSettings(){
		
		// The selections carry two leading spaces; OnControls trims before comparing, so both
		// forms match.
		if(!Global.ACCELEROMETER_OFF)
			activeControl.selection = "  Accelerometer";
		else
			activeControl.selection = "  Touch Button";
			
		NGUITools.SetActive(UI,false);
		NGUITools.SetActive(pauseUI,false);
		NGUITools.SetActive(scoreInfoUI,false);
		NGUITools.SetActive(settingsPanel.gameObject,true);
		audioSlider.sliderValue = AudioListener.volume;
		// The slider runs from 0 to 1 and sensitivity from 0 to 40, so a sensitivity of 20 shows
		// as 0.5.
		sensitivitySlider.sliderValue = Global.SENSITIVITY/40;
	}
	
	public virtual void OnControls(){
		if(activeControl.selection.Trim() == "Accelerometer"){
			Global.ACCELEROMETER_OFF = false;
			NGUITools.SetActive(sensitivity,true);
		}else{
			Global.ACCELEROMETER_OFF = true;
			NGUITools.SetActive(sensitivity,false);
		}
		
		SetControls();
	}
	
	public virtual void OnAudio(){
		
		AudioListener.volume = audioSlider.sliderValue;
		
		// Below 0.05 the muted background appears, but the volume is still set to the slider
		// value.
		if(audioSlider.sliderValue < 0.05f)
			NGUITools.SetActive(audioDisabledBackGround,true);
		else
			NGUITools.SetActive(audioDisabledBackGround,false);
	}
	
	public virtual void OnSensitivity(){
		Global.SENSITIVITY = sensitivitySlider.sliderValue*40;
	}
	
	public virtual void OnBack(){
		
		NGUITools.SetActive(UI,true);
		NGUITools.SetActive(pauseUI,true);
		NGUITools.SetActive(scoreInfoUI,true);
		NGUITools.SetActive(settingsPanel.gameObject , false);
	}
	
	/// <summary>
	/// Each frame lerps from the current value toward the target, so the bar eases in. i reaches 1
	/// after about `time` seconds (time 0.5 gives rate 2), and Mathf.Lerp clamps t, so the last
	/// frame lands exactly on `to`.
	/// </summary>
	public virtual System.Collections.IEnumerator LetterHighlight(float time, float to){
	    float i = 0;
	    float rate = 1/time;
	    while (i < 1) {
	        i += rate*Time.deltaTime;
	       	riverRushProgress.sliderValue = Mathf.Lerp(riverRushProgress.sliderValue , to , i);
	    	yield return null;
    	}
	}
	
	/// <summary>
	/// ResetData sets timeScale back to 1 before the wait, so leaving from the pause screen still
	/// lets the 0.5-second wait elapse.
	/// </summary>
	public virtual System.Collections.IEnumerator OnMenu(){
		ResetData();
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(0);
	}
	
	public virtual System.Collections.IEnumerator OnPlay(){
		yield return new WaitForSeconds(0.5f);
		Reset();
	}
	
	
	/// <summary>
	/// Only the first failing check is acted on, in the order network, email, first name, last
	/// name. The method always returns false.
	/// </summary>
	public virtual bool OnSend () {
		if(Application.internetReachability == NetworkReachability.NotReachable){
			SwitchLoading(false);
			popupCloseButton.SetActive(true);
			popupMessage.text = "Please check network connection.";	
		}
		else if(!RegexUtilities.IsValidEmail(emailTextField.text)){
			emailTextField.activeColor = Color.red;
			emailTextField.selected = true;
		}
		else if(fnameTextField.text == string.Empty){
			fnameTextField.activeColor = Color.red;
			fnameTextField.selected = true;
		}
		else if(lnameTextField.text == string.Empty){
			lnameTextField.activeColor = Color.red;
			lnameTextField.selected = true;
		}else{
			ActiveAnimation.Play(popUpPanel, "PopupPanel", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
			// The flag tells the shared success handler that the reply belongs to the mailing-list
			// lookup.
			isElistAuthWS = true;
			NGUITools.SetActive(screen2,false);
			popupCloseButton.SetActive(false);
			SwitchLoading(true);
			string requestString = hostName+"user/get_elist_data?Email="+WWW.EscapeURL(emailTextField.text);
			StartCoroutine(WWWRequest.instance.Request(requestString));
		}
		
		return false;
	}
	
	/// <summary>
	/// The request events are static, so handlers are removed on disable to stop them being called
	/// on an object left behind by a scene load.
	/// </summary>
	public virtual void OnEnable(){
		WWWRequest.onRequestSuccess += WwwRequestSuccess;
		WWWRequest.onRequestFail += WwwRequestFail;
	}
	
	public virtual void OnDisable(){
		WWWRequest.onRequestSuccess -= WwwRequestSuccess;
		WWWRequest.onRequestFail -= WwwRequestFail;
	}
	
	/// <summary>
	/// Every request reports through this one callback; the branch is chosen by whichever flag was
	/// set before the request, checked in this order.
	/// </summary>
	public virtual void WwwRequestSuccess(string response){
		if(isElistRegisterWS){
			isElistRegisterWS = false;
			// Re-read before adding the 2000-coin bonus so other saved changes are not lost.
			gameTemplate = json.ReadJsonData();
			gameTemplate.LifetimeCoins += 2000;
			gameTemplate.EListConnect = true;
			json.WriteJsonData(gameTemplate);
			
			SwitchLoading(false);
			popupMessage.text = "You have been awarded 2000 coins.";
			popupCloseButton.SetActive(true);
		}
		else if(isElistAuthWS){
			IDictionary dictionary = Json.Deserialize(response) as IDictionary;
			
			// An "Error" status from the lookup means the email is not on the list yet, so a
			// registration request follows. Any other reply means it is already there, and the
			// bonus is given at once.
			if(dictionary.Contains("Status") && object.Equals(dictionary["Status"], "Error")){
					isElistRegisterWS = true;
					string requestString = hostName+"user/register_elist?FirstName="+WWW.EscapeURL(fnameTextField.text)+
																	"&LastName="+WWW.EscapeURL(lnameTextField.text)+
																	"&Email="+WWW.EscapeURL(emailTextField.text);
					StartCoroutine(WWWRequest.instance.Request(requestString));
			}else{
				gameTemplate = json.ReadJsonData();
				gameTemplate.LifetimeCoins += 2000;
				gameTemplate.EListConnect = true;
				json.WriteJsonData(gameTemplate);
				
				SwitchLoading(false);
				popupMessage.text = "You have been awarded 2000 coins.";
				popupCloseButton.SetActive(true);
			}
			isElistAuthWS = false;
		}else if(isRegisterWS){
			isRegisterWS = false;
		}else if(isUserRigisteredWS){
			IDictionary dictionary = Json.Deserialize(response) as IDictionary;
			// An "Error" status means the Facebook user is not on the server yet; the user name is
			// sent as both first and last name.
			if(dictionary.Contains("Status") && object.Equals(dictionary["Status"], "Error")){
					isRegisterWS = true;
					string requestString = hostName+"user/fb_login?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId)+
																	"&FirstName="+WWW.EscapeURL(FacebookInit.facebookInstance.userName)+
																	"&LastName="+WWW.EscapeURL(FacebookInit.facebookInstance.userName);
					StartCoroutine(WWWRequest.instance.Request(requestString));
			}
			isUserRigisteredWS = false;
		}else if(isAuthenticateUpdateWS){
			isAuthenticateUpdateWS = false;
		}else if(isAuthenticateWS){
			IDictionary dictionary = Json.Deserialize(response) as IDictionary;
			if(dictionary.Contains("Status") && object.Equals(dictionary["Status"], "Success")){
				IDictionary dataDictionary = dictionary["Data"] as IDictionary;
				// "0" means publish permission has not been recorded yet, so it is requested
				// before the post dialog is shown.
				if(object.Equals(dataDictionary["PublishedAuthorise"], "0")){
					FacebookInit.facebookInstance.ReauthorizeWithPublishPermissions();
				}else{
					FacebookInit.facebookInstance.ShowPostDialog();
				}
				
			}
			isAuthenticateWS = false;
		}
		
	}
	
	public virtual void WwwRequestFail(){
		// The failed request's flag is cleared, found in the same order as in WwwRequestSuccess.
		if(isElistRegisterWS)
			isElistRegisterWS = false;
		else if(isElistAuthWS)
			isElistAuthWS = false;
		else if(isRegisterWS)
			isRegisterWS = false;
		else if(isUserRigisteredWS)
			isUserRigisteredWS = false;
		else if(isAuthenticateUpdateWS)
			isAuthenticateUpdateWS = false;
		else
			isAuthenticateWS = false;
		SwitchLoading(false);
		popupMessage.text = "Error connecting to E-list please try after some time.";	
		popupCloseButton.SetActive(true);
	}
	
	public virtual void SwitchLoading(bool val){
		popupSpinner.gameObject.SetActive(val);	
	}

	public virtual void OnPopupClose(){
		popupMessage.text = string.Empty;
		SetHighScoreScreen();
	}
	
	public virtual void OnFacebook () {
		isFacebookButtonClicked = true;
		NGUITools.SetActive(screen1,false);
		popupCloseButton.SetActive(false);
		SwitchLoading(true);
		
		if(Application.internetReachability == NetworkReachability.NotReachable){
			SwitchLoading(false);
			popupCloseButton.SetActive(true);
			popupMessage.text = "Please check network connection.";	
		}else{
			if(!gameTemplate.FBConnect){
				FacebookInit.facebookInstance.Login();
			}
		}
	}
	
	/// <summary>
	/// isRequestFriend separates the friend-request dialog from other dialogs. FbFriendsPosted
	/// limits the 500-coin bonus to once.
	/// </summary>
	public virtual void FacebookDialogComplete(){
		if(isRequestFriend){
			isRequestFriend = false;
			if(!gameTemplate.FbFriendsPosted){
				gameTemplate.FbFriendsPosted = true;
				
				gameTemplate.LifetimeCoins = gameTemplate.LifetimeCoins + 500;
			
				json.WriteJsonData(gameTemplate);
			}
		}
	}
	
	public virtual void OnFBFriendRequest(){
		isRequestFriend = true;
		FacebookInit.facebookInstance.ShowFriendRequestDialog();
	}
	
	public virtual void OnRecomand(){
		isAuthenticateWS = true;
		string requestString = hostName+"user/published_authorise?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId);
		StartCoroutine(WWWRequest.instance.Request(requestString));
	}

	/// <summary>
	/// Everything here runs only on the first connection. The saved flag is written before the
	/// permission and profile requests, so repeated callbacks do not repeat the reward prompt.
	/// </summary>
	public virtual void FacebookConnected(){
		Global.IS_FACEBOOK_CONNECTED = true;
		
		if(!gameTemplate.FBConnect){
			gameTemplate.FBConnect = true;
			json.WriteJsonData(gameTemplate);
			
			gameTemplate = json.ReadJsonData();
			
			isFirstTimeFBConnect = true;
			FacebookInit.facebookInstance.ReauthorizeWithPublishPermissions();
			FacebookInit.facebookInstance.GraphRequestMe();
			popupCloseButton.SetActive(true);
			NGUITools.SetActive(popUpGoButton,true);
			popupMessage.text = "Like Maplegrove Park’s Facebook page to claim your 5000 coins.";
			SwitchLoading(false);
			if (FacebookInit.facebookInstance.IsSessionValid() && Global.IS_FACEBOOK_CONNECTED 
				&& gameTemplate.BestScore > int.Parse(FacebookInit.facebookInstance.userScore)) {
				FacebookInit.facebookInstance.GetAppAccessToken();
			}
		}
	}
	
	public virtual void FacebookConnectionFailed(){
		SwitchLoading(false);
		popupCloseButton.SetActive(true);
		popupMessage.text = "Failed to connect facebook please try again.";	
	}

	/// <summary>
	/// Records the granted permission on the server with Status=1, then opens the post dialog
	/// without waiting for the reply.
	/// </summary>
	public virtual void ReAuthorizedWithPublishPermission(){
		isAuthenticateUpdateWS = true;
		string requestString = hostName+"user/published_authorise?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId)+
							   "&Status=1";
		StartCoroutine(WWWRequest.instance.Request(requestString));
		FacebookInit.facebookInstance.ShowPostDialog();
	}
	
	public virtual void GraphMeSuccess(){
		gameTemplate = json.ReadJsonData();
		// Keeps the saved display name in step with the Facebook name whenever they differ.
		if(gameTemplate.PlayerFBName == "Player" || gameTemplate.PlayerFBName != FacebookInit.facebookInstance.userName){
			gameTemplate.PlayerFBName = FacebookInit.facebookInstance.userName;
			json.WriteJsonData(gameTemplate);
		}
		
		if(registerUserToDB){
			registerUserToDB = false;
			isUserRigisteredWS = true;
			string requestString = hostName+"user/check_user_register?UserCode="+WWW.EscapeURL(FacebookInit.facebookInstance.userId);
			StartCoroutine(WWWRequest.instance.Request(requestString));
		}
    	GetFriendsScore();
	}
	
	public virtual void GetFriendsScore(){
		FacebookInit.facebookInstance.GetFriendsScores();
	}
	
	/// <summary>
	/// Stored globally so PopulateFriendsList can read the scores later at game over.
	/// </summary>
	public virtual void GetFriendsScoreSuccess(Dictionary<string, int> facebookFriends){
		Global.IS_SCORES_GET = true;
        Global.FACEBOOK_FRIENDS = facebookFriends;
	}
	
	public virtual void PopulateFriendsList(){									//called when gameOver to display FB game friends
		Dictionary<string, int> dict = Global.FACEBOOK_FRIENDS;
		friendsGrid.enabled = false;											
		foreach(Transform row in friendsGrid.transform)
			Destroy(row.gameObject);
		int cnt = 0;															
		GameObject child;
		foreach (KeyValuePair<string, int> kvp in dict) {						
				
				// Odd rows (1st, 3rd, ...) use list1 and even rows list2, giving alternating row
				// styles.
				if((cnt+1)%2 !=0 ){												
					child = NGUITools.AddChild(friendsGrid.gameObject, list1);	
				}else{
					child = NGUITools.AddChild(friendsGrid.gameObject, list2);	
				}
				
				ListFixtures f = (ListFixtures)child.GetComponent(typeof(ListFixtures));
				
				//numbering
				f.noLabel.text = (cnt+1).ToString();							//convert int to string 
				
				//name
				if(kvp.Key.Length > 15){								//if length is more then 15
					// Names over 15 characters show as 15 characters plus "...".
					f.nameLabel.text = kvp.Key.Substring(0,15)+"...";	//display 15 characters and add ... to it
				}else{
					f.nameLabel.text = kvp.Key;						//display as is
				}
				
				//score
				f.scoreLabel.text = kvp.Value.ToString();
				
				//color of this user
				if(kvp.Key == FacebookInit.facebookInstance.userName){
					gameTemplate = json.ReadJsonData();		
					// The [FF0000] prefix is an NGUI color tag that shows the current user's row
					// in red.
					f.noLabel.text = "[FF0000]"+f.noLabel.text;
					if(kvp.Key.Length > 15){
						f.nameLabel.text = "[FF0000]"+f.nameLabel.text.Substring(0,15)+"...";	
					}else{
						f.nameLabel.text = "[FF0000]"+f.nameLabel.text;
					}
					
					// The user's row shows the local best if it is higher than the score Facebook
					// returned.
					if(gameTemplate.BestScore > kvp.Value)			//if user is not in top 10 then display his Highest Score
						f.scoreLabel.text = "[FF0000]"+gameTemplate.BestScore.ToString();
					else{											//else display his friend scores in red
						f.scoreLabel.text = "[FF0000]"+kvp.Value.ToString();
					}
				}
				child.name = "List"+cnt.ToString();								//set the child name the same for future use
				cnt++;															
		}
		NGUITools.SetActive(friendsScrollPanel.gameObject,true);
		friendsGrid.enabled = true;
	}
	
	/// <summary>
	/// Fires when the app returns from the Facebook login switch. If no valid session came back,
	/// the spinner is cleared and a retry message shown.
	/// </summary>
	public virtual void OnApplicationPause(bool pause){
		if(isFacebookButtonClicked && !pause){
			if(!FacebookInit.facebookInstance.IsSessionValid()){
				SwitchLoading(false);
				popupCloseButton.SetActive(true);
				popupMessage.text = "Please try again.";	
			}
		}
	}
	
	/// <summary>
	/// Sets the flag and loads scene 0; ResetData runs first so the next run starts clean.
	/// </summary>
	public virtual void OnPopUpGoLike(){
		NGUITools.SetActive(popUpGoButton,false);
		popupMessage.text = string.Empty;
		Global.LIKE_FROM_GARVADOR = true;
		ResetData();
		Application.LoadLevel(0);
	}
}
